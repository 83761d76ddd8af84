/*
 * Traslado states 2 and 3, the same numbers as EnumEstadoPrestacionTraslado.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumEstadosPuedeGestionarTraslado
    {
        EnValidaciónDocumental = 2,

        EnSustanciacion = 3,
    }
}
