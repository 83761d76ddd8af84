using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;

using static EvbeLio.CL.BD.LiquidacionDs;

namespace EvbeLio.CL.Proceso
{
	public partial class EvaluadorProPrc : BasePrc
	{
		// borrar la nomina individual que se esta procesando
		public void BorrarLiquidacionIndividualRetroactivos(string CodNomina, decimal NumVinculacion)
		{
			// The BorrarLiquidacionBD instance is disposed when the using block ends, and each
			// delete is limited to the current iCodProceso, so liquidations from other processes
			// of the same vinculación are kept.
			using (var bd = new BorrarLiquidacionBD(Motor))
			{
				// Only payrolls still in process may be deleted; any other state throws before any
				// row is removed.
				if (!bd.EsNominaEnProceso(CodNomina))
					throw new ApplicationException("No se pueden borrar liquidaciones que no esten en proceso");

				// Liquidation rows, messages and base-process rows are deleted in three separate
				// calls for the same payroll, vinculación and process.
				bd.BorrarLiquidacion(CodNomina, NumVinculacion, (decimal)iCodProceso);
				bd.BorrarLiquidacionMensaje(CodNomina, NumVinculacion, (decimal)iCodProceso);
				bd.BorrarLiquidacionBaseProceso(CodNomina, NumVinculacion, (decimal)iCodProceso);
			}
		}

		/// <summary>
		/// Same guard and cleanup as the retroactive variant, except that the liquidation rows are
		/// deleted through BorrarReLiquidacion, which also receives CodProcedencia.
		/// </summary>
		public void BorrarLiquidacionIndividualReliquidacion(string CodNomina, decimal NumVinculacion, decimal CodProcedencia)
		{
			using (var bd = new BorrarLiquidacionBD(Motor))
			{
				if (!bd.EsNominaEnProceso(CodNomina))
					throw new ApplicationException("No se pueden borrar liquidaciones que no esten en proceso");

				bd.BorrarReLiquidacion(CodNomina, NumVinculacion, (decimal)iCodProceso, CodProcedencia);
				bd.BorrarLiquidacionMensaje(CodNomina, NumVinculacion, (decimal)iCodProceso);
				bd.BorrarLiquidacionBaseProceso(CodNomina, NumVinculacion, (decimal)iCodProceso);
			}
		}

		public void CargarInformacionGeneralPensionados()
		{
			// Loads the shared pension settings once; the overload below lets a caller inject an
			// already loaded instance instead of querying again.
			_infoGeneralPensionados = _pensionLiquidacionPrc.CargarInformacionGeneralPensionados();
		}

		public void CargarInformacionGeneralPensionados(InfoGeneralPensionados_M info)
		{
			_infoGeneralPensionados = info;
		}

		/// <summary>
		/// Runs once per vinculación and does nothing outside the pension scheme, so
		/// _pensionLiquidacion keeps its previous value in that case.
		/// </summary>
		public void CargarInformacionPensionado()
		{
			if (_infoGeneralPensionados.EsEsquemaPensionados)
			{
				// CACHE para acumular embargos por concepto
				_acumuladoEmbargos = new Dictionary<decimal, decimal>();
				// The embargo accumulator is recreated for every vinculación, so amounts never
				// carry over from the previous pensioner.
				_pensionLiquidacion = _pensionLiquidacionPrc.SeleccionarPensionLiquidacion(dNumVinculacion);

				if (_pensionLiquidacion == null)
					throw new ApplicationException(string.Format("No fue posible cargar la información de pensión de la vinculación {0}", dNumVinculacion));

				// GALBEDEX novelties are loaded here for the current vinculación only after its
				// pension data has been loaded successfully.
				_novedadGALBEDEXLista = _pensionLiquidacionPrc.CargarNovedadesGALBEDEX(dNumVinculacion);
			}
		}

