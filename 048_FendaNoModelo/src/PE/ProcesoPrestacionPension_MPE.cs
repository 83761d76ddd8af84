/*
 * Records a pension prestación at a pension process step, with step state, pension state and the
 * creation and modification audit fields.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPrestacionPension_MPE
{
    public decimal CODPROCESOPRESTACIONPENSION { get; set; }
    public decimal CODPRESTACION { get; set; }
    public decimal CODPROCESOPASOPENSION { get; set; }
    public decimal CODESTADOPASO { get; set; }
    public DateTime FECHA { get; set; }
    public string USUARIO { get; set; }
    /// <summary>
    /// FECHAMODIFICACION is nullable and stays null until the entry is first modified.
    /// </summary>
    public DateTime? FECHAMODIFICACION { get; set; }
    public string USUARIOMODIFICACION { get; set; }
    public decimal CODESTADOPRESTACIONPENSION { get; set; }
}
