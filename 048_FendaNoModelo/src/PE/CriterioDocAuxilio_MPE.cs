/*
 * Links a document criterion to the row named by CODTDOCUMENTOXTAUXILIO, for one FASE.
 */
namespace FendaNo.Modelo.PE
{
    public class CriterioDocAuxilio_MPE
    {
        public decimal CODTDOCUMENTOXTAUXILIO { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }
}
