/*
 * Catalog entry for a pension process step, with name, description, responsible code and a decimal
 * sort order.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPasoPension_MPE
{
    public decimal CODPROCESOPASOPENSION { get; set; }
    public string PROCESOPASOPENSION { get; set; }
    public string DESCRIPCION { get; set; }
    public decimal CODRESPONSABLE { get; set; }
    public decimal ORDEN { get; set; }
}
