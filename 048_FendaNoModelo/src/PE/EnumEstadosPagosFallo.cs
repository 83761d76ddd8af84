/*
 * Payment states 12 and 13, matching EnumEstadoFallo's LiquidacionConfirmada and
 * AsignadaCronograma.
 */
using FendaNo.Modelo.FM;

namespace FendaNo.Modelo.PE
{
    public enum EnumEstadosPagosFallo
    {

        LiquidacionConfirmada = 12,
        AsignadaCronograma = 13
    }
}
