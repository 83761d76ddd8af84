/*
 * Fullest step definition: besides name, description, responsible code and ORDEN, it ties the step
 * to a prestacion type and procedure and carries a role, user, step type and URLPASO.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPaso_MPE_TO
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
		public decimal ORDEN { get; set; }
	}
}
