/*
 * Builds the request model for updating a beneficiary's basic data, either by copying each
 * argument into the matching property or by mapping a NovedadBeneficiarioViewModel. The mapping
 * passes coded fields through aliasNumeroDetPrc.Homologar with a table key per field, formats the
 * birth date, pads the birth city code and fills some fields only under conditions.
 * ClienteHosvitalBeneficiarioNovedad.ActualizarDatosBasicos then posts the resulting object inside
 * a one-element list.
 */
using System.Text.Json.Serialization;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;

namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;

public class ActualizarDatosBasicos
{
    public string AffiliateType { get; set; }
    /// <summary>
    /// In the mapping overload this is true only when the view model's CAMBIODOCUMENTO is exactly
    /// the string "1"; any other value, including null, gives false.
    /// </summary>
    public bool DocumentChange { get; set; }
    public string NewDocumentType { get; set; }
    public string NewDocumentNumber { get; set; }
    public string DocumentType { get; set; }
    public string DocumentNumber { get; set; }
    public string FirstName { get; set; }
    public string SecondName { get; set; }
    public string FirstLastName { get; set; }
    public string SecondLastName { get; set; }
    public string Gender { get; set; }
    public string CivilStatusCode { get; set; }
    public string BirthDate { get; set; }
    public string CityBirth { get; set; }
    public string DocumentExpeditionDate { get; set; }
    public string DocumentExpeditionPlaceCode { get; set; }
    public string ScaleGrade { get; set; }
    public string Email { get; set; }
    public string CellPhoneNumber { get; set; }
    public string Phone { get; set; }
    public string MilitaryCard { get; set; }
    public string DisabilityType { get; set; }
    public string DegreeDisability { get; set; }
    public string Relationship { get; set; }
    
    /// <summary>
    /// Each parameter shares its name with a property. Inside the initializer the left side binds
    /// to the property and the right side to the parameter, so every value is copied unchanged,
    /// with no mapping or validation.
    /// </summary>
    public static ActualizarDatosBasicos AgregarBeneficiarioNovedad(
        string AffiliateType,
        bool DocumentChange,
        string NewDocumentType,
        string NewDocumentNumber,
        string DocumentType,
        string DocumentNumber,
        string FirstName,
        string SecondName,
        string FirstLastName,
        string SecondLastName,
        string Gender,
        string CivilStatusCode,
        string BirthDate,
        string CityBirth,
        string DocumentExpeditionDate,
        string DocumentExpeditionPlaceCode,
        string ScaleGrade,
        string Email,
        string CellPhoneNumber,
        string Phone,
        string MilitaryCard,
        string DisabilityType,
        string DegreeDisability,
        string Relationship
    )
    {
        var beneficiarioNovedad = new ActualizarDatosBasicos
        {
            AffiliateType = AffiliateType, DocumentChange = DocumentChange, 
            NewDocumentType = NewDocumentType, NewDocumentNumber = NewDocumentNumber, DocumentType = DocumentType,
            DocumentNumber = DocumentNumber , FirstName = FirstName, SecondName = SecondName,
            FirstLastName = FirstLastName, SecondLastName = SecondLastName, Gender = Gender, 
            CivilStatusCode = CivilStatusCode, BirthDate = BirthDate, CityBirth = CityBirth, 
            DocumentExpeditionDate = DocumentExpeditionDate, DocumentExpeditionPlaceCode = DocumentExpeditionPlaceCode,
            ScaleGrade = ScaleGrade, Email = Email, CellPhoneNumber = CellPhoneNumber, Phone = Phone,
            MilitaryCard = MilitaryCard, DisabilityType = DisabilityType, DegreeDisability = DegreeDisability,
            Relationship = Relationship
        };
        return beneficiarioNovedad;
    }

    /// <summary>
    /// Maps the view model field by field. Only the coded values (both document types, gender,
    /// civil status, disability type and grade) go through aliasNumeroDetPrc.Homologar, each keyed
    /// by the string literal beside it.
    /// </summary>
    public static ActualizarDatosBasicos AgregarBeneficiarioNovedad(NovedadBeneficiarioViewModel novedadBeneficiario, AliasNumeroDetPrc aliasNumeroDetPrc)
    {
        // Configuración de la cultura para la transformación de fechas.
        var cultura = new System.Globalization.CultureInfo("pt-BR");

        // BirthDate uses the pt-BR short date pattern, which puts the day before the month and
        // uses a four-digit year. CityBirth gets one leading "0" when its text is under five
        // characters, so 5001 becomes "05001" but 123 becomes only "0123". A null CODESTADOCIVIL
        // maps as "0". DocumentExpeditionDate, DocumentExpeditionPlaceCode and ScaleGrade are
        // always null. DegreeDisability is null when CODTIPODISCAPACIDAD equals 4. Relationship is
        // null unless CODPARENTESCO is above zero, which also covers null, since a lifted
        // comparison with null is false.
        return new ActualizarDatosBasicos
        {
            AffiliateType = novedadBeneficiario.CODTIPOAFILIACION,
            DocumentChange = novedadBeneficiario.CAMBIODOCUMENTO == "1",
            NewDocumentType = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadBeneficiario.NUEVOTIPODOCUMENTO.ToString()),
            NewDocumentNumber = novedadBeneficiario.NUEVONUMERODOCUMENTO,
            DocumentType = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadBeneficiario.TIPODOCUMENTO.ToString()),
            DocumentNumber = novedadBeneficiario.NUMERODOCUMENTO.ToString(),
            FirstName = novedadBeneficiario.NOMBRE1,
            SecondName = novedadBeneficiario.NOMBRE2,
            FirstLastName = novedadBeneficiario.APELLIDO1,
            SecondLastName = novedadBeneficiario.APELLIDO2,
            Gender = aliasNumeroDetPrc.Homologar("HOSGEN", novedadBeneficiario.CODSEXO),
            CivilStatusCode = aliasNumeroDetPrc.Homologar("HOSESTCIV", novedadBeneficiario.CODESTADOCIVIL.GetValueOrDefault().ToString()),
            BirthDate = novedadBeneficiario.FECHANACIMIENTO.ToString("d", cultura),
            CityBirth = novedadBeneficiario.CODCIUDADNACIMIENTO.ToString().Length < 5 ? "0" + novedadBeneficiario.CODCIUDADNACIMIENTO.ToString() : novedadBeneficiario.CODCIUDADNACIMIENTO.ToString(),
            DocumentExpeditionDate = null,
            DocumentExpeditionPlaceCode = null,
            ScaleGrade = null,
            Email = novedadBeneficiario.EMAIL,
            CellPhoneNumber = novedadBeneficiario.CELULAR,
            Phone = novedadBeneficiario.TELEFONO,
            MilitaryCard = novedadBeneficiario.CLASELIBRETAMILITAR,
            DisabilityType = aliasNumeroDetPrc.Homologar("HOSTIPDIS", novedadBeneficiario.CODTIPODISCAPACIDAD.ToString()),
            DegreeDisability = novedadBeneficiario.CODTIPODISCAPACIDAD != 4 ? aliasNumeroDetPrc.Homologar("HOSGRADIS", novedadBeneficiario.CODGRADODISCAPACIDAD.ToString()) : null,
            Relationship = novedadBeneficiario.CODPARENTESCO > 0 ? novedadBeneficiario.CODPARENTESCO.ToString() : null
        };
    }
}
