/*
 * One stored image placed on a report: names, a text INVERTIRCOORDENADA flag, and decimal
 * position, size and opacity, which ReporteImagen_M holds as floats.
 */
namespace FendaNo.Modelo.AH
{
    public class ReporteImagen_MFM
    {
        public decimal CODREPORTE { get; set; }
        public decimal CODREPORTEIMAGEN { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string INVERTIRCOORDENADA { get; set; }
        public decimal X { get; set; }
        public decimal Y { get; set; }
        public decimal WIDTH { get; set; }
        public decimal HEIGHT { get; set; }
        public decimal OPACITY { get; set; }
    }
}
