/*
 * Builds the request model for a change of affiliation type, either by copying thirteen arguments
 * or by mapping a NovedadBeneficiarioViewModel. The mapping parses the affiliation types and the
 * homologated document types to integers. It fills the judicial-order fields only when
 * FALLOJUDICIAL is "S". ClienteHosvitalCambioTipoAfiliacion copies the result again and posts it
 * as a single object.
 */
using System.Text.Json.Serialization;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;

namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;

public class CambioTipoAfiliacion
{
    public int AffiliateType { get; set; }
    public int DocumentType { get; set; }
    public string DocumentNumber { get; set; }
    public int NewAffiliateType { get; set; }
    public int DocumentTypeCotCode { get; set; }
    public string DocumentNumberCotCode { get; set; }
    public int RelationshipCode { get; set; }
    public string JudicialOrder { get; set; }
    public string FolioNumber { get; set; }
    public string EmmisionDate { get; set; }
    public string PossessionDate { get; set; }
    public string TownWorksCode { get; set; }
    public string ScaleGradeCode { get; set; }
    
    /// <summary>
    /// Copies every argument into the property of the same name, except that the parameter
    /// PossesionDate fills the property PossessionDate.
    /// </summary>
    public static CambioTipoAfiliacion AgregarCambioTipoAfiliacion(
        int AffiliateType,
        int DocumentType,
        string DocumentNumber,
        int NewAffiliateType,
        int DocumentTypeCotCode,
        string DocumentNumberCotCode,
        int RelationshipCode,
        string JudicialOrder,
        string FolioNumber,
        string EmmisionDate,
        string PossesionDate,
        string TownWorksCode,
        string ScaleGradeCode
    )
    {
        var cambioTipoAfiliacion = new CambioTipoAfiliacion
        {
            AffiliateType = AffiliateType, DocumentNumber = DocumentNumber, DocumentType = DocumentType, 
            NewAffiliateType = NewAffiliateType, DocumentNumberCotCode = DocumentNumberCotCode,
            DocumentTypeCotCode = DocumentTypeCotCode, RelationshipCode = RelationshipCode,
            JudicialOrder = JudicialOrder, FolioNumber = FolioNumber, EmmisionDate = EmmisionDate,
            PossessionDate = PossesionDate, TownWorksCode = TownWorksCode, ScaleGradeCode = ScaleGradeCode
        };
        return cambioTipoAfiliacion;
    }
    
    /// <summary>
    /// Unlike CambioBeneficiario, the CotCode pair here comes from the reference fields
    /// CODTIPODOCUMENTOREF and NUMERODOCUMENTOREF. Each int.Parse throws on text that is not an
    /// integer.
    /// </summary>
    public static CambioTipoAfiliacion AgregarCambioTipoAfiliacion(NovedadBeneficiarioViewModel novedadBeneficiario, AliasNumeroDetPrc aliasNumeroDetPrc)
    {
        // RelationshipCode falls back to 0 when CODPARENTESCO is null or not positive. FolioNumber
        // and EmmisionDate take values only when FALLOJUDICIAL is exactly "S" and are empty
        // strings otherwise; with "S", a null FECHAFALLO makes .Value throw. The EmmisionDate
        // pattern is given no culture argument, so its slashes become the current culture's date
        // separator. PossessionDate is null, while TownWorksCode and ScaleGradeCode are empty
        // strings.
        var cambioTipoAfiliacion = new CambioTipoAfiliacion
        {
            AffiliateType = int.Parse(novedadBeneficiario.CODTIPOAFILIACION),
            DocumentType = int.Parse(aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadBeneficiario.TIPODOCUMENTO.ToString())),
            DocumentNumber = novedadBeneficiario.NUMERODOCUMENTO.ToString(),
            NewAffiliateType = int.Parse(novedadBeneficiario.NUEVOCODTIPOAFILIACION.ToString()),
            DocumentTypeCotCode = int.Parse(aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadBeneficiario.CODTIPODOCUMENTOREF.ToString())),
            DocumentNumberCotCode = novedadBeneficiario.NUMERODOCUMENTOREF.ToString(),
            RelationshipCode = novedadBeneficiario.CODPARENTESCO.HasValue && novedadBeneficiario.CODPARENTESCO.Value > 0 ? (int)novedadBeneficiario.CODPARENTESCO.Value : 0,
            JudicialOrder = novedadBeneficiario.FALLOJUDICIAL,
            FolioNumber = novedadBeneficiario.FALLOJUDICIAL == "S" ? novedadBeneficiario.NUMEROFALLO : string.Empty,
            EmmisionDate = novedadBeneficiario.FALLOJUDICIAL == "S" ? novedadBeneficiario.FECHAFALLO.Value.ToString("dd/MM/yyyy") : string.Empty,
            PossessionDate = null,
            TownWorksCode = string.Empty,
            ScaleGradeCode = string.Empty
        };
        return cambioTipoAfiliacion;
    }
}
