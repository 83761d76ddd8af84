/*
 * Records a traslado prestación at a traslado process step, with step state, traslado state and
 * the creation and modification audit fields.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPrestacionTraslado_MPE
{
    public decimal CODPROCESOPRESTACIONTRASLADO { get; set; }
    public decimal CODPRESTACION { get; set; }
    public decimal CODPROCESOPASOTRASLADO { get; set; }
    public decimal CODESTADOPASO { get; set; }
    public DateTime FECHA { get; set; }
    public string USUARIO { get; set; }
    /// <summary>
    /// The modification date is nullable, so null marks an entry that was never updated.
    /// </summary>
    public DateTime? FECHAMODIFICACION { get; set; }
    public string USUARIOMODIFICACION { get; set; }
    public decimal CODESTADOPRESTACIONTRASLADO { get; set; }
}
