/*
 * Editable traslado prestación record that carries state, type, requester, filing, pension fund,
 * bank account, certificate, payment and withdrawal fields for a single CODPRESTACION.
 */
namespace FendaNo.Modelo.PE;


public class PrestacionTraslado_MPE
{
    public decimal CODPRESTACION { get; set; }
    public decimal CODESTADOPRESTACIONTRASLADO { get; set; }
    public decimal CODTIPOTRASLADO { get; set; }
    public decimal CODSUBTIPOTRASLADO { get; set; }
    public decimal CODTIPOTRAMITETRASLADO { get; set; }
    public decimal CODSOLICITANTE { get; set; }
    public string SOLICITANTE { get; set; }
    /// <summary>
    /// FECHASTATUS and FECHASOLICITUD are required dates, while FECHAESTADO and FECHARADICADO below
    /// may be null.
    /// </summary>
    public DateTime FECHASTATUS { get; set; }
    public DateTime FECHASOLICITUD { get; set; }
    public DateTime? FECHAESTADO { get; set; }
    public DateTime? FECHARADICADO { get; set; }
    public string NUMERORADICADO { get; set; }
    public string USUARIOASIGNADO { get; set; }
    public string FONDOPENSION { get; set; }
    public string CODFONDOPENSION { get; set; }
    public decimal CODEMPLEADO { get; set; }
    public string EMPLEADO { get; set; } 
    public string NUMEROCUENTA { get; set; }
    public decimal CODBANCO { get; set; }
    public string CODCUENTATIPO { get; set; }
    /// <summary>
    /// CODCERTIFICADO is nullable here but non-nullable in both traslado view classes.
    /// </summary>
    public decimal? CODCERTIFICADO { get; set; }
    public DateTime FECHAENTRADAVIGENCIAENTIDAD { get; set; }
    public decimal? SEMANASTRASLADO { get; set; }
    public DateTime FECHAINICIOEMPLEADO { get; set; }
    /// <summary>
    /// The payment fields use nullable string annotations, so null means no payment data yet.
    /// </summary>
    public string? ESTADOPAGO { get; set; }
    public string? CODCRONOGRAMAPAGO { get; set; }
    public string? RESPUESTAPAGO { get; set; }

    /// <summary>
    /// The withdrawal reason code is nullable, so null means no reason code has been set.
    /// </summary>
    public decimal? CODMOTIVODESISTIMIENTO { get; set; }
    public string OBSDESISTIMIENTO { get; set; }
}
