/*
 * Names one code, ACTIVO as 1; the default value 0 stays unnamed.
 */
namespace EvbeLio.EO.Modelo.Enumerables
{
    public enum EnumTipoVinculacionEstado
    {
        ACTIVO = 1
    }
}
