using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvbeLio.ED.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;

namespace EvbeLio.ED.Web
{
    public class EvaluacionMetaUC : UserControl
    {
        protected TextBox txtCodEvaluacionMeta;
        protected TextBox txtCalificacion;
        protected Button btnAceptar;
        protected Label lblMensajes;
        /// <summary>
        /// Set from the request on every load, postbacks included, so the Modo value in the address
        /// decides between insert and update when Aceptar is pressed.
        /// </summary>
        private string sModo;
        protected TextBox txtEvaluacionMeta;
        protected DropDownList ddlCodEvaluacion;
        protected TextBox txtEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;
        private Motor Motor;

        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

        private void Page_Load(object sender, EventArgs e)
        {
            // Modo (Nuevo o Modificar)
            sModo = this.Page.Request.Params["Modo"];

            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Wires the employee search button to a client-side lookup that targets txtCodEmpleado
            // and txtEmpleado by ID.
            btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", "txtCodEmpleado", "txtEmpleado"));

            if (!this.Page.IsPostBack)
            {
                //Cargar Lista
                EvaluacionLsSel ls = new EvaluacionLsSel(this.Motor, false);
                ls.CargarDatos();
                ddlCodEvaluacion.DataSource = ls.DataSource;
                ddlCodEvaluacion.DataTextField = ls.DataTextField;
                ddlCodEvaluacion.DataValueField = ls.DataValueField;
                // The drop-down must be bound before CargarDatos runs below, because the stored
                // evaluation code is selected by finding an existing item with that value.
                ddlCodEvaluacion.DataBind();
                // Si entra a modificar, carga los datos en los controles.
                if (sModo == "U") CargarDatos(decimal.Parse(this.Page.Request.Params["CodEvaluacionMeta"]));
            }
        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es exigida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            // InitializeComponent attaches the Init handler, so it has to run before base.OnInit
            // raises Init.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            // Responder ante los event handlers
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(EvaluacionMetaUC_Init);
        }
        #endregion


        /// <summary>
        /// Metodo para cargar los datos actualocestar de tabla para modificarlos
        /// </summary>
        /// <param name="dConsecutivo">Identificador del registro con el que se cargan los datos del registro para Modificar</param>
        private void CargarDatos(decimal dConsecutivo)
        {
            EvaluacionMetaBD obEvaluacionMeta = new EvaluacionMetaBD(Motor);
            try
            {
                //Carga de las variables los detalles del registro acutal de la tabla
                obEvaluacionMeta.Seleccionar(dConsecutivo);
                EvaluacionMetaDs.EvaluacionMeta_TEDDataTable LTabla = (EvaluacionMetaDs.EvaluacionMeta_TEDDataTable)obEvaluacionMeta.DataSource;
                // Exactly one row is required; zero or several rows leave the fields as they are
                // and report how many rows were read.
                if (LTabla.Rows.Count == 1)
                {
                    EvaluacionMetaDs.EvaluacionMeta_TEDRow LRow = (EvaluacionMetaDs.EvaluacionMeta_TEDRow)LTabla.Rows[0];
                    // Carga actual de los datos del dataset
                    txtCodEvaluacionMeta.Text = dConsecutivo.ToString();
                    txtEvaluacionMeta.Text = LRow.EvaluacionMeta;
                    // The evaluation is matched against item values, not display text.
                    ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(LRow.CodEvaluacion.ToString()));
                    txtCodEmpleado.Text = LRow.CodEmpleado.ToString();
                    // txtEmpleado is filled from bsBuscarDescripcionEmpleado.Valor for the loaded
                    // code, so the employee check in btnAceptar_Click sees the looked-up text.
                    txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                    txtCalificacion.Text = LRow.Calificacion.ToString();
                }
                else
                {
                    lblMensajes.Text = "No se puede editar. Registros leidos=" + LTabla.Rows.Count.ToString();
                }
            }
            catch (Exception ex) { lblMensajes.Text = ex.Message; }
        }

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            EvaluacionMetaBD obEvaluacionMeta = new EvaluacionMetaBD(Motor);       
		    
            string sError = "";
            // This check stands apart from the else-if chain below, and any failing check in that
            // chain replaces its message. For example, an empty description with code "abc" shows
            // the employee-code message.
            if (txtEvaluacionMeta.Text == "") sError = "Debe ingresar la Descripcion para la Meta";
            if (ddlCodEvaluacion.Items.Count == 0) sError= "Debe escoger una Evaluacion";
            else if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sError = "El Codigo del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "") sError = "El Empleado no esta registrado";
            else if (!Validar.EsNumero(txtCalificacion.Text)) sError= "El Valor de la Calificacion es Requerido";

            if (sError == "")
            {
                try
                {
                    // Any parse failure or database error in either branch is caught, and its
                    // message is shown instead of redirecting.
                    if (sModo == "I")
                    {
					    // In insert mode the key is also parsed from txtCodEvaluacionMeta, so that
					    // box must hold a number for the insert to proceed.
					    obEvaluacionMeta.Insertar(decimal.Parse(txtCodEvaluacionMeta.Text),
	txtEvaluacionMeta.Text,decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),decimal.Parse(txtCodEmpleado.Text),decimal.Parse(txtCalificacion.Text));
                        // Regresa
                        Response.Redirect(NavegarControl.Ejecutar(this, "EvaluacionMeta", sModo));
                    }
                    else if (sModo == "U")
                    {
					    obEvaluacionMeta.Actualizar(decimal.Parse(txtCodEvaluacionMeta.Text), 
	txtEvaluacionMeta.Text,decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),decimal.Parse(txtCodEmpleado.Text),decimal.Parse(txtCalificacion.Text));
                        // Regresa
                        Response.Redirect(NavegarControl.Ejecutar(this, "EvaluacionMeta", sModo));
                    }
                    else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                }
                catch (Exception ex) { lblMensajes.Text = ex.Message; }
            }
            else lblMensajes.Text = sError;
        }

        private void EvaluacionMetaUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            // Built after Motor, which it receives.
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }
    }
}
