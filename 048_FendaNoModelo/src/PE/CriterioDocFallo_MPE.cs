/*
 * Links a document criterion to the row named by CODTDOCXFALLO, for one FASE.
 */
namespace FendaNo.Modelo.PE
{
    public class CriterioDocFallo_MPE
    {
        public decimal CODTDOCXFALLO { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }
}
