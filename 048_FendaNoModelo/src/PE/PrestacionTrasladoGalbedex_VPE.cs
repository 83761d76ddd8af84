/*
 * Wide read model of a traslado prestación that joins its state, type, subtype and process-type
 * codes and labels with the employee, requester, pension fund, filing and assigned-user fields.
 */
namespace FendaNo.Modelo.PE;

public class PrestacionTrasladoGalbedex_VPE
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
    /// <summary>
    /// CODFONDOPENSION is a string, while the other codes here are decimals.
    /// </summary>
    public string CODFONDOPENSION { get; set; }
    public string FONDOPENSION { get; set; }
    /// <summary>
    /// Request and filing dates are nullable here, so null means not recorded.
    /// </summary>
    public DateTime? FECHASOLICITUD { get; set; }
    public DateTime? FECHARADICADO { get; set; }
    public string NUMERORADICADO { get; set; }
    public string USUARIODOCUMENTOS { get; set; }
    public string USUARIOSUSTANCIACION { get; set; }
    public string USUARIOFOMAG { get; set; }
    public decimal CODCERTIFICADO { get; set; }
    /// <summary>
    /// This date is not nullable and falls back to DateTime.MinValue when unset.
    /// </summary>
    public DateTime FECHAENTRADAVIGENCIAENTIDAD { get; set; }
    /// <summary>
    /// Weeks and CODTERMINOS are nullable decimals, so zero and missing stay distinct.
    /// </summary>
    public decimal? SEMANASTRASLADO { get; set; }
    public string TERMINOS { get; set; }
    public decimal? CODTERMINOS { get; set; }
    
    public string? CODCONEXION { get; set; } 
}
