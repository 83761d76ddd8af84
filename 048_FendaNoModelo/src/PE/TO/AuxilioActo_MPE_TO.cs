/*
 * Holds the CODAUXILIOACTO, CODPRESTACION and CODAUXILIOACTOFLUJO codes, optional petition and
 * process codes, and a file's original name, stored name and RUTA path.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioActo_MPE_TO
    {
        public decimal CODAUXILIOACTO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODAUXILIOACTOFLUJO { get; set; }
        public decimal? CODPETICION { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string RUTA { get; set; }
        public decimal? CODPROCESOPRESTACION { get; set; }
    }
}
