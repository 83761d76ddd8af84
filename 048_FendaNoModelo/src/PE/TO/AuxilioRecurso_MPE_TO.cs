/*
 * Holds one record tying a file, with its stored name, original name and path, plus observations,
 * to an act code.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioRecurso_MPE_TO
    {
        public decimal CODAUXILIORECURSO { get; set; }
        public decimal CODAUXILIOACTO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }      
    }
}
