/*
 * One step definition holding a name, an ORDENPASO position and several string flags such as
 * ESPASOFINAL; this type checks neither the ordering nor the flag values.
 */
namespace FendaNo.Modelo.PE
{
    public class TrasladoActoFlujo_MPE
    {
        public decimal CODTRASLADOACTOFLUJO { get; set; }
        public string PASO { get; set; }
        public decimal ORDENPASO { get; set; }
        public string ASIGNARASUSTANCIADOR { get; set; }
        public string OBJETO { get; set; }
        public string PASOFOMAG { get; set; }
        public string PASOFIRMA { get; set; }
        public string ESPASOFINAL { get; set; }
    }
}
