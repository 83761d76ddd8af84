/*
 * Names one code, ACTUAL as 2; the default value 0 stays unnamed.
 */
namespace EvbeLio.EO.Modelo.Enumerables
{
    public enum EnumTipoReg
    {
        ACTUAL = 2
    }
}
