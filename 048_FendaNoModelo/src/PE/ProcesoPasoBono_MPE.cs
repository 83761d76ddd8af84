/*
 * Catalog entry for a bono process step, with name, description, responsible code and a decimal
 * sort order.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPasoBono_MPE
{
    public decimal CODPROCESOPASOBONO { get; set; }
    public string PROCESOPASOBONO { get; set; }
    public string DESCRIPCION { get; set; }
    public decimal CODRESPONSABLE { get; set; }
    public decimal ORDEN { get; set; }
}
