/*
 * Holds one attached file: its own key, the pension act key it belongs to, observations, stored
 * and original names, and a path.
 */
namespace FendaNo.Modelo.PE
{
    public class PensionRecurso_MPE
    {
        public decimal CODPENSIONRECURSO { get; set; }
        public decimal CODPENSIONACTO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
}
