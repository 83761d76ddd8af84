namespace FendaNo.Modelo.PE
{
    public enum EnumEstadoConciliacion
    {
        Solicitado = 1,
        EnValidacion = 2,
        EnSustaciacion = 3,
        EnAprobacionPago = 4,
        ValidacionDocumentosDevuelta = 5,
        SolicitudSustanciacionDevuelta = 6,
        SolicitudSustanciacionRechazada = 7,
        Finalizado = 8,
        /// <summary>
        /// Solicitud Pago Devuelto
        /// </summary>
        SolicitudPagoDevuelto = 9,
        /// <summary>
        /// No explicit value, so EnLiquidacion takes 10, one past SolicitudPagoDevuelto.
        /// </summary>
        EnLiquidacion,
        /// <summary>
        /// Names 002 FalloPrc and ConciliacionPrc give the ruling/conciliation states. Those that name a state above take
        /// its number; the others are in no file and take the next free numbers past EnumEstadoFallo's 14.
        /// </summary>
        Pendiente = Solicitado,
        EnValidacionDocumentos = EnValidacion,
        Aprobado = EnAprobacionPago,
        DevueltoFaseValidacion = ValidacionDocumentosDevuelta,
        DevueltoSustanciacion = SolicitudSustanciacionDevuelta,
        Rechazado = SolicitudSustanciacionRechazada,
        SinAceptarConsejoDirectivo = 15,
        LiqConteCorregidaMintic = 16,
        PagoParcial = 17,
        Reconocido = 18,
        PagoSancion = 19,
        CorreccionRevisionUgpp = 20,
        NotificadoAjustesDevueltos = 21
    }
}
