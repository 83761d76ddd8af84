/*
 * Holds one rule row keyed by CODBENEFICIARIOREGLA, pairing the string flags ESREGLAPARENTESCO and
 * ESREGLATIPODOCUMENTO with optional codes, age bounds, an age difference and two TIPOPRESTACION
 * strings.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace EvbeLio.PE.Modelo
{
	public class BeneficiarioRegla_MPE
	{
	
		[Key]
		[Required(ErrorMessage="CodBeneficiarioRegla es requerido")]
		[RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodBeneficiarioRegla no es válido")]
		public decimal CODBENEFICIARIOREGLA
		{ get; set; }
	
		public string ESREGLAPARENTESCO
		{ get; set; }
	
		public string ESREGLATIPODOCUMENTO
		{ get; set; }
	
		/// <summary>
		/// A nullable code or age passes validation when null, because the pattern is tested only
		/// on a value; a set value must be a whole, unsigned number of at most 22 digits, so
		/// EDADMINIMA 18 passes and 17.5 fails.
		/// </summary>
		[RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodParentesco no es válido")]
		public Nullable<decimal> CODPARENTESCO
		{ get; set; }
	
		[RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoDocumento no es válido")]
		public Nullable<decimal> CODTIPODOCUMENTO
		{ get; set; }
	
		[RegularExpression(@"^\d{0,22}$", ErrorMessage = "EdadMinima no es válido")]
		public Nullable<decimal> EDADMINIMA
		{ get; set; }
	
		[RegularExpression(@"^\d{0,22}$", ErrorMessage = "EdadMaxima no es válido")]
		public Nullable<decimal> EDADMAXIMA
		{ get; set; }
	
		[RegularExpression(@"^\d{0,22}$", ErrorMessage = "DiferenciaEdad no es válido")]
		public Nullable<decimal> DIFERENCIAEDAD
		{ get; set; }
	
		public string TIPOPRESTACIONLISTA
		{ get; set; }
	
		public string TIPOPRESTACIONSOLODOCENTE
		{ get; set; }
	}
}
