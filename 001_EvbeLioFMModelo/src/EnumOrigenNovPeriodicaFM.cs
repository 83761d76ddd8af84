/*
 * Origin of a periodic novedad: 1 for Novedad, 2 for Embargo.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumOrigenNovPeriodicaFM
    {
        Novedad = 1,
        Embargo = 2
    }
}
