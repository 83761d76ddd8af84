/*
 * Procedure states coded 1 to 4; a default 0 matches no name.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumEstadoTramite
    {
        Radicada = 1, EnRevisionGALBEDEX = 2, Notificacion = 3, EnCompletitudDocumental = 4
    }
}