		public void CargarControlesLiquidacion()
		{
			// Configuration entry 5206 read as "S" enables the liquidation-step table; any other
			// value, or the "N" default, disables it.
			if (!Motor.LeerConfiguracionEF(5206, "N").Equals("S"))
			{
				_aplicaLiquidacionPaso = false;
			}
			else
			{
				_liquidacionPaso = bdLiq.CargarLiquidacionPaso();
				// Step skipping stays off when the table load returns null, even with the setting
				// enabled.
				_aplicaLiquidacionPaso = !(_liquidacionPaso is null);
			}

			// Cloning conditions are only loaded for the periodic process and when configuration
			// entry 5207 is "S"; every other combination turns them off.
			if (iCodProceso == enumProcesoL.Periodica && Motor.LeerConfiguracionEF(5207, "N").Equals("S"))
			{
				var liquidacionCondicionDic = bdLiq.CargarLiquidacionCondicion();
				_aplicaLiquidacionCondicion = !(liquidacionCondicionDic is null);

				if (_aplicaLiquidacionCondicion)
				{
					_liquidacionCondicion = new Dictionary<decimal, Tuple<LiquidacionCondicion_M, List<string>>>();
					List<string> parametrosLiq;

					foreach (var liqCondicion in liquidacionCondicionDic)
					{
						parametrosLiq = new List<string>();
						// Collects each distinct @name@ placeholder in first-appearance order; for
						// example "A=@X@ AND B=@Y@ OR C=@X@" yields ["X","Y"], which later receive
						// their values through AsignarParametrosClonacion.
						Regex expresion = new Regex("@([^@]+)@");
						var matches = expresion.Matches(liqCondicion.Value.Consulta);

						foreach (Match match in matches)
						{
							if (match.Groups.Count > 1 && !parametrosLiq.Contains(match.Groups[1].Value))
							{
								parametrosLiq.Add(match.Groups[1].Value);
							}
						}

						// Each condition key maps to its model plus its placeholder names, so the
						// query text is parsed once rather than on every vinculación.
						_liquidacionCondicion.Add(liqCondicion.Key, new Tuple<LiquidacionCondicion_M, List<string>>(liqCondicion.Value, parametrosLiq));
					}
				}
			}
			else
			{
				_aplicaLiquidacionCondicion = false;
			}

			// Configuration entry 5208 enables the exclusion of specific concepts built in
			// ValidarFormulaConceptoLista.
			_aplicaEvaluarConceptosEspecificos = Motor.LeerConfiguracionEF(5208, "N").Equals("S");
		}

		/// <summary>
		/// Returns true only when step skipping is enabled and the step exists in the table with a
		/// true value; a missing step is never skipped.
		/// </summary>
		private bool IgnorarLiquidacionPaso(EnumLiquidacionPaso liquidacionPaso)
		{
			if (!_aplicaLiquidacionPaso)
				return false;

			return _liquidacionPaso.ContainsKey((int)liquidacionPaso) && _liquidacionPaso[((int)liquidacionPaso)];
		}

		/// <summary>
		/// Returns true only when every loaded condition passes and the database clone succeeds;
		/// any other path returns false so the caller can liquidate normally.
		/// </summary>
		public bool ClonarLiquidacion()
		{
			if (!_aplicaLiquidacionCondicion)
				return false;

			// These assignments happen before any check can fail, so dCodEmpleado and
			// bdLiq.NumVinculacion are updated even when cloning is rejected.
			dCodEmpleado = bdLiq.ObtenerCodEmpleado(dNumVinculacion);
			bdLiq.NumVinculacion = dNumVinculacion;

			var liquidacionBaseParaClonar = bdLiq.ConsultaBaseParaClonacion(dNumVinculacion);

			// Without a previous liquidation to copy, no condition is evaluated.
			if (liquidacionBaseParaClonar == null)
				return false;

			bool resultadoConsulta;
			var aplicaClonacion = true;

			foreach (var liquidacionCondicion in _liquidacionCondicion)
			{
				// A fresh context per condition keeps parameter values from one condition out of
				// the next.
				var contexto = new ContextoClonacion { liquidacionBaseParaClonar = liquidacionBaseParaClonar };
				AsignarParametrosClonacion(liquidacionCondicion.Value.Item2, ref contexto);
				var parametrosAsignados = contexto.parametrosAsignados;

				// A placeholder that resolved to DBNull cancels cloning outright instead of
				// running the query with a null argument.
				if (parametrosAsignados.ContainsValue(DBNull.Value))
				{
					aplicaClonacion = false;
					break;
				}

				// Conditions are evaluated in dictionary order, and the first false result stops
				// cloning. Origin "F" runs the query against GALBEDEX, all others against the payroll
				// database.
				if (liquidacionCondicion.Value.Item1.Origen == "F")
					resultadoConsulta = _pensionLiquidacionPrc.EjecutarLiquidacionCondicionEnGALBEDEX(liquidacionCondicion.Key, liquidacionCondicion.Value.Item1.Consulta, parametrosAsignados);
				else
					resultadoConsulta = bdLiq.EjecutarLiquidacionCondicion(liquidacionCondicion.Key, liquidacionCondicion.Value.Item1.Consulta, parametrosAsignados);

				if (!resultadoConsulta)
				{
					aplicaClonacion = false;
					break;
				}
			}

			if (!aplicaClonacion)
				return false;

			try
			{
				// Copies the base liquidation into the current payroll, detail process and
				// liquidation period.
				var resultado = bdLiq.ClonarLiquidacion(dNumVinculacion, sCodNomina, iCodProcesoLiquidacionDet, dtFechaIniLiq, dtFechaFinLiq, liquidacionBaseParaClonar);
				return resultado;
			}
			catch (Exception e)
			{
				// Counts from 0, so at most ten clone failures are logged per evaluator; later
				// failures still return false, without logging.
				if (_erroresClonacion <= 9)
				{
					UtilHG.EventoCatch(e);
					_erroresClonacion++;
				}

				return false;
			}
		}

