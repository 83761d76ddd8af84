/*
 * Affiliate section of an affiliation request, where every value is a string except
 * IntegrationHIS. The two InformacionAfiliacion.AgregarAffiliateData builders fill it. They set
 * fixed regime and population codes, take the request date, reference document, relationship and
 * judicial ruling fields from a novelty, and leave the rest as empty strings.
 */
namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos
{
    public class AffiliateData
    {
        /// <summary>
        /// Set to 0 by both builders.
        /// </summary>
        public int IntegrationHIS { get; set; }
        public string RegimeCode { get; set; }
        public string AffiliateTypeCode { get; set; }
        public string AffiliationTypeCode { get; set; }
        public string TownWorksCode { get; set; }
        /// <summary>
        /// Written as dd/MM/yyyy by the builders, like EmmisionDate.
        /// </summary>
        public string AffiliationDate { get; set; }
        public string ScaleGradeCode { get; set; }
        public string ContractHIS { get; set; }
        public string RegimenCategoryCode { get; set; }
        public string TypePopulationCode { get; set; }
        public string TypeOfContributorCode { get; set; }
        public string DocumentTypeCotCode { get; set; }
        public string DocumentNumberCotCode { get; set; }
        public string RelationshipCode { get; set; }
        public string JudicialOrder { get; set; }
        /// <summary>
        /// Filled only when JudicialOrder is exactly "S", as is EmmisionDate; otherwise empty.
        /// </summary>
        public string FolioNumber { get; set; }
        public string EmmisionDate { get; set; }
        public string SisbenLevelCode { get; set; }
        public string SisbenScore { get; set; }
        public string CodeIps { get; set; }
        public string DocumentTypeSpouseCode { get; set; }
        public string DocumentNumberSpouse { get; set; }
        public string GestationWeeksCode { get; set; }
    }
}
