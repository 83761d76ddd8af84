namespace EvbeLio.PE.Web {
    
    
    public partial class RespuestaPrestacionFltUC {
        
        /// <summary>
        /// FiltroEstandarUC1 control.
        /// </summary>
        protected global::EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        
        /// <summary>
        /// txtFechaSolicitud control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtFechaSolicitud;
        
        /// <summary>
        /// txtNumeroSolicitud control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtNumeroSolicitud;
        
        /// <summary>
        /// txtFechaRadicacion control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtFechaRadicacion;
        
        /// <summary>
        /// txtNumeroRadicacion control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtNumeroRadicacion;
        
        /// <summary>
        /// ddlGenericoPrestacion control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlGenericoPrestacion;
        
        /// <summary>
        /// ddlPrestacionPrincipal control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlPrestacionPrincipal;
        
        /// <summary>
        /// ddlClasificacion control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlClasificacion;

        /// <summary>
        /// ddlEstadoPrestacion control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlEstadoPrestacion;
        
        /// <summary>
        /// txtCodEmpleado control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        
        /// <summary>
        /// btnEmpleado control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnEmpleado;
        
        /// <summary>
        /// txtEmpleado control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        
        /// <summary>
        /// btnBuscar control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnBuscar;
        
        /// <summary>
        /// lblMensajes control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
