/*
 * Process step definition keyed by prestación type and process type, carrying responsible code,
 * role, user, step type, a step URL and a decimal order.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPaso_MPE 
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
    /// <summary>
    /// ORDEN is decimal, so numeric sorting puts 2 before 10.
    /// </summary>
    public decimal ORDEN { get; set; }
}
