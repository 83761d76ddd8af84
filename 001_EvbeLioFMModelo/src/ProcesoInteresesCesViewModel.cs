using System.Collections.Generic;

namespace EvbeLio.FM.Modelo
{
	/// <summary>
	/// The process of one severance-interest assignment: its steps and the assignment's general data.
	/// </summary>
	public class ProcesoInteresesCesViewModel
	{
		public decimal CodEntidad { get; set; }
		public decimal CodAsignado { get; set; }
		public List<ProcesoPasoInteresesCes_M> ProcesoPasos { get; set; }
		public AsignadoIntCesantias_MFM DatosGenerales { get; set; }
	}
}
