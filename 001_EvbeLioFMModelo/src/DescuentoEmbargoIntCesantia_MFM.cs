/*
 * Five required decimals: three codes, a CONSECUTIVO and a VALOR, with no logic.
 */
namespace EvbeLio.FM.Modelo
{
	public class DescuentoEmbargoIntCesantia_MFM
	{
		public decimal CODASIGNADO{ get; set; }
		public decimal CODENTIDAD{ get; set; }
		public decimal CODNOVPERIODICA{ get; set; }
		public decimal CONSECUTIVO{ get; set; }
		public decimal VALOR{ get; set; }
	}
}
