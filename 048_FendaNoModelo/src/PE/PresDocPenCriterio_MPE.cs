/*
 * Stores one CUMPLE string for a CODPRESTACION, CODTIPODOCUMENTOPRE and CODCRITERIODOCUMENTO in a
 * given FASE.
 */
namespace FendaNo.Modelo.PE
{
    public class PresDocPenCriterio_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public string CUMPLE { get; set; }
        public decimal FASE { get; set; }
    }
}
