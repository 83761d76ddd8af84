/*
 * Links a document criterion to the row named by CODTDOCUMENTOXTUTELA, for one FASE.
 */
namespace FendaNo.Modelo.PE
{
    public class CriterioDocTutela_MPE
    {
        public decimal CODTDOCUMENTOXTUTELA { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }
}
