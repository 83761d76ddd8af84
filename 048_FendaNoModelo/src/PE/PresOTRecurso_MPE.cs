/*
 * Holds one attached file: its own key, the act key it belongs to, observations, stored and
 * original file names, and a path.
 */
namespace FendaNo.Modelo.PE
{
    public class PresOTRecurso_MPE
    {
        public decimal CODPRESOTRECURSO { get; set; }
        public decimal CODPRESOTACTO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
