namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Tipo de un concepto: el nombre de cada miembro es el codigo de la columna TIPOCONCEPTO (I, D, A);
    /// HistoricoLiquidacionUC lo lee con ToString().
    /// </summary>
    public enum enumTipoConceptoL
    {
        I,
        D,
        A
    }
}
