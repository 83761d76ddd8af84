/*
 * Two payment states, 1 and 2; a zero default names neither.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumEstadoPagoCesantia
    {
        Reportado = 1,
        Confirmado = 2,
    }
}
