/*
 * Holds one step of a flow: its PASO name, its ORDENPASO position, string flags such as
 * ESPASOFINAL, and an optional ASIGNARUSUARIOPASO code that is null when absent.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PensionActoFlujo_MPE
    {
        public decimal CODPENSIONACTOFLUJO { get; set; }
        public string PASO { get; set; }
        public decimal ORDENPASO { get; set; }
        public string ASIGNARASUSTANCIADOR { get; set; }
        public string OBJETO { get; set; }
        public string PASOFOMAG { get; set; }
        public string PASOFIRMA { get; set; }
        public string ESPASOFINAL { get; set; }
        public Nullable<decimal> ASIGNARUSUARIOPASO { get; set; }

    }
}
