/*
 * Holds one document record tied to a prestación through CODPRESTACION and CODTIPODOCPRESTACION;
 * the class has no logic.
 */
namespace FendaNo.Modelo.PE;

public class PreTutelaDocumento_MPE
{
    public decimal CODPRESTACION { get; set; }
    public decimal CODTIPODOCPRESTACION { get; set; }
    public string NOMBRE { get; set; }
    public string NOMBREORIGINAL { get; set; }
    public string RUTA { get; set; }
    /// <summary>
    /// ESVALIDO is a string rather than a bool, so callers have to compare its text.
    /// </summary>
    public string ESVALIDO { get; set; }
}
