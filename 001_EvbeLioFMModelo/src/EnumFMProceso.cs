/*
 * Process codes: 1 for ReportarNovedad, 101 for its PadreCotizante variant.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumFMProceso
    {
        ReportarNovedad = 1,        
        ReportarNovedadPadreCotizante = 101

    }
}
