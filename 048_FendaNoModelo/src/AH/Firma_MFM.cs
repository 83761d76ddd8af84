/*
 * One signature record: a code, a name, an image file name and path, and five text lines, LINEA1
 * to LINEA5.
 */
namespace FendaNo.Modelo.AH
{
    public class Firma_MFM
    {
        public decimal CODFIRMA { get; set; }
        public string FIRMA { get; set; }
        public string IMAGENNOMBRE { get; set; }
        public string IMAGENRUTA { get; set; }
        public string LINEA1 { get; set; }
        public string LINEA2 { get; set; }
        public string LINEA3 { get; set; }
        public string LINEA4 { get; set; }
        public string LINEA5 { get; set; }
    }
}
