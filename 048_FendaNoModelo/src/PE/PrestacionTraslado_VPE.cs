/*
 * Read model of a traslado prestación that shows its type, state, employee, requester, fund,
 * filing, assigned users, certificate and terms as a flat set of codes and labels.
 */
namespace FendaNo.Modelo.PE;

/// <summary>
/// Same shape as PrestacionTrasladoGalbedex_VPE without USUARIOFOMAG, FECHAENTRADAVIGENCIAENTIDAD,
/// SEMANASTRASLADO and CODCONEXION.
/// </summary>
public class PrestacionTraslado_VPE
{
    public decimal CODPRESTACION { get; set; }
    public decimal CODESTADOPRESTACIONTRASLADO { get; set; }
    public decimal CODTIPOTRASLADO { get; set; }
    public decimal CODSUBTIPOTRASLADO { get; set; }
    public decimal CODTIPOTRAMITETRASLADO { get; set; }
    public string ESTADOPRESTACIONTRASLADO { get; set; }
    public string TIPOTRAMITETRASLADO { get; set; }
    public string TIPOTRASLADO { get; set; }
    public string SUBTIPOTRASLADO { get; set; }
    public decimal CODEMPLEADO { get; set; }
    public string EMPLEADO { get; set; }
    public decimal CODSOLICITANTE { get; set; }
    public string SOLICITANTE { get; set; }
    public string CODFONDOPENSION { get; set; }
    public string FONDOPENSION { get; set; }
    /// <summary>
    /// Unlike the Galbedex view, FECHASOLICITUD and FECHARADICADO are non-nullable here, so a
    /// missing date reads as DateTime.MinValue.
    /// </summary>
    public DateTime FECHASOLICITUD { get; set; }
    public DateTime FECHARADICADO { get; set; }
    public string NUMERORADICADO { get; set; }
    public string USUARIODOCUMENTOS { get; set; }
    public string USUARIOSUSTANCIACION { get; set; }
    public decimal CODCERTIFICADO { get; set; }
    public string TERMINOS { get; set; }
    /// <summary>
    /// CODTERMINOS is a plain decimal here, so an absent value shows as 0, not null.
    /// </summary>
    public decimal CODTERMINOS { get; set; }
}
