using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.ED.BD;

namespace EvbeLio.ED.Web
{
    public class EvaluacionMetaFltUC : UserControl
    {
        protected TextBox txtEvaluacionMeta;
        protected DropDownList ddlCodEvaluacion;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected TextBox txtEmpleado;
        protected DataGrid dgEvaluacionMetaFlt;
        private Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            // Startup scripts are registered on every load, postbacks included, so the search and
            // delete-confirmation client functions are emitted with each rendered page.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The evaluation list is bound only on the first request; on postbacks the drop-down
            // keeps its items and selection through view state.
            if (!Page.IsPostBack)
            {
                // Cargar Lista
                EvaluacionLsSel ls = new EvaluacionLsSel(this.Motor, false);
                ls.CargarDatos();
                ddlCodEvaluacion.DataSource = ls.DataSource;
                ddlCodEvaluacion.DataTextField = ls.DataTextField;
                ddlCodEvaluacion.DataValueField = ls.DataValueField;
                ddlCodEvaluacion.DataBind();
            }
        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es exigida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            // InitializeComponent must run before base.OnInit, because base.OnInit raises Init and
            // the handler that creates Motor is attached inside InitializeComponent.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            // Responder ante los event handlers
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.dgEvaluacionMetaFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionMetaFlt_EditCommand);
            this.dgEvaluacionMetaFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionMetaFlt_DeleteCommand);
            this.dgEvaluacionMetaFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEvaluacionMetaFlt_ItemDataBound);

            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(EvaluacionMetaFltUC_Init);
        }
        #endregion

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string sFiltro = "";
            if (sFiltro == "")
            {
                // Llena el dataGrid
                dgEvaluacionMetaFlt.CurrentPageIndex = 0;
                CargarDataGrid();
            }
            else
            {
                lblMensajes.Text = sFiltro;
            }
        }

        //Metodo carga el DataGrid
        private void CargarDataGrid()
        {
            // Consulta la informacion en la base de datos
            EvaluacionMetaBD obEvaluacionMeta = new EvaluacionMetaBD(Motor);
            object dCodEmpleado = System.DBNull.Value;
            string bEvaluacionMeta = "";
            // An empty or non-numeric code leaves DBNull.Value as the employee argument; "12"
            // becomes 12m.
            if (Validar.EsNumero(txtCodEmpleado.Text)) dCodEmpleado = decimal.Parse(txtCodEmpleado.Text);
            if (txtEvaluacionMeta.Text != "") bEvaluacionMeta = txtEvaluacionMeta.Text;
            obEvaluacionMeta.Seleccionar(0);
            obEvaluacionMeta.CargarFiltro(bEvaluacionMeta, ddlCodEvaluacion.SelectedItem.Text == "(todo)"? "":ddlCodEvaluacion.SelectedItem.Value.ToString(), dCodEmpleado);
            dgEvaluacionMetaFlt.DataSource = obEvaluacionMeta.DataSourceFiltro;
            dgEvaluacionMetaFlt.DataBind();
        }
        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            // A fresh Navegar in Nuevo mode is stored before redirecting with Modo=I, the value
            // the editor reads to choose Insertar.
            Session["Navegar"] = new Navegar(enumModoNavegar.Nuevo);
            Response.Redirect("Default.aspx?IdMenu=EDEM&IdControl=ED/EvaluacionMetaUC&Modo=I");
        }
        private void dgEvaluacionMetaFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            EvaluacionMetaBD obEvaluacionMeta = new EvaluacionMetaBD(Motor);
            string sConsecutivo;
            // The key is read from the third cell's text, the same cell the edit handler reads, so
            // the grid's column layout must keep it there.
            sConsecutivo = e.Item.Cells[2].Text;

            try
            {
                obEvaluacionMeta.Borrar(decimal.Parse(sConsecutivo));
                // The grid is reloaded only after a successful delete; on failure the exception
                // message is shown and the grid is left as it was.
                CargarDataGrid();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }
        private void dgEvaluacionMetaFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            string sConsecutivo = e.Item.Cells[2].Text;
            // The Navegar object records the current path and query along with the Editar mode;
            // the redirect carries Modo=U and the key as CodEvaluacionMeta.
            Session["Navegar"] = new Navegar(enumModoNavegar.Editar, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDEM&IdControl=ED/EvaluacionMetaUC&Modo=U&CodEvaluacionMeta=" + sConsecutivo);
        }

        private void dgEvaluacionMetaFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Header, footer and pager rows are skipped; only data rows carry the cmdEliminar
            // button.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        private void EvaluacionMetaFltUC_Init(object sender, EventArgs e)
        {
            // Motor is built from the Certificado object kept in Session before Load runs, so it
            // is ready for the list and grid queries.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }
    }
}
