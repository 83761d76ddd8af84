/*
 * Its only member, NovedadCotizante, is 0, the enum's default value.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumFMArchivo
    {
        NovedadCotizante = 0
    }
}
