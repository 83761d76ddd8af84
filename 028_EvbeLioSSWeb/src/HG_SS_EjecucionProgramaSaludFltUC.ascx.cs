/*
 * Runs the search filter for health-program executions. The Init handler builds a Motor from the
 * session's "Certificado" for the list loaders and the query. On the first request, Page_Load
 * fills the program and entity dropdowns. btnBuscar_Click checks the optional date range, and
 * CargarDataGrid passes the program, the dates and the entity to
 * EjecucionProgramaSaludPrc.CargarFiltro, then hands the command to FiltroEstandarUC1. Deleting a
 * row uses a two-part key from the reserved parameters, and "new" opens the editor in insert mode.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Comun;
using EvbeLio.SS.Proceso;
using EvbeLio.SS.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.SS.Web
{
    public class EjecucionProgramaSaludFltUC : IUserControlFiltro
    {
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected DropDownList ddlCodEntidadProgramaSalud;
        protected DropDownList ddlCodProgramaSalud;
        private Motor Motor;

        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        protected FiltroEstandarUC FiltroEstandarUC1;

        private void Page_Load(object sender, System.EventArgs e)
        {
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The lists are bound only on the first request, so postbacks keep the selections the
            // user made.
            if (!this.Page.IsPostBack)
            {
                ProgramaSaludLsSel oProgramaSaludLsSel = new ProgramaSaludLsSel(Motor, true);
                oProgramaSaludLsSel.CargarDatos();
                ddlCodProgramaSalud.DataSource = oProgramaSaludLsSel.DataSource;
                ddlCodProgramaSalud.DataTextField = oProgramaSaludLsSel.DataTextField;
                ddlCodProgramaSalud.DataValueField = oProgramaSaludLsSel.DataValueField;
                ddlCodProgramaSalud.DataBind();

                EntidadProgramaSaludLsSel oEntidadProgramaSaludLsSel = new EntidadProgramaSaludLsSel(Motor, true);
                oEntidadProgramaSaludLsSel.CargarDatos();
                ddlCodEntidadProgramaSalud.DataSource = oEntidadProgramaSaludLsSel.DataSource;
                ddlCodEntidadProgramaSalud.DataTextField = oEntidadProgramaSaludLsSel.DataTextField;
                ddlCodEntidadProgramaSalud.DataValueField = oEntidadProgramaSaludLsSel.DataValueField;
                ddlCodEntidadProgramaSalud.DataBind();
            }
        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: esta llamada al método es requerida por el Diseñador de Web Forms.
            InitializeComponent();
            // InitializeComponent has already subscribed the Init handler when base.OnInit raises
            // Init, so Motor is ready before Page_Load.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new EventHandler(this.lkbNuevo_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.EjecucionProgramaSaludFltUC_Init);
        }
        #endregion

        private void EjecucionProgramaSaludFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string sMensajeError = "";
            lblMensajes.Text = "";

            // Uses else-if, so when both dates are invalid only the start-date message is shown.
            // Empty dates pass, and no check compares the start with the end.
            if (txtFechaIni.Text != "" && !Validar.EsFecha(txtFechaIni.Text)) sMensajeError = "La Fecha Inicial no es válida";
            else if (txtFechaFin.Text != "" && !Validar.EsFecha(txtFechaFin.Text)) sMensajeError = "La Fecha Final no es válida";

            if (sMensajeError == "") CargarDataGrid();
            else lblMensajes.Text = sMensajeError;

        }

        private void CargarDataGrid()
        {
            try
            {
                using (var oEjecucionProgramaSaludPrc = new EjecucionProgramaSaludPrc(Motor))  // Using
                {
                    var oCmd = oEjecucionProgramaSaludPrc.CargarFiltro((ddlCodProgramaSalud.SelectedItem.Text == "(todo)" ? "" : ddlCodProgramaSalud.SelectedItem.Value.ToString()), txtFechaIni.Text, txtFechaFin.Text, (ddlCodEntidadProgramaSalud.SelectedItem.Text == "(todo)" ? "" : ddlCodEntidadProgramaSalud.SelectedItem.Value.ToString()));
                    this.FiltroEstandarUC1.CargarDatosCommand(oCmd);
                }  // Using
            }
            catch (Exception ex)
            {
                // Errors are logged and shown in lblMensajes, not rethrown.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.InicioTamanoSesion);
            Response.Redirect("Default.aspx?IdMenu=SSEJ&IdControl=SS/EjecucionProgramaSaludUC&Modo=I");

        }

        #region IUserControlFiltro Members

        public override void Configuracion()
        {
            //NOTA: Las banderas para los botones nuevo/eliminar en modo ventana son independientes de los botones
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            // Both keys are read before the try, so a missing key is not caught here. Bad numbers
            // fail in decimal.Parse inside the try.
            string sCodEjecucionProgramaSalud = ParametrosReservados["CODEJECUCIONPROGRAMASALUD"];
            string sCodProgramaSalud = ParametrosReservados["CODPROGRAMASALUD"];
            try
            {
                using (var oEjecucionProgramaSaludBD = new EjecucionProgramaSaludBD(Motor))  // Using
                {
                    // The row is identified by the execution code together with the program code.
                    oEjecucionProgramaSaludBD.Borrar(decimal.Parse(sCodEjecucionProgramaSalud), decimal.Parse(sCodProgramaSalud));
                }  // Using
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        #endregion
    }  // Class
}  // Namespace
