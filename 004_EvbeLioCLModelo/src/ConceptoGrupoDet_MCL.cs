/*
 * Pairs a group code with a concept code, and ORDEN is nullable.
 */
namespace EvbeLio.CL.Modelo
{
	public class ConceptoGrupoDet_MCL
	{

		public string CODCONCEPTOGRUPO
		{
			get;
			set;
		}

		public string CODCONCEPTO
		{
			get;
			set;
		}


		public decimal? ORDEN
		{
			get;
			set;
		}
	}
}
