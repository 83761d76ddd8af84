namespace EVROLIN.HG.BD
{
    /// <summary>
    /// Tipo de regla de TABLAMAESTRAREGLA_TH (columna CODTABLAMAESTRATIPOREGLA) que TablaMaestraBD2
    /// consulta antes de insertar (Insertar), borrar (DP), filtrar (FP) o validar la edicion (VE)
    /// de una tabla maestra.
    /// </summary>
    public enum EnumTablaMaestraTipoRegla
    {
        Insertar = 1, DP = 2, FP = 3, VE = 4
    }
}
