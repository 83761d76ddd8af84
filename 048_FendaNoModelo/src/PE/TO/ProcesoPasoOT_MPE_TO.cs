/*
 * Same shape as ProcesoPasoAuxilio_MPE_TO, and ORDEN is a decimal position that reads 0 when
 * unset.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPasoOT_MPE_TO
    {
		public decimal CODPROCESOPASO { get; set; }
		public string PROCESOPASO { get; set; }
		public string DESCRIPCION { get; set; }
		public decimal CODRESPONSABLE { get; set; }
		public decimal ORDEN { get; set; }
	}
}
