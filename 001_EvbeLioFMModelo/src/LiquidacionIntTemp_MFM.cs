/*
 * Holds one PERIODO row with required VALOR and DTF decimals, an OBSERVACION string and a status
 * code, with no logic.
 */
namespace EvbeLio.FM.Modelo
{
	public class LiquidacionIntTemp_MFM
	{
		public decimal CODLIQUIDACIONINTTEMP{ get; set; }
		public decimal CODEMPLEADO{ get; set; }
		public decimal PERIODO{ get; set; }
		public decimal VALOR{ get; set; }
		public decimal DTF{ get; set; }
		public string OBSERVACION{ get; set; }
		public decimal CODESTADOPAGOCESANTIA{ get; set; }
	}
}
