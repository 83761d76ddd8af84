/*
 * Describes a certification process action: from a step and step state, it gives the certification
 * state and an optional next step.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoAccionCert_MPP
{
    public decimal CODPROCESOACCIONCERT { get; set; }
    public decimal CODPROCESOPASOCERT  { get; set; }
    public decimal CODESTADOPASOCERT { get; set; }
    /// <summary>
    /// Null means the action names no following step.
    /// </summary>
    public decimal? CODPROCESOPASOSIGUIENTE { get; set; }
    public decimal CODESTADOCERTIFICACION { get; set; }
}
