/*
 * Shows the data-entry form linked to one mass-transfer request, identified by the
 * CodTrasladoMasivo and NumVinculacion session values. OnInit wires the events and creates Motor.
 * On the first load CargarDatos looks up the request and fills the labels, the form code is
 * fetched and stored in Session, and CargarParams loads the form into pnlControles. Saving reads
 * XML and a score from the ucEntradaDatos control, stores them against the request keys held in
 * the labels, and then navigates away.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Web
{
   public class SolicitudFormularioUC : IUserControl
    {
        /// <summary>
        /// Created in SolicitudFormularioUC_Init and shared by every BD object in this control.
        /// </summary>
        private Motor Motor;
        protected TextBox txtTrasladoMasivo;
        protected TextBox txtVinculacion;
        protected Button btnGuardarCalificacion;
        protected Label lblMensajes;
        protected Label LblNumVinculacion;
        protected Label lblCodTrasladoMasivo;
        protected Panel pnlControles;
        /// <summary>
        /// Assigned only on the first load; on postbacks it is not set again, so later code reads
        /// the code from Session instead.
        /// </summary>
        private string sCodFormulario;

        private void Page_Load(object sender, System.EventArgs e)
        {

            try
            {
                // The token is checked only on postbacks; a failure sets the message and rethrows,
                // which stops the load.
                if (IsPostBack)
                {
                    // Validar token antiforgery
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }



            if (!Page.IsPostBack)
            {

                // Both session entries must exist. A missing one is passed as an empty string,
                // which CargarDatos reports through its own error handling.
                CargarDatos(Convert.ToString(Session["CodTrasladoMasivo"]), Convert.ToString(Session["NumVinculacion"]));

                // CargarDatos fills this label only when exactly one request row is found, so an
                // empty value means the lookup failed and the form is not loaded.
                if (string.IsNullOrEmpty(this.lblCodTrasladoMasivo.Text))
                {
                    return;
                }

                using (TrasladoMasivoBD prc = new TrasladoMasivoBD(Motor))
                {
                    sCodFormulario = prc.ObetenerCodFormulario(decimal.Parse(this.lblCodTrasladoMasivo.Text));
                    // Saved in Session so that the code outlives this request.
                    this.Session["CodFormulario"] = sCodFormulario;
                }

                CargarParams(sCodFormulario);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // The handlers are attached before base.OnInit raises Init, so
            // SolicitudFormularioUC_Init runs within this call and Motor exists before Page_Load.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnGuardarCalificacion.Click += new System.EventHandler(this.btnGuardarCalificacion_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.SolicitudFormularioUC_Init);
        }

        void SolicitudFormularioUC_Init(object sender, System.EventArgs e)
        {
            Motor = (Motor)new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        private void CargarParams(string CodFormulario)
        {
            try
            {
                using (FormularioBD prc = new FormularioBD(Motor))
                {
                    // CargarFiltro returns the form type, and ObtenerFormularioTipo returns its
                    // definition rows; only a result with exactly one row is used, so zero or
                    // several rows leave the panel empty.
                    string strTipoFormulario = prc.CargarFiltro(CodFormulario, true);
                    DataTable dt = prc.ObtenerFormularioTipo(strTipoFormulario);

                    if (dt.Rows.Count == 1)
                    {
                        DataRow dr = dt.Rows[0];
                        string sParams = dr["PARAM"].ToString();

                        if (dr["FORMULARIOTIPO"].ToString() == "FRM")
                        {
                            // For type FRM, PARAM holds the path of a user control that is loaded
                            // into the panel; because this runs only on the first request, the
                            // control is not added again on postbacks.
                            this.pnlControles.Controls.Add(this.LoadControl(sParams));
                        }
                        else if (dr["FORMULARIOTIPO"].ToString() == "DAT")
                        {
                            // For type DAT the form code is stored in Session again.
                            this.Session["CodFormulario"] = this.sCodFormulario;
                            EntradaDatosUC uc = (EntradaDatosUC)this.FindControl("ucEntradaDatos");
                        }

                    }
                }
            }
            catch (System.ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudFormularioUC");
            }
            catch (System.Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudFormularioUC");
            }
        }
        private void CargarDatos(string CodTrasladoMasivo, string NumVinculacion)
        {
            try
            {
                using (SolicitudTrasladoMasivoBD prc = new SolicitudTrasladoMasivoBD(Motor))
                {
                    // A missing session value arrives as an empty string, which decimal.Parse
                    // rejects; the general catch below then shows the message.
                    prc.Seleccionar(decimal.Parse(CodTrasladoMasivo), decimal.Parse(NumVinculacion));
                    SolicitudTrasladoMasivoDs.SolicitudTrasladoMasivo_TPPDataTable dtLista = (SolicitudTrasladoMasivoDs.SolicitudTrasladoMasivo_TPPDataTable)prc.DataSource;

                    if (dtLista.Rows.Count == 1)
                    {
                        SolicitudTrasladoMasivoDs.SolicitudTrasladoMasivo_TPPRow dr = (SolicitudTrasladoMasivoDs.SolicitudTrasladoMasivo_TPPRow)dtLista.Rows[0];

                        // These labels keep the request keys across postbacks, and
                        // btnGuardarCalificacion_Click parses them when saving.
                        this.lblCodTrasladoMasivo.Text = CodTrasladoMasivo.ToString();

                        using (TrasladoMasivoBD prcTM = new TrasladoMasivoBD(Motor))
                        {
                            this.txtTrasladoMasivo.Text = prcTM.ValidarTrasladoMasivo(decimal.Parse(CodTrasladoMasivo));
                        }

                        this.LblNumVinculacion.Text = NumVinculacion.ToString();


                        using (VinculacionBD prcV = new VinculacionBD(Motor))
                        {
                            this.txtVinculacion.Text = prcV.ValidarVinculacion(decimal.Parse(NumVinculacion));
                        }

                    }
                }
            }
            catch (System.ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudFormularioUC");
            }
            catch (System.Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudFormularioUC");
            }
        }

        /// <summary>
        /// Guardar Formulario enviado por formconstructor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGuardarCalificacion_Click(object sender, System.EventArgs e)
        {
            // Both values start at zero and are filled through ref by GenerarResultadoXML.
            decimal CalificacionObtenida = default(decimal);
            decimal NumSolicitudFormulario = default(decimal);

            try
            {
                EntradaDatosUC uc = (EntradaDatosUC)this.FindControl("ucEntradaDatos");
                // Produces the answers as XML and sets the score and the request form number.
                string sXMLEd = uc.GenerarResultadoXML(ref CalificacionObtenida, ref NumSolicitudFormulario);

                using (SolicitudTrasladoMasivoBD prcSolFor = new SolicitudTrasladoMasivoBD(Motor))
                {
                    prcSolFor.ActualizarDatosFormulario(decimal.Parse(lblCodTrasladoMasivo.Text), decimal.Parse(this.LblNumVinculacion.Text), sXMLEd, CalificacionObtenida, NumSolicitudFormulario);
                }
                
                // Navigation happens only after a successful save; any error leaves the user on
                // the page with the message shown.
                RedireccionDesdeCRUD(NavegarControl.Ejecutar(this, "Formulario", "U"));
                
            }
            catch (System.ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudFormularioUC");
            }
            catch (System.Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "SolicitudFormularioUC");
            }
        }

        /// <summary>
        /// Configuración de propiedades del control
        /// </summary>
        public override void Configuracion()
        {
            // The button and navigation setup for this control.
            ConfigurarBotones(false, true, false, true);
            ConfigurarNavegacion(true, true, null, true, null);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new System.NotSupportedException();
        }
    }
}
