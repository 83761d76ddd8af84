namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Origen de una novedad de concepto (columna Origen): 10 acumulativas iniciales, 11 acumulativas mensuales.
    /// NovOcasionalPrc no revisa duplicados para estos dos origenes.
    /// </summary>
    public enum enumConceptoOrigen
    {
        AcumulativaIni = 10,
        AcumulativaMensual = 11
    }
}
