/*
 * Links a document criterion to the row named by CODTDOCXCONCILIACION, for one FASE.
 */
namespace FendaNo.Modelo.PE
{
    public class CriterioDocConciliacion_MPE
    {
        public decimal CODTDOCXCONCILIACION { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }
}
