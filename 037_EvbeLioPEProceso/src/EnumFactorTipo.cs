/*
 * Fixes Detalle at 1 and Total at 2, so casts yield these codes.
 */
namespace EvbeLio.PE.Proceso
{
    public enum EnumFactorTipo
    {
        Detalle = 1,
        Total = 2
    }
}
