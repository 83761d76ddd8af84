/*
 * Holds one CODPENSIONACTO record for a CODPRESTACION and CODPENSIONACTOFLUJO, with optional
 * petition and process codes and a file's original name, stored name and RUTA; parallels
 * AuxilioActo_MPE_TO.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionActo_MPE_TO
    {
        public decimal CODPENSIONACTO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODPENSIONACTOFLUJO { get; set; }
        public decimal? CODPETICION { get; set; }
        public string NOMBREARCHIVOORIGINAL { get; set; }
        public string NOMBREARCHIVO { get; set; }
        public string RUTA { get; set; }
        public decimal? CODPROCESOPRESTACIONPENSION { get; set; }
    }
}
