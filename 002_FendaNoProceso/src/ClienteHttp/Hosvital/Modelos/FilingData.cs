/*
 * Filing section of an affiliation request; AgregarFilingData sets all five fields to empty
 * strings.
 */
namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos
{
    public class FilingData
    {
        public string FilingNumber { get; set; }
        public string OriginAffiliationCode { get; set; }
        public string EntityCode { get; set; }
        public string AdvisorCode { get; set; }
        public string AssessorName { get; set; }
    }   
}
