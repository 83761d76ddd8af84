namespace EvbeLio.CL.Modelo
{
	/// <summary>
	/// Representación de la tabla SEL_AUSENCIATIPO
	/// </summary>
	public class AusenciaTipo_MSS
	{

		public decimal CODAUSENCIATIPO
		{
			get;
			set;
		}

		public string AUSENCIATIPO
		{
			get;
			set;
		}

		/// <summary>
		/// The active flag is text, not bool, as in the subtype model.
		/// </summary>
		public string ACTIVA
		{
			get;
			set;
		}
	}
}
