/*
 * Records an OT prestación at a process step, with step state, prestación state and the creation
 * and modification audit fields.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPrestacionOT_MPE
{
    public decimal CODPROCESOPRESTACION { get; set; }
    public decimal CODPRESTACION { get; set; }
    public decimal CODPROCESOPASO { get; set; }
    public decimal CODESTADOPASO { get; set; }
    public decimal CODESTADOPRESTACION { get; set; }
    public DateTime FECHA { get; set; }
    public string USUARIO { get; set; }
    /// <summary>
    /// The nullable modification date separates untouched entries from modified ones.
    /// </summary>
    public DateTime? FECHAMODIFICACION { get; set; }
    public string USUARIOMODIFICACION { get; set; }
}
