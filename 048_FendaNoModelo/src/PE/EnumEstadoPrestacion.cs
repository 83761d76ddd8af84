namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Codes are not contiguous: 21 to 30, 34 to 36, 40 to 48, then 98 and 99. No member has 31 to
    /// 33 or 37 to 39.
    /// </summary>
    public enum EnumEstadoPrestacion
    {
        SolicitudCertificadoSinObservaciones = 21,   // Solicitud Certificado sin observaciones

        SolicitudCertificadoConObservaciones = 22,   // Solicitud Certificado con observaciones

        RevisiónCertificadoAprobada = 23,   // Revisión Certificado Aprobada

        RevisiónCertificadoDevuelta = 24,   // Revisión Certificado Devuelta

        SolicitudPrestacionRealizada = 25,   // Solicitud Prestación Realizada

        ValidaciónDocumentosAprobada = 26,   // Validación Documentos Aprobada

        ValidaciónDocumentosDevuelta = 27,   // Validación Documentos Devuelta

        ValidaciónPrestacionAprobada = 28,   // Validación Prestación Aprobada

        SolicitudRechazada = 29,   // Solicitud Rechazada

        GestionPrestacionFinalizada = 30,   // Gestión Prestación Finalizada

        ActoAdministrativoDisponible = 34,   // Acto Administrativo Disponible

        ActoAdministrativoAprobado = 35,   // Acto Administrativo Aprobado

        ActoAdministrativoRechazado = 36,   // Acto Administrativo Rechazado

        EnCronogramaPago = 40,

        ReportadaAPagador = 41,

        SolicitudFinalizada = 42,

        SolicitudDevueltaParaRevision = 43,   // Solicitud devuelta para revisión

        Pagada = 44,

        PagoReprogramado = 45,

        AprobadaGalbedex = 46,

        PrestacionIniciada = 98,   // Prestación Iniciada

        SolicitudDesistida = 99,  // Solicitud Desistida

        /// <summary>
        /// Declared after 99 but valued 47, so source order differs from numeric order; sort and
        /// compare by value.
        /// </summary>
        SustanciacionRechazoPago = 47,

        /// <summary>
        /// #51885 - Cuando se niega el pago
        /// </summary>
        SustanciacionRechazoPagoSolicitante = 48,

        /// <summary>
        /// PE ExpedienteController offers the states above this one; code in no file: the next free number.
        /// </summary>
        CuentaLiquidada = 49
    }
}
