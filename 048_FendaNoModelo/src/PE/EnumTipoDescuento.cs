/*
 * A single discount code, 40; no other value has a name.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumTipoDescuento
    {
        CesantiasPignoradas = 40
    }
}
