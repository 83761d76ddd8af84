/*
 * Links a document criterion to the CODTDOCXBONO row, per FASE.
 */
namespace FendaNo.Modelo.PE
{
    public class CriterioDocBono_MPE
    {
        public decimal CODTDOCXBONO { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }
}
