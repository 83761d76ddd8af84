/*
 * Time kinds; Total is 0, so it is the enum's default value.
 */
namespace EvbeLio.PE.Proceso
{
    public enum EnumTipoTiempo
    {
        Total =0,
        Ausencias =1
    }
}
