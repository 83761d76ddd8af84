/*
 * Records whether one criterion is met for a document type of a prestacion in a given FASE. CUMPLE
 * is a string, not a bool.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class PresDocPenCriterio_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public string CUMPLE { get; set; }
        public decimal FASE { get; set; }
    }
}
