/*
 * Pairs CODCOLECCION with CODCONCEPTO and adds a decimal SIGNO and a string CLASECONCEPTO.
 */
namespace EvbeLio.CL.Modelo
{
	public class ColeccionConcepto_MCL
	{

		public string CODCOLECCION
		{
			get;
			set;
		}

		public string CODCONCEPTO
		{
			get;
			set;
		}


		public decimal SIGNO
		{
			get;
			set;
		}

		public string CLASECONCEPTO
		{
			get;
			set;
		}
	}
}
