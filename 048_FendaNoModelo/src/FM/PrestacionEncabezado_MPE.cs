using System;

namespace FendaNo.Modelo.FM
{
	/// <summary>
	/// Modelo utilizado como el encabezado de Prestación Económica
	/// </summary>
	public class PrestacionEncabezado_MPE
	{
		/// <summary>
		/// CODPRESTACIONECONOMICA
		/// </summary>
		public decimal CODPRESTACIONECONOMICA { get; set; }
		/// <summary>
		/// CODEMPLEADO
		/// </summary>
		public decimal CODEMPLEADO { get; set; }
		/// <summary>
		/// Nombres del empleado
		/// </summary>
		public string NOMBRES { get; set; }
		/// <summary>
		/// Apellidos del empleado
		/// </summary>
		public string APELLIDOS { get; set; }
		/// <summary>
		/// Tipo de documeno del empleado
		/// </summary>
		public string TIPODOCUMENTO { get; set; }
		/// <summary>
		/// Número de documeno del empleado
		/// </summary>
		public string NUMDOCUMENTO { get; set; }
		/// <summary>
		/// Celular del empleado
		/// </summary>
		public string MOVIL { get; set; }
		/// <summary>
		/// Email del empleado 
		/// </summary>
		public string EMAIL { get; set; }
		/// <summary>
		/// Tipo de prestación
		/// </summary>
		public string TIPOPRESTACIONPADRE { get; set; }
		/// <summary>
		/// Tipo de prestación
		/// </summary>
		public string TIPOPRESTACION { get; set; }
		/// <summary>
		/// Tipo de trámite
		/// </summary>
		public string TIPOTRAMITE { get; set; }
		/// <summary>
		/// Régimen de Cesantía
		/// </summary>
		public string REGIMENCESANTIA { get; set; }
		/// <summary>
		/// Número NURF
		/// </summary>
		public string NUMERONURF { get; set; }
		/// <summary>
		/// Fecha NURF
		/// </summary>
		public DateTime? FECHANURF { get; set; }
		/// <summary>
		/// Régimen de Pensión
		/// </summary>
		public string REGIMENPENSION { get; set; }
		/// <summary>
		/// Usuario GALBEDEX
		/// </summary>
		public string USUARIOFOMAG { get; set; }
	}
}
