/*
 * Cotizante novedad states coded in the 200s; 204 to 208 have no name.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumFMEstadoNovedadCotizante
    {
        NovedadReportada = 201, 
        NovedadAprobada = 202,
        NovedadCancelada = 203,
        SolicitudIniciada = 209, SolicitudFinalizada = 210,
    }
}
