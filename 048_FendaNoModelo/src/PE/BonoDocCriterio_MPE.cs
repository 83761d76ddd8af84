/*
 * Records whether one document of a benefit meets one criterion, with CUMPLE as text and FASE as a
 * decimal.
 */
namespace FendaNo.Modelo.PE
{
    public class BonoDocCriterio_MPE
    {
        public decimal CODPRESTACION { get; set; }      
        public decimal CODTIPODOCUMENTOPRE { get; set; }

        public decimal CODCRITERIODOCUMENTO { get; set; }

        public string CUMPLE { get; set; }

        public decimal FASE { get; set; }
    }
}
