/*
 * Shows a request identified by the CodSolicitudViatico query value and lets the signed-in user
 * approve or reject it. OnInit builds one Motor from the session certificate, and the two process
 * objects share it. Page_Load clears messages, sets EsHumanoEL and re-reads the request code on
 * every request. Only the first load checks access, fills the request viewer and loads the
 * reject-reason list. On Aceptar, the form is validated, the decision goes to
 * AprobarSolicitudJefeInmediato with the current user, and the browser is sent back to the
 * ViaticoFltELUC list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


namespace EvbeLio.EL
{
    public partial class AprobarViaticoELUC : System.Web.UI.UserControl
    {
        private EvbeLio.VT.Proceso.ClasesGeneralesPrc prcClasesGenerales;
        private EvbeLio.VT.Proceso.ViaticoPrc prcViatico;
        /// <summary>
        /// Built in OnInit, before Page_Load and the event handlers use it, from the certificate
        /// stored in Session["Certificado"].
        /// </summary>
        private EVROLIN.HG.BD.Motor motor;

        /// <summary>
        /// Instance fields do not survive a postback, so AsignarParametros reads this again on
        /// every request. It stays 0 when the parameter is absent.
        /// </summary>
        private decimal codSolicitudViatico;        

        protected void Page_Load(object sender, EventArgs e)
        {
            // The label keeps its text across postbacks through view state, so it is cleared here
            // and shows only this request's error.
            lblMensajes.Text = string.Empty;            
            prcViatico.EsHumanoEL = true;            
            AsignarParametros();
            if (!Page.IsPostBack)
                CargueInicial();

        }

        protected override void OnInit(EventArgs e)
        {
            Control tmpControl = Accordion1.FindControl("nothing");           

            motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            prcClasesGenerales = new VT.Proceso.ClasesGeneralesPrc(motor);
            prcViatico = new VT.Proceso.ViaticoPrc(motor);
            base.OnInit(e);
        }

        #region Metodos

        private void AsignarParametros()
        {
            try
            {
                // An empty or missing parameter leaves the code at 0. A non-numeric value makes
                // Convert.ToDecimal throw, and the catch shows that message.
                if (!string.IsNullOrEmpty(Page.Request.Params["CodSolicitudViatico"]))
                    codSolicitudViatico = Convert.ToDecimal(Page.Request.Params["CodSolicitudViatico"]);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void CargueInicial()
        {
            try
            {
                // The user id in the certificate is converted to decimal for the check. A false
                // result is turned into an exception so that it is reported in lblMensajes.
                bool tieneAccesoSolicitud = prcClasesGenerales.TieneAccesoASolicitudEL(codSolicitudViatico,
                                                                                       Convert.ToDecimal(motor.Certificado.Usuario), true);
                if (!tieneAccesoSolicitud)
                    throw new ApplicationException(string.Format("No tiene permiso para acceder a la solicitud {0}", codSolicitudViatico));

                ucSolicitudViatico.CodSolicitudViatico = codSolicitudViatico;

                CargarListas();

                // Makes the reject-reason controls match the radio list's initial selection on
                // first display.
                HabilitarMotivoRechazo();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void CargarListas()
        {
            EVROLIN.HG.BD.LsSel LsMotivoRechazo = prcClasesGenerales.CargarListaMotivoRechazo(false, false, false);
            EvbeLio.VT.Web.UtilVTWeb.CargarLista(ddlMotivoRechazo, LsMotivoRechazo);
        }

        private void ValidarFormulario()
        {
            // The reason is required only while its list is visible, which means only when "R" is
            // selected. Trim makes whitespace-only observations count as empty.
            if (ddlMotivoRechazo.Visible && string.IsNullOrEmpty(ddlMotivoRechazo.SelectedValue))
                throw new ApplicationException("El motivo de rechazo no es válido");

            if (string.IsNullOrEmpty(txtObservaciones.Text.Trim()))
                throw new ApplicationException("Las observaciones no son válidas");
        }

        private void HabilitarMotivoRechazo()
        {
            // SelectedValue is an empty string when nothing is selected, so only an explicit "R"
            // shows the reason list.
            if (rbAprobarRechazar.SelectedValue.Equals("R"))
            {
                lblMotivoRechazo.Visible = true;
                ddlMotivoRechazo.Visible = true;
            }
            else
            {
                lblMotivoRechazo.Visible = false;
                ddlMotivoRechazo.Visible = false;
            }
        }

        #endregion

        #region Eventos

        protected void rbAprobarRechazar_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                HabilitarMotivoRechazo();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
                decimal usuario = Convert.ToDecimal(motor.Certificado.Usuario);
                // The reason list's value is sent even on approval, when the list is hidden.
                prcViatico.AprobarSolicitudJefeInmediato(codSolicitudViatico, txtObservaciones.Text.Trim(),
                                                         rbAprobarRechazar.SelectedValue, ddlMotivoRechazo.SelectedValue, usuario);
                // The current path and query are stored with mode Retornar before redirecting to
                // the list hosted in Default.aspx.
                Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Retornar, Request.Url.PathAndQuery);
                Response.Redirect("Default.aspx?IdControl=ViaticoFltELUC");
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion

    }
}
