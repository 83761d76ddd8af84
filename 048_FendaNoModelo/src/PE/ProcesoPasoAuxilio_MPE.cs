/*
 * Catalog entry for an auxilio process step, with name, description, responsible code and a
 * decimal sort order.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPasoAuxilio_MPE
{
    public decimal CODPROCESOPASO { get; set; }
    public string PROCESOPASO { get; set; }
    public string DESCRIPCION { get; set; }
    public decimal CODRESPONSABLE { get; set; }
    public decimal ORDEN { get; set; }
}
