using PasoAPensionadoValor_M = FendaNo.Modelo.PE.TO.PasoAPensionadoValor_M_TO;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
	/// <summary>
	/// Request for the payroll transfer. No collection is initialized here, so each list or
	/// dictionary stays null until the caller sets it.
	/// </summary>
	public class PasoANominaRequest_M
	{
		public PasoANominaAccionEnum Accion { get; set; }
		public decimal NumVinculacion { get; set; }
		public string Usuario { get; set; }
		/// <summary>
		/// List form of NumVinculacion. The two are independent and neither fills the other.
		/// </summary>
		public List<decimal> NumVinculacionLista { get; set; }
		/// <summary>
		/// Keys and values are plain strings, with no typing of dates or numbers.
		/// </summary>
		public Dictionary<string, string> QueryDinamicoDoc { get; set; }
		public List<Dictionary<string, string>> QueryDinamicoBenLista { get; set; }
		public string Consulta { get; set; }
		public Dictionary<string, string> Parametros { get; set; }
		public string FormatoFecha { get; set; }
		public decimal CodTipoDocumento { get; set; }       // Para empleados Natural, de la tabla Empleado, Para empleadoinfo al agregar un pensionado con pensión
		public string NumeroDocumento { get; set; }         // Para empleados Natural, de la tabla Empleado, Para empleadoinfo al agregar un pensionado con pensión
		public decimal CodEmpleado { get; set; }            // Para empleados Natural, de la tabla Empleado, Para empleadoinfo al agregar un pensionado con pensión
		public string CodConcepto { get; set; }             // Para empleados Natural, de la tabla Empleado
		public string Destino { get; set; }
		public string Where { get; set; }
		public List<decimal> VinculacionesBeneficiarios { get; set; }
	}
	/// <summary>
	/// Response for the payroll transfer. Decimal codes default to 0 when nothing was set.
	/// </summary>
	public class PasoANominaResponse_M
	{
		public string Usuario { get; set; }
		public List<Dictionary<string, PasoAPensionadoValor_M>> ResultadoLista { get; set; }
		/// <summary>
		/// Nullable twin of CodEmpleado, so a missing employee can be told apart from code 0.
		/// </summary>
		public decimal? CodEmpleadoOpcional { get; set; }
		public decimal CodEmpleado { get; set; }
		public decimal NumVinculacion { get; set; }
		public decimal VinculacionDet { get; set; }
		public decimal CodPension { get; set; }
		public decimal NumEmbargo { get; set; }
		public decimal CodNovPeridica { get; set; }             // Para empleadoinfo
		public decimal CodCuentaBancaria { get; set; }          // Para empleadoinfo
		/// <summary>
		/// Defaults to false when the response is built without setting it.
		/// </summary>
		public bool Existe { get; set; }
		public List<string> QueryLista { get; set; }
		public List<decimal> NumVinculacionLista { get; set; }
	}

}
