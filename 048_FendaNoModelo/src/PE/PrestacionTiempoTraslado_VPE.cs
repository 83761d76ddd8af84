/*
 * Flat timing view of a traslado prestación, built like the bono view, with request and state
 * dates beside the traslado state and time-state codes and labels.
 */
namespace FendaNo.Modelo.PE;

public class PrestacionTiempoTraslado_VPE
{
    public decimal CODPRESTACION { get; set; }
    public DateTime FECHASOLICITUD { get; set; }
    public decimal CODESTADOPRESTACIONTRASLADO { get; set; }
    public decimal CODTIPOTRASLADO { get; set; }
    public string ESTADOPRESTACIONTRASLADO { get; set; }
    public DateTime FECHAESTADO { get; set; }
    public decimal CODESTADOTIEMPOTRASLADO { get; set; }
    /// <summary>
    /// These time dates are non-nullable, so a missing value shows up as DateTime.MinValue.
    /// </summary>
    public DateTime FECHATIEMPOXSOLICITUD { get; set; }
    public DateTime FECHATIEMPOXESTADO { get; set; }
    public string ESTADOTIEMPOTRASLADO { get; set; }
}
