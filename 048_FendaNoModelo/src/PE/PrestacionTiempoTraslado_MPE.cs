/*
 * Links a traslado state code to a time-state code and a decimal day count, with no logic.
 */
namespace FendaNo.Modelo.PE;

public class PrestacionTiempoTraslado_MPE
{
    public decimal CODESTADOPRESTACIONTRASLADO { get; set; }
    public decimal CODESTADOTIEMPOTRASLADO { get; set; }
    public decimal DIAS { get; set; }
}
