/*
 * Links a document criterion to the row named by CODTDOCXTRASLADO, for one FASE.
 */
namespace FendaNo.Modelo.PE
{
    public class CriterioDocTraslado_MPE
    {
        public decimal CODTDOCXTRASLADO { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }
}
