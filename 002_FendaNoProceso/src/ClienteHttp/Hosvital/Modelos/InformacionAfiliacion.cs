/*
 * Builds the sections of an affiliation request from either of two novelty models,
 * NovedadBeneficiarioViewModel or Novedad_MFM, each builder being static and returning a new
 * section object. InstanciarInformacionAfiliacion returns the empty container, and the affiliate,
 * person, filing and employment sections are produced separately and assigned to it. Code values
 * are translated through aliasNumeroDetPrc.Homologar with a table name (HOSTIPDOC, HOSGEN,
 * HOSESTCIV, HOSTIPDIS, HOSGRADIS). Dates use the format string dd/MM/yyyy, whose slash is the
 * current culture's date separator. City codes shorter than five characters get one leading zero.
 */
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using System.Collections.Generic;
namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos
{
    public class InformacionAfiliacion
    {
        public AffiliateData AffiliateData { get; set; }
        public PersonData PersonData { get; set; }
        public FilingData FilingData { get; set; }
        public EmploymentRelationshipData EmploymentRelationshipData { get; set; }

        /// <summary>
        /// Returns a container whose four sections are all null, so any section not assigned
        /// afterwards is sent as null.
        /// </summary>
        public static InformacionAfiliacion InstanciarInformacionAfiliacion()
        {
            InformacionAfiliacion informacion = new()
            {
                AffiliateData = null,
                PersonData = null,
                FilingData = null,
                EmploymentRelationshipData = null
            };

            return informacion;
        }

        /// <summary>
        /// Maps a beneficiary novelty to affiliate data: regime "5", affiliate type "2" and
        /// population type "1" are fixed here, and only the request date, reference document,
        /// relationship and ruling fields come from the novelty.
        /// </summary>
        public static AffiliateData AgregarAffiliateData(NovedadBeneficiarioViewModel novedadBeneficiario, AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            int integrationHIS = 0;
            string regimeCode = "5";
            string affiliateTypeCode = "2";
            string affiliationTypeCode = string.Empty;
            string townWorksCode = string.Empty;
            // FECHASOLICITUD is read through .Value, so a novelty without a request date throws
            // InvalidOperationException before anything is built.
            string affiliationDate = novedadBeneficiario.FECHASOLICITUD.Value.ToString("dd/MM/yyyy");
            string scaleGradeCode = string.Empty;
            string contractHIS = string.Empty;
            string regimenCategoryCode = string.Empty;
            string typePopulationCode = "1";
            string typeOfContributorCode = string.Empty;
            // The reference document type is translated through table HOSTIPDOC, while the
            // reference document number is copied unchanged.
            string documentTypeCotCode = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadBeneficiario.CODTIPODOCUMENTOREF.ToString());
            string documentNumberCotCode = novedadBeneficiario.NUMERODOCUMENTOREF;
            // A relationship code not above zero becomes an empty string; a code of 3 becomes "3".
            string relationshipCode = novedadBeneficiario.CODPARENTESCO > 0 ? novedadBeneficiario.CODPARENTESCO.ToString() : string.Empty;
            string judicialOrder = novedadBeneficiario.FALLOJUDICIAL;
            // The string comparison is exact and case-sensitive: only "S" fills the folio number,
            // while "s", "N" or null leave it empty, even though JudicialOrder still carries the
            // raw flag.
            string folioNumber = novedadBeneficiario.FALLOJUDICIAL == "S" ? novedadBeneficiario.NUMEROFALLO : string.Empty;
            // FECHAFALLO.Value is read only when the flag is "S", so a ruling marked "S" without a
            // ruling date throws here.
            string emmisionDate = novedadBeneficiario.FALLOJUDICIAL == "S" ? novedadBeneficiario.FECHAFALLO.Value.ToString("dd/MM/yyyy") : string.Empty;
            string sisbenLevelCode = string.Empty;
            string sisbenScore = string.Empty;
            string codeIps = string.Empty;
            string documentTypeSpouseCode = string.Empty;
            string documentNumberSpouse = string.Empty;
            string gestationWeeksCode = string.Empty;

            var affiliateData = new AffiliateData {
                IntegrationHIS = integrationHIS,
                RegimeCode = regimeCode,
                AffiliateTypeCode = affiliateTypeCode,
                AffiliationTypeCode = affiliationTypeCode,
                TownWorksCode = townWorksCode,
                AffiliationDate = affiliationDate,
                ScaleGradeCode = scaleGradeCode,
                ContractHIS = contractHIS,
                RegimenCategoryCode = regimenCategoryCode,
                TypePopulationCode = typePopulationCode,
                TypeOfContributorCode = typeOfContributorCode,
                DocumentTypeCotCode = documentTypeCotCode,
                DocumentNumberCotCode = documentNumberCotCode,
                RelationshipCode = relationshipCode,
                JudicialOrder = judicialOrder,
                FolioNumber = folioNumber,
                EmmisionDate = emmisionDate,
                SisbenLevelCode = sisbenLevelCode,
                SisbenScore = sisbenScore,
                CodeIps = codeIps,
                DocumentTypeSpouseCode = documentTypeSpouseCode,
                DocumentNumberSpouse = documentNumberSpouse,
                GestationWeeksCode = gestationWeeksCode
            };
            return affiliateData;
        }

        /// <summary>
        /// Same mapping for a Novedad_MFM, except that the affiliate type comes from
        /// CODTIPOAFILIADO instead of the fixed "2".
        /// </summary>
        public static AffiliateData AgregarAffiliateData(Novedad_MFM novedad, AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            int integrationHIS = 0;
            string regimeCode = "5";
            string affiliateTypeCode = novedad.CODTIPOAFILIADO.ToString();
            string affiliationTypeCode = string.Empty;
            string townWorksCode = string.Empty;
            // FECHASOLICITUD is formatted without .Value, so in this model it is a non-nullable
            // date and cannot throw here.
            string affiliationDate = novedad.FECHASOLICITUD.ToString("dd/MM/yyyy");
            string scaleGradeCode = string.Empty;
            string contractHIS = string.Empty;
            string regimenCategoryCode = string.Empty;
            string typePopulationCode = "1";
            string typeOfContributorCode = string.Empty;
            string documentTypeCotCode = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTOREF.ToString());
            string documentNumberCotCode = novedad.NUMERODOCUMENTOREF;
            // Relationship and ruling rules match the view-model builder: a code not above zero
            // gives an empty string, and folio and date need the flag to be exactly "S".
            string relationshipCode = novedad.CODPARENTESCO > 0 ? novedad.CODPARENTESCO.ToString() : string.Empty;
            string judicialOrder = novedad.FALLOJUDICIAL;
            string folioNumber = novedad.FALLOJUDICIAL == "S" ? novedad.NUMEROFALLO : string.Empty;
            string emmisionDate = novedad.FALLOJUDICIAL == "S" ? novedad.FECHAFALLO.Value.ToString("dd/MM/yyyy") : string.Empty;
            string sisbenLevelCode = string.Empty;
            string sisbenScore = string.Empty;
            string codeIps = string.Empty;
            string documentTypeSpouseCode = string.Empty;
            string documentNumberSpouse = string.Empty;
            string gestationWeeksCode = string.Empty;

            var affiliateData = new AffiliateData
            {
                IntegrationHIS = integrationHIS,
                RegimeCode = regimeCode,
                AffiliateTypeCode = affiliateTypeCode,
                AffiliationTypeCode = affiliationTypeCode,
                TownWorksCode = townWorksCode,
                AffiliationDate = affiliationDate,
                ScaleGradeCode = scaleGradeCode,
                ContractHIS = contractHIS,
                RegimenCategoryCode = regimenCategoryCode,
                TypePopulationCode = typePopulationCode,
                TypeOfContributorCode = typeOfContributorCode,
                DocumentTypeCotCode = documentTypeCotCode,
                DocumentNumberCotCode = documentNumberCotCode,
                RelationshipCode = relationshipCode,
                JudicialOrder = judicialOrder,
                FolioNumber = folioNumber,
                EmmisionDate = emmisionDate,
                SisbenLevelCode = sisbenLevelCode,
                SisbenScore = sisbenScore,
                CodeIps = codeIps,
                DocumentTypeSpouseCode = documentTypeSpouseCode,
                DocumentNumberSpouse = documentNumberSpouse,
                GestationWeeksCode = gestationWeeksCode
            };
            return affiliateData;
        }

        /// <summary>
        /// Fills person data from a beneficiary novelty: document type, gender, civil status,
        /// disability type and disability level are translated through tables, names and contact
        /// fields are copied, DisabilityConditionCode is an empty string, and every field the
        /// novelty has no data for is set to null.
        /// </summary>
        public static PersonData AgregarPersonData(NovedadBeneficiarioViewModel novedadBeneficiario, AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            PersonData personData = new();
            personData.TypeDocumentCode = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadBeneficiario.TIPODOCUMENTO.ToString());
            personData.DocumentNumber = novedadBeneficiario.NUMERODOCUMENTO;
            personData.FirstName = novedadBeneficiario.NOMBRE1;
            personData.SecondName = novedadBeneficiario.NOMBRE2;
            personData.FirstLastName = novedadBeneficiario.APELLIDO1;
            personData.SecondLastName = novedadBeneficiario.APELLIDO2;
            // Exactly one zero is prefixed when the code has fewer than five characters: 5001
            // becomes "05001" and 12345 stays "12345", but 123 becomes only "0123".
            personData.BirthPlaceTownCode = novedadBeneficiario.CODCIUDADNACIMIENTO.ToString().Length >= 5 ? novedadBeneficiario.CODCIUDADNACIMIENTO.ToString() : "0" + novedadBeneficiario.CODCIUDADNACIMIENTO.ToString();
            // FECHANACIMIENTO is formatted directly here, so it must be present in this model.
            personData.BirthDate = novedadBeneficiario.FECHANACIMIENTO.ToString("dd/MM/yyyy");
            personData.Gender = aliasNumeroDetPrc.Homologar("HOSGEN", novedadBeneficiario.CODSEXO);
            // A missing civil status becomes 0 through GetValueOrDefault, so table HOSESTCIV is
            // then queried with "0".
            personData.CivilStatusCode = aliasNumeroDetPrc.Homologar("HOSESTCIV", novedadBeneficiario.CODESTADOCIVIL.GetValueOrDefault().ToString());
            personData.Email = novedadBeneficiario.EMAIL;
            personData.CellPhone = novedadBeneficiario.CELULAR;
            personData.PhoneNumber = novedadBeneficiario.TELEFONO;
            personData.HomeAddress = novedadBeneficiario.DIRECCIONCOMPLETA;
            personData.DocumentExpeditionDate = null;
            personData.DocumentExpeditionPlaceCode = null;
            personData.MilitaryCard = null;
            // Residence municipality uses the same one-zero padding as the birthplace.
            personData.MunicipalityCode = novedadBeneficiario.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedadBeneficiario.CODCIUDADRESIDENCIA.ToString() : "0"  + novedadBeneficiario.CODCIUDADRESIDENCIA.ToString();
            personData.DisabilityConditionCode = string.Empty;
            personData.DisabilityTypeCode = aliasNumeroDetPrc.Homologar("HOSTIPDIS", novedadBeneficiario.CODTIPODISCAPACIDAD.ToString());
            // Disability type 4 leaves the level null instead of translating CODGRADODISCAPACIDAD
            // through HOSGRADIS; every other type has its level translated.
            personData.DisabilityLevelCode = novedadBeneficiario.CODTIPODISCAPACIDAD != 4 ? aliasNumeroDetPrc.Homologar("HOSGRADIS", novedadBeneficiario.CODGRADODISCAPACIDAD.ToString()) : null;
            personData.CulturalGroupCode = null;
            personData.SpecialAttentionCode = null;
            personData.PoblationalGroupCode = null;
            personData.OccupationCode = null;
            personData.NeighborhoodCode = null;
            personData.EducationLevelCode = null;
            personData.StatusEducationLevelCode = null;
            personData.SpouseAffiliatedSameEPS = null;
            personData.ARL = null;
            personData.PensionAdministrator = null;
            return personData;
        }

        /// <summary>
        /// Same person mapping for a Novedad_MFM; it differs in the birth date, which may be
        /// missing, and in taking the address from DIRECCION.
        /// </summary>
        public static PersonData AgregarPersonData(Novedad_MFM novedad, AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            // Disability type for which the level is left null, the same value the view-model
            // builder uses.
            int codTipoDiscValue = 4;
            PersonData personData = new();
            personData.TypeDocumentCode = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTO.ToString());
            personData.DocumentNumber = novedad.NUMERODOCUMENTO;
            personData.FirstName = novedad.NOMBRE1;
            personData.SecondName = novedad.NOMBRE2;
            personData.FirstLastName = novedad.APELLIDO1;
            personData.SecondLastName = novedad.APELLIDO2;
            personData.BirthPlaceTownCode = novedad.CODCIUDADNACIMIENTO.ToString().Length >= 5 ? novedad.CODCIUDADNACIMIENTO.ToString() : "0" + novedad.CODCIUDADNACIMIENTO.ToString();
            // A missing birth date gives an empty string instead of throwing.
            personData.BirthDate = novedad.FECHANACIMIENTO?.ToString("dd/MM/yyyy") ?? "";
            personData.Gender = aliasNumeroDetPrc.Homologar("HOSGEN", novedad.CODSEXO);
            personData.CivilStatusCode = aliasNumeroDetPrc.Homologar("HOSESTCIV", novedad.CODESTADOCIVIL.GetValueOrDefault().ToString());
            personData.Email = novedad.EMAIL;
            personData.CellPhone = novedad.CELULAR;
            personData.PhoneNumber = novedad.TELEFONO;
            personData.HomeAddress = novedad.DIRECCION;
            personData.DocumentExpeditionDate = null;
            personData.DocumentExpeditionPlaceCode = null;
            personData.MilitaryCard = null;
            personData.MunicipalityCode = novedad.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedad.CODCIUDADRESIDENCIA.ToString() : "0" + novedad.CODCIUDADRESIDENCIA.ToString();
            personData.DisabilityConditionCode = string.Empty;
            personData.DisabilityTypeCode = aliasNumeroDetPrc.Homologar("HOSTIPDIS", novedad.CODTIPODISCAPACIDAD.ToString());
            // With type 4 the level is null; any other type gets a HOSGRADIS translation.
            personData.DisabilityLevelCode = novedad.CODTIPODISCAPACIDAD != codTipoDiscValue ? aliasNumeroDetPrc.Homologar("HOSGRADIS", novedad.CODGRADODISCAPACIDAD.ToString()) : null;
            personData.CulturalGroupCode = null;
            personData.SpecialAttentionCode = null;
            personData.PoblationalGroupCode = null;
            personData.OccupationCode = null;
            personData.NeighborhoodCode = null;
            personData.EducationLevelCode = null;
            personData.StatusEducationLevelCode = null;
            personData.SpouseAffiliatedSameEPS = null;
            personData.ARL = null;
            personData.PensionAdministrator = null;
            return personData;
        }

        /// <summary>
        /// Takes no input and returns filing data whose five fields are empty strings, not null.
        /// </summary>
        public static FilingData AgregarFilingData()
        {
            FilingData filingData = new()
            {
                FilingNumber = string.Empty,
                OriginAffiliationCode = string.Empty,
                EntityCode = string.Empty,
                AdvisorCode = string.Empty,
                AssessorName = string.Empty
            };

            return filingData;
        }

        /// <summary>
        /// Copies the two given strings unchanged, without validation or formatting.
        /// </summary>
        public static EmploymentRelationshipData AgregarEmploymentRelationshipData(string QuoteType, string ContributionBaseIncome)
        {
            EmploymentRelationshipData employmentRelationshipData = new()
            {
                QuoteType = QuoteType,
                ContributionBaseIncome = ContributionBaseIncome,
            };
            return employmentRelationshipData;
        }

    }
}
