namespace EvbeLio.Web
{
    using System;
    using System.Data.OleDb;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Esta clase recibe por le querystring a 5 parámetros. La función de cada
    /// uno de los parámetros que recibe es el siguiente:
    ///		0. Nombre de la tabla donde van a buscar los datos a buscar;
    ///		1. El campo Clave de la tabla que nos indica el nombre 
    ///         del campo donde se encuentra el código;
    ///		2. El campo Descripción de la tabla que nos indica el nombre 
    ///         del campo donde se encuentra la descripción;
    ///		3. Expresión SQL (opcional ), es un filtro que le agregamos a la base de datos.
    /// </summary>

    public class Buscar : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox txtFiltro;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Button btnCerrar;
        protected System.Web.UI.WebControls.DataGrid dtgBuscar;
        private EVROLIN.HG.BD.Motor Motor;

        /// <summary>
        /// Registers the return script and makes the close button close the window.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.RetornarBuscar());
            btnCerrar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.AutoCerrarIl());
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        #region "Código generado por el Diseñador de Web Forms"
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

        private void CargarDataGrid()
        {
            EVROLIN.HG.BD.LsSel Lista;
            String Tabla;                            //Variables que pueden obtenerse de 
            String Clave;                    //  la tabla de la base de datos
            String Descripcion;
            String SQL;
            String Orden, Distinc;

            // Single quotes are removed from the filter on every load, both on search and on page
            // changes.
            txtFiltro.Text = txtFiltro.Text.Replace(@"'", "");
            // The decrypted Token, after unescaping \', must split on ';' into at least six parts:
            // table, key column, description column, condition, order and distinct. Fewer parts
            // throw IndexOutOfRangeException.
            String[] Parametros = EVROLIN.HG.Proceso.Encriptar.Desencripta(this.Request.Params["Token"].ToString()).Replace(@"\'", "'").Split(';');

            Tabla = Parametros[0];
            using (EVROLIN.HG.BD.BusquedaBD busquedaBD = new EVROLIN.HG.BD.BusquedaBD(Motor))
            {
                busquedaBD.CargarDatosBusqueda(Tabla);
                // When a search definition exists for the table, its table and columns override
                // the token values, and its own condition is placed before the token condition.
                if (busquedaBD.Tabla != "")
                {
                    Tabla = busquedaBD.Tabla;
                    Clave = busquedaBD.ColumnaCodigo;
                    Descripcion = busquedaBD.ColumnaDescripcion;
                    // DBNull.Value.ToString() is "", so this compares against an empty condition.
                    if (busquedaBD.Condicion != System.DBNull.Value.ToString()) //si hay condicion en la tabla
                    {
                        SQL = busquedaBD.Condicion + "  " + Parametros[3];   //Concatenar la Condicion de la Tabla + El parametro enviado;
                    }
                    else
                    {
                        SQL = Parametros[3];
                    }
                }
                else
                {
                    Clave = Parametros[1];
                    Descripcion = Parametros[2];
                    SQL = Parametros[3];
                }
            }

            Orden = Parametros[4];
            Distinc = Parametros[5];

            if (this.txtFiltro.Text.Trim() != "")
            {
                // " and " is added only when a condition already exists, so a filter on its own
                // does not start with "and".
                if (SQL.Trim() != "") SQL += " and ";
                SQL += Motor.Sql.DividirParaLike(this.txtFiltro.Text.Trim(), Descripcion);
            }

            // The description column is also the sort column.
            Lista = new EVROLIN.HG.BD.LsSel(Motor, Tabla, Clave, Descripcion, SQL, Descripcion, false);
            Lista.CargarDatos(true);

            this.dtgBuscar.DataSource = Lista.DataSource;
            this.dtgBuscar.DataBind();
          
        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // A new search goes back to the first page, so a smaller result never opens past its
            // last page.
            dtgBuscar.CurrentPageIndex = 0;
            CargarDataGrid();
        }

        private void dtgBuscar_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {

            // The page index is applied and the grid reloaded only on postback.
            if (Page.IsPostBack)
            {
                dtgBuscar.CurrentPageIndex = e.NewPageIndex;

                CargarDataGrid();
            }
        }

        private void dtgBuscar_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        private void Buscar_Init(object sender, System.EventArgs e)
        {
            // Motor comes from the certificate kept in session.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]);
        }
    }
}
