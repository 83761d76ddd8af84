/*
 * One saved query record: a numeric code, a name and its text.
 */
namespace FendaNo.Modelo.AH
{
    public class GestorConsulta_MFM
    {
        public decimal CODGESTORCONSULTA { get; set; }
        public string NOMBRE { get; set; }
        public string CONSULTA { get; set; }
    }
}
