/*
 * Records an auxilio prestación at a process step, with the step state, the prestación state, and
 * the creating and modifying users and timestamps.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPrestacionAuxilio_MPE
{
    /*PK*/
    public decimal CODPROCESOPRESTACION { get; set; }
    /*FK*/
    public decimal CODPRESTACION { get; set; }
    /*FK*/
    public decimal CODPROCESOPASO { get; set; }
    /*FK*/
    public decimal CODESTADOPASO { get; set; }
    public decimal CODESTADOPRESTACION { get; set; }
    public DateTime FECHACREA { get; set; }
    public string USUARIOCREA { get; set; }
    /// <summary>
    /// The modification pair is nullable on the date, so null marks a record that has never been
    /// modified.
    /// </summary>
    public DateTime? FECHAMODIFICA { get; set; }
    public string USUARIOMODIFICA { get; set; }

}
