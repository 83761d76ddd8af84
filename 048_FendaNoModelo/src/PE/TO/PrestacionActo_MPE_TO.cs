/*
 * Act row keyed by CODPRESTACIONACTO. CODPETICION is nullable, so an act can exist without a
 * linked request.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionActo_MPE_TO
    {
        public decimal CODPRESTACIONACTO { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string PRESTACIONACTO { get; set; }
        public string NUMEROACTO { get; set; }
        public decimal CODESTADOACTO { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public decimal? CODPETICION { get; set; }
    }
}
