namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Clase de un concepto liquidado: el nombre de cada miembro es el codigo de la columna CLASECONCEPTO
    /// (VN, RI, RJ, los de ImportarArchivosPrc); HistoricoLiquidacionUC lo lee con ToString().
    /// </summary>
    public enum enumClaseConceptoL
    {
        VN,
        RI,
        RJ
    }
}
