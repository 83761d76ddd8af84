namespace FendaNo.Modelo.PP.TO
{
    /// <summary>
    /// Same members and values as EnumEstadoHistoriaSal_TO. Keep the two aligned.
    /// </summary>
    public enum EnumEstadoHistoriaLab_TO
    {
        Generado = 1,
        Aprobado = 2,
        Aprobado_Final = 3,
        Solicitud_Revision_Externa = 4,
        Devuelto_Revision_Externa = 5,
        Modificado = 6,
        Inconsistencias = 7,
        RespuestaInconsistencias = 8,
        // TO ValidacionInformacionPrc (row pending review; the code EvbeLio.PE.Modelo.EnumEstadoHistoriaLab gives Pendiente) and
        // TO ValidacionInformacionCertificacionPrc (row in force): Vigente shown by no file, next free number
        Pendiente = 9,
        Vigente = 10
    }
    public enum EnumEstadoHistoriaSal_TO
    {
        Generado = 1,
        Aprobado = 2,
        Aprobado_Final = 3,
        Solicitud_Revision_Externa = 4,
        Devuelto_Revision_Externa = 5,
        Modificado = 6,
        Inconsistencias = 7,
        RespuestaInconsistencias = 8,
        // TO ValidacionInformacionCertificacionPrc (row in force): code shown by no file, next free number
        Vigente = 9
    }

    public enum EnumEstadoInternoCertificacion_TO
    {
        FaltaInformacion = 1,
        DatosInconsistentes = 2,
        EnProceso = 3,
        Finalizado = 4
    }

    public enum EnumEstadoPasoCert_TO
    {
        EnProceso = 1,
        Resuelto = 2,
        Devuelto = 3,
        Rechazado = 4,
        CerrarSolicitud = 5,
        // TO ValidacionInformacionCertificacionPrc (certification completed): code shown by no file, next free number
        Completado = 6
    }

    public enum EnumEstadoPensionado_TO
    {
        Nuevo = 1,
        Confirmado = 2
    }
    public enum EnumMotivoCertificacion_TO
    {
        Pension = 1,
        Auxilio = 2,
        Cesantias = 3,
        BonosPensionales = 4,
        TrasladoAportes = 5
    }

    public enum EnumPPCarpeta_TO
    {
        Docente = 0,
        Entidad = 1,
        // folder of the finished certification's documents (PE CertificacionBaseController); read by name, next free number
        Finaliza = 2
    }

    /// <summary>
    /// Values run 1 to 4 and then 100 to 102. Nothing in between is named.
    /// </summary>
    public enum EnumPPEstadoCertificacion_TO
    {
        CertificacionEnTramite = 1,
        CertificacionAprobada = 2,
        CertificacionRechazada = 3,
        CertificacionCancelada = 4,
        SolicitudIniciada = 100,
        SolicitudFinalizada = 101,
        CertificacionDevuelta = 102
    }

    public enum EnumPPResponsable_TO
    {
        Docente = 1,
        SE = 2,
        GALBEDEX = 3
    }

    public enum EnumPPSharepointCarpeta_TO
    {
        Docente = 0,
        Entidad = 1,
        // RUTA stored with those documents (by name); next free number
        Finaliza = 2
    }

    /// <summary>
    /// No explicit values, so Laboral is 0 and Salarial is 1. Laboral is also the default, and
    /// reordering the members swaps their numbers.
    /// </summary>
    public enum EnumTipoHistoria_TO
    {
        Laboral,
        Salarial
    }
}
