/*
 * Computes year-weighted averages of payroll concept values for a settlement and caches each
 * result in the shared _funciones dictionary, keyed by method name and arguments. The three
 * averaging methods fetch per-period rows through ValorPromedioDias, group them by the calendar
 * year of Fecha, and sum ValorFraccion per year. Each yearly sum is multiplied by a day count and
 * divided by 360. The methods differ in where that day count comes from and whether the value is
 * compounded by yearly adjustment factors, which ValorProyectadoIPC also applies to a single
 * value. A missing or empty list is cached and returned as zero.
 */
using System;
using System.Linq;

using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD;

using EVROLIN.HG.Proceso;

using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

using EvbeLio.PE.BD;
using EVROLIN.HG.BD;

using EvbeLio.FM.BD;
using EvbeLio.CL.Modelo;

using EvbeLio.FM.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using ValorPeriodoFactor_M = FendaNo.Modelo.PE.TO.ValorPeriodoFactor_M_TO;



namespace EvbeLio.PE.Proceso
{
	public partial class LiquidacionPrestacionProcesoPrc : BasePrc
	{
		/// <summary>
		/// The window starts mesesAtras months before _fechaFinLiquidacion, but rows are requested
		/// from January 1 of that start year. Each year is weighted by the days
		/// Fecha.DiferenciaDias counts between its clipped bounds.
		/// </summary>
		private decimal ValorPromedioAnios(String codConcepto, int mesesAtras)
		{
			// The key embeds every argument, so each concept and window combination is cached
			// separately.
			String key = (string.Format(string.Format("ValorPromedioAnios({0},{1})", codConcepto, mesesAtras)));
			// On a cache hit the earlier result, including a cached zero, is returned without
			// querying again.
			if (_funciones.ContainsKey(key)) return (decimal)_funciones[key];

			decimal valor = decimal.Zero;
			DateTime fechaIni = ObtenerFechaMesesAtras(_fechaFinLiquidacion, mesesAtras);
			DateTime fechaAux = new DateTime(fechaIni.Year, 1, 1);

			var lista = ValorPromedioDias(_codEmpleado, codConcepto, mesesAtras, _fechaFinLiquidacion, false, fechaAux);
			if (lista == null || !lista.Any())
			{
				_funciones.Add(key, valor);
				return valor;
			}

			EscribirLog("LISTA DEL CONCEPTO (" + codConcepto + ")", lista);

			var listaAgrupado = lista.GroupBy(x => new { Anio = x.Fecha.Year })
								.Select(x => new ValorPeriodoFactor_M
								{
									FechaIni = x.Min(y => y.FechaIni),
									Fecha = x.Max(y => y.Fecha),
									Periodo = x.Key.Anio,
									ValorFraccion = x.Sum(y => y.ValorFraccion)
								})
								.OrderBy(x => x.Periodo)
								.ToList();

			foreach (var item in listaAgrupado)
			{
				// Only the first and last years are clipped to the window start and the settlement
				// end. Every year in between spans January 1 to December 31.
				DateTime fechaPeriodoIni = (item.Periodo == fechaIni.Year ? fechaIni : new DateTime(item.Periodo, 1, 1));
				DateTime fechaPeriodoFin = (item.Periodo == _fechaFinLiquidacion.Year ? _fechaFinLiquidacion : new DateTime(item.Periodo, 12, 31));

				int diffPeriodo = Fecha.DiferenciaDias(fechaPeriodoIni, fechaPeriodoFin);
				// Multiplying before dividing keeps decimal precision. For example, a yearly sum
				// of 1200 over a 180-day span adds 1200 * 180 / 360 = 600.
				valor += item.ValorFraccion * diffPeriodo / 360;
			}

			EscribirLog("LISTA DEL CONCEPTO AGRUPADO POR PERIODO (" + codConcepto + ")", listaAgrupado, true, valor);

			_funciones.Add(key, valor);
			return valor;
		}

		/// <summary>
		/// A base concept, fetched with the flag set to true, supplies both the start date and the
		/// per-year day weights for the main concept.
		/// </summary>
		private decimal ValorPromedioAniosBase(String codConcepto, int mesesAtras, String codConceptoBase)
		{
			String key = (string.Format(string.Format("ValorPromedioAniosBase({0},{1},{2})", codConcepto, mesesAtras, codConceptoBase)));
			if (_funciones.ContainsKey(key)) return (decimal)_funciones[key];

			decimal valor = decimal.Zero;

			var listaBase = ValorPromedioDias(_codEmpleado, codConceptoBase, mesesAtras, _fechaFinLiquidacion, true);
			if (listaBase == null || !listaBase.Any())
			{
				_funciones.Add(key, valor);
				return valor;
			}

			EscribirLog("LISTA DEL CONCEPTO BASE (" + codConceptoBase + ")", listaBase);

			// The earliest base start date becomes the start of the concept query, so both lists
			// cover the same span.
			DateTime fechaIni = listaBase.Min(x => x.FechaIni);

			var lista = ValorPromedioDias(_codEmpleado, codConcepto, mesesAtras, _fechaFinLiquidacion, false, fechaIni, null, null, listaBase);
			if (lista == null || !lista.Any())
			{
				_funciones.Add(key, valor);
				return valor;
			}

			EscribirLog("LISTA DEL CONCEPTO (" + codConcepto + ")", lista);

			var listaAgrupado = lista.GroupBy(x => new { Anio = x.Fecha.Year })
								.Select(x => new ValorPeriodoFactor_M
								{
									FechaIni = x.Min(y => y.FechaIni),
									Fecha = x.Max(y => y.Fecha),
									Periodo = x.Key.Anio,
									ValorFraccion = x.Sum(y => y.ValorFraccion)
								})
								.OrderBy(x => x.Periodo)
								.ToList();

			foreach (var item in listaAgrupado)
			{
				// The weight is the sum of Dias over base rows whose Fecha falls in the same year.
				// A year with no base rows adds nothing.
				int diffAnio = listaBase.Where(x => x.Fecha.Year == item.Periodo)?.Sum(x => x.Dias) ?? 0;
				valor += item.ValorFraccion * diffAnio / 360;
			}

			EscribirLog("LISTA DEL CONCEPTO AGRUPADO POR PERIODO (" + codConcepto + ")", listaAgrupado, true, valor);

			_funciones.Add(key, valor);
			return valor;
		}

