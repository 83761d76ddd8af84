/*
 * Ruling states numbered 1 to 14 without gaps; the first nine carry the same numbers as the
 * matching EnumEstadoConciliacion states.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumEstadoFallo
    {
        Solicitado = 1,
        EnValidacion = 2,
        EnSustaciacion = 3,
        AprobadaPago = 4,
        ValidacionDocumentosDevuelta = 5,
        SolicitudSustanciacionDevuelta = 6,
        SolicitudSustanciacionRechazada = 7,
        Finalizado = 8,
        /// <summary>
        /// Solicitud Pago Devuelto
        /// </summary>
        SolicitudPagoDevuelto = 9,
        /// <summary>
        /// Value 10, the same number EnumEstadoConciliacion's EnLiquidacion gets implicitly by
        /// following 9.
        /// </summary>
        EnLiquidacion = 10,
        Liquidado = 11,
        LiquidacionConfirmada = 12,
        AsignadaCronograma = 13,
        ReportadaPagador = 14
    }
}
