/*
 * Inactivo is 0, so an unset value reads as Inactivo.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumFMPadreCotizanteEstado
    {
        Inactivo = 0, Activo = 1,
    }
}
