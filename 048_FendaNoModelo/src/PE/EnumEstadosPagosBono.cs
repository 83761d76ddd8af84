/*
 * Payment states 23 and 24, the same numbers as EnumEstadoPrestacionBono's AprobadaPago and
 * AsignadaCronograma.
 */
using FendaNo.Modelo.FM;

namespace FendaNo.Modelo.PE
{
    public enum EnumEstadosPagosBono
    {
        AprobadaPago = 23,
        AsignadaCronograma = 24
    }
}
