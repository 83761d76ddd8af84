/*
 * Plain property holder with no logic that shares the CODAUSENCIATIPO property with
 * AusenciaTipo_MSS. ACTIVA is a string flag rather than a bool.
 */
namespace EvbeLio.CL.Modelo
{
	/// <summary>
	/// Representación de la tabla SEL_AUSENCIASUBTIPO
	/// </summary>
	public class AusenciaSubtipo_MSS
	{

		public decimal CODAUSENCIATIPO
		{
			get;
			set;
		}

		public decimal CODAUSENCIASUBTIPO
		{
			get;
			set;
		}

		public string AUSENCIASUBTIPO
		{
			get;
			set;
		}

		public string ACTIVA
		{
			get;
			set;
		}

		public decimal OPCIONES
		{
			get;
			set;
		}

		public string CODCONCEPTO
		{
			get;
			set;
		}

		public decimal CODVINCULACIONNOVEDAD
		{
			get;
			set;
		}
	}
}
