/*
 * Maps a prestación type and process type pair to a CODPROCESO, with no logic.
 */
namespace FendaNo.Modelo.PE;

public class PrestacionXProceso_MPE
{
    public decimal CODTIPOPRESTACION { get; set; }
    public decimal CODTIPOTRAMITE { get; set; }
    public decimal CODPROCESO { get; set; }
}
