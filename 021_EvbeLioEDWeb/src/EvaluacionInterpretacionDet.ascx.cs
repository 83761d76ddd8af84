namespace EvbeLio.ED.Web
{
    #region

    using System;

    using EVROLIN.HG.BD;
    using EvbeLio.ED.BD;

    #endregion

    /// <summary>
    ///     Control de usuario para la interfaz del mantenimiento EvaluacionInterpretacionDetUC
    /// </summary>
    public class EvaluacionInterpretacionDet : System.Web.UI.UserControl
    {
        #region Definición de campos privados

        protected System.Web.UI.WebControls.TextBox txtRangoInferior;

        protected System.Web.UI.WebControls.TextBox txtRangoSuperior;

        protected System.Web.UI.WebControls.TextBox txtInterpretacion;

        protected System.Web.UI.WebControls.Button btnAceptar;

        protected System.Web.UI.WebControls.Label lblMensajes;

        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacionInterpretacion;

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
            // Modo is re-read from the request on every load and is not kept in view state, so the
            // postback URL must still carry it. "I" inserts, "U" updates, and anything else,
            // including a missing value, only shows a message.
            sModo = this.Page.Request.Params["Modo"];

            // The list is bound only on the first load; postbacks keep items and selection through
            // view state.
            if (!this.Page.IsPostBack)
            {
                EvaluacionInterpretacionLsSel _EvaluacionInterpretacionLsSel = new EvaluacionInterpretacionLsSel(Motor, false);
                _EvaluacionInterpretacionLsSel.CargarDatos();
                ddlCodEvaluacionInterpretacion.DataSource = _EvaluacionInterpretacionLsSel.DataSource;
                ddlCodEvaluacionInterpretacion.DataTextField = _EvaluacionInterpretacionLsSel.DataTextField;
                ddlCodEvaluacionInterpretacion.DataValueField = _EvaluacionInterpretacionLsSel.DataValueField;
                ddlCodEvaluacionInterpretacion.DataBind();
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
            // InitializeComponent runs first so the Init handler that builds Motor is attached
            // before base.OnInit raises Init.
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
            this.Init += new System.EventHandler(this.EvaluacionInterpretacionDet_Init);
        }

        #endregion

        #region Evento botones

        /// <summary>
        /// Evento Init del userControl
        /// </summary>
        /// <param name="sender">No se usa</param>
        /// <param name="e">No se usa</param>
        private void EvaluacionInterpretacionDet_Init(object sender, EventArgs e)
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
            // Both bounds go through decimal.Parse under the current culture. With a comma decimal
            // separator, "7,5" is 7.5. Empty or non-numeric text throws, the message is shown and
            // nothing is saved.
            EvaluacionInterpretacionDetBD _EvaluacionInterpretacionDetBD = new EvaluacionInterpretacionDetBD(Motor);

            try
            {
                // The interpretation code always comes from the list selection, in both insert and
                // update.
                if (this.sModo == "I")
                    _EvaluacionInterpretacionDetBD.Insertar(decimal.Parse(this.ddlCodEvaluacionInterpretacion.SelectedItem.Value), decimal.Parse(this.txtRangoInferior.Text), decimal.Parse(this.txtRangoSuperior.Text), this.txtInterpretacion.Text);
                else if (this.sModo == "U")
                    _EvaluacionInterpretacionDetBD.Actualizar(decimal.Parse(this.ddlCodEvaluacionInterpretacion.SelectedItem.Value), decimal.Parse(this.txtRangoInferior.Text), decimal.Parse(this.txtRangoSuperior.Text), this.txtInterpretacion.Text);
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
