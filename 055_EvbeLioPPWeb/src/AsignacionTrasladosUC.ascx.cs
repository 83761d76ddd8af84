/*
 * Assigns a mass transfer. Picking or typing a transfer code triggers a lookup; if it exists,
 * CargarDatos fills the date, status and administrative-act fields from its single row. The Accept
 * button is enabled only when the status is "A". Accept also requires a transfer name and the
 * verify box, checks the "TTM" permission, and starts the apply job on a background thread only
 * when configuration 124 is not "S". In every successful case it redirects to the process-status
 * page. Motor comes from the session certificate at Init.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

#endregion

namespace EvbeLio.PP.Web
{
    public class AsignacionTrasladosUC : IUserControl
    {
        protected Label lblMensajes;
        protected Button btnAceptar;
        protected CheckBox chkVerificar;
        protected Button btnCodTrasladoMasivo;
        protected TextBox txtTrasladoMasivo;
        protected DropDownList ddlEstado;
        protected TextBox txtFechaAplicacion;
        protected TextBox txtNumeroActoAdministrativo;
        protected TextBox txtFechaActoAdministrativo;
        protected DropDownList ddlCodActoAdministrativo;
        protected Label lblNumeroActoAdministrativo;
        protected Label lblFechaActoAdministrativo;
        protected Label lblActoAdministrativo;
        protected TextBox txtCodTrasladoMasivo;

        /// <summary>
        /// Built in the Init handler, so it is ready before Page_Load binds the act list.
        /// </summary>
        private Motor Motor;


        private void Page_Load(object sender, EventArgs e)
        {
            // Validar AntiForgery en postback
            try
            {
                // Only postbacks carry a token. The exception is rethrown after setting the
                // message, so the request still fails.
                if (IsPostBack)
                    AntiForgery.Validate();
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The search popup writes back the code and the description into the two boxes,
            // addressed by their client IDs.
            btnCodTrasladoMasivo.Attributes.Add("onclick", BuscarPPJs.BuscarTrasladoMasivoPostBackIl("",
                txtCodTrasladoMasivo.ClientID, txtTrasladoMasivo.ClientID));
            // The act list is bound only on the first load. CargarDatos later selects within it,
            // so it must be bound before any transfer is loaded.
            if (!Page.IsPostBack)
            {
                var oClasificador = new ActoAdministrativoLsSel(Motor, true);
                oClasificador.CargarDatos();
                ddlCodActoAdministrativo.DataSource = oClasificador.DataSource;
                ddlCodActoAdministrativo.DataTextField = oClasificador.DataTextField;
                ddlCodActoAdministrativo.DataValueField = oClasificador.DataValueField;
                ddlCodActoAdministrativo.DataBind();
            }
        }

        private void AsignacionTrasladosUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        #region "Web Form Designer generated code"

        /// <summary>
        /// Handlers are attached before base.OnInit raises Init, so AsignacionTrasladosUC_Init runs
        /// and creates Motor.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            txtCodTrasladoMasivo.TextChanged += txtCodTrasladoMasivo_TextChanged;
            txtTrasladoMasivo.TextChanged += txtTrasladoMasivo_TextChanged;

            btnAceptar.Click += btnAceptar_Click;
            Load += Page_Load;
            Init += AsignacionTrasladosUC_Init;
        }

        #endregion


        //----------------------------------------------
        //Fecha Modificacion:: Marzo 19/2009
        //---------------------------------------------
        private void txtTrasladoMasivo_TextChanged(object sender, EventArgs e)
        {
        }

        //----------------------------------------------
        //Fecha Modificacion:: Marzo 19/2009
        //---------------------------------------------
        private void txtCodTrasladoMasivo_TextChanged(object sender, EventArgs e)
        {
            // Stays "" when the code is not numeric, so non-numeric input is reported as a
            // transfer that does not exist.
            var sDesc = "";
            try
            {
                using (var oTrasladoMasivo = new TrasladoMasivoBD(Motor))
                {
                    if (Validar.EsNumero(txtCodTrasladoMasivo.Text)) sDesc = oTrasladoMasivo.ValidarTrasladoMasivo(decimal.Parse(txtCodTrasladoMasivo.Text));
                }

                lblMensajes.Text = "";
                txtTrasladoMasivo.Text = "";
                var sResultado = "";
                if (sDesc == "")
                    sResultado = "El Traslado Masivo no existe";
                else
                {
                    txtTrasladoMasivo.Text = sDesc;
                    // CargarDatos returns "" on success, which clears the message. Otherwise its
                    // reason is shown.
                    sResultado = CargarDatos(txtCodTrasladoMasivo.Text);
                }

                lblMensajes.Text = sResultado;
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AsignacionTrasladosUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AsignacionTrasladosUC");
            }
        }

        //----------------------------------------------
        //Fecha Modificacion:: Dic/2008
        //---------------------------------------------
        private string CargarDatos(string CodTrasladoMasivo)
        {
            var sDescripcionResultado = "";
            using (var oTrasladoMasivo = new TrasladoMasivoBD(Motor))
            {
                // Seleccionar fills the DataSource read next. The code is parsed again here, so
                // the caller must pass numeric text.
                oTrasladoMasivo.Seleccionar(decimal.Parse(CodTrasladoMasivo));
                var dt = (TrasladoMasivoDs.TrasladoMasivo_TPPDataTable)oTrasladoMasivo.DataSource;

                // Fields are filled only when exactly one row comes back.
                if (dt.Rows.Count == 1)
                {
                    var row = (TrasladoMasivoDs.TrasladoMasivo_TPPRow)dt.Rows[0];
                    txtFechaAplicacion.Text = row.FechaAplicacion.ToShortDateString();
                    // A status missing from the list makes FindByValue return null and IndexOf
                    // return -1, which leaves nothing selected.
                    ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(row.Estado.ToString()));

                    // Accept is tied to the loaded status. Any value other than "A" disables it
                    // and explains why.
                    if (ddlEstado.SelectedValue != "A")
                    {
                        sDescripcionResultado =
                            "No se puede Asignar traslados. El Estado del Proceso no se encuentra estado Aprobado";
                        btnAceptar.Enabled = false;
                    }
                    else
                    {
                        btnAceptar.Enabled = true;
                    }

                    // Null columns clear the matching control, so values from a previously loaded
                    // transfer do not remain.
                    if (!row.IsCodActoAdministrativoNull())
                        ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(
                            ddlCodActoAdministrativo.Items.FindByValue(row.CodActoAdministrativo.ToString()));
                    else
                        ddlCodActoAdministrativo.ClearSelection();

                    if (!row.IsFechaActoAdministrativoNull())
                        txtFechaActoAdministrativo.Text = row.FechaActoAdministrativo.ToShortDateString();
                    else
                        txtFechaActoAdministrativo.Text = "";
                    if (!row.IsNumeroActoAdministrativoNull())
                        txtNumeroActoAdministrativo.Text = row.NumeroActoAdministrativo;
                    else
                        txtNumeroActoAdministrativo.Text = "";
                }
                else
                {
                    // For example, no matching row gives "No se puede editar. Registros leidos=0".
                    sDescripcionResultado = "No se puede editar. Registros leidos=" + dt.Rows.Count +
                                            "";
                }

                return sDescripcionResultado;
            }
        }

        //---------------------------------------------
        //Fecha Creacion: 15-Marzo-2008: Asignacion de los traslados
        //---------------------------------------------
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            var sResultado = "";
            try
            {
                // The second check overwrites the first. When both fail, only the verify message
                // is shown.
                if (txtTrasladoMasivo.Text == "") sResultado = "Se requiere nombre del Traslado Masivo";

                if (!chkVerificar.Checked) sResultado = "Primero debe verificar el proceso";

                if (sResultado == "")
                {
                    // Runs only after the form checks pass. If it throws, the catch blocks below
                    // show the error.
                    Motor.Seguridad.Permiso("TTM", "E");
                    // Configuration entry 124 defaults to "N". Any value other than "S" starts the
                    // background job.
                    var bHistoricoInactivo = Motor.LeerConfiguracion(124, "N") != "S";
                    if (bHistoricoInactivo)
                    {
                        var oProceso = new TrasladoMasivoPrc(Motor);
                        var lCodProceso = oProceso.IniciarTraslados(decimal.Parse(txtCodTrasladoMasivo.Text));
                        // The thread runs AplicarTraslados on the same object that
                        // IniciarTraslados prepared.
                        var oThread = new Thread(new ThreadStart(oProceso.AplicarTraslados));
                        oThread.Start();
                      
                    }
                    // The redirect runs whether or not a thread was started.
                    RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC",
                        null, "S","E");
                }
                else
                {
                    lblMensajes.Text = sResultado;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AsignacionTrasladosUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AsignacionTrasladosUC");
            }
        }

        /// <summary>
        /// This control has no record navigation.
        /// </summary>
        public override void Configuracion()
        {
            NoImplementaNavegacion();
        }

        #region Delegados

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
