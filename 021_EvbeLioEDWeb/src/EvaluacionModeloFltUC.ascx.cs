/*
 * Filters evaluation models by model code and company position code, lists the matches in the
 * embedded standard filter control, and sends the user to the model's edit page to add or change a
 * record. Page_Init builds a Motor from the session's Certificado, shares it with the two
 * description lookups and hooks the code boxes' change handlers. Page_Load then attaches the
 * client-side search scripts to the lookup buttons. Searching, paging and deleting all reload the
 * list through CargarDataGrid, and errors are written to lblMensaje instead of being rethrown.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.ED.Web
{
    public class EvaluacionModeloFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        /// <summary>
        /// Created once per request in Page_Init; the lookups and every Prc and BD object share it,
        /// so no handler may run before Init has set it.
        /// </summary>
        private Motor Motor;
        private BuscarDescripcionModeloEvaluacion bsBuscarDescripcionModeloEvaluacion;
        private BuscarDescripcionCargoEmpresa bsBuscarDescripcionCargoEmpresa;
        protected FiltroEstandarUC FiltroEstandarUC1;
        protected TextBox txtCodModeloEvaluacion;
        protected Button btnCodModeloEvaluacion;
        protected TextBox txtDescripcion;
        protected TextBox txtCodCargoEmpresa;
        protected Button btnCodCargoEmpresa;
        protected TextBox txtDescripcionCargoEmpresa;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensaje;

        protected void Page_Load(object sender, EventArgs e)
        {         
            // Keyed registration, so each script is emitted at most once per page even if
            // registered again under the same key.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The rendered ClientIDs of the code and description boxes are passed so the
            // browser-side search can address those elements by their final names.
            btnCodModeloEvaluacion.Attributes.Add("onclick", BuscarJs.BuscarModeloEvaluacionConPostBackIl("", txtCodModeloEvaluacion.ClientID, txtDescripcion.ClientID));
            btnCodCargoEmpresa.Attributes.Add("onclick", BuscarJs.BuscarCargoEmpresaConPostBackIl("", txtCodCargoEmpresa.ClientID, txtDescripcionCargoEmpresa.ClientID));                                       
        }

        private void Page_Init(object sender, EventArgs e)
        {
            // The certificate is read from session on every request; the text-change handlers are
            // attached here so they are in place before ASP.NET raises postback change events.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionModeloEvaluacion = new BuscarDescripcionModeloEvaluacion(Motor);
            bsBuscarDescripcionCargoEmpresa = new BuscarDescripcionCargoEmpresa(Motor);
            txtCodModeloEvaluacion.TextChanged += new EventHandler(txtCodModeloEvaluacion_TextChanged);
            txtCodCargoEmpresa.TextChanged += new EventHandler(txtCodCargoEmpresa_TextChanged);
        }
        /// <summary>
        /// Clears any earlier message, then rebuilds the list only on postback, so a page change
        /// reloads rows with the current filter values.
        /// </summary>
        private void dgEvalModeloFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            try
            {
                lblMensaje.Text = "";
                if (Page.IsPostBack)
                {
                    CargarDataGrid();
                }
            }
            catch (AppDomainUnloadedException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionModeloFltUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionMOdeloFltUC");                
            }
        }
        /// <summary>
        /// Stores a read-only Navegar in session before redirecting with Modo=I; the target control
        /// reads both.
        /// </summary>
        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            HttpContext.Current.Session["Navegar"] = new Navegar(enumModoNavegar.SoloLectura);
            Response.Redirect("Default.aspx?IdMenu=EDME&IdControl=ED/EvaluacionModeloUC&Modo=I");
        }        
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            String mensaje = "";
            lblMensaje.Text = mensaje;

            if (mensaje == "")
            {
                try
                {
                    CargarDataGrid();
                }
                catch (System.ApplicationException ex)
                {
                    lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionModeloFltUC");
                }
                catch (Exception ex)
                {
                    lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionModeloFltUC");
                }
            }
        }
        /// <summary>
        /// Opens and disposes its own EvaluacionModeloPrc and reports failures to lblMensaje, so
        /// callers get a message rather than an exception for errors raised inside.
        /// </summary>
        private void CargarDataGrid()
        {

            using (EvaluacionModeloPrc Actions = new EvaluacionModeloPrc(Motor))
            {
                try
	            {                        
		            // Both codes are passed as typed, so an empty box is sent as an empty string.
		            System.Data.IDbCommand Cm = Actions.CargarFiltro(txtCodModeloEvaluacion.Text, txtCodCargoEmpresa.Text);                
                    FiltroEstandarUC1.CargarDatosCommand(Cm);
	            }
                catch (System.ApplicationException ex)
                {
                    lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionModeloFltUC");
                }
                catch (Exception ex)
                {
                    lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionModeloFltUC");                    
                }
            }
        }
        protected void dgEvalModeloFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {           

            // The record key is taken from the third cell (index 2), so the grid's column layout
            // must keep the key in that position.
            System.String ParConsecutivo = e.Item.Cells[2].Text;

            try
            {
                using(EvaluacionModeloBD Modelo = new EvaluacionModeloBD(Motor))
                {
                    Modelo.Borrar(ParConsecutivo);
                    CargarDataGrid();
                }
            }
            catch (Exception ex)
            {
                lblMensaje.Text = ex.Message;
            }
        }

        protected void dgEvalModeloFlt_ItemDataBound(Object sender, DataGridItemEventArgs e)
        {
            // Header, footer and pager rows are skipped; only data rows carry the delete link.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton Lk;
                // If a data row has no control with ID "cmdEliminar", Lk is null and the next line
                // throws.
                Lk = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                Lk.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }
        protected void dgEvalModeloFlt_EditCommand1(object source, DataGridCommandEventArgs e)
        {
            // The same cell index supplies the key, which goes into the query string as
            // Consecutivo with Modo=U. The session Navegar carries the edit mode and the return
            // URL.
            string CodigoModeloEvaluacion = e.Item.Cells[2].Text;
            try
            {
                HttpContext.Current.Session["Navegar"] = new Navegar(enumModoNavegar.EdicionDatos, "Default.aspx?IdMenu=EDME&IdControl=ED/EvaluacionModeloUC");
                Response.Redirect("Default.aspx?IdMenu=EDME&IdControl=ED/EvaluacionModeloUC&Modo=U&Consecutivo=" + CodigoModeloEvaluacion);
            }
            catch (System.ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionModeloFltUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionModeloFltUC");
            }
        }
        protected void txtCodModeloEvaluacion_TextChanged(object sender, EventArgs e)
        {
            string Valor = "";
            // The code is upper-cased before the lookup, so the box shows the form that was
            // searched. For example, "abc" becomes "ABC" and is looked up as "ABC".
            if (txtCodModeloEvaluacion.Text != "")
            {
                txtCodModeloEvaluacion.Text = txtCodModeloEvaluacion.Text.ToUpper();
                Valor = bsBuscarDescripcionModeloEvaluacion.Valor(txtCodModeloEvaluacion.Text);
            }
                        
            lblMensaje.Text = "";
            // The old description is cleared first. An empty code leaves both the description and
            // the message blank, while a code with no match shows the not-found message.
            txtDescripcion.Text = "";

            string mensaje = "";
            if (mensaje == "" && txtCodModeloEvaluacion.Text != "")
            {
                if (Valor == "")
                    mensaje = "El Modelo de Evaluación no existe";
                else
                    txtDescripcion.Text = Valor;
            }

            lblMensaje.Text = mensaje;
        }

        protected void txtCodCargoEmpresa_TextChanged(object sender, EventArgs e)
        {
            string Valor = "";
            // Unlike the model code, this code is looked up exactly as typed, without
            // upper-casing.
            if (txtCodCargoEmpresa.Text != "")
                Valor = bsBuscarDescripcionCargoEmpresa.Valor(txtCodCargoEmpresa.Text);

            lblMensaje.Text = "";
            txtDescripcionCargoEmpresa.Text = "";

            string mensaje = "";
            if (mensaje == "" && txtCodCargoEmpresa.Text != "")
            {
                if (Valor == "")
                    mensaje = "El Cargo Empresa no existe";
                else
                    txtDescripcionCargoEmpresa.Text = Valor;
            }

            lblMensaje.Text = mensaje;
        }

        public override void Configuracion()
        {
            // Passes three fixed flags to the base class's ConfigurarBotones.
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {            
            // pos receives the position of the CODMODELO reserved field from the filter control.
            int pos = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODMODELO");
            try
            {                
                using (EvaluacionModeloPrc Actions = new EvaluacionModeloPrc(Motor))
	            {
                     // Deletes by the CODMODELO entry. If the dictionary lacks that key, the
                     // indexer throws KeyNotFoundException, and its text appears in lblMensaje.
                     Actions.Borrar(ParametrosReservados["CODMODELO"]);
                    CargarDataGrid();
	            }
                
            }
            catch (Exception ex)
            {
                lblMensaje.Text = ex.Message;
            }
        }

        public override void Exportar()
        {      
            // Export is handed entirely to the filter control.
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// The override has an empty body, so a download request does nothing here.
        /// </summary>
        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