		/// <summary>
		/// Uses the same base-day weighting. Each year's value is also compounded by adjustment
		/// factors and then scaled by that year's share of the total base days.
		/// </summary>
		private decimal ValorPromedioAniosIPC(String codConcepto, int mesesAtras, String codConceptoBase)
		{
			String key = (string.Format(string.Format("ValorPromedioAniosIPC({0},{1},{2})", codConcepto, mesesAtras, codConceptoBase)));
			if (_funciones.ContainsKey(key)) return (decimal)_funciones[key];

			decimal valor = decimal.Zero;

			var listaTotal = ValorPromedioDias(_codEmpleado, codConceptoBase, mesesAtras, _fechaFinLiquidacion, false);
			if (listaTotal == null || !listaTotal.Any())
			{
				_funciones.Add(key, valor);
				return valor;
			}

			EscribirLog("LISTA DEL CONCEPTO BASE (" + codConceptoBase + ")", listaTotal);

			// total is the denominator for each year's share. It is also passed into the concept
			// query.
			int total = listaTotal.Sum(x => x.Dias);

			var lista = ValorPromedioDias(_codEmpleado, codConcepto, mesesAtras, _fechaFinLiquidacion, false, null, total, null, listaTotal);
			if (lista == null || !lista.Any())
			{
				_funciones.Add(key, valor);
				return valor;
			}

			EscribirLog("LISTA DEL CONCEPTO (" + codConcepto + ")", lista);

			var listaAgrupado = lista.GroupBy(x => new { Anio = x.Fecha.Year })
								.Select(x => new ValorPeriodoFactor_M
								{
									FechaIni = x.Min(y => y.FechaIni),
									Fecha = x.Max(y => y.Fecha),
									Periodo = x.Key.Anio,
									ValorFraccion = x.Sum(y => y.ValorFraccion),
									Dias = x.Sum(y => y.Dias)
								})
								.OrderBy(x => x.Periodo)
								.ToList();

			foreach (var item in listaAgrupado)
			{
				int diffAnio = listaTotal.Where(x => x.Fecha.Year == item.Periodo)?.Sum(x => x.Dias) ?? 0;
				item.ValorConIPC = item.ValorFraccion * diffAnio / 360;				

				// A year's value is compounded once for each year from its own up to the year
				// before the settlement end. For example, 2021 with a 2023 end applies the factors
				// for 2021 and 2022.
				for (int anio=item.Periodo; anio<_fechaFinLiquidacion.Year; anio++)
				{
					// When no factor row is found, the factor is 0 and that year leaves the value
					// unchanged.
					var ajuste = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, anio, 12)?.FACTOR ?? 0;
					item.ValorConIPC += item.ValorConIPC * ajuste / _divisorIPC;
				}

				item.ValorConIPC = item.ValorConIPC * diffAnio / total;
			}

			valor = listaAgrupado.Sum(x => x.ValorConIPC);

			EscribirLog("LISTA DEL CONCEPTO AGRUPADO POR PERIODO (" + codConcepto + ")", listaAgrupado, true, valor);

			_funciones.Add(key, valor);
			return valor;
		}

		/// <summary>
		/// This applies the same compounding as the IPC average. If periodoIni is not below
		/// periodoFin, valor is returned unchanged.
		/// </summary>
		private decimal ValorProyectadoIPC(decimal valor, int periodoIni, int periodoFin)
		{
			string key = (string.Format("ValorProyectadoIPC({0},{1},{2})", valor, periodoIni, periodoFin));
			if (_funciones.ContainsKey(key)) return (decimal)_funciones[key];

			decimal valorRes = valor;
			for (int anio = periodoIni; anio < periodoFin; anio++)
			{
				var ajuste = _liquidacionPrestacionProcesoBD.SeleccionarTablaAjusteDet(1, anio, 12)?.FACTOR ?? 0;
				valorRes += valorRes * ajuste / _divisorIPC;
			}

			_funciones.Add(key, valorRes);
			return valorRes;
		}
	}
}
