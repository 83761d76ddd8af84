/*
 * Novedad states of the PadreCotizante flow, coded from 101, apart from EnumFMEstadoNovedad (up to
 * 99) and EnumFMEstadoNovedadCotizante (from 201). After 112 the codes jump to 122 and 197.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumFMPadreCotizanteEstadoNovedad
    {
        NovedadReportada = 101, 
        SolicitudIniciada = 102, NovedadPreAprobada = 103, NovedadAprobada = 104,NovedadRechazada = 105,NovedadCancelada = 106,
        NovedadDevueltaAfiliación = 107, NovedadDevueltaIngresosRecaudos = 108,
        SolicitudFinalizada = 109,
        PendientePagare = 110,
        NovedadAprobadaPorReportar = 111,
        MensualidaPago = 112,
        NovedadReportada_actualizacion = 122,
        Cambio_padre_cotizante = 197

    }
}
