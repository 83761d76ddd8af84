/*
 * Tracks a certification's position in its process: the current step, the step state, the
 * certification state and who created and last changed the entry.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoCertificacion_MPP
{
    public decimal CODPROCESOCERTIFICACION { get; set; }
    public decimal CODCERTIFICACION { get; set; }
    public decimal CODPROCESOPASOCERT { get; set; }
    public decimal CODESTADOPASOCERT { get; set; }
    /// <summary>
    /// Both timestamps are nullable, so an entry can exist before either one is recorded.
    /// </summary>
    public DateTime? FECHA { get; set; }
    public string USUARIO { get; set; }
    public DateTime? FECHAMODIFICACION { get; set; }
    public string USUARIOMODIFICACION { get; set; }
    public decimal CODESTADOCERTIFICACION { get; set; }
}
