/*
 * Three steps coded 1 to 3: report, validate, finish.
 */
namespace EvbeLio.FM.Modelo
{
    public enum EnumTFMProcesoPaso
    {
        ReportarNovedad =1, ValidarNovedad =2, ProcesoFinalizado=3
    }
}
