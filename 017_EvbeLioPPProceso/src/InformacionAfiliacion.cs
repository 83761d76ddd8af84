/*
 * Builds the affiliation payload from a change record. A caller starts with an empty
 * InformacionAfiliacion and fills its four parts from the static builders, each returning one
 * part. The affiliate and person builders come in two overloads, one per source record type, and
 * use AliasNumeroDetPrc.Homologar, passing a table key and the source code as text, to translate
 * document type, gender, civil status and disability codes. Most other fields are fixed constants,
 * empty strings or null. Dates are sent as preformatted strings, not DateTime values.
 */
using System.Collections.Generic;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Root payload object; each of its four parts matches one builder method below.
    /// </summary>
    public class InformacionAfiliacion
    {
        public AffiliateData AffiliateData { get; set; }
        public PersonData PersonData { get; set; }
        public FilingData FilingData { get; set; }
        public EmploymentRelationshipData EmploymentRelationshipData { get; set; }

        /// <summary>
        /// All four parts start as null and stay so until the caller assigns them, so sending the
        /// result unfilled posts null sections.
        /// </summary>
        public static InformacionAfiliacion InstanciarInformacionAfiliacion()
        {
            var InformacionAfiliacion = new InformacionAfiliacion()
            {
                AffiliateData = null,
                PersonData = null,
                FilingData = null,
                EmploymentRelationshipData = null
            };
            return InformacionAfiliacion;
        }


        /// <summary>
        /// Only five fields come from the record: affiliate type, affiliation date, contributor
        /// document type and number, and relationship; every other field is a constant or empty.
        /// </summary>
        public static AffiliateData AgregarAffiliateData(Novedad_M novedadCotizante, AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            // A missing or non-positive CODTIPOAFILIADO becomes "1", and 2 becomes "2". A null
            // FECHAAFILIACION leaves AffiliationDate null; otherwise the '/' in "dd/MM/yyyy" takes
            // the current culture's date separator. A null or zero CODPARENTESCO gives an empty
            // RelationshipCode rather than null.
            var affiliateData = new AffiliateData()
            {
                IntegrationHIS = 1,
                RegimeCode = "5",
                AffiliateTypeCode = novedadCotizante.CODTIPOAFILIADO > 0 ? $"{novedadCotizante.CODTIPOAFILIADO}" : "1",
                AffiliationTypeCode = "1",
                TownWorksCode = string.Empty,
                AffiliationDate = novedadCotizante.FECHAAFILIACION?.ToString("dd/MM/yyyy"),
                ScaleGradeCode = string.Empty,
                ContractHIS = string.Empty,
                RegimenCategoryCode = string.Empty,
                TypePopulationCode = "1",
                TypeOfContributorCode = string.Empty,
                DocumentTypeCotCode = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadCotizante.CODTIPODOCUMENTOREF.ToString()),
                DocumentNumberCotCode = novedadCotizante.NUMERODOCUMENTOREF,
                RelationshipCode = novedadCotizante.CODPARENTESCO > 0 ? $"{novedadCotizante.CODPARENTESCO}" : string.Empty,
                JudicialOrder = "N",
                FolioNumber = string.Empty,
                EmmisionDate = string.Empty,
                SisbenLevelCode = string.Empty,
                SisbenScore = 0,
                CodeIps = 0,
                DocumentTypeSpouseCode = string.Empty,
                DocumentNumberSpouse = string.Empty,
                GestationWeeksCode = string.Empty
            };
            return affiliateData;
        }


        /// <summary>
        /// Same mapping as the Novedad_M overload except AffiliateTypeCode, which is the
        /// interpolated value with no fallback to "1".
        /// </summary>
        public static AffiliateData AgregarAffiliateData(FendaNo.Modelo.FM.Novedad_MFM novedad, AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            var affiliateData = new AffiliateData()
            {
                IntegrationHIS = 1,
                RegimeCode = "5",
                AffiliateTypeCode = $"{novedad.CODTIPOAFILIADO}",
                AffiliationTypeCode = "1",
                TownWorksCode = string.Empty,
                AffiliationDate = novedad.FECHAAFILIACION?.ToString("dd/MM/yyyy"),
                ScaleGradeCode = string.Empty,
                ContractHIS = string.Empty,
                RegimenCategoryCode = string.Empty,
                TypePopulationCode = "1",
                TypeOfContributorCode = string.Empty,
                DocumentTypeCotCode = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTOREF.ToString()),
                DocumentNumberCotCode = novedad.NUMERODOCUMENTOREF,
                RelationshipCode = novedad.CODPARENTESCO > 0 ? $"{novedad.CODPARENTESCO}" : string.Empty,
                JudicialOrder = "N",
                FolioNumber = string.Empty,
                EmmisionDate = string.Empty,
                SisbenLevelCode = string.Empty,
                SisbenScore = 0,
                CodeIps = 0,
                DocumentTypeSpouseCode = string.Empty,
                DocumentNumberSpouse = string.Empty,
                GestationWeeksCode = string.Empty
            };
            return affiliateData;
        }

        /// <summary>
        /// Names, email, phones and address are copied unchanged; document type, gender, civil
        /// status and disability are translated through Homologar. A null CODESTADOCIVIL is looked
        /// up as "0".
        /// </summary>
        public static PersonData AgregarPersonData(Novedad_M novedadCotizante, AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            // Birthplace and municipality are both built from CODCIUDADRESIDENCIA. Text shorter
            // than five characters gets a single leading "0": 5001 becomes "05001", 11001 stays,
            // 123 becomes only "0123", and null becomes "0" because an empty nullable formats as
            // "". With a positive CODTIPODISCAPACIDAD the type is translated and the level is
            // fixed at "107"; otherwise the type is "101" and the level is null.
            var PeronData = new PersonData
            {
                TypeDocumentCode = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadCotizante.CODTIPODOCUMENTO.ToString()),
                DocumentNumber = novedadCotizante.NUMERODOCUMENTO,
                FirstName = novedadCotizante.NOMBRE1,
                SecondName = novedadCotizante.NOMBRE2,
                FirstLastName = novedadCotizante.APELLIDO1,
                SecondLastName = novedadCotizante.APELLIDO2,
                BirthPlaceTownCode = novedadCotizante.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedadCotizante.CODCIUDADRESIDENCIA.ToString() : "0" + novedadCotizante.CODCIUDADRESIDENCIA.ToString(),
                BirthDate = novedadCotizante.FECHANACIMIENTO?.ToString("dd/MM/yyyy"),
                Gender = aliasNumeroDetPrc.Homologar("HOSGEN", novedadCotizante.CODSEXO),
                CivilStatusCode = aliasNumeroDetPrc.Homologar("HOSESTCIV", novedadCotizante.CODESTADOCIVIL.GetValueOrDefault().ToString()),
                Email = novedadCotizante.EMAIL,
                CellPhone = novedadCotizante.CELULAR,
                PhoneNumber = novedadCotizante.TELEFONO,
                HomeAddress = novedadCotizante.DIRECCION,
                DocumentExpeditionDate = null,
                DocumentExpeditionPlaceCode = null,
                MilitaryCard = null,
                MunicipalityCode = novedadCotizante.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedadCotizante.CODCIUDADRESIDENCIA.ToString() : "0" + novedadCotizante.CODCIUDADRESIDENCIA.ToString(),
                DisabilityConditionCode = string.Empty,
                DisabilityTypeCode = novedadCotizante.CODTIPODISCAPACIDAD.GetValueOrDefault() > 0 ? aliasNumeroDetPrc.Homologar("HOSTIPDIS", novedadCotizante.CODTIPODISCAPACIDAD.Value.ToString()) : "101",
                DisabilityLevelCode = novedadCotizante.CODTIPODISCAPACIDAD.GetValueOrDefault() > 0 ? "107" : null,
                CulturalGroupCode = null,
                SpecialAttentionCode = null,
                PoblationalGroupCode = null,
                OccupationCode = null,
                NeighborhoodCode = null,
                EducationLevelCode = null,
                StatusEducationLevelCode = null,
                SpouseAffiliatedSameEPS = 0,
                ARL = 0,
                PensionAdministrator = 0
            };
            return PeronData;
        }


        /// <summary>
        /// Mirrors the Novedad_M overload field for field, with the same town-code padding and
        /// disability rules.
        /// </summary>
        public static PersonData AgregarPersonData(FendaNo.Modelo.FM.Novedad_MFM novedad, AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            var PeronData = new PersonData
            {
                TypeDocumentCode = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTO.ToString()),
                DocumentNumber = novedad.NUMERODOCUMENTO,
                FirstName = novedad.NOMBRE1,
                SecondName = novedad.NOMBRE2,
                FirstLastName = novedad.APELLIDO1,
                SecondLastName = novedad.APELLIDO2,
                BirthPlaceTownCode = novedad.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedad.CODCIUDADRESIDENCIA.ToString() : "0" + novedad.CODCIUDADRESIDENCIA.ToString(),
                BirthDate = novedad.FECHANACIMIENTO?.ToString("dd/MM/yyyy"),
                Gender = aliasNumeroDetPrc.Homologar("HOSGEN", novedad.CODSEXO),
                CivilStatusCode = aliasNumeroDetPrc.Homologar("HOSESTCIV", novedad.CODESTADOCIVIL.GetValueOrDefault().ToString()),
                Email = novedad.EMAIL,
                CellPhone = novedad.CELULAR,
                PhoneNumber = novedad.TELEFONO,
                HomeAddress = novedad.DIRECCION,
                DocumentExpeditionDate = null,
                DocumentExpeditionPlaceCode = null,
                MilitaryCard = null,
                MunicipalityCode = novedad.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedad.CODCIUDADRESIDENCIA.ToString() : "0" + novedad.CODCIUDADRESIDENCIA.ToString(),
                DisabilityConditionCode = string.Empty,
                DisabilityTypeCode = novedad.CODTIPODISCAPACIDAD.GetValueOrDefault() > 0 ? aliasNumeroDetPrc.Homologar("HOSTIPDIS", novedad.CODTIPODISCAPACIDAD.Value.ToString()) : "101",
                DisabilityLevelCode = novedad.CODTIPODISCAPACIDAD.GetValueOrDefault() > 0 ? "107" : null,
                CulturalGroupCode = null,
                SpecialAttentionCode = null,
                PoblationalGroupCode = null,
                OccupationCode = null,
                NeighborhoodCode = null,
                EducationLevelCode = null,
                StatusEducationLevelCode = null,
                SpouseAffiliatedSameEPS = 0,
                ARL = 0,
                PensionAdministrator = 0
            };
            return PeronData;
        }


        /// <summary>
        /// All five filing fields are empty strings, not null.
        /// </summary>
        public static FilingData AgregarFilingData()
        {
            var filingData = new FilingData()
            {
                FilingNumber = "",
                OriginAffiliationCode = "",
                EntityCode = "",
                AdvisorCode = "",
                AssessorName = ""
            };
            return filingData;
        }

        /// <summary>
        /// Copies both arguments as given, with no check on the quote type or income.
        /// </summary>
        public static EmploymentRelationshipData AgregarEmploymentRelationshipData(string QuoteType, int ContributionBaseIncome)
        {
            var employmentRelationshipData = new EmploymentRelationshipData()
            {
                QuoteType = QuoteType,
                ContributionBaseIncome = ContributionBaseIncome
                
            };
            return employmentRelationshipData;
        }

    }

    /// <summary>
    /// Affiliate section of the payload; dates and most codes are strings so they can hold empty
    /// values.
    /// </summary>
    public class AffiliateData
    {
        public int IntegrationHIS { get; set; }
        public string RegimeCode { get; set; }
        public string AffiliateTypeCode { get; set; }
        public string AffiliationTypeCode { get; set; }
        public string TownWorksCode { get; set; }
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
        public string FolioNumber { get; set; }
        public string EmmisionDate { get; set; }
        public string SisbenLevelCode { get; set; }
        public int SisbenScore { get; set; }
        public int CodeIps { get; set; }
        public string DocumentTypeSpouseCode { get; set; }
        public string DocumentNumberSpouse { get; set; }
        public string GestationWeeksCode { get; set; }
        
    }

    /// <summary>
    /// Person section; text codes may be empty or null, and the last three numeric fields are
    /// always sent as 0 by the builders.
    /// </summary>
    public class PersonData
    {
        public string TypeDocumentCode { get; set; }
        public string DocumentNumber { get; set; }
        public string FirstName { get; set; }
        public string SecondName { get; set; }
        public string FirstLastName { get; set; }
        public string SecondLastName { get; set; }
        public string BirthPlaceTownCode { get; set; }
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
        public string DisabilityLevelCode { get; set; }
        public string CulturalGroupCode { get; set; }
        public string SpecialAttentionCode { get; set; }
        public string PoblationalGroupCode { get; set; }
        public string OccupationCode { get; set; }
        public string NeighborhoodCode { get; set; }
        public string EducationLevelCode { get; set; }
        public string StatusEducationLevelCode { get; set; }
        public int SpouseAffiliatedSameEPS { get; set; }
        public int ARL { get; set; }
        public int PensionAdministrator { get; set; }
    }

    /// <summary>
    /// Filing section; the builder leaves every field empty.
    /// </summary>
    public class FilingData
    {
        public string FilingNumber { get; set; }
        public string OriginAffiliationCode { get; set; }
        public string EntityCode { get; set; }
        public string AdvisorCode { get; set; }
        public string AssessorName { get; set; }
    }

    /// <summary>
    /// Employment section: quote type and contribution base income.
    /// </summary>
    public class EmploymentRelationshipData
    {
        public string QuoteType { get; set; }
        public int ContributionBaseIncome { get; set; }
    }
}
