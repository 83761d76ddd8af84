/*
 * Splits one value into coded string parts around three nullable numbers, NUMVIAPRINCIPAL,
 * NUMVIASECUNDARIA and NUMPLACA, plus free COMPLEMENTO text. Only CODDIRECCION is required, so any
 * part left unset stays null. Nothing here assembles the parts into a single string.
 */
using System;

namespace EvbeLio.FM.Modelo
{
	public class Direccion_MTH
	{
		public decimal CODDIRECCION{ get; set; }
		public string CODTIPOVIAPRINCIPAL{ get; set; }
		public Nullable<decimal> NUMVIAPRINCIPAL{ get; set; }
		public string CODLETRAVIAPRINCIPAL{ get; set; }
		public string CODPREFIJO{ get; set; }
		public string CODLETRAPREFIJO{ get; set; }
		public string CODORIENTACIONVIAPRINCIPAL{ get; set; }
		public Nullable<decimal> NUMVIASECUNDARIA{ get; set; }
		public string CODLETRAVIASECUNDARIA{ get; set; }
		public string CODSUFIJO{ get; set; }
		public string CODLETRASUFIJO{ get; set; }
		public Nullable<decimal> NUMPLACA{ get; set; }
		public string CODORIENTACIONVIASECUNDARIA{ get; set; }
		public string COMPLEMENTO{ get; set; }
	}
}
