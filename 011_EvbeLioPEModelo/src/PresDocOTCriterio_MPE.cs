/*
 * Defines two row shapes that link a document criterion to a FASE. One is keyed by a configuration
 * code; the other is keyed by prestación and document type and carries CUMPLE as a string.
 */
namespace EvbeLio.PE.Modelo
{
    public class CriterioDocOT_MPE
    {
        public decimal CODPRESTACIONOTCONFIG { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }
    public class PresDocOTCriterio_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public string CUMPLE { get; set; }
        public decimal FASE { get; set; }
    }
}
