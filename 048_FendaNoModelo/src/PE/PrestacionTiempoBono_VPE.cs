/*
 * Flat timing view of a bono prestación that puts its request and state dates beside its state and
 * time-state codes and labels.
 */
namespace FendaNo.Modelo.PE;

public class PrestacionTiempoBono_VPE
{
    public decimal CODPRESTACION { get; set; }
    public DateTime FECHASOLICITUD { get; set; }
    public decimal CODESTADOPRESTACIONBONO { get; set; }
    public decimal CODTIPOBONO { get; set; }
    public string ESTADOPRESTACIONBONO { get; set; }
    public DateTime FECHAESTADO { get; set; }
    public decimal CODESTADOTIEMPOBONO { get; set; }
    /// <summary>
    /// All four dates are non-nullable DateTime, so a date that was never set reads as
    /// DateTime.MinValue, not null.
    /// </summary>
    public DateTime FECHATIEMPOXSOLICITUD { get; set; }
    public DateTime FECHATIEMPOXESTADO { get; set; }

    public string ESTADOTIEMPOBONO { get; set; }
}
