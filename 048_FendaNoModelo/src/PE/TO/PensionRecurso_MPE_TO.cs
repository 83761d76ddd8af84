/*
 * Holds one CODPENSIONRECURSO entry for a CODPENSIONACTO, with observations and a file's stored
 * name, original name and RUTA.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionRecurso_MPE_TO
    {
        public decimal CODPENSIONRECURSO { get; set; }
        public decimal CODPENSIONACTO { get; set; }
        public string OBSERVACIONES { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string RUTA { get; set; }
    }
    
}
