/*
 * Holds a single employee code, CODEMPLEADO, as a non-nullable decimal.
 */
namespace EvbeLio.CL.Modelo
{
	public class AsignadoIntCesIgnorar_MFM
	{

		public decimal CODEMPLEADO
		{
			get;
			set;
		}
	}
}
