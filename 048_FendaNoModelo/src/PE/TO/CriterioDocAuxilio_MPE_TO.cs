/*
 * Links a CODTDOCUMENTOXTAUXILIO code to a criterion code and its phase.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class CriterioDocAuxilio_MPE_TO
    {   
        public decimal CODTDOCUMENTOXTAUXILIO { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }
}
