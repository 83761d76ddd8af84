/*
 * Runs the payroll liquidation of one linkage for the current frequency period.
 * LiquidarVinculacionSimple loads the linkage, its pensioner and detail rows, splits the period
 * into date fractions, and for each fraction picks the detail row in force. It then decides
 * between a regular payroll and a final liquidation, adjusting the date window, and loads
 * formulas, novelties and variables before evaluating and saving. Most state lives in instance
 * fields (window dates, current rows, flags, error count) that this method sets and the helpers it
 * calls read, so the call order matters. CalculaFechaDescansoRemunerado,
 * GuardarNovedadesParticionadas and the obsolete InsertaVacacionesPendientes handle paid rest
 * days, collected detail rows and pending vacations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using static EvbeLio.CL.BD.LiquidacionDs;
using LiquidacionBD = EvbeLio.CL.BD.LiquidacionBD;
using LiquidacionDs = EvbeLio.CL.BD.LiquidacionDs;

namespace EvbeLio.CL.Proceso {
    public partial class EvaluadorProPrc : BasePrc {

        /// <summary>
        /// Liquidates one linkage into payroll CodNomina, writing results through bdLiq and
        /// EvaluadorBD. It can return early after cloning, on a disconnected retirement before the
        /// period, or after a regular-process final liquidation. Failures in setup throw
        /// ApplicationException, while per-fraction problems are logged and counted in iErrorLiq.
        /// </summary>
        public void LiquidarVinculacionSimple(decimal NumVinculacion, string CodNomina)
		{
			string NominaOtraLiq = "";
			sCodConcepto = "";
            sToken = "";
			// Reset per call so a rest-day count from an earlier linkage is not reused.
			diasDescansoRemunerado = 0;
			DataView drf;
			LiquidacionDs.LiqFraccionRow drFraccion;
			DateTime FecFinVinDet;
			DateTime FecUltimoPago;
			bool bFraccionado = false;
			int i;
			string sDetalleMsg;
            // The load window starts as the whole frequency period, and CargarVinculacionDet below
            // is given these bounds.
            dtFechaMinLiq = dtFechaIniFrec;
            dtFechaMaxLiq = dtFechaFinFrec;
			dNumVinculacion = NumVinculacion;
            sCodNomina = CodNomina;
			dtFechaNomina = dtFechaFinFrec;  // Proceso mensual
			dtFechaIniLiq = dtFechaIniFrec;
			dtFechaFinLiq = dtFechaFinFrec;

			// When ClonarLiquidacion reports true, nothing else is done for this linkage.
			if (ClonarLiquidacion())
				return;

            CargarInformacionPensionado();
			
			// Setup runs unless this is a partial run of the retroactive kind; in that case the
			// linkage tables and rows are not reloaded here and prior results are not deleted.
			if (!EsProcesoParcial ||
                !EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
            {
                InstanciarObjetos();

                dCodEmpleado = bdLiq.ObtenerCodEmpleado(NumVinculacion);
                // CodEmpleadoAnt persists across calls, so the employee's linkage list is only
                // reloaded when the employee changes between consecutive linkages.
                if (!CodEmpleadoAnt.Equals(dCodEmpleado))
                    LastOne = bdLiq.VinculacionesListado(dCodEmpleado, dtFechaIniFrec, dtFechaFinFrec);
                CodEmpleadoAnt = dCodEmpleado;
                bdLiq.NumVinculacion = NumVinculacion;
                // Indemnizacion, and Definitiva with severance interest, load in mode 2 without
                // the simulation flag; every other process loads in mode 1 and passes
                // EsProcesoSimulacion.
                if (iCodProceso == enumProcesoL.Indemnizacion)
                    bdLiq.CargarVinculacion(2, false);
                else if (iCodProceso == enumProcesoL.Definitiva && LiquidaInteresesCesantias)
                    bdLiq.CargarVinculacion(2, false);
                else
                    bdLiq.CargarVinculacion(1, EsProcesoSimulacion);

                if (bdLiq.TablaVinculacion.Rows.Count == 0)
                    throw new ApplicationException("No existen datos de Vinculacion");
                // Only the first row is used as the linkage.
                drVinculacion = (VinculacionRow)bdLiq.TablaVinculacion.Rows[0];

                bdLiq.CargarPensionado(NumVinculacion);
                // drPensionado is only assigned when a pensioner row exists.
                if (bdLiq.TablaPensionado.Count() > 0)
                    drPensionado = (PensionadoRow)bdLiq.TablaPensionado.Rows[0];

                sDetalleMsg = string.Format("Inicio CodProceso={0}, CodNomina ={1}", iCodProceso, sCodNomina);
                Motor.Auditoria.Pista(drVinculacion.CodEmpleado, "CL", "Liquidacion", "E", sDetalleMsg);
                bdLiq.FechaIngreso = drVinculacion.FechaIngresoEmpresa;
                bdLiq.CodEmpleado = drVinculacion.CodEmpleado;
                dtFechaIngreso = drVinculacion.FechaIngresoEmpresa;
                dtFechaIngresoNomina = drVinculacion.FechaIngresoNomina;
                if (iCodProceso == enumProcesoL.Definitiva)
                {
                    // For a Definitiva of a linkage in state 2, start and end collapse to the last
                    // day of the retirement month; a retirement on the 14th of a 30-day month
                    // gives day 30 for both.
                    if (drVinculacion.CodVinculacionEstado == 2)
                    {
                        DateTime FechaIngInde = new DateTime(drVinculacion.RetiroFecha.Year, drVinculacion.RetiroFecha.Month,
                                                    System.DateTime.DaysInMonth(drVinculacion.RetiroFecha.Year, drVinculacion.RetiroFecha.Month));
                        dtFechaIniLiq = FechaIngInde;
                        dtFechaFinLiq = FechaIngInde;
                    }
                }
                // bFraccionado stops the fractioning from running a second time further down.
                FraccionarLiquidacion();
                bFraccionado = true;
                // An empty detail result is fatal, since each fraction needs a detail row.
                bdLiq.CargarVinculacionDet(dtFechaMinLiq, dtFechaMaxLiq, iCodProceso, LiquidaInteresesCesantias);
                if (bdLiq.TablaVinculacionDet.Rows.Count == 0)
                    throw new ApplicationException("No existen datos de VinculacionDet");
                
                // The contract is only loaded when the Plan step is not ignored.
                if (!IgnorarLiquidacionPaso(EnumLiquidacionPaso.Plan))
                {
                    bdLiq.CargarContrato();
               }

                IniciarLiquidarVinculacion();
                IniciarLiquidarVinculacionPensionado();

                // The previous individual liquidation is deleted before a new one is written.
                BorrarLiquidacionIndividual(sCodNomina, dNumVinculacion);
            }
            
            if (!EsProcesoParcial ||
                !EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
            {
                // An empty result means no other payroll already holds this process for the
                // linkage and period start; anything else aborts with that payroll code.
                NominaOtraLiq = CodNominaOtroProceso(dNumVinculacion, iCodProceso, dtFechaIniFrec);
                if (NominaOtraLiq != "")
                    throw new ApplicationException("Ya existe otro proceso de liquidacion en CodNomina = " + NominaOtraLiq);
            }

            if (!EsProcesoParcial ||
                !EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
                bdLiq.InsertarLiquidacionBaseProceso(dNumVinculacion, sCodNomina, iCodProcesoLiquidacionDet, iCodProceso, dtFechaIniFrec, dtFechaFinFrec);

            // Partial retroactive runs fraction here, because the setup block above was skipped.
            if (!bFraccionado)
                FraccionarLiquidacion();
			// Fractions are sorted by start and end date so they are processed in date order.
			drf = new DataView(dtLiqFraccion, "", "FechaIni, FechaFin", DataViewRowState.CurrentRows);
            i = 0;
			// Balances are accumulated only when the period is split into more than one fraction.
			bAcumularSaldo = drf.Count > 1;

            // For Indemnizacion the detail index points at the last row and is never advanced, so
            // the latest detail applies to every fraction.
            if (iCodProceso == enumProcesoL.Indemnizacion)
				i = bdLiq.TablaVinculacionDet.Rows.Count - 1;

            // Defaults to the liquidation end, and becomes the end of the last sorted fraction
            // when there is any; fractions ending on days 15 and 30 give day 30.
            dtFechaFinMax = dtFechaFinLiq;
            if (drf.Count > 0)
                dtFechaFinMax = ((LiqFraccionRow)drf[drf.Count - 1].Row).FechaFin;

			for (int f = 0; f < drf.Count; f++)
			{
				// Fresh per fraction, so GuardarNovedadesParticionadas writes only this fraction's
				// rows.
				_liquidacionDetLista = new List<LiquidacionDet_MCL>();
				bUltimoDiaLiq = f == drf.Count - 1;
				drFraccion = (LiqFraccionRow)drf[f].Row;
				_conceptoLiquidadoInfoLista = new Dictionary<string, ConceptoLiquidadoInfo_M>();
				// A fraction is left untouched in a partial retroactive run when it lies outside
				// the reliquidation or retroactive range, whose start is moved back to the first
				// of its month, unless a confirmed retirement with its liquidation or retirement
				// date in the current window has a retirement earlier than its liquidation date.
				// With a range starting on the 20th, a fraction ending on the 10th of that month
				// is still processed.
				if (EsProcesoParcial &&
					  EsProcesoRetroactivos(ProcesoPrincipal.Proceso) &&
						((EsProcesoReliquidaciones(ProcesoPrincipal.Proceso) &&
						 (drFraccion.FechaIni > ReliquidacionVinculacion.FechaFin ||
							 drFraccion.FechaFin < new DateTime(ReliquidacionVinculacion.FechaIni.Year, ReliquidacionVinculacion.FechaIni.Month, 1))) ||
						(!EsProcesoReliquidaciones(ProcesoPrincipal.Proceso) &&
							(drFraccion.FechaIni > RetroactivoVinculacion.FechaFin ||
							 drFraccion.FechaFin < new DateTime(RetroactivoVinculacion.FechaIni.Year, RetroactivoVinculacion.FechaIni.Month, 1)))) &&
						!(!drVinculacion.IsRetiroConfirmadoNull() && !drVinculacion.IsRetiroFechaLiqNull() &&
							!drVinculacion.IsRetiroConfirmadoNull() && drVinculacion.RetiroConfirmado == "S" &&
							((drVinculacion.RetiroFechaLiq >= dtFechaIniLiq && drVinculacion.RetiroFechaLiq <= dtFechaFinLiq) ||
							 (drVinculacion.RetiroFecha >= dtFechaIniLiq && drVinculacion.RetiroFecha <= dtFechaFinLiq)) &&
						drVinculacion.RetiroFecha < drVinculacion.RetiroFechaLiq)

					)
                {
                }
                else
				{
					NominaProcesada = true;
					dtFechaIniLiq = drFraccion.FechaIni;
					dtFechaFinLiq = drFraccion.FechaFin;
					dtFechaCorte = dtFechaFinLiq;
                    // Fractions starting before the payroll entry date get NomAnteriorSFondos;
                    // otherwise Normal maps to Nomina and any other process code is cast directly
                    // to the procedence.
                    if (dtFechaIniLiq < drVinculacion.FechaIngresoNomina)
                        iCodProcedencia = enumProcedenciaL.NomAnteriorSFondos;
                    else
                    {
					if (iCodProceso == enumProcesoL.Normal)
						iCodProcedencia = enumProcedenciaL.Nomina;
					else
						iCodProcedencia = (enumProcedenciaL)iCodProceso;
                }

					if (iCodProceso == enumProcesoL.Indemnizacion)
					{
						drVinculacionDet = (VinculacionDetRow)bdLiq.TablaVinculacionDet.Rows[i];
						// A null FechaFin is treated as an end far in the future, so the row stays
						// open.
						FecFinVinDet = new DateTime(2099, 1, 1);
						if (!drVinculacionDet.IsFechaFinNull())
							FecFinVinDet = drVinculacionDet.FechaFin;
					}
					else
					{
						// For a partial retroactive run on a linkage in state 1, the last detail
						// row overlapping the fraction is chosen; no overlap is an error.
						if (EsProcesoParcial &&
							EsProcesoRetroactivos(ProcesoPrincipal.Proceso) &&
							RetroactivoVinculacion.CodVinculacionEstado == 1)
						{
							drVinculacionDet = bdLiq.TablaVinculacionDet.AsEnumerable().LastOrDefault(x => x.FechaIni <= drFraccion.FechaFin &&
							(x.IsFechaFinNull() ||
							x.FechaFin >= drFraccion.FechaIni));
							if (drVinculacionDet == null)
								throw new ApplicationException(string.Format("No existen datos de VinculacionDet para {0}", dtFechaIniLiq.ToShortDateString()));
						}
						else
						{
							// The scan continues from the row matched for the previous fraction
							// and stops at the first row whose range contains the fraction start.
							for (; i < bdLiq.TablaVinculacionDet.Rows.Count; i++)
							{
								drVinculacionDet = (VinculacionDetRow)bdLiq.TablaVinculacionDet.Rows[i];
								FecFinVinDet = new DateTime(2099, 1, 1);
								if (!drVinculacionDet.IsFechaFinNull())
									FecFinVinDet = drVinculacionDet.FechaFin;
								if (drVinculacionDet.FechaIni <= drFraccion.FechaIni &&
									FecFinVinDet >= drFraccion.FechaIni)
								{
									break;
								}
							}
							// A selected row starting after the liquidation start means no detail
							// covers that date.
							if (drVinculacionDet.FechaIni > dtFechaIniLiq)
								throw new ApplicationException(string.Format("No existen datos de VinculacionDet para {0}", dtFechaIniLiq.ToShortDateString()));
						}
					}

					dVinculacionDet = drVinculacionDet.VinculacionDet;
					// dRefNumvinculacion is only replaced when the row carries a reference.
					if (!drVinculacionDet.IsRefNumVinculacionNull())
						dRefNumvinculacion = drVinculacionDet.RefNumVinculacion;

					// Inactive-reference control applies when the setting is "S" in any letter
					// case. The restrictive setting logs an error, counts it and skips the
					// fraction; otherwise a "P" message is logged and liquidation continues.
					if (String.Compare(Configuracion.esCtrlLiqInact, "S", true) == 0)
					{
						if (!drVinculacionDet.IsRefNumVinculacionNull())
						{
							decimal NumInactiva = bdLiq.ExisteReferenciaVinculacionInactiva(dNumVinculacion, dVinculacionDet);
							if (NumInactiva > 0)
							{
								if (String.Compare(Configuracion.esCtrlLiqInactRestric, "S", true) == 0)
								{
									InsertarMensaje("E", "Alerta: La vinculacion " + dNumVinculacion.ToString() + " tiene una referencia inactiva");
									iErrorLiq++;
									continue;
								}
								else
									InsertarMensaje("P", "Alerta: La vinculacion " + dNumVinculacion.ToString() + " tiene una referencia inactiva");
							}
						}
					}

					IniciarLiquidarFraccion();
					dCodEsquema = (int)drVinculacionDet.CodEsquema;
					bdLiq.CodEsquema = drVinculacionDet.CodEsquema;
					// Only the Normal process decides here whether this fraction becomes a final
					// liquidation; both flags start false for each fraction.
					if (iCodProceso == enumProcesoL.Normal)
                   {
						bLiqDef = false;
						bLiqDefAtrasada = false;
                        // The retirement check is skipped only for a partial retroactive run on a
                        // linkage in state 1.
                        if (!(EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso)) ||
                            !(RetroactivoVinculacion.CodVinculacionEstado == 1))
                        {
                           if (!drVinculacion.IsRetiroFechaLiqNull() && !drVinculacion.IsRetiroConfirmadoNull()) {
                                // Final liquidation applies to a confirmed retirement whose
                                // liquidation date falls in the window, or whose retirement date
                                // does with the liquidation date not after the frequency end. It
                                // is excluded when, in a partial retroactive run, the retirement
                                // in the window precedes its liquidation date, unless the
                                // procedence is NomAnteriorSFondos.
                                if (drVinculacion.RetiroConfirmado == "S" && ((drVinculacion.RetiroFechaLiq >= dtFechaIniLiq && drVinculacion.RetiroFechaLiq <= dtFechaFinLiq) || (drVinculacion.RetiroFecha >= dtFechaIniLiq && drVinculacion.RetiroFecha <= dtFechaFinLiq && drVinculacion.RetiroFechaLiq <= dtFechaFinFrec)) && (!(drVinculacion.RetiroFecha >= dtFechaIniLiq && drVinculacion.RetiroFecha <= dtFechaFinLiq && EsProcesoParcial && EsProcesoRetroactivos(ProcesoPrincipal.Proceso) && drVinculacion.RetiroFecha < drVinculacion.RetiroFechaLiq) || iCodProcedencia == enumProcedenciaL.NomAnteriorSFondos)) {
									bLiqDef = true;
                                    bRetiroDesligar = drVinculacion.RetiroDesligar == "S";
                                }
                            }
							// A disconnected retirement is not liquidated as final: one before the
							// frequency start ends the whole method, otherwise the window is cut
							// at the retirement date and runs as regular payroll.
							if (bLiqDef &&
								bRetiroDesligar)
							{
								if (drVinculacion.RetiroFecha < dtFechaIniFrec)
									return;
								dtFechaFinLiq = drVinculacion.RetiroFecha;
								dtFechaCorte = drVinculacion.RetiroFecha;
								bLiqDef = false;
							}
						}

						if (bLiqDef)
						{
							sCodConceptoGrupo = "LIQDEF";
							// A retirement before the fraction start is a late final liquidation.
							// If SiguienteDiaMeses30 of the retirement date equals the fraction
							// start, the window collapses to the retirement month's last day;
							// otherwise it runs from the day after retirement to the day before
							// the fraction start, with negative days flagged.
							if (drVinculacion.RetiroFecha < dtFechaIniLiq)
							{
								bLiqDefAtrasada = true;
								bLiqDefDiasNeg = true;
								if (Fecha.SiguienteDiaMeses30(drVinculacion.RetiroFecha) == dtFechaIniLiq)
								{
									bLiqDefDiasNeg = false;
									dtFechaIniLiq = Fecha.UltimoDiaMes(drVinculacion.RetiroFecha);
									dtFechaFinLiq = dtFechaIniLiq;
									dtFechaCorte = dtFechaFinLiq;
								}
								else
								{
									dtFechaFinLiq = dtFechaIniLiq.AddDays(-1);
									dtFechaIniLiq = drVinculacion.RetiroFecha.AddDays(1);
									dtFechaCorte = drVinculacion.RetiroFecha;
								}
							}
							else
							{
								// A retirement inside the window ends the liquidation and the cut
								// on the retirement date.
								dtFechaFinLiq = drVinculacion.RetiroFecha;
								dtFechaCorte = drVinculacion.RetiroFecha;
							}

							// The paid rest-day novelty is only written when the Liq step is not
							// ignored and this is not a partial retroactive run. It is inserted
							// only for a positive count, spanning the liquidation start to the
							// retirement date, marked "E" in simulation and "R" otherwise.
							if (!IgnorarLiquidacionPaso(EnumLiquidacionPaso.Liq) &&
								(!EsProcesoParcial ||
								!EsProcesoRetroactivos(ProcesoPrincipal.Proceso)))
							{
								diasDescansoRemunerado = CalculaFechaDescansoRemunerado();
								using (EvbeLio.CL.BD.NovOcasionalBD NovOcasionalBD = new BD.NovOcasionalBD(Motor))
								{
									if (diasDescansoRemunerado > 0) {
										decimal dLugarEfectivo = SecuenciaNovPeriodica("DIDRLD");
										NovOcasionalBD.Insertar(dNumVinculacion, "DIDRLD",
										"VN",
										dtFechaIniLiq, /*Fecha Inicio*/
										drVinculacion.RetiroFecha,/*Fecha Fin*/
										EsProcesoSimulacion ? "E" : "R", /*RM*/
										diasDescansoRemunerado, /*Dias descanso Remunerado*/
										24,
										0, /*numvinculacion origen*/
										DBNull.Value, /*numvinculacion global*/
										DBNull.Value,/*Detalle*/
										DBNull.Value, /*AuditoriaProceso*/
										DBNull.Value, /*NumNovedad*/
										"ND", /*Origen Novedad*/
										dLugarEfectivo, /*Secuencia Lugar de efectivo*/
										DBNull.Value, /*Numero de Prestamo*/
										"N", /*Accion*/
										null, /*TiempoSolicitud_*/
										null);/*Tipo_Ausencia*/
									}
								}
							}
						}
						else
							sCodConceptoGrupo = "NOMINA";
					}

					// DefinitivaVacaciones is always a final liquidation. It compares the
					// retirement with the last payment of CS_DIASL up to the cut: an earlier
					// retirement spans the day after retirement through that payment with negative
					// days, otherwise the window is the single retirement day.
					if (iCodProceso == enumProcesoL.DefinitivaVacaciones)
                    {
						bLiqDef = true;
						FecUltimoPago = bdLiq.FechaUltimoPago(CS_DIASL, dtFechaCorte);
						if (drVinculacion.RetiroFecha < FecUltimoPago)
						{
							bLiqDefAtrasada = true;
							bLiqDefDiasNeg = true;
							dtFechaFinLiq = FecUltimoPago;
							dtFechaIniLiq = drVinculacion.RetiroFecha.AddDays(1);
							dtFechaCorte = drVinculacion.RetiroFecha;
						}
						else
						{
							bLiqDefAtrasada = true;
							bLiqDefDiasNeg = false;
							dtFechaIniLiq = drVinculacion.RetiroFecha;
							dtFechaCorte = drVinculacion.RetiroFecha;
							dtFechaFinLiq = drVinculacion.RetiroFecha;
						}
						sCodConceptoGrupo = "SOLOLIQDEF";

						if (!IgnorarLiquidacionPaso(EnumLiquidacionPaso.Liq) &&
							(!EsProcesoParcial ||
							!EsProcesoRetroactivos(ProcesoPrincipal.Proceso)))
						{
							diasDescansoRemunerado = CalculaFechaDescansoRemunerado();
							using (EvbeLio.CL.BD.NovOcasionalBD NovOcasionalBD = new BD.NovOcasionalBD(Motor))
							{
								if (diasDescansoRemunerado > 0) {
									decimal dLugarEfectivo = SecuenciaNovPeriodica("DIDRLD");
									NovOcasionalBD.Insertar(dNumVinculacion, "DIDRLD",
									"VN",
									dtFechaIniLiq, /*Fecha Inicio*/
									drVinculacion.RetiroFecha,/*Fecha Fin*/
									EsProcesoSimulacion ? "E" : "R", /*RM*/
									diasDescansoRemunerado, /*Dias descanso Remunerado*/
									24,
									0, /*numvinculacion origen*/
									DBNull.Value, /*numvinculacion global*/
									DBNull.Value,/*Detalle*/
									DBNull.Value, /*AuditoriaProceso*/
									DBNull.Value,/*NumNovedad*/
									"ND", /*Origen Novedad*/
									dLugarEfectivo, /*Secuencia Lugar de efectivo*/
									DBNull.Value, /*Numero de Prestamo*/
									"N", /*Accion*/
									null, /*TiempoSolicitud_*/
									null);/*Tipo_Ausencia*/
								}
							}
						}
					}

					// For a final liquidation the overall maximum end follows the adjusted window
					// end.
					if (bLiqDef)
						dtFechaFinMax = dtFechaFinLiq;

					// When ValidaAusentismo reports true, the rest of this fraction is skipped.
					if (!IgnorarLiquidacionPaso(EnumLiquidacionPaso.Liq) && ValidaAusentismo(dRefNumvinculacion, NumVinculacion))
						continue;

					if (!IgnorarLiquidacionPaso(EnumLiquidacionPaso.Vacaciones) &&
						(!EsProcesoParcial || !EsProcesoRetroactivos(ProcesoPrincipal.Proceso)))
					{
						if (bLiqDef)
						{
							// Pending vacations are only inserted for final liquidations, outside
							// partial retroactive runs and when the Vacaciones step is not
							// ignored.
							InsertaVacacionesPendientes2(drVinculacion.RetiroFecha, dtFechaIniLiq);
						}
					}

					CargarSimbolosVinculacion();
					// Formulas are loaded for the detail's scheme and the group chosen above; for
					// processes other than Normal and DefinitivaVacaciones the group keeps
					// whatever value it already had.
					CargarFormulacion(dCodEsquema, sCodConceptoGrupo);
					CargarNovedades();
					// Variables are read at the window end as adjusted above, so final
					// liquidations see the retirement-based date.
					CargarVariables(dtFechaFinLiq);
					ValidarFormulaConceptoLista();
					EvaluarFormulas();
					if (!IgnorarLiquidacionPaso(EnumLiquidacionPaso.Novedades))
						EvaluarNovedadesParticionadas();
					sCodConcepto = "";
					ValidarTopes();
					GuardarLiquidacion();
					if (!IgnorarLiquidacionPaso(EnumLiquidacionPaso.Novedades))
						GuardarNovedadesParticionadas();
                    // Vacation entitlement is checked only for a regular, non-final Normal
                    // fraction.
                    if (iCodProceso == enumProcesoL.Normal &&
						!bLiqDef)
					{
						VerificarVacacionesDerecho();
					}
                    // After a Normal final liquidation the procedence is changed and the method
                    // returns, so later fractions are not processed.
                    if (bLiqDef &&
						iCodProceso == enumProcesoL.Normal)
                    {
						bdLiq.CambiarProcedenciaLiqDefinitiva(NumVinculacion, CodNomina);
						return; 
					}
                }
			}
		}

       /// <summary>
       /// Returns the paid rest days earned by the retirement weekday, counting absences from the
       /// week's Monday up to the retirement. Days are granted only when those absences stay below
       /// Configuracion.NumDiasNoJustificados. Any exception is logged under "DIDRLD", counted in
       /// iErrorLiq and yields 0.
       /// </summary>
       public int CalculaFechaDescansoRemunerado() {
            try
            {
                DateTime fds = DateTime.MinValue;
                DateTime FechaRetiro = drVinculacion.RetiroFecha;
                int cantDiasDescansoRemun = 0;
                DayOfWeek diaretiro = FechaRetiro.DayOfWeek;
                using (EvbeLio.CL.BD.LiquidacionBD liqBD = new BD.LiquidacionBD(Motor, _tablaLiquidacion)) {
                    if (drVinculacion.CodCalendario == 1) {//Semana Corrida (Lunes a Domingo) // restar dias a la fecha para obtener desde que dia debe empezar a contar
                        // On this calendar a Friday retirement reaches back 4 days to Monday and
                        // earns 2 days. Wednesday and Thursday earn 2 only when
                        // DiasDescansoRemunerado returns 4 or 3 respectively, and Saturday reaches
                        // back 5 days and earns 1.
                        if (diaretiro == DayOfWeek.Friday) {
                            fds = FechaRetiro.AddDays(-4);
                            cantDiasDescansoRemun = 2;
                        }
                        else if (diaretiro == DayOfWeek.Wednesday) {
                            int diasDRDay = liqBD.DiasDescansoRemunerado(drVinculacion.RetiroFecha);
                            if (diasDRDay == 4) {
                                fds = FechaRetiro.AddDays(-2);
                                cantDiasDescansoRemun = 2;
                            }
                            else {
                                return 0;
                            }
                        }
                        else if (diaretiro == DayOfWeek.Thursday) {
                            int diasDRDay = liqBD.DiasDescansoRemunerado(drVinculacion.RetiroFecha);
                            if (diasDRDay == 3) {
                                fds = FechaRetiro.AddDays(-3);
                                cantDiasDescansoRemun = 2;
                            }
                            else {
                                return 0;
                            }
                        }
                         else if (diaretiro == DayOfWeek.Saturday) {
                            fds = FechaRetiro.AddDays(-5);
                            cantDiasDescansoRemun = 1;
                        }
                         
                        else {
                            return 0; // no es viernes ni sabado (no causa desc rem)
                        }
                    } else if (drVinculacion.CodCalendario == 2) {//Lunes a Sabado -DEBE START ON MONDAY INCL 
                        // This calendar only pays a rest day for a Saturday retirement, counted
                        // from Monday.
                        if (diaretiro == DayOfWeek.Saturday) {
                            fds = FechaRetiro.AddDays(-5);
                            cantDiasDescansoRemun = 1;
                        }
                        else {
                            return 0; // no es sabado (no causa desc rem)
                        }
                    } else {
                        // otros calendarios para actividad agropecuarias
                        return 0;
                    }

                    // With a threshold of 1, a Friday retirement without absences returns 2, and a
                    // single absence day returns 0.
                    int DiasAusentismoNov = liqBD.DiasAusenciaNovVinculacion(fds, FechaRetiro, dNumVinculacion);
                    if (DiasAusentismoNov < Configuracion.NumDiasNoJustificados) {
                        return cantDiasDescansoRemun; // causa desc rem
                    }
                    else {
                        return 0; // entro a incapacidad o licencia
                    }
                }
            }
            catch (ApplicationException ex) {
                UtilHG.EventoCatch(ex);
                iErrorLiq += 1;
                InsertarMensaje("E", string.Format("[{0}][{1}]{2}", "DIDRLD", sToken, ex.Message));
                return 0;
            }
            catch (Exception ex) {
                UtilHG.EventoCatch(ex);
                iErrorLiq += 1;
                InsertarMensaje("E", string.Format("[{0}][{1}]{2}", "DIDRLD", sToken, ex.ToString()));
                return 0;
            }
        }
        
		/// <summary>
		/// Writes the detail rows collected during the current fraction, one EvaluadorBD shared by
		/// all of them. Nothing is written in a partial retroactive run, and each row is inserted
		/// only when ValidacionConceptoLiquidacionDet accepts its linkage, payroll, date and
		/// concept.
		/// </summary>
		private void GuardarNovedadesParticionadas()
		{
			if (!EsProcesoParcial ||
				  !EsProcesoRetroactivos(ProcesoPrincipal.Proceso))
			{
				using (EvaluadorBD EvaluadorBD = new EvaluadorBD(Motor))
				{
					foreach (LiquidacionDet_MCL liqDest in _liquidacionDetLista)
					{
						decimal NumVinulacion = 0;
						string CodNominaLiq = string.Empty;
						DateTime Fecha = new DateTime(); ;
						string CodConcepto = string.Empty;
						NumVinulacion = liqDest.NUMVINCULACION;
						CodNominaLiq = liqDest.CODNOMINA;
						Fecha = liqDest.FECHA;
						CodConcepto = liqDest.CODCONCEPTO;

						bool liquida = bdLiq.ValidacionConceptoLiquidacionDet(NumVinulacion, CodNominaLiq, Fecha, CodConcepto);

						if(liquida)
							EvaluadorBD.InsertarLiquidacionDet(liqDest);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the pending-vacation records at retirement. Earlier records under the fixed
		/// novelty number 999 are deleted first, then one header and one detail per pending period
		/// are inserted, days are accumulated, and periodic novelties are written.
		/// </summary>
		[Obsolete("Anterior metodo de insercion de vacaciones YA NO SE USA, usar VacacionesTomadas2")]
		public void InsertaVacacionesPendientes(DateTime FechaRetiro)
		{
			int cenCodCalendario;
			int OrdenDet = 0;
			decimal dSecuenciaNov, dNumNovVacacionesTomadas;
			decimal dLiquVacDias = 0;
			decimal dLqVAX = 0;
			decimal dLqVAF = 0;
			DateTime dtFechaFin = DateTime.Now;
			DateTime dtFechaFinVAO;
			using (VacacionesTomadas2BD VacacionesTomadas2BD = new VacacionesTomadas2BD(Motor))
			{
				using (NovPeriodicaBD NovPeriodicaBD = new NovPeriodicaBD(Motor))
				{             
					// The same novelty number is used for deletes and inserts, so rerunning
					// replaces the earlier rows of this linkage.
					dNumNovVacacionesTomadas = 999;
					NovPeriodicaBD.BorrarNovedadesOrigen(this.dNumVinculacion, 3, dNumNovVacacionesTomadas);
					VacacionesTomadas2BD.BorrarDet(dNumVinculacion, dNumNovVacacionesTomadas);
					VacacionesTomadas2BD.Borrar(this.dNumVinculacion, dNumNovVacacionesTomadas);
					bdLiq.CargarVacacionesPendientes();
					if (bdLiq.TablaVacacionesPendientes.Rows.Count > 0)
					{
						VacacionesTomadas2BD.Insertar(dNumVinculacion, dNumNovVacacionesTomadas, "R", FechaRetiro, FechaRetiro, FechaRetiro, FechaRetiro, "D", DBNull.Value, DBNull.Value, DBNull.Value, DateTime.Now, DBNull.Value, Motor.Certificado.Usuario, "N", DBNull.Value);
						dtFechaFinVAO = FechaRetiro;
						cenCodCalendario = (int)bdLiq.CodCalendarioVinculacion();
						foreach (LiquidacionDs.VacacionesPendientesRow dr in bdLiq.TablaVacacionesPendientes)
						{
							OrdenDet += 1;
							VacacionesTomadas2BD.InsertarDet(dNumVinculacion, dNumNovVacacionesTomadas, dr.Periodo, "D", FechaRetiro, FechaRetiro, dr.Dias);
							// Calculo Fechas para novedades a liquidar.
							if (Motor.LeerConfiguracion(1089, "S") == "S") // Configuración para manejo de vacaciones pago del 140%
							{
								// Type "C" counts calendar days, so 15 days starting on day 1 end
								// on day 15 and the next period starts on day 16. "D" uses 30-day
								// month arithmetic, and any other type uses working days from the
								// linkage calendar.
								if (dr.DiasTipo == "C")
								{
									dtFechaFin = dtFechaFinVAO.AddDays((double)(double)dr.Dias - 1);
									dLiquVacDias += (decimal)Fecha.DiferenciaDias(dtFechaFinVAO, dtFechaFin);
									dtFechaFinVAO = dtFechaFin.AddDays(1);
								}
								else if (dr.DiasTipo == "D")
								{
									dtFechaFin = Fecha.SumaDias30(dtFechaFinVAO, (int)dr.Dias);
									dLiquVacDias += (decimal)Fecha.DiferenciaDias(dtFechaFinVAO, dtFechaFin);
									dtFechaFinVAO = Fecha.SiguienteDiaMeses30(dtFechaFin);
								}
								else
								{
									using (EVROLIN.HG.BD.UtilHGBD UtilHgBD = new EVROLIN.HG.BD.UtilHGBD(Motor))
									{
										dtFechaFin = UtilHgBD.SumaDiasHabiles(cenCodCalendario, dtFechaFinVAO, (int)decimal.Ceiling(dr.Dias));
										dLiquVacDias += (decimal)Fecha.DiferenciaDias(dtFechaFinVAO, dtFechaFin);
										dtFechaFinVAO = UtilHgBD.FechaHabilSiguiente(cenCodCalendario, dtFechaFin);
									}
								}
							}
							else // Configuración para NO manejer vacaciones pago del 140%
							{
								// The cast truncates, so a period of 7.5 days adds 7.
								dLiquVacDias += (int)dr.Dias;
							}
						}
						// Walks month ends from the retirement month up to dtFechaFin, which stays
						// the current time set at declaration when the percentage setting is off.
						// Each 31-day month adds 1 to dLqVAX, and February adds 30 minus its last
						// day: 2 for the 28th and 1 for the 29th.
						DateTime ldtFechaRetMes = new DateTime(FechaRetiro.Year, FechaRetiro.Month,
																System.DateTime.DaysInMonth(FechaRetiro.Year, FechaRetiro.Month));

						for (; ldtFechaRetMes <= dtFechaFin; ldtFechaRetMes = new DateTime(ldtFechaRetMes.AddMonths(1).Year,
																	   ldtFechaRetMes.AddMonths(1).Month,
																	   System.DateTime.DaysInMonth(ldtFechaRetMes.AddMonths(1).Year,
																		   ldtFechaRetMes.AddMonths(1).Month)))
						{

							if (ldtFechaRetMes.Day == 31)
								dLqVAX += 1;
							if (ldtFechaRetMes.Month == 2 && !(ldtFechaRetMes.Day < 28))
								dLqVAF += 30 - ldtFechaRetMes.Day;
						}
						// A retirement inside the frequency period dates the novelties at
						// retirement and rounds the VACLD days with that concept's rounding method
						// and decimals. Otherwise they are dated at the liquidation end without
						// rounding.
						if (FechaRetiro >= dtFechaIniFrec)
						{
							dSecuenciaNov = SecuenciaNovPeriodica(CS_VNPD);
							NovPeriodicaBD.Insertar(this.dNumVinculacion, CS_VNPD, FechaRetiro, FechaRetiro, (decimal)OrdenDet, 3, dNumNovVacacionesTomadas,
										  DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, dSecuenciaNov, DBNull.Value);
							dSecuenciaNov = SecuenciaNovPeriodica(CS_VNPT);
							NovPeriodicaBD.Insertar(this.dNumVinculacion, CS_VNPT, FechaRetiro, FechaRetiro, (decimal)OrdenDet, 3, dNumNovVacacionesTomadas,
										  DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, dSecuenciaNov, DBNull.Value);
							dSecuenciaNov = SecuenciaNovPeriodica("VACLD");
							this.dMetodoRedondeo = (decimal)Motor.LeerEscalar("Select MetodoRedondeo from concepto_tcl where codconcepto =" + Motor.Sql.Cadena("VACLD"));
							// This overwrites the shared Configuracion.dDecRedondeo value, which
							// remains in effect after this method.
							Configuracion.dDecRedondeo = (decimal)Motor.LeerEscalar("Select decimalesredondeo from concepto_tcl where codconcepto =" + Motor.Sql.Cadena("VACLD"));
							dLiquVacDias = Util.Redondeo(dLiquVacDias, (int)this.dMetodoRedondeo, Configuracion.dDecRedondeo);
							NovPeriodicaBD.Insertar(this.dNumVinculacion, "VACLD", FechaRetiro, FechaRetiro, dLiquVacDias, 3, dNumNovVacacionesTomadas,
										  DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, dSecuenciaNov, DBNull.Value);
						}
						else
						{
							dSecuenciaNov = SecuenciaNovPeriodica(CS_VNPD);
							NovPeriodicaBD.Insertar(this.dNumVinculacion, CS_VNPD, dtFechaFinLiq, dtFechaFinLiq, (decimal)OrdenDet, 3, dNumNovVacacionesTomadas,
										  DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, dSecuenciaNov, DBNull.Value);
							dSecuenciaNov = SecuenciaNovPeriodica(CS_VNPT);
							NovPeriodicaBD.Insertar(this.dNumVinculacion, CS_VNPT, dtFechaFinLiq, dtFechaFinLiq, (decimal)OrdenDet, 3, dNumNovVacacionesTomadas,
										  DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, dSecuenciaNov, DBNull.Value);
							dSecuenciaNov = SecuenciaNovPeriodica("VACLD");
							NovPeriodicaBD.Insertar(this.dNumVinculacion, "VACLD", dtFechaFinLiq, dtFechaFinLiq, dLiquVacDias, 3, dNumNovVacacionesTomadas,
										  DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, dSecuenciaNov, DBNull.Value);

						}
						// The extra-day and February novelties are only written when their counts
						// are positive.
						if (dLqVAX > 0)
						{
							dSecuenciaNov = SecuenciaNovPeriodica("VAXLD");
							NovPeriodicaBD.Insertar(this.dNumVinculacion, "VAXLD", FechaRetiro, FechaRetiro, dLqVAX, 3, dNumNovVacacionesTomadas,
										  DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, dSecuenciaNov, DBNull.Value);
						}

						if (dLqVAF > 0)
						{
							dSecuenciaNov = SecuenciaNovPeriodica("VAFLD");
							NovPeriodicaBD.Insertar(this.dNumVinculacion, "VAFLD", FechaRetiro, FechaRetiro, dLqVAF, 3, dNumNovVacacionesTomadas,
										DBNull.Value, DBNull.Value, "R", DBNull.Value, DBNull.Value, DBNull.Value, dSecuenciaNov, DBNull.Value);
						}
						
					}
				}
			}
		}
    }
}
