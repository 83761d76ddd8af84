/*
 * Shows the GestorConsultaPrc filter results for the module named by the CodModulo query-string
 * value, and lets the user open one row in GestorConsultaUC. On the first load the grid is bound
 * only if the user has the GestorConsulta role or the upper-cased certificate user equals
 * 'HUMANO'. Otherwise an ApplicationException is raised and its message goes to lblMensajes. Each
 * row's button, relabelled 'Consultar', saves a target URL in Session and redirects to it with the
 * row's query code, the module and, when present, the menu id.
 */
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.GE.Web
{
    public class GestorConsultaFltUC : IUserControlFiltro
    {
        String sIdMenu = null;
        Motor Motor;
        protected Label lblMensajes;
        ModuloLsSel lsModulo;
        String sCodModulo;
        protected FiltroEstandarUC FiltroEstandarUC1;

        private void Page_Load(object sender, EventArgs e)
        {
            // Menu id and module code are re-read from the query string on every request,
            // postbacks included, so the click handler has them.
            sIdMenu = Page.Request.Params["IdMenu"];
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            sCodModulo = Page.Request.Params["CodModulo"];

            try
            {
                if (!Page.IsPostBack)
                {
                    // The single | evaluates both operands, so the role query runs even for the
                    // 'HUMANO' user. Motor must already be set by Init.
                    if ( ValidarRolGestorConsulta() | Motor.Certificado.Usuario.ToUpper() == "HUMANO")
                        CargarDataGrid();
                    else
                        throw new ApplicationException("El usuario no tiene Rol para Revisar el Modulo");
                }
            }
            catch (ApplicationException ea)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ea, "HG", "GestorConsultaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "GestorConsultaFltUC");
            }
        }

        private void GestorConsultaFltUC_Init(object sender, EventArgs e)
        {
            // Init runs before Load, so the role check and the grid load can use this Motor.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.GestorConsultaFltUC_Init);

            this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new Action<object, EventArgs, GridViewRow>(this.Filtro_BtnConsultarPersonalizado_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);           
        }
        #endregion

        #region procedimientos
        /// <summary>
        /// Función: CargarDataGrid
        /// Carga y asigna los datos a los componetes del DataGrid
        /// </summary>
        private void CargarDataGrid()
        {
            using (GestorConsultaPrc GC = new GestorConsultaPrc(Motor))
            {
                // Reads CodModulo straight from the request, which gives the same value as
                // sCodModulo.
                System.Data.IDbCommand cmd = GC.CargarFiltro(Page.Request.Params["CodModulo"]);
                FiltroEstandarUC1.CargarDatosCommand(cmd);
            }

            GridView gvFiltro = (GridView)FiltroEstandarUC1.FiltroRegilla;
            // Only three columns are set: the first two are hidden and the third is shown, then
            // the grid is rebound to apply it.
            gvFiltro.Columns[0].Visible = false;
            gvFiltro.Columns[1].Visible = false;
            gvFiltro.Columns[2].Visible = true;
            gvFiltro.DataBind();
        }

        /// <summary>
        /// Evento Realizado por Filtro Estandar cuando la fila de la grilla se esta
        /// modificando, se cambian los titulos.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The row check skips header and footer rows, which have no such button.
                LinkButton lb = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                lb.Text = "Consultar";
            }
        }

        /// <summary>
        /// Evento Realizado por Filtro estandar cuando el boton se ha seleccionado
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="gridViewRow"></param>
        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            string CodConsultaBase;
            // The query code column is found by its reserved field name, not a fixed index.
            var iNumeroCampo = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODCONSULTA");
            CodConsultaBase = gridViewRow.Cells[iNumeroCampo].Text;
            sCodModulo = Page.Request.Params["CodModulo"];

            string Url = "";
            // IdMenu is added only when the page received one. For example, with IdMenu=5, row
            // code Q1 and module M, the URL is
            // Default.aspx?IdMenu=5&IdControl=HG/GestorConsultaUC&IDMM=AHGC&CodConsultaBase=Q1&CodModulo=M.
            if (sIdMenu == null)
                Url = "Default.aspx?IdControl=HG/GestorConsultaUC&IDMM=AHGC&CodConsultaBase=" + CodConsultaBase + "&CodModulo=" + sCodModulo;
            else
                Url = "Default.aspx?IdMenu=" + sIdMenu + "&IdControl=HG/GestorConsultaUC&IDMM=AHGC&CodConsultaBase=" + CodConsultaBase + "&CodModulo=" + sCodModulo;

            // The target is stored in Session before Response.Redirect, because the redirect ends
            // the current request.
            Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, Url);
            Response.Redirect(Url);
        }

        private bool ValidarRolGestorConsulta()
        {
            // The scalar is 1 when the user is in Usuario_TH and has a RolUsuario_TH row with role
            // GestorConsulta. The user name is passed through Motor.Sql.Cadena before being joined
            // into the SQL text.
            Object oRetorno = Motor.LeerEscalar("Select 1 from Usuario_TH U where Usuario=" + Motor.Sql.Cadena(Motor.Certificado.Usuario) + " and Exists(Select * From RolUsuario_TH RU Where U.Usuario = RU.Usuario and RU.Rol='GestorConsulta')", System.DBNull.Value);

            // DBNull, which was also passed as the second argument, means no match, and any other
            // result counts as having the role.
            if (oRetorno == System.DBNull.Value)
                return false;
            else
                return true;
        }

        #endregion

        #region IUserControlFiltro Members

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, false);
        }

        /// <summary>
        /// Left empty, as is Descargar below, so delete and download have no effect here.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        public override void Exportar()
        {
            // Export is delegated to the shared filter grid.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
