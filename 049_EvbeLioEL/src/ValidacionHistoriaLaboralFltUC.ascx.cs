/*
 * Shows the logged-in employee's personal data and the list of work-history inconsistencies for
 * the current process, with a link on each row to edit or view it. OnInit builds the Motor from
 * the session certificate before Load fires, so Page_Load, CargarGrid and both click handlers
 * share that one engine. The employee header is filled only on the first request, while the grid
 * is rebound on every request, including postbacks and page changes. The session must already hold
 * Usuario, Proceso and EstadoEmpleado before the control loads.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using System.Data;
using EvbeLio.PP.Proceso;
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace EvbeLio.EL
{
    public class ValidacionHistoriaLaboralFltUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Label lbNombre;
        protected System.Web.UI.WebControls.Label lbEsquema;
        protected System.Web.UI.WebControls.Label lbDependencia;
        protected System.Web.UI.WebControls.Label lbDocumento;
        protected System.Web.UI.WebControls.Label lbCargo;
        protected System.Web.UI.WebControls.DataGrid dgInconsistencias;
        /// <summary>
        /// Created in OnInit from the session certificate and passed to every data-access and
        /// process object used here.
        /// </summary>
        private Motor obMotor;
        protected System.Web.UI.WebControls.LinkButton lbntReportar;
        protected System.Web.UI.WebControls.Image Image1;
        protected System.Web.UI.WebControls.LinkButton LinkButton1;
        protected System.Web.UI.WebControls.Image imFlecha;
        protected System.Web.UI.WebControls.Label lbArea;
        /// <summary>
        /// Holds the employee query result; row 0 is read by column position, so the column order
        /// of that query matters.
        /// </summary>
        private DataSet dsDatos;

        private void Page_Load(object sender, EventArgs e)
        {

            if (!this.Page.IsPostBack)
            {
                Page.RegisterStartupScript("Ayuda", Scripts.VentanaPopUp("Recursos/InstructivoValidacionHistoriaLaboral.pdf", "Ayuda"));

                using (ValidacionHistoriaLaboralBD h = new ValidacionHistoriaLaboralBD(obMotor))
                {
                    dsDatos = h.ConsultarEmpleado(Session["Usuario"].ToString());
                    // Columns 1 to 4 are joined with single spaces to form the full name; an empty
                    // result table throws on Rows[0].
                    lbNombre.Text = dsDatos.Tables[0].Rows[0].ItemArray[1].ToString() + " " + dsDatos.Tables[0].Rows[0].ItemArray[2].ToString() + " " + dsDatos.Tables[0].Rows[0].ItemArray[3].ToString() + " " + dsDatos.Tables[0].Rows[0].ItemArray[4].ToString();
                    lbEsquema.Text = dsDatos.Tables[0].Rows[0].ItemArray[6].ToString();
                    lbDependencia.Text = dsDatos.Tables[0].Rows[0].ItemArray[8].ToString();
                    lbDocumento.Text = dsDatos.Tables[0].Rows[0].ItemArray[0].ToString();
                    lbCargo.Text = dsDatos.Tables[0].Rows[0].ItemArray[10].ToString();
                    lbArea.Text = dsDatos.Tables[0].Rows[0].ItemArray[15].ToString();
                }
            }

            // Runs on every request, so a postback handler sees a freshly bound grid, and
            // ItemDataBound may already have disabled both action buttons.
            CargarGrid();
            // An EstadoEmpleado of 0 hides both actions and their icons; int.Parse throws if the
            // session value is missing or not numeric.
            if (int.Parse(Session["EstadoEmpleado"].ToString()) == 0)
            {
                LinkButton1.Visible = false;
                lbntReportar.Visible = false;
                imFlecha.Visible = false;
                Image1.Visible = false;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The Motor is built after base.OnInit and before Load, which is what lets Page_Load
            // and CargarGrid use it.
            base.OnInit(e);
            //Cargar información de los objetos.
            this.obMotor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.LinkButton1.Click += new System.EventHandler(this.LinkButton1_Click);
            this.lbntReportar.Click += new System.EventHandler(this.lbntReportar_Click);
            this.dgInconsistencias.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgInconsistencias_ItemDataBound);
            this.dgInconsistencias.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgInconsistencias_PageIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void LinkButton1_Click(object sender, System.EventArgs e)
        {
            string CODEMPLEADO = Session["Usuario"].ToString();
            // The employee code travels in the Navegar object kept in session, while the redirect
            // URL itself carries only Modo=I.
            Session["Navegar"] = new Navegar(enumModoNavegar.Redirigir, "Default.aspx?IdControl=ValidacionHistoriaLaboralUC&CodEmpleado=" + CODEMPLEADO);
            Response.Redirect("Default.aspx?IdControl=ValidacionHistoriaLaboralUC&Modo=I");
        }

        /// <summary>
        /// Llenado del grid con las inconsistencias del empleado.
        /// </summary>
        public void CargarGrid()
        {
            ValidacionHistoriaLaboralBD h = new ValidacionHistoriaLaboralBD(this.obMotor);
            try
            {
                DataSet ds = h.ConsultarInconsistenciasEmpleado(Session["Usuario"].ToString(), Session["Proceso"].ToString());
                dgInconsistencias.DataSource = ds;
                dgInconsistencias.DataBind();
            }
            finally
            {
                // The finally block disposes the data object even when the query or the binding
                // throws.
                h.Dispose();
            }
        }

        private void dgInconsistencias_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item || e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem)
            {
                System.Web.UI.WebControls.HyperLink hl = (System.Web.UI.WebControls.HyperLink)e.Item.FindControl("hlEditar");
                // Column 6 holds the numeric state. Any value above 0 gives a read-only link
                // (Modo=S) and disables both action buttons for the whole page. A value of 0 gives
                // an edit link (Modo=U). For example, state 2 yields "Consultar" and greys out
                // both buttons. Column 1 supplies the inconsistency code.
                if (int.Parse(e.Item.Cells[6].Text) > 0)
                {
                    hl.Text = "Consultar";
                    hl.NavigateUrl = "Default.aspx?IdControl=ValidacionHistoriaLaboralUC&Modo=S&CodInconsistencia=" + e.Item.Cells[1].Text;
                    lbntReportar.Enabled = false;
                    LinkButton1.Enabled = false;
                }
                else
                {
                    hl.Text = "Editar";
                    hl.NavigateUrl = "Default.aspx?IdControl=ValidacionHistoriaLaboralUC&Modo=U&CodInconsistencia=" + e.Item.Cells[1].Text;
                }

                // The number is replaced by its enum name only after the link has been chosen,
                // because the test above needs the numeric text; a number with no defined name
                // stays as its digits.
                string estadoTxt = System.Enum.Parse(typeof(enumEstadosHistoriaLaboral), e.Item.Cells[6].Text).ToString();

                e.Item.Cells[6].Text = estadoTxt;
            }
        }

        private void lbntReportar_Click(object sender, EventArgs e)
        {
            decimal CodEmpleado = Convert.ToDecimal(Session["Usuario"]);

            using (DepuracionPlantaProcesoPrc objSvManejador = new DepuracionPlantaProcesoPrc(obMotor, true, CodEmpleado))
                {
                // The redirect happens only when an already started validation process comes back
                // as a non-empty dictionary; otherwise the click leaves the page as it was.
                Dictionary<string, string> dictHistoria = objSvManejador.ObtenerProcesoValidacionIniciado(CodEmpleado);
            if (dictHistoria.Count > 0) {
                Session["ValidaHistoria"] = 1; 
                Response.Redirect("Default.aspx?IdControl=ValidacionInformacionUC");
            }
        }
        }

        protected void dgInconsistencias_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // DataGrid paging needs both steps: set the new index, then bind the data again.
            dgInconsistencias.CurrentPageIndex = e.NewPageIndex;
            this.CargarGrid();
        }
    }
}
