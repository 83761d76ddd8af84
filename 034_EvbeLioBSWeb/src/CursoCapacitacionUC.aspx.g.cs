namespace EvbeLio.BS.Web
{
    
    
    /// <summary>
    /// Clase CursoCapacitacionUC.
    /// </summary>
    /// <remarks>
    /// Clase CursoCapacitacionUC heredada de EVROLIN.HG.Web.IUserControl.
    /// </remarks>
    public partial class CursoCapacitacionUC : EVROLIN.HG.Web.IUserControl
    {
        
        #region ESTADO

        #region init
        protected override void OnInit(global::System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        #endregion

        #region initcomponent
        private void InitializeComponent()
        {
            this.txtCodInstitucion.TextChanged += new global::System.EventHandler(this.txtCodInstitucion_TextChanged);
            this.txtCodCiudad.TextChanged += new global::System.EventHandler(this.txtCodCiudad_TextChanged);
            this.txtCodEmpleadoResponsable.TextChanged += new global::System.EventHandler(this.txtCodEmpleadoResponsable_TextChanged);
            this.ddlEstado.SelectedIndexChanged += new global::System.EventHandler(this.ddlEstado_SelectedIndexChanged);
            this.btnAceptar.Click += new global::System.EventHandler(this.btnAceptar_Click);
            this.btnEliminarOder.Click += new global::System.EventHandler(this.btnEliminarOder_Click);
            this.btnAdicionarOrder.Click += new global::System.EventHandler(this.btnAdicionarOrder_Click);
            this.btnBuscar.Click += new global::System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CursoCapacitacionUC_Init);
        }
        #endregion
        #endregion
        
        /// <summary>Método auto-generado. No modificar el contenido del método con el editor de código.</summary>   
        #region ControlReferences
        
        /// <summary>
        /// Control btnCodInstitucion.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnCodInstitucion;
        
        /// <summary>
        /// Control txtCodInstitucion.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCodInstitucion;
        
        /// <summary>
        /// Control btnCodCiudad.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnCodCiudad;
        
        /// <summary>
        /// Control txtCodCiudad.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCodCiudad;
        
        /// <summary>
        /// Control btnCodEmpleadoResponsable.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnCodEmpleadoResponsable;
        
        /// <summary>
        /// Control txtCodEmpleadoResponsable.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleadoResponsable;
        
        /// <summary>
        /// Control txtIntensidad.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtIntensidad;
        
        /// <summary>
        /// Control txtNivel.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtNivel;
        
        /// <summary>
        /// Control txtCupo.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCupo;
        
        /// <summary>
        /// Control txtCostoTotal.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCostoTotal;
        
        /// <summary>
        /// Control txtCalificacionCurso.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCalificacionCurso;
        
        /// <summary>
        /// Control txtCostoIndividual.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCostoIndividual;
        
        /// <summary>
        /// Control ddlCodMedidaTiempo.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlCodMedidaTiempo;
        
        /// <summary>
        /// Control txtInstitucion.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtInstitucion;
        
        /// <summary>
        /// Control ddlCodAreaConocimiento.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlCodAreaConocimiento;
        
        /// <summary>
        /// Control ddlCodModalidadAcademica.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlCodModalidadAcademica;
        
        /// <summary>
        /// Control txtCiudad.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCiudad;
        
        /// <summary>
        /// Control txtEmpleado.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        
        /// <summary>
        /// Control txtObs.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtObs;
        
        /// <summary>
        /// Control btnAceptar.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        
        /// <summary>
        /// Control lblMensajes.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        
        /// <summary>
        /// Control txtFechaHoraIni.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtFechaHoraIni;
        
        /// <summary>
        /// Control txtFechaHoraFin.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtFechaHoraFin;
        
        /// <summary>
        /// Control ddlTipoCurso.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlTipoCurso;
        
        /// <summary>
        /// Control txtLugar.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtLugar;
        
        /// <summary>
        /// Control ddlEstado.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlEstado;
        
        /// <summary>
        /// Control txtCursoCapacitacion.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCursoCapacitacion;
        
        /// <summary>
        /// Control txtCodCursoCapacitacion.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCodCursoCapacitacion;
        
        /// <summary>
        /// Control chkPublicar.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.CheckBox chkPublicar;
        
        /// <summary>
        /// Control chkAcreditado.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.CheckBox chkAcreditado;
        
        /// <summary>
        /// Control chkActualizaHojaVida.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.CheckBox chkActualizaHojaVida;
        
        /// <summary>
        /// Control chkConfirmacion.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.CheckBox chkConfirmacion;
        
        /// <summary>
        /// Control btnEliminarOder.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnEliminarOder;
        
        /// <summary>
        /// Control lstArchivosAsignados.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.ListBox lstArchivosAsignados;
        
        /// <summary>
        /// Control btnAdicionarOrder.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnAdicionarOrder;
        
        /// <summary>
        /// Control lstArchivos.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.ListBox lstArchivos;
        
        /// <summary>
        /// Control btnBuscar.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnBuscar;
        
        /// <summary>
        /// Control txtNombreArchivo.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtNombreArchivo;
        
        /// <summary>
        /// Control pnlArchivos.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Panel pnlArchivos;
        
        /// <summary>
        /// Control hdCodCursoCapacitacion.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hdCodCursoCapacitacion;
        
        /// <summary>
        /// Control hdCursoCapacitacion.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hdCursoCapacitacion;
        
        /// <summary>
        /// Control hdCodInstitucion.
        /// </summary>
        /// <remarks>
        /// Campo autogenerado.
        /// Para modificar, mueva la declaración del campo desde el archivo de diseñador al archivo de código subyacente.
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hdCodInstitucion;
        #endregion
    }
}
