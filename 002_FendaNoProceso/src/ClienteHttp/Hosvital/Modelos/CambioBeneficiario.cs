/*
 * Builds the request model for a beneficiary change. One overload copies its five arguments
 * unchanged; the other maps a NovedadBeneficiarioViewModel and turns both homologated document
 * types into integers. ClienteHosvitalCambioBeneficiario posts the result.
 */
using System.Text.Json.Serialization;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;

namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;

public class CambioBeneficiario
{
    public int DocumentType { get; set; }
    public string DocumentNumber { get; set; }
    public int DocumentTypeCotCode { get; set; }
    public string DocumentNumberCotCode { get; set; }
    public int RelationshipCode { get; set; }
    
    public static CambioBeneficiario AgregarCambioBeneficiario(
        int DocumentType,
        string DocumentNumber,
        int DocumentTypeCotCode,
        string DocumentNumberCotCode,
        int RelationshipCode

    )
    {
        var novedadCambioBeneficiario = new CambioBeneficiario
        {
            DocumentNumber = DocumentNumber, DocumentType = DocumentType,
            DocumentNumberCotCode = DocumentNumberCotCode, DocumentTypeCotCode = DocumentTypeCotCode,
            RelationshipCode = RelationshipCode
        };
        return novedadCambioBeneficiario;
    }

    /// <summary>
    /// int.Parse throws when Homologar returns text that is not an integer. CODPARENTESCO.Value
    /// throws InvalidOperationException when it is null, so this overload needs a relationship
    /// code. The new document type and number fill the CotCode pair.
    /// </summary>
    public static CambioBeneficiario AgregarCambioBeneficiario(NovedadBeneficiarioViewModel novedadBeneficiario, AliasNumeroDetPrc aliasNumeroDetPrc)
    {
        var cambioBeneficiario = new CambioBeneficiario
        {
            DocumentType = int.Parse(aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadBeneficiario.TIPODOCUMENTO.ToString())),
            DocumentNumber = novedadBeneficiario.NUMERODOCUMENTO.ToString(),
            DocumentTypeCotCode = int.Parse(aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadBeneficiario.NUEVOTIPODOCUMENTO.ToString())),
            DocumentNumberCotCode = novedadBeneficiario.NUEVONUMERODOCUMENTO.ToString(),
            RelationshipCode = (int)novedadBeneficiario.CODPARENTESCO.Value
        };
        return cambioBeneficiario;
    }
}
