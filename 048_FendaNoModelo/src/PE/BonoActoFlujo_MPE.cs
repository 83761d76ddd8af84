/*
 * Defines one step of a bond act flow, ordered by the decimal ORDENPASO. String flags mark
 * assignment, FOMAG, signature and final steps.
 */
namespace FendaNo.Modelo.PE
{
    public class BonoActoFlujo_MPE
    {
        public decimal CODBONOACTOFLUJO { get; set; }  
        public string PASO { get; set; }
        public decimal ORDENPASO { get; set; }     
        public string ASIGNARASUSTANCIADOR { get; set; }
        public string OBJETO { get; set; }
        public string PASOFOMAG { get; set; }
        public string PASOFIRMA { get; set; }
        public string ESPASOFINAL { get; set; }                   
    }
}
