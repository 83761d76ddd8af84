/*
 * Links a CODPRESTACION to a flow step, an optional CODPETICION, and a stored file given by
 * original name, stored name and path.
 */
namespace FendaNo.Modelo.PE
{
    public class PresOTActo_MPE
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
