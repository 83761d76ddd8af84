/*
 * Attachment row for an act, keyed by CODPRESOTRECURSO, with observations, stored name, original
 * name and RUTA.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTRecurso_MPE_TO
    {
        public decimal CODPRESOTRECURSO { get; set; }
        public decimal CODPRESOTACTO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
