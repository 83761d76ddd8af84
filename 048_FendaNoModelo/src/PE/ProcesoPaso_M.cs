/*
 * General process step definition scoped by prestación type and process type, with responsible
 * code, role, user, step type, a URL for the step and a decimal order.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPaso_M  
{
    public decimal CODPROCESOPASO { get; set; }
    public string PROCESOPASO { get; set; }
    public decimal CODTIPOPRESTACION { get; set; }
    public decimal CODTIPOTRAMITE { get; set; }
    public string DESCRIPCION { get; set; }
    public decimal CODRESPONSABLE { get; set; }
    public string ROL { get; set; }
    public string USUARIO { get; set; }
    public decimal CODTIPOPASO { get; set; }
    public string URLPASO { get; set; }
    public decimal ORDEN { get; set; }
    /// <summary>
    /// The extra CODPROCESO is the only member that ProcesoPaso_MPE lacks.
    /// </summary>
    public decimal CODPROCESO { get; set; }
}
