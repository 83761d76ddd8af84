/*
 * Lets a user choose a process code, a dependency within it and a new employee code, then calls
 * ActualizarResponsable, optionally on the dependency's children as well. Each text-changed
 * handler checks its code through ClasesGeneralesPrc and fills the matching description box. The
 * dependency lookup is enabled only after ValidarDepuracionProceso accepts a process, and its
 * search is filtered to that process. All handlers share _motor, built in OnInit from the session
 * certificate, and report errors in lblMensajes instead of propagating them.
 */
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;
using System.Web.Helpers;
using System.Web.Mvc;
using EVROLIN.HG.Web;
using System.Web.UI;

namespace EvbeLio.PP.Web
{
    public partial class DepuracionActualizarResponsableUC : IUserControl
    {
        /// <summary>
        /// Created in OnInit, before Page_Load and the control event handlers run, so every handler
        /// can use it.
        /// </summary>
        Motor _motor;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // Runs only on postbacks, because the first GET has no form token to check.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // Rethrown after setting the message, so the rest of Page_Load and the event
                // handlers do not run for a rejected request.
                throw;
            }

            // Page_Load runs before the control event handlers, so clearing here drops the
            // previous message while keeping any message a handler sets on this request.
            lblMensajes.Text = string.Empty;

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());
            // The lookup scripts write the chosen code and description into the text boxes
            // identified by these ClientIDs.
            btnDepuracionProceso.Attributes.Add("onclick", BuscarPPJs.ProcesoDepuracionBuscarProcesos(string.Empty, txtCodDepuracionProceso.ClientID, txtDepuracionProceso.ClientID));
            btnEmpleadoNuevo.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl( string.Empty, txtCodEmpleadoNuevo.ClientID, txtEmpleadoNuevo.ClientID));

            // Set only on first load; chkActualizarEnCascada_CheckedChanged swaps the confirmation
            // text when the cascade option changes.
            if (!Page.IsPostBack)
                btnAceptar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Se actualizará el responsable únicamente en la dependencia seleccionada ¿desea continuar?"));

        }

        protected override void OnInit(EventArgs e)
        {
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            base.OnInit(e);
        }

        protected void txtCodDependencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first, so a code that fails validation leaves no stale description.
                txtDependencia.Text = string.Empty;

                // txtDepuracionProceso is filled only after ValidarDepuracionProceso succeeds, so
                // an empty box means no valid process has been chosen.
                if (string.IsNullOrEmpty(txtDepuracionProceso.Text))
                    throw new ApplicationException("Debe seleccionar primero un código de proceso válido");

                if (!string.IsNullOrEmpty(txtCodDependencia.Text))
                {
                    using (ClasesGeneralesPrc clasesPac = new ClasesGeneralesPrc(_motor))
                    {
                        // The dependency is checked against the chosen process code, not on its
                        // own.
                        txtDependencia.Text = clasesPac.ValidarDependencia(txtCodDependencia.Text, txtCodDepuracionProceso.Text);
                    }
                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtCodEmpleadoNuevo_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtEmpleadoNuevo.Text = string.Empty;

                if (!string.IsNullOrEmpty(txtCodEmpleadoNuevo.Text))
                {
                    using (ClasesGeneralesPrc clasesPac = new ClasesGeneralesPrc(_motor))
                    {
                        txtEmpleadoNuevo.Text = clasesPac.ValidarEmpleado(txtCodEmpleadoNuevo.Text, true);
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {

            try
            {
                // Disposed by the using block even when ActualizarResponsable throws.
                using (var depuracionDependenciaPrc = new DepuracionDependenciaPrc(_motor, false, 0))
                {
                    var dependenciasAfectadas = depuracionDependenciaPrc.ActualizarResponsable(txtCodDepuracionProceso.Text, txtCodDependencia.Text, txtCodEmpleadoNuevo.Text, chkActualizarEnCascada.Checked);


                    // With 3 affected dependencies the message reads "Responsable (3
                    // dependencias).".
                    RedireccionDesdeCRUD(null, string.Format("Responsable ({0} dependencias).", dependenciasAfectadas), "S", "U", null);

                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }

        }

        protected void txtCodDepuracionProceso_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtDepuracionProceso.Text = string.Empty;
                // Reset before validating, so an empty or rejected process code leaves the
                // dependency lookup disabled with no script attached.
                btnDependencia.Attributes.Remove("onclick");
                btnDependencia.Enabled = false;
                if (!string.IsNullOrEmpty(txtCodDepuracionProceso.Text))
                {
                    using (ClasesGeneralesPrc clasesPac = new ClasesGeneralesPrc(_motor))
                    {
                        txtDepuracionProceso.Text = clasesPac.ValidarDepuracionProceso(txtCodDepuracionProceso.Text);                        
                        
                        // The code goes through _motor.Sql.Cadena before being concatenated into
                        // the filter that restricts the dependency search to this process.
                        var filtro = "coddepuracionproceso = " + _motor.Sql.Cadena(txtCodDepuracionProceso.Text);
                        // Reached only if ValidarDepuracionProceso did not throw.
                        btnDependencia.Enabled = true;
                        btnDependencia.Attributes.Add("onclick", BuscarPPJs.ProcesoDepuracionELBuscarDependenciasPorCodDependencia(filtro, txtCodDependencia.ClientID, txtDependencia.ClientID));
                    }
                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void chkActualizarEnCascada_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The confirmation warns about child dependencies only when the cascade box is
                // checked, matching the flag passed to ActualizarResponsable.
                if (chkActualizarEnCascada.Checked)
                    btnAceptar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Se actualizará el responsable en la dependencia seleccionada y todas sus hijas ¿desea continuar?"));
                else
                    btnAceptar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Se actualizará el responsable únicamente en la dependencia seleccionada ¿desea continuar?"));
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #region IUserControl
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true, true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            // Calling Eliminar on this control always throws NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion
    }
}
