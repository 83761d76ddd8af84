/*
 * Phases coded 1 to 4 in the order listed; 0 has no name.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumFMPadreCotizanteFase
    {
        Registro=1, CargueDocumentos = 2, PendientePagare = 3, CargueMensualidad = 4
    }
}
