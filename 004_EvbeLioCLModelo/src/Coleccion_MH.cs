/*
 * A code and a description, both strings, with no behavior.
 */
namespace EvbeLio.CL.Modelo
{
	public class Coleccion_MH
	{

		public string CODCOLECCION
		{
			get;
			set;
		}

		public string COLECCION
		{
			get;
			set;
		}
	}
}
