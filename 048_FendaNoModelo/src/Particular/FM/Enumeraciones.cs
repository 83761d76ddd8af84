/*
 * Numbers the steps of two processes: EnumFMProcesoPaso uses 1 to 3, while
 * EnumFMPadreCotizanteProcesoPaso keeps blocks at 101–105, 111–114 and 121–125, so their codes
 * never overlap.
 */
namespace FendaNo.Modelo.Particular.FM
{
    public enum EnumFMPadreCotizanteProcesoPaso
    {
        ReportarNovedad = 101,
        ValidarNovedadAfiliacion = 102,
        ValidarNovedadIngresosRecaudos = 103,
        ProcesoFinalizado = 104,
        MensaulidadPago = 105,
        ReportarNovedadTIPS = 111,
        ValidarNovedadAfiliacionTIPS = 112,
        ValidarNovedadIngresosRecaudosTIPS = 113,
        ProcesoFinalizadoTIPS = 114, //Se finaliza el proceso de novedad en TIPS
        ReportarNovedadR = 121,
        /// <summary>
        /// ValidarNovedadAfiliacionR is 123 and ValidarNovedadIngresosRecaudosR is 122, the reverse
        /// of the 102/103 and 112/113 pairs.
        /// </summary>
        ValidarNovedadAfiliacionR = 123,
        ValidarNovedadIngresosRecaudosR = 122,
        ProcesoFinalizadoR = 124,
        MensaulidadPagoR = 125
    }

    public enum EnumFMProcesoPaso
    {   
        
        ReportarNovedad = 1,
        ValidarNovedad = 2,        
        ProcesoFinalizado = 3
    }
}
