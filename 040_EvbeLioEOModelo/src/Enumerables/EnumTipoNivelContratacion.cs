/*
 * Maps two codes, 1 and 2; the default value 0 matches neither.
 */
namespace EvbeLio.EO.Modelo.Enumerables
{
    public enum EnumTipoNivelContratacion
    {
        PENSIONADO_A = 1,
        PENSIONADO_E = 2
    }
}
