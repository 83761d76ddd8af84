/*
 * Step definition with name, description, responsible code and ORDEN, using the same five members
 * as ProcesoPasoOT_MPE_TO.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPasoAuxilio_MPE_TO
    {
		public decimal CODPROCESOPASO { get; set; }
		public string PROCESOPASO { get; set; }
		public string DESCRIPCION { get; set; }
		public decimal CODRESPONSABLE { get; set; }
		public decimal ORDEN { get; set; }
	}
}
