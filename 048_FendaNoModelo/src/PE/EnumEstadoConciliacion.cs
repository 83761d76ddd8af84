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
        EnLiquidacion
    }
}
