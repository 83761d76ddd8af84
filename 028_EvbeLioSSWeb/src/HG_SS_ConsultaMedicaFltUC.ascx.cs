/*
 * Runs the search filter for medical consultations. The Init handler builds a Motor from the
 * session's "Certificado" and an employee-name lookup before Page_Load uses them. On the first
 * request, Page_Load fills the area, type and reason dropdowns. On a search, btnBuscar_Click
 * checks the date and the employee code, then CargarDataGrid turns the selections into a command
 * that FiltroEstandarUC1 loads. Deleting a row takes its key from the reserved parameters
 * dictionary, and "new" opens the editor control in insert mode.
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
    public class ConsultaMedicaFltUC : IUserControlFiltro
    {
        protected DropDownList ddlCodAreaMedica;
        protected DropDownList ddlCodConsultaTipo;
        protected TextBox txtFecha;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected TextBox txtEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;
        private Motor Motor;

        protected DropDownList ddlCodConsultaMotivo;
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Relies on ConsultaMedicaFltUC_Init having already set Motor, because Init is raised
        /// before Load.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // The button runs client script that gets the client IDs of the code box and the name
            // box, so a search in the browser can fill both.
            btnCodEmpleado.Attributes.Add("onclick", BuscarSSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // The lists are bound only on the first request, so a postback keeps the user's
            // current selections instead of rebinding them.
            if (!this.Page.IsPostBack)
            {
                AreaMedicaLsSel oAreaMedicaLsSel = new AreaMedicaLsSel(Motor, true);
                // CargarDatos must run before DataSource, DataTextField and DataValueField are
                // read from the loader.
                oAreaMedicaLsSel.CargarDatos();
                ddlCodAreaMedica.DataSource = oAreaMedicaLsSel.DataSource;
                ddlCodAreaMedica.DataTextField = oAreaMedicaLsSel.DataTextField;
                ddlCodAreaMedica.DataValueField = oAreaMedicaLsSel.DataValueField;
                ddlCodAreaMedica.DataBind();

                ConsultaTipoLsSel oConsultaTipoLsSel = new ConsultaTipoLsSel(Motor, true);
                oConsultaTipoLsSel.CargarDatos();
                ddlCodConsultaTipo.DataSource = oConsultaTipoLsSel.DataSource;
                ddlCodConsultaTipo.DataTextField = oConsultaTipoLsSel.DataTextField;
                ddlCodConsultaTipo.DataValueField = oConsultaTipoLsSel.DataValueField;
                ddlCodConsultaTipo.DataBind();

                ConsultaMotivoLsSel oConsultaMotivoLsSel = new ConsultaMotivoLsSel(Motor, true);
                oConsultaMotivoLsSel.CargarDatos();
                ddlCodConsultaMotivo.DataSource = oConsultaMotivoLsSel.DataSource;
                ddlCodConsultaMotivo.DataTextField = oConsultaMotivoLsSel.DataTextField;
                ddlCodConsultaMotivo.DataValueField = oConsultaMotivoLsSel.DataValueField;
                ddlCodConsultaMotivo.DataBind();
            }
        }

        #region Código generado por el Diseñador de Web Forms

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: esta llamada al método es requerida por el Diseñador de Web Forms.
            InitializeComponent();
            // InitializeComponent runs first so the Init handler is already subscribed when
            // base.OnInit raises Init; in the other order, Motor would stay null.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new EventHandler(this.lkbNuevo_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.ConsultaMedicaFltUC_Init);
        }

        #endregion


        /// <summary>
        /// Every request builds a new Motor from the certificate in session, and the employee
        /// lookup shares that Motor.
        /// </summary>
        private void ConsultaMedicaFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string sMensajeError = "";
            lblMensajes.Text = "";

            // Both checks are separate ifs, so when both fail the employee message overwrites the
            // date one. For example, a date of "abc" with code "12x" shows only "Empleado no
            // válido". An empty box is not an error in either check.
            if (txtFecha.Text != "" && !Validar.EsFecha(txtFecha.Text)) sMensajeError = "La Fecha no es válida";
            if (!txtCodEmpleado.Text.Equals(string.Empty) && !Validar.EsNumero(txtCodEmpleado.Text)) sMensajeError = "Empleado no válido";

            if (sMensajeError == "") CargarDataGrid();
            else lblMensajes.Text = sMensajeError;

        }

        private void CargarDataGrid()
        {
            try
            {
                using (var oConsultaMedicaPrc = new ConsultaMedicaPrc(Motor))  // Using
                {
                    var oCmd = oConsultaMedicaPrc.CargarFiltro((ddlCodAreaMedica.SelectedItem.Text == "(todo)" ? "" : ddlCodAreaMedica.SelectedItem.Value.ToString()), (ddlCodConsultaTipo.SelectedItem.Text == "(todo)" ? "" : ddlCodConsultaTipo.SelectedItem.Value.ToString()), txtCodEmpleado.Text, txtFecha.Text, (ddlCodConsultaMotivo.SelectedItem.Text == "(todo)" ? "" : ddlCodConsultaMotivo.SelectedItem.Value.ToString()));
                    this.FiltroEstandarUC1.CargarDatosCommand(oCmd);
                }  // Using
            }
            catch (Exception ex)
            {
                // The error is logged through UtilHG.EventoCatch and shown in lblMensajes, and it
                // is not rethrown, so the page still renders.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.InicioTamanoSesion);
            Response.Redirect("Default.aspx?IdMenu=SSCM&IdControl=SS/ConsultaMedicaUC&Modo=I");

        }

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sEmpleado = "";
            // The name is looked up only for a non-empty numeric code. An empty code clears the
            // name and shows no message.
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text)) sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            string sMensajeError = "";
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text)) sMensajeError = "El Código del Empleado no es válido";

            if (sMensajeError == "")
            {
                if (txtCodEmpleado.Text != "")
                {
                    // With a valid code of "123" that the lookup doesn't find, the name box stays
                    // blank and "El Empleado no existe" is shown.
                    if (sEmpleado == "") sMensajeError = "El Empleado no existe";
                    else txtEmpleado.Text = sEmpleado;
                }
            }

            lblMensajes.Text = sMensajeError;
        }

        #region IUserControlFiltro Members

        public override void Configuracion()
        {
            //NOTA: Las banderas para los botones nuevo/eliminar en modo ventana son independientes de los botones
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            // The key is read before the try, so a missing key is not caught here. A non-numeric
            // value fails in decimal.Parse inside the try and is shown in lblMensajes.
            string sCodConsultaMedica = ParametrosReservados["CODCONSULTAMEDICA"];
            try
            {
                using (var oConsultaMedicaBD = new ConsultaMedicaBD(Motor))  // Using
                {
                    oConsultaMedicaBD.Borrar(decimal.Parse(sCodConsultaMedica));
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
