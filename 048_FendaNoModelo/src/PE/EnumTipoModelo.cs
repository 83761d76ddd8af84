/*
 * Two model kinds, 1 and 2; a default zero names neither.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumTipoModelo
    {
        Fallos = 1,
        Conciliaciones = 2
    }
}
