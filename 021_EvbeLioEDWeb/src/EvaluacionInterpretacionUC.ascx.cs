namespace EvbeLio.ED.Web
{
    #region

    using System;

    using EVROLIN.HG.BD;
    using EvbeLio.ED.BD;

    #endregion

    /// <summary>
    ///     Control de usuario para la interfaz del mantenimiento EvaluacionInterpretacionUC
    /// </summary>
    public class EvaluacionInterpretacionUC : System.Web.UI.UserControl
    {
        #region Definición de campos privados

        protected System.Web.UI.WebControls.TextBox txtCodEvaluacionInterpretacion;

        protected System.Web.UI.WebControls.TextBox txtEvaluacionInterpretacion;

        protected System.Web.UI.WebControls.Button btnAceptar;

        protected System.Web.UI.WebControls.Label lblMensajes;

        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacionTipo;

        /// <summary>
        ///     Modo desde el que se entra al mantenimiento
        /// </summary>
        private string sModo = "";

        /// <summary>
        /// Motor de base de datos
        /// </summary>
        private Motor Motor;

        #endregion

        #region Métodos de la página

        /// <summary>
        ///     Se ejecuta cada vez que la página ASPX es llamada en el cliente
        /// </summary>
        /// <param name="sender">
        ///     El que dispara el evento, en este caso la Página
        /// </param>
        /// <param name="e">
        ///     El evento disparado
        /// </param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Modo is read again on each request. Only "I" and "U" save; any other value shows the
            // missing-parameter message.
            sModo = this.Page.Request.Params["Modo"];

            if (!this.Page.IsPostBack)
            {
                // Bound once; on postbacks view state keeps the selection that btnAceptar_Click
                // reads.
                EvaluacionLsSel _EvaluacionLsSel = new EvaluacionLsSel(Motor, false);
                _EvaluacionLsSel.CargarDatos();
                ddlCodEvaluacionTipo.DataSource = _EvaluacionLsSel.DataSource;
                ddlCodEvaluacionTipo.DataTextField = _EvaluacionLsSel.DataTextField;
                ddlCodEvaluacionTipo.DataValueField = _EvaluacionLsSel.DataValueField;
                ddlCodEvaluacionTipo.DataBind();
            }
        }

        #endregion

        #region Métodos generados por el diseñador de Web Forms

        /// <summary>
        ///     Evento Init del userControl
        /// </summary>
        /// <param name="e">
        /// </param>
        protected override void OnInit(EventArgs e)
        {
            // The Init handler that creates Motor must be attached before base.OnInit raises Init.
            this.InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///     Método necesario para admitir el Diseñador, no se puede modificar
        ///     el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EvaluacionInterpretacionUC_Init);
        }

        #endregion

        #region Evento botones

        /// <summary>
        /// Evento Init del userControl
        /// </summary>
        /// <param name="sender">No se usa</param>
        /// <param name="e">No se usa</param>
        private void EvaluacionInterpretacionUC_Init(object sender, EventArgs e)
        {
            //Nos creamos un motor
            this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }
        /// <summary>
        ///     Evento que se dispara cada vez que se hace click en el botón btnAceptar
        /// </summary>
        /// <param name="sender">
        ///     Viene del evendo
        /// </param>
        /// <param name="e">
        ///     El evento
        /// </param>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            EvaluacionInterpretacionBD _EvaluacionInterpretacionBD = new EvaluacionInterpretacionBD(Motor);

            try
            {
                // The code comes from txtCodEvaluacionInterpretacion and the description from
                // txtEvaluacionInterpretacion; a non-numeric code throws and its message is shown.
                if (this.sModo == "I")
                    _EvaluacionInterpretacionBD.Insertar(decimal.Parse(this.ddlCodEvaluacionTipo.SelectedItem.Value), decimal.Parse(this.txtCodEvaluacionInterpretacion.Text), this.txtEvaluacionInterpretacion.Text);
                else if (this.sModo == "U")
                    _EvaluacionInterpretacionBD.Actualizar(decimal.Parse(this.ddlCodEvaluacionTipo.SelectedItem.Value), decimal.Parse(this.txtCodEvaluacionInterpretacion.Text), this.txtEvaluacionInterpretacion.Text);
                else
                    this.lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = ex.Message;
            }
        }

        #endregion
    }
}
