/*
 * Step definition with a PASO name and an ORDENPASO number. The ASIGNAR..., PASO... and
 * ESPASOFINAL fields are strings, not bools.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTActoFlujo_MPE_TO
    {
        public decimal CODPRESOTACTOFLUJO { get; set; }
        public string PASO { get; set; }
        public decimal ORDENPASO { get; set; }
        public string ASIGNARASUSTANCIADOR { get; set; }
        public string OBJETO { get; set; }
        public string PASOFOMAG { get; set; }
        public string PASOFIRMA { get; set; }
        public string ESPASOFINAL { get; set; }
    }
}
