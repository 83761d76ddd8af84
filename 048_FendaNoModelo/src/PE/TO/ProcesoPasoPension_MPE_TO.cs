/*
 * Pension step definition that matches the other step types, except that its key and name members
 * carry a PENSION suffix.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPasoPension_MPE_TO
    {
		public decimal CODPROCESOPASOPENSION { get; set; }
		public string PROCESOPASOPENSION { get; set; }
		public string DESCRIPCION { get; set; }
		public decimal CODRESPONSABLE { get; set; }
		public decimal ORDEN { get; set; }
	}
}
