using System;

namespace EvbeLio.CL.Modelo
{
	/// <summary>
	/// Only ConsultarEnLinea is non-nullable and defaults to false; period, entity and employee
	/// stay null when unset.
	/// </summary>
	public class RequesAsignarCronogramaIntereses
	{

		/// <summary>
		/// Indica si la obtención de los registros para crear el cronograma se hace en linea o con Data Buffer.
		/// </summary>
		public bool ConsultarEnLinea
		{
			get;
			set;
		}

		/// <summary>
		/// Codigo del cronograma para el que se asignan los intereses.
		/// </summary>
		public string CodCronograma
		{
			get;
			set;
		}

		/// <summary>
		/// Datos del periodo
		/// </summary>
		public Decimal? Periodo
		{
			get;
			set;
		}


		public Decimal? CodEntidad
		{
			get;
			set;
		}

		public Decimal? CodEmpleado
		{
			get;
			set;
		}
	}
}
