/*
 * Traslado request states 1 to 27 with 10 missing, plus three closing states at 97 to 99. The
 * codes match EnumEstadoPrestacionBono member for member. EnumEstadosPuedeAdjuntarTraslado,
 * EnumEstadosPuedeDesistirTraslado, EnumEstadosPuedeGestionarTraslado and EnumEstadosPagosTraslado
 * reuse these numbers, so a cast keeps its meaning only where the number exists in both sets.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumEstadoPrestacionTraslado
    {
        SolicitudTrasladoIniciada = 1,

        EnValidaciónDocumental = 2,

        EnSustanciacion = 3,

        ValidaciónDocumentosDevuelta = 4,

        SolicitudSustanciacionDevuelta = 5,

        SolicitudSustanciacionRechazada = 6,

        EnLiquidacion = 7,

        EnValidaciónCuotasParte = 8,

        EnValidaciónLiquidacion = 9,

        /// <summary>
        /// Code 10 is unused, so 9 is followed directly by 11.
        /// </summary>
        LiquidacionAprobadaGALBEDEX = 11,

        LiquidacionDevueltaGALBEDEX = 12,

        EnRespuestaPrestacion = 13,

        LiquidacionDevueltaCuotasPartes = 14,
        ProcesoActoAdministrativo = 15,
        ValidandoActoAdministrativo = 16,

        ProcesoActoDevuelto = 17,

        ActoAdministrativoAprobado = 18,
        /// <summary>
        /// Marcado en nomina FNA
        /// </summary>
        ConfirmacionPago = 19,

        Marcado = 20,
        Finalizada = 21,

        ProcesoActoDevueltoGALBEDEX = 22,

        AprobadaPago = 23,

        AsignadaCronograma = 24,

        ReportadaPagador = 25,

        Pagada = 26,

        PagoRechazado = 27,

        /// <summary>
        /// Closing states sit at 97 to 99, apart from the 1 to 27 run.
        /// </summary>
        FinalizadaVencimientoTerminos = 97,
        SolicitudRechazada = 98,
        SolicitudDesistida = 99,
    }
}
