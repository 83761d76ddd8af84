/*
 * Links a CODPRESTACION, document type and criterion with a CUMPLE string and a FASE number.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresDocAuxCriterio_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public string CUMPLE { get; set; }
        public decimal FASE { get; set; }
    }
}
