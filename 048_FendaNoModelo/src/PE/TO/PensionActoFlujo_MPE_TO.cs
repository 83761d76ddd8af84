/*
 * Describes one CODPENSIONACTOFLUJO entry: a PASO name, a numeric ORDENPASO, an OBJETO string and
 * four more string fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionActoFlujo_MPE_TO
    {
        public decimal CODPENSIONACTOFLUJO { get; set; }
        public string PASO { get; set; }
        public decimal ORDENPASO { get; set; }
        public string ASIGNARASUSTANCIADOR { get; set; }
        public string OBJETO { get; set; }
        public string PASOFOMAG { get; set; }
        public string PASOFIRMA { get; set; }
        public string ESPASOFINAL { get; set; }
    }
}
