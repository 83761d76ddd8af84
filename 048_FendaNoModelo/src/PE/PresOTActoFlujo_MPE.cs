/*
 * Describes one flow step: its PASO name, a decimal ORDENPASO position, several string fields for
 * assignment, signing and final-step marking, and an optional user assignment code.
 */
namespace FendaNo.Modelo.PE
{
    public class PresOTActoFlujo_MPE
    {
        public decimal CODPRESOTACTOFLUJO { get; set; }
        public string PASO { get; set; }
        public decimal ORDENPASO { get; set; }
        public string ASIGNARASUSTANCIADOR { get; set; }
        public string OBJETO { get; set; }
        public string PASOFOMAG { get; set; }
        public string PASOFIRMA { get; set; }
        public string ESPASOFINAL { get; set; }
        public decimal? ASIGNARUSUARIOPASO { get; set; }
    }
}
