using System;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;

namespace EvbeLio.EL
{
    public partial class TramiteEvolucionUC : System.Web.UI.UserControl
    {
        private string sCodTramite = "";
        EVROLIN.HG.BD.Motor Motor;

        /// <summary>
        /// InitializeComponent attaches TramiteFltUC_Init before base.OnInit raises Init, so Motor
        /// exists by Page_Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el Diseñador de Web Forms ASP.NET
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador, no se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.Init += new System.EventHandler(this.TramiteFltUC_Init);
        }

        private void TramiteFltUC_Init(Object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Introducir aquí el código de usuario para inicializar la página
            if (!Page.IsPostBack)
            {
                // This is set only on the first request; on a postback it stays empty, so
                // CargarDataGrid cannot parse it then.
                sCodTramite = Page.Request.Params["CodTramite"];

                CargarDataGrid(Int64.Parse(Page.Request.Params["TipoTramite"]));

            }
        }

        /// <summary>
        /// Método CargarDataGrid: Carga la lista que se visualiza en la grilla.
        /// </summary>
        public void CargarDataGrid(Int64 TramiteTipo)
        {
            DataTable dt = new DataTable();
            // The process object is disposed when this block ends. The returned table is bound
            // afterwards.
            using (var prcTramiteEvolucion = new EvbeLio.TR.Proceso.TramiteEvolucionPrc(Motor, accesoafinalizacion: true))
            {
                EvbeLio.TR.BD.TramiteEvolucionDs.TRAMITEEVOLUCION_TTRRow modelo = EvbeLio.TR.Proceso.TramiteEvolucionPrc.CrearModelo();
                modelo.CODTRAMITE = decimal.Parse(sCodTramite);
                dt = prcTramiteEvolucion.Filtrar(modelo, TramiteTipo);

                // Types 1 and 2 use the same CSS classes, and type 2 also renames the
                // creation-date column header. Other types keep the grid's default styling.
                switch (TramiteTipo)
                {
                    // configuracion del datagrid para historial de retiro
                    case 1L:
                        dgEvolucion.CssClass = "table table-striped table-condensed font-size-sm table-bordered table-hover column-1-hide column-2-hide column-3-hide";
                        break;
                    // configuracion del datagrid para historial de documento
                    case 2L:
                        dgEvolucion.CssClass = "table table-striped table-condensed font-size-sm table-bordered table-hover column-1-hide column-2-hide column-3-hide";
                        dt.Columns["FECHACREACION"].ColumnName = "FECHA DE CREACIÓN";
                        break;
                }
            }

            dgEvolucion.DataSource = dt.DefaultView;
            dgEvolucion.DataBind();
        }
    }
}
