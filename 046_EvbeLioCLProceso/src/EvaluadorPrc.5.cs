/*
 * These are the built-in functions that the formula evaluator calls while it calculates concepts.
 * Each one reads a value through bdLiq or Motor, or takes it from formulas already calculated in
 * the current run, and most store the result in CacheFunciones. The cache key is built from the
 * function name and the formatted arguments. Functions that mix stored history with current
 * results throw ApplicationException when a referenced formula has not been calculated yet, so
 * referenced concepts must be evaluated first. For the Definitiva, Provision and
 * GenerarNominaComplejidad processes, several functions read history by sCodNominaHist, subtract
 * FormulaValorHist and add partial values.
 */
using System;
using System.Data;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.Proceso
{
	public partial class EvaluadorPrc : BasePrc
	{
		#region funciones privadas

		/// <summary>
		/// Accrues vacation days from a reference date up to FechaFin. Each whole year adds DIAS,
		/// each whole month adds DIAS/TIEMDIVISIONDIASPER, and leftover days add that monthly
		/// amount prorated over 30. Example with DIAS=15 and TIEMDIVISIONDIASPER=12, starting 1
		/// year, 2 months and 15 days before FechaFin: 15 + 1.25 + 1.25 + 15*1.25/30 = 18.125.
		/// </summary>
		private decimal DiasCorrientesVacaciones(DateTime FechaFin)
		{
			// When bLiqDef is set, the result is 0 and nothing is cached.
			if(!bLiqDef)
			{
				string sFuncion = string.Format("pvacns({0})", FechaFin);
				if(CacheFunciones.ContainsKey(sFuncion))
					return (decimal)CacheFunciones[sFuncion];
			
				decimal iDiasCorrientes = 0;
				DateTime dtFechaFinVacaciones;
				bool flag = false;

				// Reads the accrual parameters from the first row, so the parameter table must
				// have at least one row.
				DataRow dr = bdLiq.ObtenerParametrosVacaciones().Rows[0];

				// Picks the reference date. If the link has entitlement rows, it uses FECHAFIN
				// from the first vacation row, with that row's DIAS as a starting balance. A blank
				// FECHAFIN or an empty table falls back to the historical date. With no
				// entitlement rows at all, it uses the company entry date.
				if(decimal.Parse(Motor.LeerEscalar("SELECT COUNT(*) FROM VACACIONESDERECHO_TCL WHERE NUMVINCULACION=" + dNumVinculacion.ToString(),0).ToString()) > 0)
				{
					DataTable dtVacaciones = bdLiq.ObtenerInfoVacaciones();
					if(dtVacaciones.Rows.Count > 0)
					{
						DataRow dr2 = dtVacaciones.Rows[0];
						if(dr2["FECHAFIN"].ToString() == "")
						{
							dtFechaFinVacaciones = bdLiq.ObtenerInfoVacacionesHistoricas();
						}
						else
						{
							dtFechaFinVacaciones = DateTime.Parse(dr2["FECHAFIN"].ToString());
							if(dr2["DIAS"].ToString() != "")
							{
								iDiasCorrientes = decimal.Parse(dr2["DIAS"].ToString());
							}
						}
					}
					else
					{
						dtFechaFinVacaciones = bdLiq.ObtenerInfoVacacionesHistoricas();
					}
				}
				else
				{
					dtFechaFinVacaciones = DateTime.Parse(Motor.LeerEscalar("SELECT V.FECHAINGRESOEMPRESA FROM VINCULACION_TPP V WHERE V.NUMVINCULACION=" + dNumVinculacion.ToString(),DateTime.MinValue).ToString());
				}
	

				DateTime iFechaCalculo = DateTime.MinValue;
				string sPeriodoV = "YYYY";

				// If the reference date is not before FechaFin, the two dates are swapped so the
				// walk always moves forward, and flag records the swap.
				if(dtFechaFinVacaciones < FechaFin) 
					iFechaCalculo = dtFechaFinVacaciones;
				else
				{
					iFechaCalculo = FechaFin;
                    FechaFin = dtFechaFinVacaciones;
					flag = true;
				}
				// sPeriodoV is a stage marker: first whole years, then whole months, then the
				// leftover days. The comparisons are strict, so a step that would land exactly on
				// FechaFin drops to the next stage.
				while(iFechaCalculo < FechaFin)
				{
					if(sPeriodoV.Equals("YYYY"))
					{
						if(iFechaCalculo.AddYears(1) < FechaFin)
						{
							iDiasCorrientes += decimal.Parse(dr["DIAS"].ToString());
							iFechaCalculo = iFechaCalculo.AddYears(1);
						}
						else
							sPeriodoV = "MM";
					}
					else
						if(sPeriodoV.Equals("MM"))
					{
						if(iFechaCalculo.AddMonths(1) < FechaFin)
						{
							iDiasCorrientes += decimal.Parse(dr["DIAS"].ToString()) / decimal.Parse(dr["TIEMDIVISIONDIASPER"].ToString());
							iFechaCalculo = iFechaCalculo.AddMonths(1);
						}
						else
						{
							// Leftover days are counted with TotalDays, so any time-of-day
							// difference adds a fractional day. This branch always ends the loop.
							iDiasCorrientes += decimal.Parse((FechaFin - iFechaCalculo).TotalDays.ToString()) * (decimal.Parse(dr["DIAS"].ToString()) / decimal.Parse(dr["TIEMDIVISIONDIASPER"].ToString())) / 30;
							break;
						}
					}
				}
				// After a swap, the whole total is negated, including the starting balance, unless
				// the two dates were equal and the loop never ran.
				if(flag && iFechaCalculo != FechaFin)
					iDiasCorrientes = iDiasCorrientes * -1;			
				CacheFunciones.Add(sFuncion,iDiasCorrientes);
				return iDiasCorrientes;
			}
			else return 0;
		}

		/// <summary>
		/// Extends the accrued days so the window they cover stretches over the days
		/// bdLiq.DiasCalendario reports. The window starts the day after the later of the reference
		/// date and FechaFin, and its length is the accrued value rounded away from zero. Each
		/// nonzero count from DiasCalendario is added to the total, and the window moves on to
		/// cover that many more days. Example: 18.125 accrued gives an 18-day window; counts of 4,
		/// then 1, then 0 return 23.125.
		/// </summary>
		public decimal DiasHabilesVacaciones(DateTime FechaFin)
		{
			if(!bLiqDef)
			{
                // Uses its own key prefix, so its entry never collides with the accrual cached by
                // DiasCorrientesVacaciones.
                string sFuncion = string.Format("cvacld({0})", FechaFin);
				if(CacheFunciones.ContainsKey(sFuncion))
					return (decimal)CacheFunciones[sFuncion];
			
				decimal iDiasCorrientes = 0;
				DateTime dtFechaFinVacaciones;
				bool flag = false;

				if(decimal.Parse(Motor.LeerEscalar("SELECT COUNT(*) FROM VACACIONESDERECHO_TCL WHERE NUMVINCULACION=" + dNumVinculacion.ToString(),0).ToString()) > 0)
				{
					DataTable dtVacaciones = bdLiq.ObtenerInfoVacaciones();
					if(dtVacaciones.Rows.Count > 0)
					{
						DataRow dr2 = dtVacaciones.Rows[0];
						if(dr2["FECHAFIN"].ToString() == "")
						{
							dtFechaFinVacaciones = bdLiq.ObtenerInfoVacacionesHistoricas();
						}
						else
						{
							dtFechaFinVacaciones = DateTime.Parse(dr2["FECHAFIN"].ToString());
							if(dr2["DIAS"].ToString() != "")
							{
								iDiasCorrientes = decimal.Parse(dr2["DIAS"].ToString());
							}
						}
					}
					else
					{
						dtFechaFinVacaciones = bdLiq.ObtenerInfoVacacionesHistoricas();
					}
				}
				else
				{
					dtFechaFinVacaciones = DateTime.Parse(Motor.LeerEscalar("SELECT V.FECHAINGRESOEMPRESA FROM VINCULACION_TPP V WHERE V.NUMVINCULACION=" + dNumVinculacion.ToString(),DateTime.MinValue).ToString());
				}

				DateTime iFechaDesde = dtFechaFinVacaciones;
				string sPeriodoV = "YYYY";
		
				// The fractional accrual is kept in the total, while the window length below uses
				// the rounded value.
				iDiasCorrientes = DiasCorrientesVacaciones(FechaFin);

				if(dtFechaFinVacaciones < FechaFin) 
					iFechaDesde = dtFechaFinVacaciones;
				else
				{
					iFechaDesde = FechaFin;
					FechaFin = dtFechaFinVacaciones;
				}

				iFechaDesde = FechaFin;
				iFechaDesde = iFechaDesde.AddDays(1);
				FechaFin = FechaFin.AddDays(Math.Round(Convert.ToDouble(iDiasCorrientes),MidpointRounding.AwayFromZero));
				// This first call only decides whether to enter the loop; the first pass repeats
				// it for the same range before adding anything.
				decimal iRetorno = bdLiq.DiasCalendario(iFechaDesde,FechaFin);
				while(iRetorno > 0)
				{
					iRetorno = bdLiq.DiasCalendario(iFechaDesde,FechaFin);
					if(iRetorno > 0)
					{
						iDiasCorrientes += iRetorno;
						iFechaDesde = FechaFin;
						iFechaDesde = iFechaDesde.AddDays(1);
						FechaFin = FechaFin.AddDays(Convert.ToDouble(iRetorno));
					}
				}
				CacheFunciones.Add(sFuncion,iDiasCorrientes);
				return iDiasCorrientes;
			}
			else return 0;
		}

		/// <summary>
		/// Returns the date of the current run's formula result when the concept has one, otherwise
		/// the last payment date stored up to FechaCorte. The key holds only the concept code, so
		/// while the cache lives, the first date found for a concept is returned for any
		/// FechaCorte.
		/// </summary>
		private DateTime FechaUltimoPago(string CodConcepto,DateTime FechaCorte)
		{
			DateTime dtFecha;
			string sFuncion = "fechaultimopago(" + CodConcepto;
			if(CacheFunciones.ContainsKey(sFuncion))
				return (DateTime)CacheFunciones[sFuncion];
			
			if(FormulaConValor(CodConcepto))
				dtFecha = Formula(CodConcepto).Fecha;
			else
				dtFecha = bdLiq.FechaUltimoPago(CodConcepto,FechaCorte);
			CacheFunciones.Add(sFuncion,dtFecha);
			return dtFecha;
		}

		/// <summary>
		/// Uses the dtFechaCorte field as the cut date.
		/// </summary>
		private DateTime FechaUltimoPago(string CodConcepto)
		{
			return FechaUltimoPago(CodConcepto,dtFechaCorte);
		}

		/// <summary>
		/// Returns 0 when the last payroll date equals the entry date. Otherwise it returns the
		/// yearly average of SLRIO for the year of that last payroll.
		/// </summary>
		private decimal SalarioPromedio()
		{
			string sFuncion = "salariopromedio";
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];

			DateTime dtFechaUltimaNomina = bdLiq.FechaUltimaNomina();
			decimal iRetorno;
			if(dtFechaUltimaNomina == dtFechaIngreso)
				iRetorno = 0;
			else
				iRetorno = bdLiq.PromedioAnualConcepto("SLRIO",dtFechaUltimaNomina.Year);
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Reads the "H" stored value for a concept in a given month and year. It uses the same
		/// query as ValorMesH(string,int,int) but keeps a separate cache entry.
		/// </summary>
		private decimal ValorConcepto(string CodConcepto,int Mes,int Year)
		{
			string sFuncion = string.Format("valorconcepto({0},{1},{2})",CodConcepto,Mes,Year);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iRetorno =  bdLiq.ValorMes(CodConcepto,Year,Mes,"H");
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Returns the stored month value up to dtFechaCorte, plus the current formula result for
		/// any concept other than the one being evaluated. Example in Definitiva with stored 100,
		/// formula 20, history 20 and partial 5: 100 + 20 - 20 + 5 = 105. It throws when the
		/// formula exists but has not been calculated yet.
		/// </summary>
		private decimal ValorMes(string CodConcepto)
		{
			bool valorRecuperadoFormula=false;	//para no guardar en función donde no se ha calculado
			// The key uses only the month of dtFechaIniLiq, not the year.
			string sFuncion = string.Format("valormes({0},{1})",CodConcepto,dtFechaIniLiq.Month);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			
			decimal iValor = bdLiq.ValorMes(CodConcepto,dtFechaCorte);
			if (CodConcepto != sCodConcepto)
				if (FormulaExiste(CodConcepto))
					if (FormulaCalculada(CodConcepto))
					{
						// Si el concepto es calculado en la liquidacion actual, incluir ese valor
						iValor += FormulaValor(CodConcepto);
						valorRecuperadoFormula = true;
					}
					else
						throw new ApplicationException("Error en ValorMes: Concepto debe ser calculado con anterioridad ->" + CodConcepto);


			// In these processes, the history recorded for this concept is taken out and the
			// partial value is added back.
			if(iCodProceso == enumProcesoL.Definitiva || iCodProceso == enumProcesoL.Provision || iCodProceso == enumProcesoL.GenerarNominaComplejidad)
				iValor = iValor - FormulaValorHist(CodConcepto) + ValorParcial(CodConcepto);

			// When generating the flat file, CS_DIASL always yields 0.
			if(iCodProceso == enumProcesoL.GenerarArchivoPlano )
				if(CodConcepto.Equals(CS_DIASL))
					iValor = 0;

			if(valorRecuperadoFormula)
				CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}


		/// <summary>
		/// Follows the same steps as ValorMes but reads bdLiq.ValorMesIndep; its error text still
		/// says ValorMes.
		/// </summary>
		private decimal ValorMesIndep(string CodConcepto)
		{
			bool valorRecuperadoFormula=false;	//para no guardar en función donde no se ha calculado
			// This uses its own key, separate from ValorMes, since the two read different queries.
			string sFuncion = string.Format("valormesindep({0},{1})",CodConcepto,dtFechaIniLiq.Month);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			
			decimal iValor = bdLiq.ValorMesIndep(CodConcepto,dtFechaCorte);
			if (CodConcepto != sCodConcepto)
				if (FormulaExiste(CodConcepto))
					if (FormulaCalculada(CodConcepto))
					{
						// Si el concepto es calculado en la liquidacion actual, incluir ese valor
						iValor += FormulaValor(CodConcepto);
						valorRecuperadoFormula = true;
					}
					else
						throw new ApplicationException("Error en ValorMes: Concepto debe ser calculado con anterioridad ->" + CodConcepto);


			if(iCodProceso == enumProcesoL.Definitiva || iCodProceso == enumProcesoL.Provision || iCodProceso == enumProcesoL.GenerarNominaComplejidad)
				iValor = iValor - FormulaValorHist(CodConcepto) + ValorParcial(CodConcepto);

			if(iCodProceso == enumProcesoL.GenerarArchivoPlano )
				if(CodConcepto.Equals(CS_DIASL))
					iValor = 0;

			if(valorRecuperadoFormula)
				CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}

		/// <summary>
		/// Not cached, so each call queries the database again.
		/// </summary>
		private decimal NovPeriodicaSuspendida()
		{
			return bdLiq.ValorNovPeriodicaSuspendida(dNumVinculacion);
		}

		/// <summary>
		/// Reads the concept from the payroll whose code is the first six characters of sCodNomina,
		/// or of sCodNominaHist (cut at dtFechaFinLiq) in the three history processes. Codes
		/// shorter than six characters make Substring throw. For other concepts the calculated
		/// formula value is added, minus its history in those processes. Example: 200 + 30 - 10 =
		/// 220.
		/// </summary>
		private decimal ValorMesLiq(string CodConcepto)
		{
			string sFuncion = string.Format("valormesliq({0},{1})",CodConcepto,dtFechaIniLiq.Month);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			
			decimal iValor;
			bool proceso;
			proceso = (iCodProceso == enumProcesoL.Definitiva || iCodProceso == enumProcesoL.Provision || iCodProceso == enumProcesoL.GenerarNominaComplejidad);
			// For other concepts, FormulaCalculada is checked without FormulaExiste first, so any
			// other concept whose formula has not been calculated throws.
			if (CodConcepto != sCodConcepto)
			{
				if(!proceso)
					iValor = bdLiq.ValorNomina(CodConcepto,sCodNomina.Substring(0,6));
				else
				{
					iValor = bdLiq.ValorNomina(CodConcepto,sCodNominaHist.Substring(0,6),dtFechaFinLiq);
				}
				if (FormulaCalculada(CodConcepto))
				{
					// Si el concepto es calculado en la liquidacion actual, tecnicamente el concepto deberia ser -1* Nomina; pero en nuestra
					// forma deberia ser 1* Nomina +1*Formula. Por eso el +FormulaValor en vez del -FormulaValor
					if(!proceso)
						iValor += FormulaValor(CodConcepto);
					else
						iValor += FormulaValor(CodConcepto)-FormulaValorHist(CodConcepto);
					CacheFunciones.Add(sFuncion,iValor);
				}
				else
					throw new ApplicationException("Error en ValorMes: Concepto debe ser calculado con anterioridad ->" + CodConcepto);
			}
			else
			{
				// For the concept being evaluated, its own formula value is not added, and the
				// result is not cached.
				if(!proceso)
					iValor = bdLiq.ValorNomina(CodConcepto,sCodNomina.Substring(0,6));
				else
				{
					
					// Looks one day before dtFechaFinLiq, so only history before the current end
					// date is counted.
					iValor = bdLiq.ValorNomina(CodConcepto,sCodNominaHist.Substring(0,6),dtFechaFinLiq.AddDays(-1));
				}
			}
			return iValor;
		}

		/// <summary>
		/// Same flow as ValorMesLiq, with the payroll query filtered by Procedencia, which is also
		/// part of the cache key.
		/// </summary>
		private decimal ValorMesLiqProcedencia(string CodConcepto,decimal Procedencia)
		{
			string sFuncion = string.Format("valormesliqprocedencia({0},{1},{2})",CodConcepto,dtFechaIniLiq.Month,Procedencia);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			
			decimal iValor;
			bool proceso;
			proceso = (iCodProceso == enumProcesoL.Definitiva || iCodProceso == enumProcesoL.Provision || iCodProceso == enumProcesoL.GenerarNominaComplejidad);
			if (CodConcepto != sCodConcepto)
			{
				if(!proceso)
                    iValor = bdLiq.ValorNominaProcedencia(CodConcepto,sCodNomina.Substring(0,6),Procedencia);
				else
				{
					iValor = bdLiq.ValorNominaProcedenciaFecha(CodConcepto,sCodNominaHist.Substring(0,6),dtFechaFinLiq,Procedencia);
				}
				if (FormulaCalculada(CodConcepto))
				{
					// Si el concepto es calculado en la liquidacion actual, tecnicamente el concepto deberia ser -1* Nomina; pero en nuestra
					// forma deberia ser 1* Nomina +1*Formula. Por eso el +FormulaValor en vez del -FormulaValor
					if(!proceso)
						iValor += FormulaValor(CodConcepto);
					else
						iValor += FormulaValor(CodConcepto)-FormulaValorHist(CodConcepto);
					CacheFunciones.Add(sFuncion,iValor);
				}
				else
					throw new ApplicationException("Error en ValorMes: Concepto debe ser calculado con anterioridad ->" + CodConcepto);
			}
			else
			{
				if(!proceso)
                    iValor = bdLiq.ValorNominaProcedencia(CodConcepto,sCodNomina.Substring(0,6),Procedencia);
				else
				{
					
					iValor = bdLiq.ValorNominaProcedenciaFecha(CodConcepto,sCodNominaHist.Substring(0,6),dtFechaFinLiq.AddDays(-1),Procedencia);
				}
			}
			return iValor;
		}

		/// <summary>
		/// Passes dtFechaFinLiq as the limit; the int result is widened to decimal.
		/// </summary>
		private decimal PeriodoCumplido(string CodConcepto,int NumDias)
		{			
			return PeriodoCumplidoFecha(CodConcepto,NumDias,dtFechaFinLiq);
		}

		/// <summary>
		/// Returns 1 if a period of NumDias, counted from the last payment, completes inside the
		/// liquidation range, and 0 otherwise. In the three history processes it returns the count
		/// of historical records between dtFechaIniLiq and FechaHasta instead.
		/// </summary>
		private int PeriodoCumplidoFecha(string CodConcepto,int NumDias,DateTime FechaHasta)
		{
			string sFuncion = string.Format("PeriodoCumplido({0}, {1}, {2})",CodConcepto,NumDias,FechaHasta);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (int)CacheFunciones[sFuncion];

			int iRetorno;

			if((iCodProceso == enumProcesoL.Definitiva || iCodProceso == enumProcesoL.Provision || iCodProceso == enumProcesoL.GenerarNominaComplejidad))
				iRetorno = (int)bdLiq.RegistrosHistoricos(CodConcepto,dtFechaIniLiq,FechaHasta);
			else
			{
				DateTime dtFechaUltimoPago = FechaUltimoPago(CodConcepto);			
				// If NumDias added with 30-day months already passes FechaHasta, the period is not
				// complete.
				if(Fecha.SumaDias30(dtFechaUltimoPago,NumDias) > FechaHasta)
					iRetorno = 0;
				else
				{
					DateTime dtFechaFin = CalcularFechaFin(dtFechaUltimoPago,NumDias);
					DateTime dtFechaConceptoTemp = Fecha.SiguienteDiaPeriodoCumplido(dtFechaFin);
					// dtFechaConcepto is set only on an uncached call that returns 1; a cache hit
					// leaves it unchanged.
					if(dtFechaConceptoTemp >= dtFechaIniLiq && dtFechaConceptoTemp <= FechaHasta)
					{
						dtFechaConcepto = dtFechaConceptoTemp;
						iRetorno = 1;
					}
					else
						iRetorno = 0;
				}
			}
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Prefers the current formula result; otherwise it uses the stored sum of current values.
		/// </summary>
		private decimal ValorActual(string CodConcepto)
		{
			string sFuncion = string.Format("ValorActual({0})",CodConcepto);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			
			decimal iRetorno;
			if(FormulaConValor(CodConcepto))
				iRetorno = FormulaValor(CodConcepto);
			else
				iRetorno = bdLiq.SumaValorActual(CodConcepto);
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;  
		}
		
		/// <summary>
		/// Basic value at a date. The key includes the full default date text, time included, so
		/// the same day at different times is cached twice.
		/// </summary>
		private decimal BasicoFecha(DateTime Fecha)
		{
			string sFuncion = string.Format("BasicoFecha({0})",Fecha);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iValor = bdLiq.BasicoFecha(Fecha);
			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}

		/// <summary>
		/// Same date-keyed caching as BasicoFecha, for the BasicoEncargo query.
		/// </summary>
		private decimal BasicoEncargo(DateTime Fecha)
		{
			string sFuncion = string.Format("BasicoEncargo({0})",Fecha);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iValor = bdLiq.BasicoEncargo(Fecha);
			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}

		/// <summary>
		/// The key has no argument, so the rate for dtFechaIniLiq is fixed by the first call.
		/// </summary>
		private decimal PorcArp()
		{
			string sFuncion = string.Format("PorcArp()");
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iValor = bdLiq.PorcRiesgo(dtFechaIniLiq);
			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}


		/// <summary>
		/// Uses the calculated formula result of another concept when it is nonzero; a zero result
		/// falls back to the last stored payment up to dtFechaCorte. It throws if the formula
		/// exists but has not been calculated.
		/// </summary>
		private decimal ValorUltimoPago(string CodConcepto)
		{
			string sFuncion = string.Format("ValorUltimoPago({0})",CodConcepto);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			
			decimal iValor = 0;
			if (CodConcepto != sCodConcepto)
			{
				if (FormulaExiste(CodConcepto))							
					if (FormulaCalculada(CodConcepto))
						// Si el concepto es calculado en la liquidacion actual, buscar resultados de la formula
						iValor = FormulaValor(CodConcepto);
					else
						throw new ApplicationException("Error en ValorUltimoPago: No se puede verificar el valor del concepto en liquidacion actual. Revise prioridad de " + CodConcepto);
			}
			if (iValor == 0)
				iValor = bdLiq.ValorUltimoPago(CodConcepto,dtFechaCorte);
			
			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}

		/// <summary>
		/// Like ValorUltimoPago, but the current formula is considered only when dtFechaFinLiq is
		/// not after dtFechaCorte.
		/// </summary>
		private decimal ValorUltimoPagoLiq(string CodConcepto)
		{
			string sFuncion = string.Format("ValorUltimoPagoLiq({0})",CodConcepto);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];

			decimal iValor = 0;
			if (CodConcepto != sCodConcepto&&dtFechaFinLiq<=dtFechaCorte)
			{
				if (FormulaExiste(CodConcepto))							
					if (FormulaCalculada(CodConcepto))
						// Si el concepto es calculado en la liquidacion actual, buscar resultados de la formula
						iValor = FormulaValor(CodConcepto);
					else
						throw new ApplicationException("Error en ValorUltimoPago: No se puede verificar el valor del concepto en liquidacion actual. Revise prioridad de " + CodConcepto);
			}
			if (iValor == 0)
				iValor = bdLiq.ValorUltimoPago(CodConcepto,dtFechaCorte);

			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}
		
		/// <summary>
		/// Like ValorUltimoPagoLiq, except the stored fallback is bounded below by FechaDesde.
		/// </summary>
		private decimal ValorUltimoPagoDesde(string CodConcepto,DateTime FechaDesde)
		{
			string sFuncion = string.Format("ValorUltimoPagoDesde({0},{1})",CodConcepto,FechaDesde);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			
			decimal iValor = 0;
			if (CodConcepto != sCodConcepto&&dtFechaFinLiq<=dtFechaCorte)
			{
				if (FormulaExiste(CodConcepto))							
					if (FormulaCalculada(CodConcepto))
						// Si el concepto es calculado en la liquidacion actual, buscar resultados de la formula
						iValor = FormulaValor(CodConcepto);
					else
						throw new ApplicationException("Error en ValorUltimoPago: No se puede verificar el valor del concepto en liquidacion actual. Revise prioridad de " + CodConcepto);
			}
			if (iValor == 0)
				iValor = bdLiq.ValorUltimoPagoDesde(CodConcepto,FechaDesde,dtFechaCorte);
			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}

		/// <summary>
		/// Reads the last "H" payment between the entry date and dtFechaCorte.
		/// </summary>
		private decimal UltimoPagoHist(string CodConcepto)
		{
			string sFuncion = string.Format("UltimoPagoHistorico({0})",CodConcepto);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];

			decimal iRetorno =  bdLiq.UltimoPagoEstado(CodConcepto,dtFechaIngreso,dtFechaCorte,"H");			
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Returns a string, so the cached object is cast to string rather than decimal.
		/// </summary>
		private string CentroCosto(DateTime Fecha)
		{
			string sFuncion = string.Format("CentroCosto({0})",Fecha);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (string)CacheFunciones[sFuncion];

			string sRetorno =  bdLiq.CentroCostoFecha(Fecha);			
			CacheFunciones.Add(sFuncion,sRetorno);
			return sRetorno;
		}
		
		/// <summary>
		/// Key without arguments; the city is taken at dtFechaFinLiq.
		/// </summary>
		private decimal Ciudad()
		{
			string sFuncion = "ciudad()";
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];

			decimal iRetorno =  bdLiq.CiudadFecha(dtFechaFinLiq);			
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Looks up the rate at dtFechaFinFrec; the key holds only Base, so the date is fixed at
		/// the first call.
		/// </summary>
		private decimal PorcRteFte(decimal Base)
		{
			string sFuncion = string.Format("PorcRteFte({0})",Base);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];

			decimal iRetorno =  bdLiq.PorcRteFte(dtFechaFinFrec,Base);			
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Looks up the withholding table value for Base at dtFechaFinLiq.
		/// </summary>
		private decimal ValorTablaRteFte(decimal Base)
		{
			string sFuncion = string.Format("ValorTablaRteFte({0})",Base);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];

			decimal iRetorno =  bdLiq.ValorTablaRetencion(dtFechaFinLiq,Base);			
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Passes the calculated DNLAB value to the query. If DNLAB has no formula, 0 is passed
		/// outside the Nomina process. In Nomina, a missing or uncalculated DNLAB throws.
		/// </summary>
		private decimal MesesCompletos(int MesesAtras)
		{
			decimal iRetorno = 0;
			string sFuncion = string.Format("MesesCompletos({0})",MesesAtras);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			if(FormulaExiste(CS_DNLAB))
			{
				if(FormulaCalculada(CS_DNLAB))
					iRetorno = bdLiq.MesesCompletos(MesesAtras,dtFechaCorte,FormulaValor(CS_DNLAB));
				else
					throw new ApplicationException("Error en MesesCompletos. Revise prioridad de DNLAB");
			}
			else if(iCodProceso != enumProcesoL.Nomina)
				iRetorno = bdLiq.MesesCompletos(MesesAtras,dtFechaCorte,0);
			else
				throw new ApplicationException("Error en MesesCompletos. Revise prioridad de DNLAB");
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Looks up the fund for TipoFondo at dtFechaIniLiq, cached per fund type.
		/// </summary>
		private decimal Fondo(int TipoFondo)
		{
			string sFuncion = string.Format("Fondo({0})",TipoFondo);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iRetorno =  bdLiq.Fondo(TipoFondo,dtFechaIniLiq);
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Range lookup for Clave and Valor at a date, cached per argument triple.
		/// </summary>
		private decimal Rango(string Clave,decimal Valor,DateTime Fecha)
		{
			string sFuncion = string.Format("Rango({0},{1},{2})",Clave,Valor,Fecha);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iRetorno =  bdLiq.Rango(Clave,Valor,Fecha);
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Moves FechaCorte back MesesAtras months with Fecha.MesesAtras, which also receives the
		/// entry date. The local dtFechaCorte hides the field of the same name.
		/// </summary>
		private decimal ValorMesH(string CodConcepto,DateTime FechaCorte,int MesesAtras)
		{
			string sFuncion = string.Format("ValorMesH({0},{1},{2})",CodConcepto,FechaCorte,MesesAtras);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			
			DateTime dtFechaCorte = Fecha.MesesAtras(FechaCorte,MesesAtras,dtFechaIngreso);
			decimal iRetorno = bdLiq.ValorMes(CodConcepto,dtFechaCorte,"H");

			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}
		/// <summary>
		/// Cached per concept, month and year, under the same key prefix as the other overload.
		/// </summary>
		private decimal ValorMesH(string CodConcepto,int Mes,int Year)
		{
			string sFuncion = string.Format("ValorMesH({0},{1},{2})",CodConcepto,Mes,Year);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iRetorno =  bdLiq.ValorMes(CodConcepto,Year,Mes,"H");
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Adds the current formula result only when the range covers dtFechaFinLiq. Example:
		/// stored 500 and formula 50 give 550 for a range ending after dtFechaFinLiq, and 500 for a
		/// range ending before it.
		/// </summary>
		private decimal SumaF(string CodConcepto,DateTime FechaIni,DateTime FechaFin)
		{
			string sFuncion = string.Format("SumaF({0},{1},{2})",CodConcepto,FechaIni,FechaFin);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iRetorno =  bdLiq.ValorFechas(CodConcepto,FechaIni,FechaFin);
			if(FormulaConValor(CodConcepto))
				if(FechaIni <= dtFechaFinLiq && FechaFin >= dtFechaFinLiq)
					iRetorno += FormulaValor(CodConcepto);
			CacheFunciones.Add(sFuncion,iRetorno);
			return iRetorno;
		}

		/// <summary>
		/// Builds a quoted, comma-separated list of the collection's concept codes, e.g. A and B
		/// give 'A','B'; an empty collection gives "". The result is cached in htColeccionConcepto,
		/// not CacheFunciones. The table is read after bdLiq.CargarColeccionConcepto fills it.
		/// </summary>
		private string CargarColeccionConcepto(string CodColeccion)
		{
			if(!htColeccionConcepto.ContainsKey(CodColeccion))
			{
				bdLiq.CargarColeccionConcepto(CodColeccion);
				LiquidacionDs.ColeccionConceptoDataTable dtColeccion = bdLiq.dsLiquidacion.ColeccionConcepto;
				string sConceptos = "";
				for(int i=0;i<dtColeccion.Rows.Count;i++)
				{
					sConceptos += "'" + (string)dtColeccion[i]["CodConcepto"] + "'";
					if(i<dtColeccion.Rows.Count-1)
						sConceptos += ",";
				}
				htColeccionConcepto.Add(CodColeccion,sConceptos);
				return sConceptos;
			}
			else
				return (string)htColeccionConcepto[CodColeccion];
		}

		/// <summary>
		/// Sums "H" stored values of the concept between the two dates, with no current formula
		/// value added.
		/// </summary>
		private decimal SumaHist(string CodConcepto,DateTime FechaIni,DateTime FechaFin)
		{
			string sFuncion = string.Format("SumaHist({0},{1},{2})",CodConcepto,FechaIni,FechaFin);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iValor =  bdLiq.ValorFechas(CodConcepto,FechaIni,FechaFin,"H");
			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}

		/// <summary>
		/// Average basic value over MesesAtras months before FechaCorte, cached per argument pair.
		/// </summary>
		private decimal BasicoPromedio(DateTime FechaCorte,int MesesAtras)
		{
			string sFuncion = string.Format("BasicoPromedio({0},{1})",FechaCorte,MesesAtras);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iValor =  bdLiq.BasicoPromedio(FechaCorte,MesesAtras);
			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}

		/// <summary>
		/// Average basic value between two explicit dates, cached per date pair.
		/// </summary>
		private decimal BasicoPromedioFecha(DateTime FechaIni,DateTime FechaFin)
		{
			string sFuncion = string.Format("BasicoPromedioFecha({0}, {1})",FechaIni,FechaFin);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iValor =  bdLiq.BasicoPromedioFecha(FechaIni,FechaFin);
			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}

		/// <summary>
		/// Counts days matching Dia with the shared utility; no database call is made.
		/// </summary>
		private decimal ContadorDiaFecha(DateTime FechaIni,DateTime FechaFin,string Dia)
		{
			string sFuncion = string.Format("ContadorDiaFecha({0}, {1}, {2})",FechaIni,FechaFin,Dia);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iValor =  (decimal)EVROLIN.HG.Proceso.UtilHGPrc.ContadorDiaFecha(FechaIni,FechaFin,Dia);
			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}

		/// <summary>
		/// A blank TipoAportante returns 0 without caching, so only real queries are stored.
		/// </summary>
		private decimal ColFam(string Entidad, DateTime FechaIni,DateTime FechaFin,string TipoAportante)
		{
			string sFuncion = string.Format("colfam({0}, {1}, {2}, {3})",Entidad,FechaIni,FechaFin,TipoAportante);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iValor;   
			if(String.IsNullOrWhiteSpace(TipoAportante))
				iValor = 0;
			else
			{
				iValor = bdLiq.SumaColFam(Entidad,FechaIni,FechaFin,TipoAportante);
			    CacheFunciones.Add(sFuncion,iValor);
			}
			return iValor;
		}

		/// <summary>
		/// Average periodic novelty of the concept over MesesAtras months before FechaCorte.
		/// </summary>
		private decimal PromNovPer(string CodConcepto,DateTime FechaCorte,int MesesAtras)
		{
			string sFuncion = string.Format("PromNovPer({0},{1},{2})",CodConcepto,FechaCorte,MesesAtras);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iValor =  bdLiq.NovPerPromedio(CodConcepto,FechaCorte,MesesAtras);
			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}

		/// <summary>
		/// Sums stored values of the concept over MesesAtras months back from FechaCorte.
		/// </summary>
		private decimal Suma(string CodConcepto,DateTime FechaCorte,int MesesAtras)
		{
			string sFuncion = string.Format("Suma({0},{1},{2})",CodConcepto,FechaCorte,MesesAtras);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
			decimal iValor =  bdLiq.ValorFechas(CodConcepto,FechaCorte,MesesAtras);
			CacheFunciones.Add(sFuncion,iValor);
			return iValor;
		}

        /// <summary>
        /// Passes an empty last argument to SumaFechaNomina; the key holds all five inputs.
        /// </summary>
        private decimal SumaHistNominaFecha(DateTime FechaIni, DateTime FechaFin, string TipoConcepto, string ClaseConcepto, string CondAdicional)
		{
			string sFuncion = string.Format("SumaHistNominaFecha({0},{1},{2},{3},{4})",FechaIni,FechaFin,TipoConcepto,ClaseConcepto,CondAdicional);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
            decimal iValor = bdLiq.SumaFechaNomina(TipoConcepto, ClaseConcepto, FechaIni, FechaFin, CondAdicional,"");
            CacheFunciones.Add(sFuncion, iValor);
            return iValor;
        }

        /// <summary>
        /// Per-employee variant, keyed under its own prefix.
        /// </summary>
        private decimal SumaHistNominaFechaxEmp(DateTime FechaIni, DateTime FechaFin, string TipoConcepto, string ClaseConcepto, string CondAdicional)
        {
            string sFuncion = string.Format("SumaHistNominaFechaxEmp({0},{1},{2},{3},{4})", FechaIni, FechaFin, TipoConcepto, ClaseConcepto, CondAdicional);
            if (CacheFunciones.ContainsKey(sFuncion))
                return (decimal)CacheFunciones[sFuncion];
            decimal iValor = bdLiq.SumaFechaNominaEmpleado(TipoConcepto, ClaseConcepto, FechaIni, FechaFin, CondAdicional);
            CacheFunciones.Add(sFuncion, iValor);
            return iValor;
        }

        /// <summary>
        /// FechaIni is passed on as text, and the liquidation start and end are always added to the
        /// query.
        /// </summary>
        private decimal InfoAdicional(string CodInfoAdicional, string FechaIni)
		{
			string sFuncion = string.Format("InfoAdicional({0}, {1})",CodInfoAdicional, FechaIni);
			if(CacheFunciones.ContainsKey(sFuncion))
				return (decimal)CacheFunciones[sFuncion];
            decimal iValor = bdLiq.InfoAdicional(CodInfoAdicional, FechaIni, dtFechaIniLiq, dtFechaFinLiq);
            CacheFunciones.Add(sFuncion, iValor);
            return iValor;

        }
		#endregion funciones privadas
	}
}
