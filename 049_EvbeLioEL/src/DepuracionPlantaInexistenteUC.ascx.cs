/*
 * Edits the reason recorded for one employee in the Inexistente state of a depuración process,
 * identified by the CodProceso, CodDependencia and CodEmpleado query parameters. OnInit builds the
 * Motor from the session certificate, and every later step passes that Motor to the Prc objects
 * that read and write data. The first request runs CargueInicial, which fills the header boxes,
 * the reason list and any saved values, and may lock the form. Changes to ddlMotivo show or hide
 * the Otros panel. btnAceptar saves through ActualizarInexistente and redirects to a page chosen
 * by configuration entry 6553.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Web;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using UtilUC = EvbeLio.PE.Web.UtilUC;
namespace EvbeLio.EL
{
    public class DepuracionPlantaInexistenteUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Built in OnInit and shared by every Prc object this control creates; _usuario is the
        /// certificate's user converted to decimal.
        /// </summary>
        private Motor _motor;
        private decimal _usuario;

        protected TextBox txtCodProceso;
        protected TextBox txtProceso;
        protected TextBox txtCodDependencia;
        protected TextBox txtDependencia;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlMotivo;
        protected Panel pnlOtros;
        protected TextBox txtOtros;
        protected TextBox txtObservacionRector;
        protected Panel pnlObservacionesEntidad;
        protected TextBox txtObservacionEntidad;
        protected Button btnAceptar;
        protected Label lblMensajes;

        #region Métodos de página

        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request so a message from an earlier postback does not stay on
            // screen, because a Label keeps its text across postbacks.
            lblMensajes.Text = string.Empty;
            if (!Page.IsPostBack)
                CargueInicial();
        }

        protected override void OnInit(EventArgs e)
        {
            // Runs before Page_Load and the event handlers, so _motor and _usuario are ready for
            // them. Convert.ToDecimal throws if Usuario is not numeric text.
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            _usuario = Convert.ToDecimal(_motor.Certificado.Usuario);
            base.OnInit(e);
        }

        #endregion

        private void CargueInicial()
        {
            try
            {
                // The three codes come straight from the query string. Each Validar call below
                // turns a code into the text shown beside it, and any exception they raise goes to
                // the catch block, which shows its message in lblMensajes.
                txtCodProceso.Text = Page.Request.Params["CodProceso"];
                txtCodDependencia.Text = Page.Request.Params["CodDependencia"];
                txtCodEmpleado.Text = Page.Request.Params["CodEmpleado"];

                using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(_motor))
                {
                    txtProceso.Text = clasesGeneralesPrc.ValidarDepuracionProceso(txtCodProceso.Text);
                    txtDependencia.Text = clasesGeneralesPrc.ValidarDependencia(txtCodDependencia.Text);
                    txtEmpleado.Text = clasesGeneralesPrc.ValidarEmpleado(txtCodEmpleado.Text, true);

                    LsSel lsSel = clasesGeneralesPrc.CargarListaDepuracionEstadoMotivo(false, true, false);
                    UtilUC.CargarLista(ddlMotivo, lsSel);
                    pnlOtros.Visible = false;
                    pnlObservacionesEntidad.Visible = false;
                }

                using (DepuracionDependenciaPrc depuracionDependenciaPrc = new DepuracionDependenciaPrc(_motor, true, _usuario))
                {
                    depuracionDependenciaPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, _usuario);

                    using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                    {
                        // Convert.ToDecimal throws on an empty or non-numeric CodEmpleado, which
                        // ends loading with that error message.
                        depuracionEmpleadoPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text));

                        // The form is refused only when the employee state is not Pendiente and,
                        // at the same time, the origin state is not Inexistente. btnAceptar is
                        // hidden before the throw so nothing can be saved, and the thrown text is
                        // what lblMensajes then shows.
                        if (depuracionEmpleadoPrc.CodDepuracionEstadoEmp != (decimal)enumDepuracionProcesoEstado.Pendiente && depuracionEmpleadoPrc.CodDepuracionEstadoOri != (decimal)enumDepuracionEmpleadoEstado.Inexistente)
                        {
                            btnAceptar.Visible = false;
                            throw new ApplicationException("Por esta ventana solo se validan los INEXISTENTES");
                        }
                        // Saved values are loaded when either the employee state or the final
                        // state is no longer Pendiente. A record that is Pendiente in both keeps
                        // an empty form.
                        if (depuracionEmpleadoPrc.CodDepuracionEstadoEmp != (decimal)enumDepuracionProcesoEstado.Pendiente || depuracionEmpleadoPrc.CodEstadoEmpFinal != (decimal)enumDepuracionProcesoEstado.Pendiente)
                            CargarDatos(depuracionEmpleadoPrc);

                        // A dependency in Finalizado, Verificado or ActualizadoPorCoordinador
                        // makes the page read-only: every control is disabled and the save button
                        // is hidden.
                        if (depuracionDependenciaPrc.CodDepuracionEstado == (decimal)enumDepuracionProcesoEstado.Finalizado ||
                            depuracionDependenciaPrc.CodDepuracionEstado == (decimal)enumDepuracionProcesoEstado.Verificado ||
                            depuracionDependenciaPrc.CodDepuracionEstado == (decimal)enumDepuracionProcesoEstado.ActualizadoPorCoordinador)
                        {
                            EvbeLio.EO.Web.UtilUC.HabilitarDeshabilitarControles(Controls, false);
                            btnAceptar.Visible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs through EventoCatch and shows the message; this is also how the
                // ApplicationException thrown above reaches the user.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Puts saved values back into the form. The reason is selected first and
        /// MotivoSeleccionado runs next, because that call clears txtOtros and decides whether
        /// pnlOtros is visible. The Otros text is written only after that, and only into a visible
        /// panel. The entity observation panel opens only when the final state is Retirado.
        /// </summary>
        public void CargarDatos(DepuracionEmpleadoPrc depuracionEmpleadoPrc)
        {
            ddlMotivo.SelectedValue = depuracionEmpleadoPrc.CodDepuracionEstadoMotivo.ToString();
            MotivoSeleccionado(depuracionEmpleadoPrc); 

            if (pnlOtros.Visible)
                txtOtros.Text = UtilUC.StringAText(depuracionEmpleadoPrc.MotivoOtros);

            txtObservacionRector.Text = UtilUC.StringAText(depuracionEmpleadoPrc.ObservacionRector);

            if (depuracionEmpleadoPrc.CodEstadoEmpFinal == (decimal)enumDepuracionEmpleadoEstado.Retirado)
            {
                pnlObservacionesEntidad.Visible = true;
                txtObservacionEntidad.Text = UtilUC.StringAText(depuracionEmpleadoPrc.ObservacionInconsistencias);
            }
        }

        protected void ddlMotivo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                MotivoSeleccionado();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Hides pnlOtros and clears its text, then reads the option flags of the selected reason
        /// and shows the panel when bit 0 is set. For example, flags 5 (binary 101) give 5 &amp; 1
        /// = 1 and show it, while flags 4 give 0 and leave it hidden. An empty selection leaves the
        /// panel hidden. This overload opens its own DepuracionEmpleadoPrc.
        /// </summary>
        private void MotivoSeleccionado()
        {
            pnlOtros.Visible = false;
            txtOtros.Text = string.Empty;
            if (!string.IsNullOrEmpty(ddlMotivo.SelectedValue))
            {
                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    int opciones = depuracionEmpleadoPrc.ObtenerEstadoMotivoOpciones(Convert.ToDecimal(ddlMotivo.SelectedValue));
                    //Valida si esta activa la opcion "Otros" y la muestra
                    if ((opciones & 1) == 1)
                        pnlOtros.Visible = true;
                }
            }
        }

        /// <summary>
        /// Same rule as the parameterless overload, but it reuses the DepuracionEmpleadoPrc that
        /// CargueInicial already has open instead of creating one.
        /// </summary>
        private void MotivoSeleccionado(DepuracionEmpleadoPrc depuracionEmpleadoPrc)
        {

            pnlOtros.Visible = false;
            txtOtros.Text = string.Empty;
            if (!string.IsNullOrEmpty(ddlMotivo.SelectedValue))
            {

                int opciones = depuracionEmpleadoPrc.ObtenerEstadoMotivoOpciones(Convert.ToDecimal(ddlMotivo.SelectedValue));
                //Valida si esta activa la opcion "Otros" y la muestra
                if ((opciones & 1) == 1)
                    pnlOtros.Visible = true;

            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    // pnlOtros.Visible is passed beside txtOtros.Text, telling the save whether
                    // the Otros panel was shown for the chosen reason.
                    depuracionEmpleadoPrc.ActualizarInexistente(txtCodProceso.Text, txtCodDependencia.Text, txtCodEmpleado.Text, ddlMotivo.SelectedValue, pnlOtros.Visible, txtOtros.Text, txtObservacionRector.Text);
                }

                // Configuration entry 6553 (default "N") picks the destination. "S" returns to the
                // employee filter page for the process; any other value goes to the
                // inconsistencies page for the process and dependency. Session["Navegar"] is
                // written before each redirect because Response.Redirect(string) ends the
                // response.
                if (_motor.LeerConfiguracion(6553, "N").Equals("S"))
                {
                    //Regresa a la primera ventana
                    Session["Navegar"] = new Navegar(enumModoNavegar.RemplazarUrl, "Default.aspx?IdControl=DepuracionPlantaEmpleados2FltUC&Proceso=D&CodProceso=" + txtCodProceso.Text);
                    Response.Redirect("Default.aspx?IdControl=DepuracionPlantaEmpleados2FltUC&Proceso=D&CodProceso=" + txtCodProceso.Text);
                }
                else
                {
                    Session["Navegar"] = new Navegar(enumModoNavegar.RemplazarUrl, string.Format("Default.aspx?IdControl=DepuracionPlantaRegistrarInconsistenciasFlUC&Proceso=D&CodProceso={0}&CodDependencia={1}",
                    txtCodProceso.Text, txtCodDependencia.Text));

                    Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaRegistrarInconsistenciasFlUC&Proceso=D&CodProceso={0}&CodDependencia={1}",
                    txtCodProceso.Text, txtCodDependencia.Text));
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
    }
}
