/*
 * Act row tied to a CODPRESTACION and a flow step. The optional CODPETICION is kept beside stored
 * file name, original name and RUTA fields.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTActo_MPE_TO
    {
        public decimal CODPRESOTACTO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODPRESOTACTOFLUJO { get; set; }
        public decimal? CODPETICION { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string RUTA { get; set; }
    }
}
