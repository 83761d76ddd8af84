/*
 * Catalog entry for an OT process step, with name, description, responsible code, decimal sort
 * order and the string-typed ESSXM value.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPasoOT_MPE 
{
    public decimal CODPROCESOPASO { get; set; }
    public string PROCESOPASO { get; set; }
    public string DESCRIPCION { get; set; }
    public decimal CODRESPONSABLE { get; set; }
    public decimal ORDEN { get; set; }
    public string ESSXM { get; set; }
}
