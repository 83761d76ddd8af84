namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Codigos de PERIODO en RAMAJUDICIALCONFIGURACION_TED (EvaluacionPrc.CalculoPeriodoRamaJudicial:
    /// seguimiento cada 3 o cada 6 meses). Los codigos no aparecen en el codigo: 1 y 2, a revisar contra la tabla.
    /// </summary>
    public enum EDRamaJudicialConfig
    {
        PeriodoTrimestral = 1,
        PeriodoSemestral = 2
    }
}
