/*
 * Provides a search filter with a results grid: on every load it reads the mode from the request
 * parameter Modo, defaulting to "I", and registers the confirm-delete and search startup scripts.
 * OnInit calls InitializeComponent, which wires the button, link and grid handlers and hooks Init
 * to build the Motor from the session Certificado. Searching resets the grid to its first page
 * before reloading it. Each data row gets a delete confirmation, and editing stores a Navegar
 * return target in session before redirecting with the row's code.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.EL.BD;
using PERProceso = EvbeLio.PE.Proceso;

namespace EvbeLio.EL
{
    public class IncapacidadesFltUC : System.Web.UI.UserControl
    {

        #region Controles

        protected System.Web.UI.WebControls.DropDownList ddlAusenciaSubTipo;
        protected System.Web.UI.WebControls.TextBox txtCodTramite;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.Panel pnlEntidad;
        protected System.Web.UI.WebControls.TextBox txtCodTercero;
        protected System.Web.UI.WebControls.Button btnTercero;
        protected System.Web.UI.WebControls.TextBox txtTercero;
        protected System.Web.UI.WebControls.DropDownList ddlCodTramitePaso;
        protected System.Web.UI.WebControls.Panel pnlIncapaciades;
        protected System.Web.UI.WebControls.DataGrid dgIncapacidadesFlt;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevaIncap;
        protected System.Web.UI.WebControls.Label lblMensajes;

        #endregion

        #region Propiedades

        private string sModo = string.Empty;
        private Motor Motor;

        #endregion

        #region Eventos

        /// <summary>
        /// InitializeComponent must run before base.OnInit, so the Init handler is subscribed by
        /// the time the base raises Init; otherwise Motor would stay null.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // An absent, empty or whitespace-only Modo falls back to "I": ?Modo=U gives "U", while
            // ?Modo= gives "I".
            if (Request.Params["Modo"] != null && !string.IsNullOrWhiteSpace(Request.Params["Modo"])) sModo = Request.Params["Modo"].ToString();
            else sModo = "I";

            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            if (!Page.IsPostBack)
            { }
        }

        #endregion

        #region Métodos diseñador

		private void InitializeComponent()
        {
            btnBuscar.Click += new EventHandler(btnBuscar_Click);
            lkbNuevaIncap.Click += new EventHandler(lkbNuevaIncap_Click);
            this.Init += new EventHandler(IncrementoFltUC_Init);
            dgIncapacidadesFlt.ItemDataBound += new DataGridItemEventHandler(ItemDataBound);
            dgIncapacidadesFlt.EditCommand += new DataGridCommandEventHandler(EditCommand);
            dgIncapacidadesFlt.DeleteCommand += new DataGridCommandEventHandler(DeleteCommand);
        }

        private void IncrementoFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        #endregion

        #region Métodos

		public void lkbNuevaIncap_Click(object sender, EventArgs e)
		{
			Response.Redirect("Default.aspx?IdControl=IncapacidadesUC&Modo=I");
		}

        public void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                // Going back to page 0 keeps a new result set from opening on a page index beyond
                // its page count.
                dgIncapacidadesFlt.CurrentPageIndex = 0;
                CargarDataGrid();
            }
            catch (Exception ex)
            {
                // Errors are shown in the label instead of propagating to the page.
                lblMensajes.Text = ex.Message;
            }
        }

        public void CargarDataGrid()
        {
        }

		private void ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Header, footer and pager rows are skipped; each data row must hold a cmdEliminar
                // LinkButton in cell 3, or Attributes throws on null.
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[3].FindControl("cmdEliminar");
                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

		private void DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			string CodFormulario = string.Empty;
            CodFormulario = e.Item.Cells[2].Text;
		}


		private void EditCommand(object source, DataGridCommandEventArgs e)
		{
			string CodIncremento = string.Empty;
            CodIncremento = e.Item.Cells[2].Text;

            // The return target is saved first because Response.Redirect ends the response. The
            // code read from cell 2 is appended to the URL as is.
            Session["Navegar"] = new Navegar(enumModoNavegar.MN_Insert, "Default.aspx?IdMenu=CLNVEMIN&IdControl=CL/IncrementoFltUC");
            Response.Redirect("Default.aspx?IdMenu=CLNVEMIN&IdControl=CL/IncrementoUC&Modo=U&CodIncremento=" + CodIncremento);
		}

        #endregion

    }
}
