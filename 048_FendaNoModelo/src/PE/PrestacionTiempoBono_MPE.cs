/*
 * Links a bono state code to a time-state code and a decimal day count, with no logic.
 */
namespace FendaNo.Modelo.PE;

public class PrestacionTiempoBono_MPE
{
    public decimal CODESTADOPRESTACIONBONO { get; set; }

    public decimal CODESTADOTIEMPOBONO { get; set; }
    public decimal DIAS { get; set; }

}
