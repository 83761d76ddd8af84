namespace EvbeLio.FM.Modelo
{
	/// <summary>
	/// One step of a severance-interest assignment's process as the screen shows it: a recorded step
	/// (Existe) or a catalog step still pending.
	/// </summary>
	public class ProcesoPasoInteresesCes_M
	{
		public decimal CodProcesoPaso { get; set; }
		public string ProcesoPaso { get; set; }
		public string Descripcion { get; set; }
		public decimal CodResponsable { get; set; }
		public string Fecha { get; set; }
		public string EstadoAsignacion { get; set; }
		public string Usuario { get; set; }
		public decimal? CodEstadoPaso { get; set; }
		public bool Existe { get; set; }
	}
}
