/*
 * Holds one attached file: its own key, the act key it belongs to, observations, stored and
 * original file names, and a path.
 */
namespace FendaNo.Modelo.PE
{
    public class AuxilioRecurso_MPE
    {
        public decimal CODAUXILIORECURSO { get; set; }
        public decimal CODAUXILIOACTO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
