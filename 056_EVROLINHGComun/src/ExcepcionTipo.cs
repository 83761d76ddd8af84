namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Values start at 1, so default(ExcepcionTipo) is 0 and matches no member. Code comparing raw
    /// numbers relies on these explicit values.
    /// </summary>
    public enum ExcepcionTipo
    {
        /// <summary>
        /// Excepcion de tipo Exitoso para notificar sin inconvenientes la culminacion de una accion
        /// </summary>
        EXITOSO = 1,
        /// <summary>
        /// Excepcion de tipo Informativo informa que una solicitud de algo se ha procesado sin problemas
        /// </summary>
        INFORMACION = 2,
        /// <summary>
        /// Excepcion de tipo Advertencia que informa que una acción se ha realizado pero la ejecución del código obtuvo algunas fallas
        /// </summary>
        ADVERTENCIA = 3,
        /// <summary>
        /// Excepcion de tipo Error que informa que una acción se no se ha realizado
        /// </summary>
        ERROR = 4,
        // Names under which the web base classes (058 IUserControl, IUserControlFiltro, GestorConsultaUC,
        // ProcesoContinuoController) read these kinds; the last three are kinds of their own.
        Informacion = INFORMACION,
        Advertencia = ADVERTENCIA,
        Error = ERROR,
        Interrogacion = 5,
        Cuerpo = 6,
        Aplicacion = 7,
        // names under which the module screens (034, 060, 054, 015, 028) report these same kinds
        Informativo = INFORMACION,
        Informativa = INFORMACION,
        INFO = INFORMACION,
        Mensaje = INFORMACION,
        Alerta = ADVERTENCIA,
        Atencion = ADVERTENCIA,
        Validacion = ADVERTENCIA,
        Valida = ADVERTENCIA,
        BASEDATOS = ERROR,
        // names under which 021's (ED) screens report them: business (ApplicationException) and system errors;
        // 012's EditorConsultasController reports with Info and Sistema; Ninguna comes with success messages
        Informar = INFORMACION,
        Info = INFORMACION,
        Negocio = ADVERTENCIA,
        Sistema = ERROR,
        Excepcion = ERROR,
        Ninguna = EXITOSO,
        Restriccion = 8,
        // names under which 049's (EL) screens report these same kinds
        Información = INFORMACION,
        Message = INFORMACION,
        Exito = EXITOSO,
        Exitoso = EXITOSO,
        Precaucion = ADVERTENCIA,
        Valid = ADVERTENCIA,
        Logica = ERROR,
        Bloqueante = ERROR,
        Excepcion_No_Controlada = ERROR,
        AppException = ERROR,
        // 017's processes
        Datos = BASEDATOS,
        // names under which 055's (PP) screens report these same kinds: success, a created process,
        // information, invalid data, and internal, data-access, critical, fatal or delivery errors
        Correcto = EXITOSO,
        Ninguno = EXITOSO,
        GENERADA = EXITOSO,
        MESNAJEINFORMACION = INFORMACION,
        Invalido = ADVERTENCIA,
        Interno = ERROR,
        AccesoDatos = ERROR,
        Critico = ERROR,
        Fatal = ERROR,
        // 055 CertificacionController: a validation message shown to the user
        ValidacionCliente = ADVERTENCIA,
        Delivery = ERROR,
        // a business message that does not stop the screen (055 PensionadoConsultaController)
        NoFatal = ADVERTENCIA,
        // names under which 060's (CL) screens report these same kinds
        Modificado = EXITOSO,
        Information = INFORMACION,
        Note = INFORMACION,
        // names under which 054's (PE) screens report these same kinds: success, business-rule (ApplicationException)
        // messages, and internal or unexpected errors
        Correcta = EXITOSO,
        Invalida = ADVERTENCIA,
        ILogica = ADVERTENCIA,
        Uso = ADVERTENCIA,
        Interna = ERROR,
        Inesperado = ERROR
    }
}
