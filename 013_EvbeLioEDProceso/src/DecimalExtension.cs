/*
 * Nullable decimal check that is true only when a value exists and exceeds zero.
 */
namespace EvbeLio.ED.Proceso
{
    public static class DecimalExtension
    {
        public static bool TieneValorMayorACero(this decimal? valor)
        {
            return valor.HasValue && valor.Value > 0;
        }
    }
}
