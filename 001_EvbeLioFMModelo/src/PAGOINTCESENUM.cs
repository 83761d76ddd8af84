namespace EvbeLio.FM.Modelo
{
	/// <summary>
	/// Value type of a severance payment (PAGOCESANTIA_TCL.CODTIPOVALORCESANTIA): 1 severance, 2 its interest,
	/// as the payment summaries read them.
	/// </summary>
	public enum PAGOINTCESENUM
	{
		CESANTIA = 1,
		INTERESESCESANTIAS = 2
	}
}
