/*
 * Ten named numeric codes kept in one enum; every value is distinct, so each one converts back to
 * a single name.
 */
namespace EvbeLio.ED.Proceso
{
    public enum EvaluacionGerentesConfig
    {
        CodEvaluacionClaseConf = 6206,
        CodEvaluacionTipoConf = 6207,
        CodAtributoTipoComGerencialesConf = 6208,
        CodAtrPorcentajeAdicionalConf = 6209,
        EjecutarActMasivaEvaluadoresConf = 6212,
        CodAtributoTipoComComunesConf = 6214,
        PesoComComunesEvaluador = 6215,
        PesoComComunesPar = 6216,
        PesoComComunesSubalterno = 6217,
        CodReporteAnexo1 = 6218
    }
}
