/*
 * Plain data holder with one auto-property per value and no behavior. CODEMPLEADO,
 * SECUENCIAAUSENCIA, DIASCALENDARIO and NUMVINCULACION are non-nullable decimals, so they read as
 * 0 when unset. Every date and every other number is nullable.
 */
using System;


namespace EvbeLio.CL.Modelo
{
	/// <summary>
	/// Representación de la tabla SEL_AUSENCIA
	/// </summary>
	public class Ausencia_MSS
	{

		public decimal CODEMPLEADO
		{
			get;
			set;
		}

		public decimal SECUENCIAAUSENCIA
		{
			get;
			set;
		}

		public decimal? CODAUSENCIATIPO
		{
			get;
			set;
		}

		public decimal? CODAUSENCIASUBTIPO
		{
			get;
			set;
		}

		public DateTime? FECHAINICIO
		{
			get;
			set;
		}

		public DateTime? FECHAFIN
		{
			get;
			set;
		}

		/// <summary>
		/// No check in this class ties this count to FECHAINICIO or FECHAFIN. Both dates may be
		/// null while DIASCALENDARIO is set, and DIASHABILES below may be null on its own.
		/// </summary>
		public decimal DIASCALENDARIO
		{
			get;
			set;
		}

		public decimal? DIASHABILES
		{
			get;
			set;
		}

		public decimal? CODAUSENCIAESTADO
		{
			get;
			set;
		}

		/// <summary>
		/// ESPRORROGA is a string rather than a bool, so the code that reads it fixes its accepted
		/// values. The same applies to ESTADO.
		/// </summary>
		public string ESPRORROGA
		{
			get;
			set;
		}

		public decimal? PRORROGASECUENCIA
		{
			get;
			set;
		}

		public string REGISTROMEDICO
		{
			get;
			set;
		}

		public DateTime? FECHASOLICITUDPERMISO
		{
			get;
			set;
		}

		public string MOTIVOPERMISO
		{
			get;
			set;
		}

		public decimal? CODACTOADMINISTRATIVO
		{
			get;
			set;
		}

		public DateTime? FECHAACTOADMINISTRATIVO
		{
			get;
			set;
		}

		public string NUMEROACTOADMINISTRATIVO
		{
			get;
			set;
		}

		public decimal NUMVINCULACION
		{
			get;
			set;
		}

		public decimal? VINCULACIONDET
		{
			get;
			set;
		}

		public DateTime? FECHACREACION
		{
			get;
			set;
		}

		public DateTime? FECHALIQUIDACION
		{
			get;
			set;
		}

		public string USUARIO
		{
			get;
			set;
		}

		public decimal? DIASCOSTO
		{
			get;
			set;
		}

		public decimal? COSTODIARIO
		{
			get;
			set;
		}

		public string OBS
		{
			get;
			set;
		}

		public decimal? NUMEROINCAPACIDAD
		{
			get;
			set;
		}

		public string CODDIAGNOSTICOTIPO
		{
			get;
			set;
		}

		public DateTime? FECHAOCURRENCIA
		{
			get;
			set;
		}

		public string ESTADO
		{
			get;
			set;
		}

		public DateTime? FECHAMODIFICACION
		{
			get;
			set;
		}

		public DateTime? FECHAMONITOREO
		{
			get;
			set;
		}

		public decimal? CODAUSENCIAREF
		{
			get;
			set;
		}

		public DateTime? FECHATRANSCRIPCION
		{
			get;
			set;
		}
	}
}
