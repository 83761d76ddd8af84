/*
 * Describes one step of the auxilio act flow, with its order number and string flags for
 * assignment, signing and the final step.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioActoFlujo_MPE_TO
    {
        public decimal CODAUXILIOACTOFLUJO { get; set; }
        public string PASO { get; set; }
        public decimal ORDENPASO { get; set; }
        public string ASIGNARASUSTANCIADOR { get; set; }
        public string OBJETO { get; set; }
        public string PASOFOMAG { get; set; }
        public string PASOFIRMA { get; set; }
        public string ESPASOFINAL { get; set; }
    }
}
