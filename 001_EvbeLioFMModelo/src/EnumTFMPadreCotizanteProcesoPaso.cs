/*
 * Step codes grouped by suffix: unsuffixed steps 101 to 105 with Reportar_NovedadA at 100, the
 * TIPS steps 111 to 114, and the R steps 121 to 125.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumTFMPadreCotizanteProcesoPaso
    {
        ReportarNovedad = 101, 
        ValidarNovedadAfiliacion = 102,
        ValidarNovedadIngresosRecaudos = 103, ProcesoFinalizado = 104, MensaulidadPago = 105,

        Reportar_NovedadA = 100,
        ReportarNovedadTIPS = 111, ValidarNovedadAfiliacionTIPS = 112,
        ValidarNovedadIngresosRecaudosTIPS = 113, ProcesoFinalizadoTIPS = 114, 

        ReportarNovedadR = 121, ValidarNovedadAfiliacionR = 123,
        ValidarNovedadIngresosRecaudosR = 122, ProcesoFinalizadoR = 124, MensaulidadPagoR = 125,
        


    }
}
