namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Pairs a factor with its type row for one filter result.
    /// </summary>
    public class FactorFiltroItem_M
    {
        public Factor_MFM Factor_MFM { get; set; }
        public FactorTipo_MFM FactorTipo_MFM { get; set; }
    }
}
