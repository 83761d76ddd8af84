/*
 * Handles digital attachments linked to the NumEmbargo and NumVinculacion request values. On each
 * load it registers the delete confirmation script, hides the preview panel and parses both
 * numbers into decimals.
 */
using System;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace EvbeLio.CL.Web
{
    public class DatoDigitalXEmbargoUC : System.Web.UI.UserControl
    {
        DatoDigitalXEmbargoPrc prcDatoDigital;
        ClasesGeneralesPrc prcClassGeneral;
        Motor motor;
        /// <summary>
        /// Both are parsed from request parameters on every load.
        /// </summary>
        decimal numEmbargo, numVinculacion;
        protected TextBox txtCodActividad;
        protected TextBox txtActividad;
        protected DropDownList ddlTipoDatoDigital;
        protected HtmlInputFile flArchivo;
        protected Button btnAgregar;
        protected Label lblMensajes;
        protected DataGrid dgDatoDigital;
        protected Panel pnlImagenPrevia;
        protected Image imgVistaPrevia;
        protected Label lblNombre;
        protected Button btnDescargar;

        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfimarEliminarIl());
            asignarParametros();
        }

        public void asignarParametros()
        {
            try
            {
                // Hidden before parsing, so the preview stays hidden even when a parameter fails
                // to parse.
                pnlImagenPrevia.Visible = false;
                // decimal.Parse throws on a missing or non-numeric value; the catch logs it and
                // shows the message. When NumEmbargo fails, NumVinculacion is not read.
                numEmbargo = decimal.Parse(Page.Request.Params["NumEmbargo"]);
                numVinculacion = decimal.Parse(Page.Request.Params["NumVinculacion"]);
            }
            catch(Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void cargueInicial()
        {
            // Binds the file-type dropdown by copying the source and the text and value field
            // names from DatoDigitalLsSel, all before DataBind.
            DatoDigitalLsSel lsSel = new DatoDigitalLsSel(motor, false);
            lsSel.CargarDatos();
            ddlTipoDatoDigital.DataSource = lsSel.DataSource;
            ddlTipoDatoDigital.DataTextField = lsSel.DataTextField;
            ddlTipoDatoDigital.DataValueField = lsSel.DataValueField;
            ddlTipoDatoDigital.DataBind();
        }
    }
}
