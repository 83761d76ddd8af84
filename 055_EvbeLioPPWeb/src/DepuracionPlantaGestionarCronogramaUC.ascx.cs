/*
 * Shows the schedule of one depuration process, picked by the CodProceso query value, and saves
 * its four dates. OnInit builds the Motor from the session certificate, and every database object
 * and error handler here uses it. On the first load, Page_Load queries the process into dsProceso
 * and data-binds the control. If ddlEstado holds any value other than "0", it then locks the date
 * boxes. On postbacks it checks the antiforgery token. btnGuardar_Click checks the dates one rule
 * at a time, stops at the first failure, and only updates the schedule and redirects when every
 * rule passes.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.PP.Web
{
    public partial class DepuracionPlantaGestionarCronogramaUC : System.Web.UI.UserControl

    {
        #region Variables Globales

        /// <summary>
        /// Filled by ConsultarProceso just before this.DataBind() on the first load. On postbacks
        /// it stays the empty set that InitializeComponent creates on every request.
        /// </summary>
        protected System.Data.DataSet dsProceso;

        /// <summary>
        /// Built in OnInit, which runs before Load, so Page_Load, ConsultarProceso and
        /// btnGuardar_Click can all use it.
        /// </summary>
        Motor obMotor;
        /// <summary>
        /// Holds the first failed validation message; an empty string means every date check
        /// passed.
        /// </summary>
        string sMensaje = "";

        SeguridadBD oSeguridad;

        AppSettingsReader configurationAppSettings;
        /// <summary>
        /// Passed to LeerConfiguracionSeguridad as the setting key, with "N" as the default value.
        /// </summary>
        public const int C_GENERAR_USUARIOS_LDAP = 28;

        #endregion

        #region Init

        protected override void OnInit(EventArgs e)
        {
            // ToString() throws when the session has no "Formato" entry, so the control needs that
            // key before Init.
            String strForma = Session["Formato"].ToString();  //depende del tipo de forma
            InitializeComponent();

            base.OnInit(e);
            obMotor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        #endregion

        #region Eventos Controles

        private void InitializeComponent()
        {
            this.dsProceso = new System.Data.DataSet();
            ((System.ComponentModel.ISupportInitialize)(this.dsProceso)).BeginInit();
            this.btnGuardar.Click += new EventHandler(this.btnGuardar_Click);
            this.dsProceso.DataSetName = "NewDataSet";
            this.Load += new EventHandler(Page_Load);

            ((System.ComponentModel.ISupportInitialize)(this.dsProceso)).EndInit();
        }

        #region Eventos del Page
        private void Page_Load(object sender, EventArgs e)
        {

            // Validación de tokens antiforgery para el postback
            try

            {
                if (IsPostBack)

                {
                    // A missing or mismatched token raises HttpAntiForgeryException. The catch
                    // sets the label text and then rethrows, so the request still ends with the
                    // exception.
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
                // ToString() throws if the request carries no CodProceso value.
                ConsultarProceso(Request["CodProceso"].ToString());
                this.DataBind();
                // A selected state other than "0" disables the five date boxes.
                if (ddlEstado.SelectedValue != "0")
                {
                    txtFechaCorte.Enabled = false;
                    txtFechaInicio.Enabled = false;
                    txtFechaReporte.Enabled = false;
                    txtFechaRevision.Enabled = false;
                    txtFechaCierre.Enabled = false;
                }
            }
        }
        #endregion
        #endregion

        #region Metodos Generales
        private void ConsultarProceso(string strCodigoProceso)
        {
            try
            {
                using (DepuracionPlantaBD variosBD = new DepuracionPlantaBD(obMotor))
                {
                    bool bRequiereAutoRegistro = false;
                    oSeguridad = new SeguridadBD(obMotor);
                    // Only the exact value "S" gives true; any other stored value, or the "N"
                    // default, gives false.
                    bRequiereAutoRegistro = (oSeguridad.LeerConfiguracionSeguridad(C_GENERAR_USUARIOS_LDAP, "N").Equals("S")) ? true : false;
                    dsProceso = variosBD.ConsultarProceso(strCodigoProceso);
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch branches send the error through UtilHGPrc.EventoCatch and show its
                // text, so a failed query leaves dsProceso empty.
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaGestionarCronogramaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaGestionarCronogramaUC");
            }
        }
        #endregion

        #region Eventos
        private void btnGuardar_Click(object sender, EventArgs e)
        {
            // Each date must be present and valid in this order: inicio, reporte, revision,
            // cierre. Then the sequence must not go backwards. The comparisons use >, so equal
            // dates pass. For example, reporte 12 and revision 11 stops with the reporte message.
            if (txtFechaInicio.Text == "")
                sMensaje = "La fecha de inicio es requerida.";
            else if (txtFechaInicio.Text != "" && !Validar.EsFecha(txtFechaInicio.Text))
                sMensaje = "La fecha de inicio no es válida.";
            else if (txtFechaReporte.Text == "")
                sMensaje = "La fecha de reporte es requerida.";
            else if (txtFechaReporte.Text != "" && !Validar.EsFecha(txtFechaReporte.Text))
                sMensaje = "La fecha de reporte no es valida.";
            else if (txtFechaRevision.Text == "")
                sMensaje = "La fecha de revision es requerida.";
            else if (txtFechaRevision.Text != "" && !Validar.EsFecha(txtFechaRevision.Text))
                sMensaje = "La fecha de revision no es valida.";
            else if (txtFechaCierre.Text == "")
                sMensaje = "La fecha de cierre es requerida.";
            else if (txtFechaCierre.Text != "" && !Validar.EsFecha(txtFechaCierre.Text))
                sMensaje = "La fecha de cierre no es valida.";
            else if (Fecha.ParseFecha(txtFechaInicio.Text) > Fecha.ParseFecha(txtFechaReporte.Text))
                sMensaje = "La fecha de inicio debe ser menor a la fecha de reporte.";
            else if (Fecha.ParseFecha(txtFechaReporte.Text) > Fecha.ParseFecha(txtFechaRevision.Text))
                sMensaje = "La fecha de reporte debe ser menor a la fecha de revision.";
            else if (Fecha.ParseFecha(txtFechaRevision.Text) > Fecha.ParseFecha(txtFechaCierre.Text))
                sMensaje = "La fecha de revision debe ser menor a la fecha de cierre.";

            if (sMensaje == "")
            {
                using (ClasesGeneralesBD clasesGeneralesBD = new ClasesGeneralesBD(obMotor))
                {
                    try
                    {
                        using (DepuracionPlantaBD variosBD = new DepuracionPlantaBD(obMotor))
                        {
                            // The process code comes from the query string again, and the four
                            // dates are re-parsed from the text boxes.
                            variosBD.ActualizarCronograma(Request["CodProceso"].ToString(), Fecha.ParseFecha(txtFechaInicio.Text), Fecha.ParseFecha(txtFechaReporte.Text), Fecha.ParseFecha(txtFechaRevision.Text), Fecha.ParseFecha(txtFechaCierre.Text));
                            // NavegarControl.Ejecutar builds the target from this control, the
                            // "Gestionar Cronograma" label and the request's Modo value.
                            Response.Redirect(NavegarControl.Ejecutar(this, "Gestionar Cronograma", this.Page.Request["Modo"]));
                        }
                    }
                    catch (ApplicationException ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaGestionarCronogramaUC");
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(obMotor, ex, "PP", "DepuracionPlantaGestionarCronogramaUC");
                    }
                }
            }
            else
            {
                // Only the first failed rule is shown, because the else-if chain stops there.
                lblMensajes.Text = sMensaje;
            }
        }
        #endregion
    }
}
