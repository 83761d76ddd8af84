/*
 * Tutela prestación record with its state, employee, request and filing data, an assigned user, a
 * day and hour term, court and instance codes, free-text observations and the parties named in the
 * action.
 */
namespace FendaNo.Modelo.PE;

public class PrestacionTutela_MPE
{
    public decimal CODPRESTACION { get; set; }
    public decimal CODESTADOPRESTACION { get; set; }
    public decimal CODEMPLEADO { get; set; }
    public DateTime FECHASOLICITUD { get; set; }
    public DateTime FECHAESTADO { get; set; }
    /// <summary>
    /// Only the filing date is nullable, while the request and state dates are required.
    /// </summary>
    public DateTime? FECHARADICADO { get; set; }
    public string NUMERORADICADO { get; set; }
    public decimal CODPRESTACIONSOLICITUD { get; set; }
    public string USUARIOASIGNADO { get; set; }
    /// <summary>
    /// DIAS and HORAS are both decimal, so fractional terms can be represented.
    /// </summary>
    public decimal DIAS { get; set; }
    public decimal HORAS { get; set; }
    public decimal CODJUZGADO { get; set; }
    public string ENTIDADCREACION { get; set; }
    public decimal CODTIPOINSTANCIA { get; set; }
    public decimal CODTIPOTERMINO { get; set; }
    public string OBSERVACIONES { get; set; }
    public string TIPOPRESTACION { get; set; }
    /// <summary>
    /// Response text, parties, tutela filing number and representative may each be null until
    /// filled in.
    /// </summary>
    public string? OBSERVACIONRESPUESTA { get; set; }
    public string? ACCIONADO { get; set; }
    public string? ACCIONANTE { get; set; }
    public string? RADICADOTUTELA { get; set; }
    public string? APODERADO { get; set; }
}
