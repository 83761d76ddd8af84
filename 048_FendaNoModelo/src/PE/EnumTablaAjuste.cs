/*
 * Two adjustment choices, 1 and 2; an unset zero picks neither.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumTablaAjuste
    {
        IPC = 1,

        SinAjuste = 2
    }
}
