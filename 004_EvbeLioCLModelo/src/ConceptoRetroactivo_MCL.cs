/*
 * Maps CODCONCEPTO to CODCONCEPTORETRO. Both are strings and are null when unset.
 */
namespace EvbeLio.CL.Modelo
{
	public class ConceptoRetroactivo_MCL
	{

		public string CODCONCEPTO
		{
			get;
			set;
		}

		public string CODCONCEPTORETRO
		{
			get;
			set;
		}
	}
}
