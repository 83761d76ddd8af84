/*
 * Holds one bank row keyed by the numeric CODBANCO, with its name, address and several external
 * code strings kept as unvalidated text; only CODBANCO, BANCONIT and DIGITOVERIFICACION are
 * checked against a digits-only pattern.
 */
using System.ComponentModel.DataAnnotations;
namespace EvbeLio.PE.Modelo
{
	public class Banco_MPE
	{
	
		[Key]
		[Required(ErrorMessage="CodBanco es requerido")]
		[RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodBanco no es válido")]
		public decimal CODBANCO
		{ get; set; }
	
		public string BANCO
		{ get; set; }
	
		public string DIRECCION
		{ get; set; }
	
		public string CODBANCOCAJASOCIAL
		{ get; set; }
	
		public string CODBANCOPOPULAR
		{ get; set; }
	
		public string CODSUPERBANCARIA
		{ get; set; }
	
		public string CODACH
		{ get; set; }
	
		/// <summary>
		/// The pattern is matched against the value written out as text, so a whole BANCONIT such
		/// as 900123456 passes, while 12.5 or -3 fails on the separator or the sign.
		/// </summary>
		[RegularExpression(@"^\d{0,22}$", ErrorMessage = "BancoNit no es válido")]
		public decimal BANCONIT
		{ get; set; }
	
		[RegularExpression(@"^\d{0,22}$", ErrorMessage = "DigitoVerificacion no es válido")]
		public decimal DIGITOVERIFICACION
		{ get; set; }
	
		public string CODBANCOLOMBIA
		{ get; set; }
	
		public string CANTIDADDIGITOSVALIDA
		{ get; set; }
	}
}
