/*
 * Lists reports in a grid for the logged-in user. Init sends the user to the login page when the
 * session has no certificate, and otherwise builds the query engine used by Load. With
 * ReportesPublicados=true the grid shows the user's published reports, linking to ReporteVer.aspx;
 * otherwise it shows all reports sorted by CodReporte descending.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


namespace EvbeLio.EL
{
    /// <summary>
    ///		Descripción breve de Reportes.
    /// </summary>
    public class ReportesUC : System.Web.UI.UserControl
    {
        protected DataGrid dtgReportes;
        protected Label lbTitulo;
        private EVROLIN.HG.BD.Motor Motor;
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Any error in either branch is swallowed, leaving the title set and the grid
                // unbound.
                try
                {
                    lbTitulo.Text = "Reportes y certificaciones disponibles";
                    EvbeLio.EL.BD.ReporteELBD objreporteEL = new EvbeLio.EL.BD.ReporteELBD(Motor);
                    if(Request["ReportesPublicados"] == "true")
                    {
                        lbTitulo.Text = "Reportes Publicados";
                        // The user name comes from Session["Usuario"], not from the certificate
                        // behind Motor.
                        objreporteEL.CargarReportesPublicados(Session["Usuario"].ToString());
                        dtgReportes.DataSource = objreporteEL.dsReportes.Tables["ReporteELDs"];              
                        dtgReportes.ShowHeader = false;
                        dtgReportes.Columns[0].ItemStyle.HorizontalAlign = HorizontalAlign.Left;
                        HyperLinkColumn columna = dtgReportes.Columns[0] as HyperLinkColumn;
                        // The link target is set only when the first column is a HyperLinkColumn.
                        // {0} is filled from that column's bound URL field.
                        if (columna != null) columna.DataNavigateUrlFormatString = "ReporteVer.aspx?CodPeticion={0}";
                    }
                    else
                    {
                        objreporteEL.CargarTodos();
                        // Sorting the DefaultView takes effect because binding a DataTable uses
                        // its default view.
                        objreporteEL.DataSource.DefaultView.Sort = "CodReporte DESC";
                        dtgReportes.DataSource = objreporteEL.DataSource;
                    }
                    dtgReportes.DataBind();
                
                }
                catch (Exception)
                {
                }
            }
        }

        #region Codigo generado por el Diseñador de Web Forms
        /// <summary>
        /// InitializeComponent must run before base.OnInit, so ReportesUC_Init is attached before
        /// Init is raised and Motor exists before Page_Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: El Diseñador de Web Forms necesita esta llamada.
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
    this.dtgReportes.SelectedIndexChanged += new System.EventHandler(this.dtgReportes_SelectedIndexChanged);
    this.Load += new System.EventHandler(this.Page_Load);
    this.Init += new System.EventHandler(this.ReportesUC_Init);
        }
        #endregion

        private void ReportesUC_Init(object sender, EventArgs e)
        {
            if (Session["Certificado"] == null)
            {
                FormsAuthentication.SignOut();
                Response.Redirect("Ingresar.aspx");
            }
            else
                Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]); 
        }

        private void dtgReportes_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
