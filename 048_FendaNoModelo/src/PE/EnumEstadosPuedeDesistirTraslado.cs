/*
 * Eleven of EnumEstadoPrestacionTraslado's numbers under the same names: 1 to 5, 7, 9, 11 to 13
 * and 15, leaving out 6, 8, 14 and everything from 16 up. Enum.IsDefined on this type tells
 * whether a traslado state number is in the set.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumEstadosPuedeDesistirTraslado
    {
        SolicitudTrasladoIniciada = 1,

        EnValidaciónDocumental = 2,

        EnSustanciacion = 3,

        ValidaciónDocumentosDevuelta = 4,

        SolicitudSustanciacionDevuelta = 5,

        EnLiquidacion = 7,

        EnValidaciónLiquidacion = 9,

        LiquidacionAprobadaGALBEDEX = 11,

        LiquidacionDevueltaGALBEDEX = 12,

        EnRespuestaPrestacion = 13,

        ProcesoActoAdministrativo = 15
    }
}
