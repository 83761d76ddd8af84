/*
 * Catalog entry for a certification process step, with name, description, responsible code, a
 * step-type code and a decimal sort order.
 */
namespace FendaNo.Modelo.PE;

public class ProcesoPasoCert_MPP
{
    public decimal CODPROCESOPASOCERT { get; set; }
    public string PROCESOPASOCERT { get; set; }
    public string DESCRIPCION { get; set; }
    public decimal CODRESPONSABLECERT { get; set; }
    public decimal CODTIPOPASOCERT { get; set; }
    public decimal ORDEN { get; set; }
}
