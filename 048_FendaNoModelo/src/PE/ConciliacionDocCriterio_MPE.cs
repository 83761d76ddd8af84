/*
 * Stores whether one document criterion is met, as a CUMPLE string, for a conciliation document
 * type in a given FASE.
 */
namespace FendaNo.Modelo.PE
{
    public class ConciliacionDocCriterio_MPE
    {
        public decimal CODCONCILIACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public string CUMPLE { get; set; }
        public decimal FASE { get; set; }
    }
}
