/*
 * Person section of an affiliation request, where every value is a string. The
 * InformacionAfiliacion builders fill identity, names, birth data, contact details, residence
 * municipality and disability codes, and set the remaining fields to null.
 */
namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos
{
    public class PersonData
    {
        public string TypeDocumentCode { get; set; }
        public string DocumentNumber { get; set; }
        public string FirstName { get; set; }
        public string SecondName { get; set; }
        public string FirstLastName { get; set; }
        public string SecondLastName { get; set; }
        /// <summary>
        /// Five-digit city code; the builders prefix one zero to shorter codes, like
        /// MunicipalityCode.
        /// </summary>
        public string BirthPlaceTownCode { get; set; }
        /// <summary>
        /// dd/MM/yyyy, or empty when a Novedad_MFM has no birth date.
        /// </summary>
        public string BirthDate { get; set; }
        public string Gender { get; set; }
        public string CivilStatusCode { get; set; }
        public string Email { get; set; }
        public string CellPhone { get; set; }
        public string PhoneNumber { get; set; }
        public string HomeAddress { get; set; }
        public string DocumentExpeditionDate { get; set; }
        public string DocumentExpeditionPlaceCode { get; set; }
        public string MilitaryCard { get; set; }
        public string MunicipalityCode { get; set; }
        public string DisabilityConditionCode { get; set; }
        public string DisabilityTypeCode { get; set; }
        /// <summary>
        /// Null when the disability type is 4; otherwise translated through table HOSGRADIS.
        /// </summary>
        public string DisabilityLevelCode { get; set; }
        public string CulturalGroupCode { get; set; }
        public string SpecialAttentionCode { get; set; }
        public string PoblationalGroupCode { get; set; }
        public string OccupationCode { get; set; }
        public string NeighborhoodCode { get; set; }
        public string EducationLevelCode { get; set; }
        public string StatusEducationLevelCode { get; set; }
        public string SpouseAffiliatedSameEPS { get; set; }
        public string ARL { get; set; }
        public string PensionAdministrator { get; set; }
    }
}
