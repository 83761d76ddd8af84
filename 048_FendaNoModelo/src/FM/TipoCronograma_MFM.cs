/*
 * Lookup-style pair of a decimal CODTIPOCRONOGRAMA and an optional TIPOCRONOGRAMA name.
 */
namespace FendaNo.Modelo.FM
{
    public class TipoCronograma_MFM
    {
        public decimal CODTIPOCRONOGRAMA { get; set; }
        public string? TIPOCRONOGRAMA { get; set; }
    }
}
