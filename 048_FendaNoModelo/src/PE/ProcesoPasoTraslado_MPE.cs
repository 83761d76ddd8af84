/*
 * Catalog entry for a traslado process step, with name, description, responsible code and a
 * decimal sort order.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPasoTraslado_MPE
{
    public decimal CODPROCESOPASOTRASLADO { get; set; }
    public string PROCESOPASOTRASLADO { get; set; }
    public string DESCRIPCION { get; set; }
    public decimal CODRESPONSABLE { get; set; }
    public decimal ORDEN { get; set; }
}
