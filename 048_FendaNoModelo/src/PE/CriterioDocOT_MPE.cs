/*
 * Links a document criterion to the row named by CODPRESTACIONOTCONFIG, for one FASE.
 */
namespace FendaNo.Modelo.PE
{
    public class CriterioDocOT_MPE
    {
        public decimal CODPRESTACIONOTCONFIG { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }
}
