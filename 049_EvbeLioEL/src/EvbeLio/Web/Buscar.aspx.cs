/*
 * Lists values for a lookup in a paged DataGrid. A Token query value is decrypted, escaped quotes
 * are restored, and the result is split on ';' into a table, a code column, a description column
 * and a condition. A stored search definition found by BusquedaBD for that table replaces the
 * table and columns and prefixes its own condition. The filter text adds a LIKE condition on the
 * description column, and LsSel loads the matching rows into the grid.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace EvbeLio.Web
{
    public partial class Buscar : System.Web.UI.Page
    {
        #region Propiedades
        private EVROLIN.HG.BD.Motor Motor;
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registered on every load, postbacks included, along with the close script for
            // btnCerrar.
            RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.RetornarBuscar());
            btnCerrar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.AutoCerrarIl());
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.dtgBuscar.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dtgBuscar_PageIndexChanged);
            this.dtgBuscar.SelectedIndexChanged += new System.EventHandler(this.dtgBuscar_SelectedIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.Buscar_Init);
        }
        #endregion

        #region Metodos

        void CargarDataGrid()
        {
            // buscar datos
            string[] sToken = EVROLIN.HG.Proceso.Encriptar.Desencripta(Request.Params["Token"].ToString()).Replace("\\'", "'").Split(';');

            string sTabla = sToken[0];
            string sColumnaCodigo = sToken[1];
            string sColumnaDescripcion = sToken[2];
            string sCondicion = sToken[3];
            string sFiltroCodigo = sToken[4];
            string sFiltroDescripcion = sToken[5];
            using (EVROLIN.HG.BD.BusquedaBD BD = new EVROLIN.HG.BD.BusquedaBD(Motor))
            {
                BD.CargarDatosBusqueda(sTabla);
                // A non-empty BD.Tabla means a stored definition exists, and its table and columns
                // take the place of the token's.
                if (BD.Tabla != "")
                {
                    sTabla = BD.Tabla;
                    sColumnaCodigo = BD.ColumnaCodigo;
                    sColumnaDescripcion = BD.ColumnaDescripcion;
                    // DBNull.Value.ToString() is an empty string, so this tests for a non-empty
                    // stored condition. The token condition is then appended after two spaces.
                    if (BD.Condicion != DBNull.Value.ToString())
                    {
                        sCondicion = BD.Condicion + "  " + sToken[3];
                    }
                    else
                    {
                        sCondicion = sToken[3];
                    }
                }
                else
                {
                    sColumnaCodigo = sToken[1];
                    sColumnaDescripcion = sToken[2];
                    sCondicion = sToken[3];
                }
            }

            // " and " is inserted only when a condition already exists. An empty condition with
            // filter "abc" becomes just the DividirParaLike clause; a condition X becomes "X and "
            // plus that clause.
            if (txtFiltro.Text.Trim() != "")
            {
                if (sCondicion.Trim() != "")
                    sCondicion += " and ";

                sCondicion += Motor.Sql.DividirParaLike(txtFiltro.Text.Trim(), sColumnaDescripcion);
            }
            EVROLIN.HG.BD.LsSel LsSel = new EVROLIN.HG.BD.LsSel(Motor, sTabla, sColumnaCodigo, sColumnaDescripcion, sCondicion, sColumnaDescripcion,false);
            LsSel.CargarDatos(true);
            dtgBuscar.DataSource = LsSel.DataSource;
            dtgBuscar.DataBind();
        }

        #endregion

        #region Eventos
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // A new filter may return fewer pages, so the grid goes back to page 0 before binding
            // to keep the page index in range.
            dtgBuscar.CurrentPageIndex = 0;
            // Single quotes are stripped from the filter before it becomes part of the condition.
            txtFiltro.Text = txtFiltro.Text.Replace("'", "");
            CargarDataGrid();
        }

        private void dtgBuscar_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (this.IsPostBack)
            {
                // The grid is reloaded with the same filter at the new page index.
                dtgBuscar.CurrentPageIndex = e.NewPageIndex;
                txtFiltro.Text = txtFiltro.Text.Replace("'", "");
                CargarDataGrid();
            }
        }

        private void dtgBuscar_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Motor is created during Init, so it exists before Load and the grid events.
        /// </summary>
        private void Buscar_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }
    }
}
