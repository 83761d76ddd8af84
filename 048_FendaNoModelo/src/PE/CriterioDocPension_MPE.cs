/*
 * Links a document criterion to the row named by CODTDOCUMENTOXTPENSION, for one FASE.
 */
namespace FendaNo.Modelo.PE
{
    public class CriterioDocPension_MPE
    {
        public decimal CODTDOCUMENTOXTPENSION { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }
}