		/// <summary>
		/// Builds _conceptoNoEvaluarDic: concepts whose formulation is marked as payroll-deduction
		/// type "S" but which have no matching periodic novelty of that type, so they can be
		/// excluded from evaluation.
		/// </summary>
		private void ValidarFormulaConceptoLista()
		{
			if (!_aplicaEvaluarConceptosEspecificos)
				return;

			var novPeriodicaTabla = (NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
			// The fallback lists keep both results non-null, so the dictionary is always assigned
			// when the feature is on.
			var libranzaConceptoLista = novPeriodicaTabla.Where(x => x.DescuentoLibranzaTipo == "S")?.Select(x => x.CodConcepto)?.ToList() ?? new List<string>();
			_conceptoNoEvaluarDic = bdLiq.TablaFormulacion.Where(x => x.DescuentoLibranzaTipo == "S" && !libranzaConceptoLista.Contains(x.CodConcepto)).Select(x => x.CodConcepto)?.ToDictionary(x => x, x => x) ?? new Dictionary<string, string>();
		}

		private void IniciarLiquidarVinculacionPensionado()
		{
			if (_infoGeneralPensionados.EsEsquemaPensionados)
			{
				// Prepares the pension component for the employee, vinculación, payroll and
				// liquidation end date before concepts are evaluated.
				_pensionLiquidacionPrc.IniciarLiquidarVinculacionPensionado(dCodEmpleado, dNumVinculacion, sCodNomina, dtFechaFinLiq);
			}
		}

		public object PensionadoColumna(string columna)
		{
			// Both column readers resolve the column against the pension data loaded for the
			// current vinculación.
			return _pensionLiquidacionPrc.PensionadoColumna(columna, _pensionLiquidacion);
		}

		public object PensionColumna(string columna)
		{
			return _pensionLiquidacionPrc.PensionColumna(columna, _pensionLiquidacion);
		}

		/// <summary>
		/// Splits a concept value between the SGP and RP areas and returns the requested share. A
		/// positive valorConcepto replaces the concept's calculated value, and it is part of the
		/// cache key.
		/// </summary>
		private decimal IngresoArea(string codConcepto, string area, decimal valorConcepto = 0)
		{
			string CodConceptoSGP, CodConceptoRP;
			CodConceptoSGP = String.Empty;
			CodConceptoRP = String.Empty;
			string concepSGPKey = $"IngresoSGP({codConcepto},{valorConcepto})";
			string concepRPKey = $"IngresoRP({codConcepto},{valorConcepto})";

			// The cache is checked per area, so computing SGP does not store RP; an unknown area
			// throws before any calculation.
			switch (area)
			{
				case "SGP":
					if (CacheFunciones.ContainsKey(concepSGPKey))
						return (decimal)CacheFunciones[concepSGPKey];
					break;
				case "RP":
					if (CacheFunciones.ContainsKey(concepRPKey))
						return (decimal)CacheFunciones[concepRPKey];
					break;
				default:
					throw new ApplicationException("Area desconocida: " + area);
			}

			// The concept must already have been evaluated in this pass; formula priorities decide
			// that order.
			if (!FormulaCalculada(codConcepto))
				throw new ApplicationException("No se ha calculado el concepto " + codConcepto);

			decimal dValorConcepto = (valorConcepto > 0) ? valorConcepto : FormulaValor(codConcepto);
			bdLiq.DatosConceptoAreaLiquidacion(codConcepto, ref CodConceptoSGP, ref CodConceptoRP, dCodEsquema);
			decimal PorcentajeSGP = 0, PorcentajeRP = 0;
						
			var porcentajeAreaTuple = bdLiq.CargarPorcentajeArea(dNumVinculacion, dVinculacionDet, dtFechaFinLiq);
			var porcentajeSGPBase = porcentajeAreaTuple.Item1;
			var porcentajeRPBase = porcentajeAreaTuple.Item2;
						
			// An area with no mapped concept gets 0%, and when only one area is mapped it takes
			// 100%; the stored percentages are used only when both are mapped.
			PorcentajeSGP = CodConceptoSGP.Equals("") ? 0 : (CodConceptoRP.Equals("") ? 100 : porcentajeSGPBase);
			PorcentajeRP = CodConceptoRP.Equals("") ? 0 : (CodConceptoSGP.Equals("") ? 100 : porcentajeRPBase);

			// Decimal.Round uses banker's rounding here; for example 1005 at 50/50 gives 502 and
			// 502.
			decimal dValorAreaSGP = Decimal.Round(PorcentajeSGP * dValorConcepto / 100, 0);
			decimal dValorAreaRP = Decimal.Round(PorcentajeRP * dValorConcepto / 100, 0);

			// The rounding remainder goes to RP whenever RP is non-zero; in the 1005 example RP
			// becomes 503, so the two shares add up to the concept value.
			if (dValorAreaRP != 0)
			{
				decimal dSobra = dValorConcepto - (dValorAreaSGP + dValorAreaRP);
				dValorAreaRP += dSobra;
			}

			switch (area)
			{
				case "SGP":
					CacheFunciones.Add(concepSGPKey, dValorAreaSGP);
					return dValorAreaSGP;
				case "RP":
					CacheFunciones.Add(concepRPKey, dValorAreaRP);
					return dValorAreaRP;
				default:
					throw new ApplicationException("Area desconocida: " + area);
			}
		}

		/// <summary>
		/// Splits a deduction between areas in the same proportion that the SGP and RP base
		/// concepts hold within the gross base concept; the result is cached per area with every
		/// argument in the key.
		/// </summary>
		private decimal DescuentoArea(string codConcepto, string codConceptoBase, string codConceptoBaseSGP, string codConceptoBaseRP, string area, decimal valorConcepto = 0)
		{
			string concepSGPKey = $"DescuentoSGP({codConcepto},{codConceptoBase},{codConceptoBaseSGP},{codConceptoBaseRP},{valorConcepto})";
			string concepRPKey = $"DescuentoRP({codConcepto},{codConceptoBase},{codConceptoBaseSGP},{codConceptoBaseRP},{valorConcepto})";

			switch (area)
			{
				case "SGP":
					if (CacheFunciones.ContainsKey(concepSGPKey))
						return (decimal)CacheFunciones[concepSGPKey];
					break;
				case "RP":
					if (CacheFunciones.ContainsKey(concepRPKey))
						return (decimal)CacheFunciones[concepRPKey];
					break;
				default:
					throw new ApplicationException("Area desconocida: " + area);
			}

			// cargar los valores del concepto
			if (!FormulaCalculada(codConcepto))
				throw new ApplicationException("No se ha calculado el concepto " + codConcepto);
			if (!FormulaCalculada(codConceptoBase))
				throw new ApplicationException("No se ha calculado el concepto " + codConceptoBase);
			if (!FormulaCalculada(codConceptoBaseSGP))
				throw new ApplicationException("No se ha calculado el concepto " + codConceptoBaseSGP);
			if (!FormulaCalculada(codConceptoBaseRP))
				throw new ApplicationException("No se ha calculado el concepto " + codConceptoBaseRP);

			decimal dValorConcepto = (valorConcepto > 0) ? valorConcepto : FormulaValor(codConcepto);
			decimal dValorConceptoBaseBruto = FormulaValor(codConceptoBase);
			decimal dValorConceptoBaseSGP = FormulaValor(codConceptoBaseSGP);
			decimal dValorConceptoBaseRP = FormulaValor(codConceptoBaseRP);
			decimal PorcentajeSGP = 0, PorcentajeRP = 0;

			// A zero or negative gross base leaves both percentages at 0, so both areas return 0.
			if (dValorConceptoBaseBruto > 0)
			{
				// Percentages are rounded to two decimals; for example a gross base of 2000 with
				// 1500 SGP and 500 RP gives 75.00 and 25.00, and a 301 deduction gives 226 SGP and
				// 75 RP.
				PorcentajeSGP = Decimal.Round(dValorConceptoBaseSGP * 100 / dValorConceptoBaseBruto, 2);
				PorcentajeRP = Decimal.Round(dValorConceptoBaseRP * 100 / dValorConceptoBaseBruto, 2);
			}

			decimal dValorAreaSGP = Decimal.Round(PorcentajeSGP * dValorConcepto / 100, 0);
			decimal dValorAreaRP = Decimal.Round(PorcentajeRP * dValorConcepto / 100, 0);

			// As in IngresoArea, any rounding difference is absorbed by RP only when RP is
			// non-zero.
			if (dValorAreaRP != 0)
			{
				decimal dSobra = dValorConcepto - (dValorAreaSGP + dValorAreaRP);
				dValorAreaRP += dSobra;
			}

			switch (area)
			{
				case "SGP":
					CacheFunciones.Add(concepSGPKey, dValorAreaSGP);
					return dValorAreaSGP;
				case "RP":
					CacheFunciones.Add(concepRPKey, dValorAreaRP);
					return dValorAreaRP;
				default:
					throw new ApplicationException("Area desconocida: " + area);
			}
		}

		/// <summary>
		/// Returns the extra monthly payment only inside the pension scheme and when the
		/// liquidation end date falls within the current frequency period; otherwise it returns 0.
		/// </summary>
		private decimal PensionMesada14()
		{
			string concepKey = "PensionMesada14()";

			if (CacheFunciones.ContainsKey(concepKey))
				return (decimal)CacheFunciones[concepKey];

			var esUltimaFecha = dtFechaFinLiq >= dtFechaIniFrec && dtFechaFinLiq <= dtFechaFinFrec;

			// Early returns are not cached, so the checks run again on each call.
			if (!(_infoGeneralPensionados.EsEsquemaPensionados && esUltimaFecha))
				return 0;

			// The minimum wage in force at the liquidation end date is passed to the pension
			// component, which computes the amount.
			decimal dSalarioMinimo = bdLiq.VariableFecha("SALMI", dtFechaFinLiq);
			decimal dValor = _pensionLiquidacionPrc.PensionMesada14(_pensionLiquidacion, dSalarioMinimo);

			CacheFunciones.Add(concepKey, dValor);
			return dValor;
		}

		/// <summary>
		/// Rebuilds an overdue monthly pension by applying each year's adjustment to the value at
		/// the effective date. The flag is part of the cache key because PensionMesada14Atrasada
		/// calls it with the rule turned off.
		/// </summary>
		private decimal PensionMesadaAtrasada(bool validarReglaRetroactividad = true)
		{
			string concepKey = $"PensionMesadaAtrasada({validarReglaRetroactividad})";

			if (CacheFunciones.ContainsKey(concepKey))
				return (decimal)CacheFunciones[concepKey];

			if (!EsMesadaAtrasada())
				return 0;

			// When the retroactive-between-vinculaciones case applies, that amount comes from
			// PensionRetroactivoEntreVinculaciones instead, so this one yields 0.
			if (validarReglaRetroactividad && AplicaPensionRetroactivoEntreVinculaciones())
				return 0;

			var fechaEfectividad = _pensionLiquidacion.Pension.FECHAEFECTIVA;
			var valorPensionOriginal = _pensionLiquidacion.Pensionado.VALORMESADAFECHAEFECTIVIDAD;

			// Missing effective data, or an effective date after the liquidation start, means
			// there is nothing to bring forward.
			if (!fechaEfectividad.HasValue || !valorPensionOriginal.HasValue || fechaEfectividad.Value > dtFechaIniLiq)
				return 0;

			decimal valorPensionAtrasada = valorPensionOriginal.Value;

			// One iteration per year after the effective year through the liquidation start year;
			// a start in the effective year itself skips the loop and returns the original value.
			for (int anoEjecucion = fechaEfectividad.Value.Year + 1; anoEjecucion <= dtFechaIniLiq.Year; anoEjecucion++)
			{
				var aumentoSalarioMinimo = bdLiq.TablaAjusteDet(1, anoEjecucion, 12);
				var salarioMinimo = bdLiq.VariableFecha("SALMI", new DateTime(anoEjecucion, 12, 31));

				// Compounds the yearly adjustment, then raises the result to that year's minimum
				// wage; for example 1000 at 10% gives 1100, then at 5% gives 1155, which a 1200
				// minimum lifts to 1200.
				valorPensionAtrasada += valorPensionAtrasada * aumentoSalarioMinimo / 100;
				valorPensionAtrasada = valorPensionAtrasada > salarioMinimo ? valorPensionAtrasada : salarioMinimo;
			}

			CacheFunciones.Add(concepKey, valorPensionAtrasada);
			return valorPensionAtrasada;
		}

		private decimal PensionMesada14Atrasada()
		{
			string concepKey = "PensionMesada14Atrasada()";

			if (CacheFunciones.ContainsKey(concepKey))
				return (decimal)CacheFunciones[concepKey];

			// Passing false skips the retroactive-between-vinculaciones rule, so the extra payment
			// is computed even when that rule would zero the ordinary overdue payment.
			decimal valorPensionAtrasada = PensionMesadaAtrasada(false);

			if (valorPensionAtrasada == 0)
				return 0;

			decimal salarioMinimo = bdLiq.VariableFecha("SALMI", dtFechaFinLiq);
			// The overload with a third argument bases the extra payment on the rebuilt overdue
			// value instead of the pension record.
			decimal valorPension14Atrasada = _pensionLiquidacionPrc.PensionMesada14(_pensionLiquidacion, salarioMinimo, valorPensionAtrasada);

			CacheFunciones.Add(concepKey, valorPension14Atrasada);
			return valorPension14Atrasada;
		}

		/// <summary>
		/// A suspended payment is paid at the detail's basic salary, with no yearly adjustment.
		/// </summary>
		private decimal PensionMesadaSuspendida()
		{
			string concepKey = "PensionMesadaSuspendida()";

			if (CacheFunciones.ContainsKey(concepKey))
				return (decimal)CacheFunciones[concepKey];

			if (!EsMesadaSuspendida())
				return 0;

			var valor = drVinculacionDet.Basico;
			CacheFunciones.Add(concepKey, valor);
			return valor;
		}

		private decimal PensionMesada14Suspendida()
		{
			string concepKey = "PensionMesada14Suspendida()";

			if (CacheFunciones.ContainsKey(concepKey))
				return (decimal)CacheFunciones[concepKey];

			// Reuses the cached suspended value; 0 means no suspension applies, so no extra
			// payment is computed.
			decimal valorPensionSuspendida = PensionMesadaSuspendida();

			if (valorPensionSuspendida == 0)
				return 0;

			decimal salarioMinimo = bdLiq.VariableFecha("SALMI", dtFechaFinLiq);
			decimal valorPension14Suspendida = _pensionLiquidacionPrc.PensionMesada14(_pensionLiquidacion, salarioMinimo, valorPensionSuspendida);

			CacheFunciones.Add(concepKey, valorPension14Suspendida);
			return valorPension14Suspendida;
		}

		/// <summary>
		/// Each entry of the LIQCONTOPE alias pairs a concept with the concept holding its cap; the
		/// map is read once and kept for later calls.
		/// </summary>
		private void ValidarTopes()
		{
			if (_conceptoTope == null)
				_conceptoTope = Motor.LeerAliasNumero("LIQCONTOPE");

			foreach (var conceptoTopeKv in _conceptoTope)
			{
				var valor = FormulaValor(conceptoTopeKv.Key);
				var valorTope = FormulaValor(conceptoTopeKv.Value);

				// The cap is enforced only when both values are positive, so a zero or negative
				// cap disables the check, and exceeding it stops the liquidation with an
				// exception.
				if (valor > 0 && valorTope > 0 && valor > valorTope)
					throw new ApplicationException($"El concepto {conceptoTopeKv.Key} (valor: {valor:N}) supera el tope establecido (concepto: {conceptoTopeKv.Value}, valor: {valorTope:N})");
			}
		}

		/// <summary>
		/// Returns the absolute difference between the current pension concept and what the
		/// principal linked vinculación already received in the same period, and sets the concept
		/// class from its sign.
		/// </summary>
		private decimal PensionRetroactivoEntreVinculaciones(string codConceptoBase)
		{
			string concepKey = "PensionRetroactivoEntreVinculaciones(" + codConceptoBase + ")";

			if (CacheFunciones.ContainsKey(concepKey))
				return (decimal)CacheFunciones[concepKey];

			if (!AplicaPensionRetroactivoEntreVinculaciones())
				return 0;

			// The base concept must be evaluated first, hence the hint about priorities.
			if (!FormulaCalculada(codConceptoBase))
				throw new ApplicationException("No se ha calculado el concepto " + codConceptoBase + ". Revise prioridades");

			var valorPensionActual = FormulaValor(codConceptoBase);
			// The principal link is non-null here because
			// AplicaPensionRetroactivoEntreVinculaciones returned true only when it exists.
			var vinculacion = _pensionLiquidacion.EnlacePrincipal?.Vinculacion;
			List<string> lstConceptosCalcular = new List<string> { sCodConcepto };

			// When the current concept belongs to a collection, the history sums every concept of
			// that collection; otherwise only the current concept is read.
			var itemReferencia = _infoGeneralPensionados.ColeccionConceptoRetroEntreVinc?.FirstOrDefault(x => x.CODCONCEPTO == sCodConcepto);

			if (itemReferencia != null)
				lstConceptosCalcular = _infoGeneralPensionados.ColeccionConceptoRetroEntreVinc.Where(x => x.CODCOLECCION == itemReferencia.CODCOLECCION).Select(x => x.CODCONCEPTO).ToList();

			var valorPensionHistorica = _pensionLiquidacionPrc.ValorHistorico(vinculacion.NUMVINCULACION, dtFechaIniLiq, dtFechaFinLiq, lstConceptosCalcular);
			var diferenciaValorPension = valorPensionActual - valorPensionHistorica;

			if (diferenciaValorPension != 0)
			{
				// A positive difference is classed "RJ"; a negative one is turned positive and
				// classed "RI"; zero leaves the class unchanged.
				if (diferenciaValorPension > 0)
				{
					_claseConceptoPensionado = "RJ";
				}
				else
				{
					diferenciaValorPension *= -1;
					_claseConceptoPensionado = "RI";
				}
			}

			CacheFunciones.Add(concepKey, diferenciaValorPension);
			return diferenciaValorPension;
		}

		/// <summary>
		/// Applies to overdue payments whose principal linked vinculación had started by the
		/// liquidation end and had not been confirmed as retired before the liquidation start.
		/// </summary>
		private bool AplicaPensionRetroactivoEntreVinculaciones()
		{
			if (!EsMesadaAtrasada())
				return false;

			var vinculacion = _pensionLiquidacion.EnlacePrincipal?.Vinculacion;

			if (vinculacion == null)
				return false;

			var esRetiroRetroactivo = vinculacion.FECHAINGRESOEMPRESA <= dtFechaFinLiq && !(vinculacion.RETIROFECHA.HasValue && vinculacion.RETIROCONFIRMADO.ToString() == "S" && vinculacion.RETIROFECHA.Value < dtFechaIniLiq);

			if (!esRetiroRetroactivo)
				return false;

			return true;
		}

		/// <summary>
		/// The cache key includes the current concept, because the value comes from that concept's
		/// own history.
		/// </summary>
		private decimal PensionRecuperacionXSuspension()
		{
			string concepKey = "PensionRecuperacionXSuspension(" + sCodConcepto + ")";

			if (CacheFunciones.ContainsKey(concepKey))
				return (decimal)CacheFunciones[concepKey];

			if (!EsMesadaRecuperacionXSuspension())
				return 0;

			var valor = _pensionLiquidacionPrc.ValorHistorico(dNumVinculacion, dtFechaIniLiq, dtFechaFinLiq, new List<string>() { sCodConcepto });

			// Only a positive history is recovered and classed "RI"; zero or negative becomes 0.
			if (valor > 0)
				_claseConceptoPensionado = "RI";
			else
				valor = 0;

			CacheFunciones.Add(concepKey, valor);
			return valor;
		}

		public decimal BaseVacInicial(string CodConcepto, string CodConceptoBase)
		{
			// Delegates to the database layer with the current liquidation period.
			return bdLiq.ValorBaseVacacionesInicialInterrOAplaz(CodConcepto, CodConceptoBase, dtFechaIniLiq, dtFechaFinLiq);
		}

		private Boolean EsMesadaAtrasada()
		{			
			// Overdue when the period starts before the payroll entry date, or, for the schooling
			// case, when it ends before the current frequency period.
			return _infoGeneralPensionados.EsEsquemaPensionados && ((_pensionLiquidacion.MesadaAtrasada && dtFechaIniLiq < dtFechaIngresoNomina) || (_pensionLiquidacion.MesadaAtrasadaPorEscolaridad && dtFechaFinLiq < dtFechaIniFrec));
		}

		private Boolean EsMesadaSuspendida()
		{
			// Mirrors EsMesadaAtrasada, but compares against the detail's liquidation start
			// instead of the payroll entry date.
			return _infoGeneralPensionados.EsEsquemaPensionados && ((_pensionLiquidacion.MesadaSuspendida && dtFechaIniLiq < drVinculacionDet.FechaIniLiq) || (_pensionLiquidacion.MesadaSuspendidaPorEscolaridad && dtFechaFinLiq < dtFechaIniFrec));
		}

		private Boolean EsMesadaRecuperacionXSuspension()
		{
			return _infoGeneralPensionados.EsEsquemaPensionados && _pensionLiquidacion.MesadaRecuperarXSuspension && dtFechaIniLiq < drVinculacionDet.FechaIniLiq;
		}

		public decimal EsHistoricoVacInicial(string CodConcepto, string TipoProceso)
		{
			// Returns 1 or 0 as a decimal so formulas can use the answer as a number.
			if (bdLiq.EsHistoricoVacacionesInicialInterrOAplaz(CodConcepto, TipoProceso, dtFechaIniLiq, dtFechaFinLiq))
				return 1;
			return 0;
		}

		// Metodo para devolver el valor del concepto asignado segun su area
		public decimal ValorConceptoAreaLiquidacion(string CodConcepto, string TipoProceso, decimal ValorCodConcepto)
		{
			// Holds the value of the last area function evaluated; a formula with none returns 0.
			decimal result = 0;

			// apilar todos los elementos y guardar en la cadena el token actual
			Stack x = new Stack(30);

			// cargar la formula del concepto seleccionado
			string s = Formula(CodConcepto).Formula;

			// mientras existan tokens (palabras) en la formula...
			int e, e1 = 0;
			// Tokens are separated by single spaces, and the loop reads each token before the next
			// space.
			e = s.IndexOf(' ');
			while (e >= 0)
			{
				// extraer el token en Cadena
				sToken = s.Substring(e1, e - e1).ToUpper();
				// Tokens starting with '^' are pushed as operands, those with '@' call a function,
				// and any other prefix is ignored.
				switch (sToken[0])
				{
					case '^':
						// operandos de la pila
						x.Push(sToken.Substring(1).ToUpper());
						break;

					case '@':
						// eliminar caracter inicial
						sToken = sToken.Substring(1).ToLower();

						string Concepto1, Concepto2, Concepto3, Concepto4;

						switch (sToken)
						{
							case "ingresosgp":
								// In every case the area passed on is TipoProceso, so the token
								// name only decides how many operands are popped.
								Concepto1 = (string)x.Pop();
								result = IngresoArea(Concepto1, TipoProceso, ValorCodConcepto);
								break;
							case "descuentosgp":
								Concepto1 = (string)x.Pop();
								// Operands come off in reverse order; "^A ^B ^C ^D @descuentosgp"
								// calls DescuentoArea(A, B, C, D), so A is the concept and D the
								// RP base.
								Concepto2 = (string)x.Pop();
								Concepto3 = (string)x.Pop();
								Concepto4 = (string)x.Pop();
								result = DescuentoArea(Concepto4, Concepto3, Concepto2, Concepto1, TipoProceso, ValorCodConcepto);
								break;
							case "ingresorp":
								Concepto1 = (string)x.Pop();
								result = IngresoArea(Concepto1, TipoProceso, ValorCodConcepto);
								break;
							case "descuentorp":
								Concepto1 = (string)x.Pop();
								Concepto2 = (string)x.Pop();
								Concepto3 = (string)x.Pop();
								Concepto4 = (string)x.Pop();
								result = DescuentoArea(Concepto4, Concepto3, Concepto2, Concepto1, TipoProceso, ValorCodConcepto);
								break;
						}
						break;
				}

				e1 = e + 1;
				e = s.IndexOf(' ', e1);
			}

			return result;
		}

		/// <summary>
		/// Returns a refund only when the principal linked vinculación has a confirmed retirement
		/// with cause code 5, and the current vinculación entered the payroll within or after the
		/// current frequency period.
		/// </summary>
		private decimal PensionDevolucion()
		{
			string concepKey = "PensionDevolucion()";

			if (CacheFunciones.ContainsKey(concepKey))
				return (decimal)CacheFunciones[concepKey];

			if (_pensionLiquidacion.EnlacePrincipal == null || _pensionLiquidacion.EnlacePrincipal.Vinculacion == null)
				return 0;

			var vinculacion = _pensionLiquidacion.EnlacePrincipal.Vinculacion;

			if (!vinculacion.RETIROFECHA.HasValue || vinculacion.RETIROCONFIRMADO != "S" || vinculacion.CODCAUSARETIRO != 5)
				return 0;

			// An entry before the frequency period returns 0 without caching.
			if (_pensionLiquidacion.Vinculacion.FECHAINGRESONOMINA < dtFechaIniFrec)
				return 0;

			var valor = _pensionLiquidacionPrc.PensionDevolucion(vinculacion.NUMVINCULACION, vinculacion.RETIROFECHA.Value);
			CacheFunciones.Add(concepKey, valor);
			return valor;
		}

		private decimal PensionDevolucionConceptoPadre(string codConceptoPadre)
		{
			string concepKey = "PensionDevolucionConceptoPadre(" + codConceptoPadre + ")";

			if (CacheFunciones.ContainsKey(concepKey))
				return (decimal)CacheFunciones[concepKey];

			// Unlike PensionDevolucion, this checks the current vinculación itself rather than the
			// principal link, and it applies no entry-date restriction.
			var vinculacion = _pensionLiquidacion.Vinculacion;

			if (!vinculacion.RETIROFECHA.HasValue || vinculacion.RETIROCONFIRMADO != "S" || vinculacion.CODCAUSARETIRO != 5)
				return 0;

			var valor = _pensionLiquidacionPrc.PensionDevolucionConceptoPadre(vinculacion.NUMVINCULACION, vinculacion.RETIROFECHA.Value, codConceptoPadre);
			CacheFunciones.Add(concepKey, valor);
			return valor;
		}

		private decimal AumentoMesada(DateTime FechaIniLiq, DateTime FechaFinLiq)
		{
			decimal dValor = 0;

			// The dates are formatted into the key, so each distinct period is cached separately.
			string concepKey = string.Format("AumentoMesada({0},{1})", FechaIniLiq, FechaFinLiq);
			if (CacheFunciones.ContainsKey(concepKey))
				return (decimal)CacheFunciones[concepKey];

			dValor = bdLiq.AumentoMesada(FechaIniLiq, FechaFinLiq);
			CacheFunciones.Add(concepKey, dValor);
			return dValor;
		}

		private decimal NovPeriodicaGALBEDEX()
		{
			// Delegates to NovPeriodicaGALBEDEXFactor with the concept currently being evaluated.
			decimal concepto = NovPeriodicaGALBEDEXFactor(sCodConcepto);

			return concepto;
		}
	}
}
