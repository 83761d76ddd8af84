/*
 * Displays the request identified by the CodSolicitudViatico query parameter, after checking that
 * the signed-in user may access it, and lists its rows in a paged grid. OnInit builds the Motor
 * and three process helpers. Page_Load parses the parameter on every request but loads data only
 * on the first. Paging rechecks access before rebinding.
 */
using System;
using System.Web.UI;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.VT.Proceso;

namespace EvbeLio.EL
{
    public class VerViaticoELUC : System.Web.UI.UserControl
    {
        #region Objetos

        private SolicitudViaticoPrc prcSolicitudViatico;
        private ClasesGeneralesPrc prcClasesGenerales = null;
        private ViaticoPrc prcViatico = null;

        private Motor motor = null;

        #endregion

        #region Propiedades

        /// <summary>
        /// Parsed from the query string on every request. It stays 0 when the parameter is missing
        /// or does not parse.
        /// </summary>
        private decimal codSolicitudViatico = 0;
        #endregion

        #region Controles

        protected AjaxControlToolkit.Accordion Accordion1;
        protected AjaxControlToolkit.AccordionPane AccordionPane1;
        protected SolicitudViaticoVerUC ucSolicitudViatico;
        protected AjaxControlToolkit.AccordionPane AccordionPane2;
        protected System.Web.UI.WebControls.DataGrid dgViatico;
        protected System.Web.UI.WebControls.Label lblMensajes;

        #endregion

        #region Eventos Página y Controles

        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;
            // Set on every request because OnInit recreates the helpers each time.
            prcSolicitudViatico.EsHumanoEL = true;
            prcViatico.EsHumanoEL = true;
            AsignarParametros();
            
            if (!IsPostBack)
                CargueInicial();
        }

        protected override void OnInit(EventArgs e)
        {
            Control ctrloTest = this.Accordion1.FindControl("nothing");
            // The helpers are built here so they exist before Page_Load uses them.
            motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            prcSolicitudViatico = new SolicitudViaticoPrc(motor);            
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            prcViatico = new ViaticoPrc( motor );

            base.OnInit(e);
        }
        #endregion
        #region Metodos

        private void AsignarParametros()
        {
            try
            {
                if (!string.IsNullOrEmpty(Page.Request.Params["CodSolicitudViatico"]))
                    codSolicitudViatico = decimal.Parse(Page.Request.Params["CodSolicitudViatico"]);                
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                lblMensajes.Text = e.Message;
            }
        }

        private void CargueInicial()
        {
            try
            {
                // Access is checked before the child control receives the code. Without permission
                // nothing is bound, and only the message shows.
                if (!prcClasesGenerales.TieneAccesoASolicitudEL(codSolicitudViatico, Convert.ToDecimal(motor.Certificado.Usuario), true))
                    throw new ApplicationException(string.Format("No tiene permiso para acceder a la solicitud {0}", codSolicitudViatico));

                ucSolicitudViatico.CodSolicitudViatico = codSolicitudViatico;
                CargarVisor();
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                lblMensajes.Text = e.Message;
            }
        }

        private void CargarVisor(int page = 0)
        {
            try
            {
                dgViatico.CurrentPageIndex = page;

                // CargarVisor fills prcViatico.Visor, which is then bound to the grid at the page
                // index set above.
                prcViatico.CargarVisor( codSolicitudViatico );

                dgViatico.DataSource = prcViatico.Visor;
                dgViatico.DataBind();
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                lblMensajes.Text = e.Message;
            }
        }

        #endregion
        #region Eventos del datagrid

        protected void dgViatico_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Access is rechecked on every page change, because the code is read again from the
            // query string on each request.
            if (!prcClasesGenerales.TieneAccesoASolicitudEL(codSolicitudViatico, Convert.ToDecimal(motor.Certificado.Usuario), true))
            {
                lblMensajes.Text = string.Format("No tiene permiso para acceder a la solicitud {0}", codSolicitudViatico);
                return;
            }
            if (IsPostBack)
                CargarVisor(e.NewPageIndex);
        }

        #endregion        
    }
}
