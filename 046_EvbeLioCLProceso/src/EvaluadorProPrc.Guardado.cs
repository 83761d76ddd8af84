/*
 * Turns the evaluated concept rows of one liquidation into stored liquidation rows. It keeps
 * running income and deduction totals, so each deduction is checked against a net-pay limit before
 * it is written. GuardarLiquidacion walks the formulation rows in discount-priority order, merges
 * the adjustment (reajuste) rows into that sequence by priority, and writes each accepted row
 * through bdLiq with a sequence number local to the call. For pensioner schemes,
 * ProcesarNovedadGALBEDEX first caps deductions tied to garnishment novelties using running totals
 * kept in fields, and LiquidacionPensionado supplies the class, type and novelty data of the
 * written row. ConfigurarLimiteDeduccion picks the limit, relying on the limit date that
 * GuardarLiquidacion sets first; at the end every entry in Errores is written as a message.
 */
namespace EvbeLio.CL.Proceso {
    using System;
    using System.Data;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Comun;
    using EvbeLio.CL.Modelo;
    using EvbeLio.CL.BD;
    using System.Linq;

    public partial class EvaluadorProPrc : BasePrc {

        /// <summary>
        /// Reads formula results through FormulaCalculada and FormulaValor and the rows of
        /// bdLiq.TablaFormulacion, so it must run after the formulas are evaluated. dTotalIngresos
        /// and dTotalEgresos are fields that this method only adds to, starting from whatever they
        /// hold on entry. The limit check on each deduction therefore sees every income and
        /// accepted deduction placed before it in the merged order.
        /// </summary>
        private void GuardarLiquidacion() {

            // Set back to true for each adjustment and concept row. Any check that rejects the row
            // clears it, and only rows still true are written.
            bool blnGrabarConcepto;
            // Sequence number passed to every insert and incremented right after each one. Area
            // and item rows, adjustments and concepts are therefore numbered in the order they are
            // written, starting again at 0 on each call.
            int i = 0;

            var sClaveLiquidacion = string.Empty;
            // Receive the periodic and occasional novelty sequences from AsignarSecuencia. They
            // are declared outside the loop, so a row whose TipoNovedad is neither "P" nor "O"
            // keeps the values set by an earlier row.
            object oCauPenROM = DBNull.Value;
            object oCauPenROO = DBNull.Value;

            // ConfigurarLimiteDeduccion needs the limit date only when the double limit applies. A
            // setting that does not convert as a neutral yyyy/MM/dd date stops the whole save with
            // an ApplicationException naming the value.
            if(Configuracion.bAplicarDobleLimite) {
                try {
                    dtFechaAplicacionLimite = Convertir.FechaNeutralALocal(Configuracion.sFechaAplicacionLimite);
                } catch {
                    throw new ApplicationException(string.Format("Error convirtiendo {0} (yyyy/MM/dd) a fecha para Aplicacion Limite", Configuracion.sFechaAplicacionLimite));
                }
            }

            // The limit formulas are added to the existing limits rather than replacing them. A
            // formula that was not calculated leaves its limit unchanged.
            if(FormulaCalculada(CS_LIMND))
                dLimND += FormulaValor(CS_LIMND);

            if(FormulaCalculada(CS_LIMND2))
                dLimND2 += FormulaValor(CS_LIMND2);

            // Ends load mode on the formulation table, so its indexes and constraints are active
            // again before the filtered and sorted views are built over it.
            bdLiq.TablaFormulacion.EndLoadData();

            DataView dvConceptoLiquidado = null;
            string strOrdenPensionado = "";
            // For pensioners, garnishments with the same discount priority are further ordered by
            // garnishment priority and date. ProcesarNovedadGALBEDEX gives the remaining garnishment
            // capacity to rows in that order, so changing the sort changes which garnishment gets
            // paid.
            if (_infoGeneralPensionados.EsEsquemaPensionados) {
                strOrdenPensionado = ", EmbargoPrioridad, EmbargoFecha";
            }
            // Retroactive runs keep only rows with a non-zero value. Other runs also keep the
            // DIASL row even when its value is zero, so that row is still written.
            if (iCodProceso == enumProcesoL.Retroactivo) {
                dvConceptoLiquidado = new DataView(bdLiq.TablaFormulacion, "Valor <> 0", "PrioridadDescuento, PrioridadDescuento2" + strOrdenPensionado, DataViewRowState.CurrentRows);
            } else {
                dvConceptoLiquidado = new DataView(bdLiq.TablaFormulacion, "Valor <> 0 or CodConcepto = 'DIASL'", "PrioridadDescuento, PrioridadDescuento2" + strOrdenPensionado, DataViewRowState.CurrentRows);
            }

            DataView dvNovReajuste = null;
            // The adjustment rows get their own view sorted by PrioridadDescuento so they can be
            // merged into the concept sequence. When bHayReajuste is false the view stays null and
            // is never read.
            if(bHayReajuste)
                dvNovReajuste = new DataView(bdLiq.dsLiquidacion.Tables["NovReajuste"], "", "PrioridadDescuento", DataViewRowState.CurrentRows);

            // Merge cursor into the adjustment view. It only moves forward and keeps its position
            // across concept iterations and into the residual loop after them.
            int iRow = 0;
            // Each pass first writes the adjustments that belong before this concept, then checks
            // and writes the concept itself.
            for(int i1 = 0; i1 < dvConceptoLiquidado.Count; i1++) {

                FormulaLiqDs.FormulacionRow drConceptoLiquidadoz = (FormulaLiqDs.FormulacionRow)dvConceptoLiquidado[i1].Row;
                // The field sCodConcepto holds the current concept code from here on and is set
                // again just before the concept is saved.
                sCodConcepto = drConceptoLiquidadoz.CodConcepto;

                if(bHayReajuste) {
                    // Merge step: every pending adjustment whose PrioridadDescuento is at or below
                    // this concept's goes first. Example: adjustments at priorities 5 and 20 with
                    // concepts at 10 and 30 are handled as 5, 10, 20, 30. An adjustment at 40 is
                    // left for the residual loop after the concepts.
                    while(true) {
                        LiquidacionDs.NovReajusteRow drNovReajuste = (LiquidacionDs.NovReajusteRow)dvNovReajuste[iRow].Row;
                        if(drNovReajuste.PrioridadDescuento <= drConceptoLiquidadoz.PrioridadDescuento) {
                            blnGrabarConcepto = true;

                            // Adjustment income raises the income total with no limit check, which
                            // gives later deductions more room.
                            if(drNovReajuste.TipoConcepto == "I") {
                                dTotalIngresos += drNovReajuste.Valor;
                            }
                            if(drNovReajuste.TipoConcepto == "D") {

                                // Limit for this deduction, either dLimND or dLimND2 as chosen by
                                // ConfigurarLimiteDeduccion from the concept's dates.
                                dLimiteRevisar = ConfigurarLimiteDeduccion(Configuracion.bAplicarDobleLimite, drNovReajuste.CodConcepto);

                                // A deduction is refused when it would leave net pay (income minus
                                // deductions) below the limit. Example: income 1000, deductions
                                // 800, limit 100 and adjustment 150 give 1000 - 950 = 50, which is
                                // below 100, so it is refused. The check is skipped only for
                                // partial runs whose main process is retroactive.
                                if(dTotalIngresos - (dTotalEgresos + drNovReajuste.Valor) < dLimiteRevisar && (EsProcesoParcial == false || !EsProcesoRetroactivos(ProcesoPrincipal.Proceso))) {
                                    // A refused deduction with PrioridadDescuento at or below
                                    // dPrioridadDescuentoError aborts the whole save. Any other
                                    // refused deduction is skipped with a warning and leaves the
                                    // totals unchanged.
                                    if(drNovReajuste.PrioridadDescuento <= dPrioridadDescuentoError)
                                        throw new ApplicationException(string.Format("El descuento {0} de valor {1}  no pudo ser aplicado, Limite={2}. Revise y vuelva a liquidar.", drNovReajuste.CodConcepto, drNovReajuste.Valor, dLimiteRevisar));
                                    blnGrabarConcepto = false;
                                    Errores.Add(new ErrorEval("S", dCodEmpleado, drNovReajuste.CodConcepto, dCodEsquema, iCodFormulaGrupo, string.Format("Precaucion. Concepto no procesado por descuento negativo I={0} E={1} V={2} Limite={3}", dTotalIngresos, dTotalEgresos, drNovReajuste.Valor, dLimiteRevisar)));
                                } else {
                                    // Only accepted deductions count toward the deduction total,
                                    // so later checks see the reduced net.
                                    dTotalEgresos += drNovReajuste.Valor;
                                }

                            }

                            if(blnGrabarConcepto) {
                                //-Guardar Reajuste
                                string qrArea = string.Empty;
                                string qrItem = string.Empty;
                                // Looks up the area and item concepts linked to this adjustment's
                                // concept within the scheme. Both come back empty when there are
                                // none.
                                bdLiq.DatosConceptoAreaLiquidacion(drNovReajuste.CodConcepto, ref qrArea, ref qrItem, dCodEsquema);
                                decimal qr_valorDistribuido = 0;

                                // Se guarda el valor del concepto mas los conceptos asociados al area de liquidacion
                                if(qrArea != string.Empty || qrItem != string.Empty) {

                                    // The linked area concept gets its share of the adjustment
                                    // from ValorConceptoAreaLiquidacion with the "SGP" code. It is
                                    // written only when that share is positive and the linked
                                    // concept is not the adjustment's own concept. These extra
                                    // rows change neither the income nor the deduction total.
                                    if(!string.IsNullOrEmpty(qrArea) && drNovReajuste.CodConcepto != qrArea) {
                                        qr_valorDistribuido = ValorConceptoAreaLiquidacion(qrArea, "SGP", drNovReajuste.Valor);
                                        if(qr_valorDistribuido > 0) {
                                            sClaveLiquidacion = ClaveLiquidacion(qrArea, drNovReajuste.FechaOcurrencia, iCodProcedencia, sCodNomina, qr_valorDistribuido);
                                            bdLiq.InsertarLiquidacion(qrArea, drNovReajuste.FechaOcurrencia, dCodEsquema, iCodProcedencia, sCodNomina, i++, dVinculacionDet, drNovReajuste.ClaseConcepto, Formula(qrArea).TipoConcepto, iCodProceso, qr_valorDistribuido, qr_valorDistribuido, dtFechaNomina, dtFechaIniLiq, EsProcesoSimulacion ? "E" : "P", sClaveLiquidacion, drVinculacionDet.CodCentroCosto);
                                        }
                                    }

                                    // Same as the area step, for the linked item concept, using
                                    // the "RP" code.
                                    if(!string.IsNullOrEmpty(qrItem) && drNovReajuste.CodConcepto != qrItem) {
                                        qr_valorDistribuido = ValorConceptoAreaLiquidacion(qrItem, "RP", drNovReajuste.Valor);
                                        if(qr_valorDistribuido > 0) {
                                            sClaveLiquidacion = ClaveLiquidacion(qrItem, drNovReajuste.FechaOcurrencia, iCodProcedencia, sCodNomina, qr_valorDistribuido);
                                            bdLiq.InsertarLiquidacion(qrItem, drNovReajuste.FechaOcurrencia, dCodEsquema, iCodProcedencia, sCodNomina, i++, dVinculacionDet, drNovReajuste.ClaseConcepto, Formula(qrItem).TipoConcepto, iCodProceso, qr_valorDistribuido, qr_valorDistribuido, dtFechaNomina, dtFechaIniLiq, EsProcesoSimulacion ? "E" : "P", sClaveLiquidacion, drVinculacionDet.CodCentroCosto);
                                        }
                                    }

                                }
                                

                                // The key is built from the concept, occurrence date, origin,
                                // payroll and value of the row about to be written, so it has to
                                // be computed before the insert that takes it.
                                sClaveLiquidacion = ClaveLiquidacion(drNovReajuste.CodConcepto, drNovReajuste.FechaOcurrencia, iCodProcedencia, sCodNomina, drNovReajuste.Valor);
                                // Simulation runs on a pensioner scheme write the adjustment to
                                // the projected liquidation instead of the regular one.
                                if (EsProcesoSimulacion && _infoGeneralPensionados.EsEsquemaPensionados) {
                                    bdLiq.InsertarLiquidacionProyectada(drNovReajuste.CodConcepto
                                        , drNovReajuste.FechaOcurrencia
                                        , dCodEsquema
                                        , iCodProcedencia
                                        , sCodNomina
                                        , i++
                                        , dVinculacionDet
                                        , drNovReajuste.ClaseConcepto
                                        , drNovReajuste.TipoConcepto
                                        , iCodProceso
                                        , drNovReajuste.Valor
                                        , drNovReajuste.Valor
                                        , dtFechaNomina
                                        , dtFechaIniLiq
                                        , EsProcesoSimulacion ? "E" : "P"
                                        , sClaveLiquidacion
                                        , drVinculacionDet.CodCentroCosto);
                                }
                                else
                                {
                                   
                                    bdLiq.InsertarLiquidacion(drNovReajuste.CodConcepto, drNovReajuste.FechaOcurrencia, dCodEsquema, iCodProcedencia, sCodNomina, i++, dVinculacionDet, drNovReajuste.ClaseConcepto, drNovReajuste.TipoConcepto, iCodProceso, drNovReajuste.Valor, drNovReajuste.Valor, dtFechaNomina, dtFechaIniLiq, EsProcesoSimulacion ? "E" : "P", sClaveLiquidacion, drVinculacionDet.CodCentroCosto);

                                }
                                //-Guardar Reajuste

                                if(bAcumularSaldo && drNovReajuste.TipoConcepto == "D")
                                    AcumularValorSaldo(drNovReajuste.CodConcepto, drNovReajuste.Valor);

                            }
                        } else {
                            // The first adjustment with a higher priority than this concept stays
                            // pending at iRow for a later concept or for the residual loop.
                            break;
                        }

                        iRow++;
                        
                        if(iRow > dvNovReajuste.Count - 1) { //si ya liquidó todos los reajustes, iRow se pasa del rango, por tanto ya no entra al while al siguiente ciclo
                            // Clearing the flag stops the merge for every later concept and keeps
                            // the residual loop from running.
                            bHayReajuste = false;
                            break;
                        }
                    }
                }

                // Concept rows start as savable. The income, garnishment, insolvency and limit
                // checks below may clear this.
                blnGrabarConcepto = true;

                if(drConceptoLiquidadoz.TipoConcepto == "I") {
                    // With income exclusion on and an exclusion table present, an income whose
                    // code appears in that table's CODCONCEPTO column is still written but is not
                    // added to the income total. Such incomes give no room to the deduction limit.
                    // Without the table, every income counts.
                    if (EsExcluirIngresos) {
                        if (drConceptoLiquidadoz.TipoConcepto == "I") {
                            if (ConceptosExcluir != null) {
                                var xConceptosExcluir = ConceptosExcluir.Select();
                                if (!xConceptosExcluir.AsEnumerable().Where(x => x.Field<string>("CODCONCEPTO") == drConceptoLiquidadoz.CodConcepto).Select(x => x.Field<string>("CODCONCEPTO")).Contains(drConceptoLiquidadoz.CodConcepto)) {
                                    dTotalIngresos += drConceptoLiquidadoz.Valor;
                                }

                            } else {
                                dTotalIngresos += drConceptoLiquidadoz.Valor;
                            }
                        }
                    } else {
                        dTotalIngresos += drConceptoLiquidadoz.Valor;
                    }
                }

                if(drConceptoLiquidadoz.TipoConcepto == "D") {

                    dLimiteRevisar = ConfigurarLimiteDeduccion(Configuracion.bAplicarDobleLimite, drConceptoLiquidadoz.CodConcepto);
                    // Stays false outside pensioner schemes, so the final limit check applies to
                    // every deduction there.
                    bool esNovedadEmbargoGALBEDEX = false;
                    //Galbedex
                    if (_infoGeneralPensionados.EsEsquemaPensionados) {
                        // For pensioners the deduction may be cut by the garnishment caps. A
                        // result of zero or less leaves the row unsaved with value 0, and the row
                        // still passes through the checks below.
                        drConceptoLiquidadoz.Valor = ProcesarNovedadGALBEDEX(drConceptoLiquidadoz.CodConcepto, drConceptoLiquidadoz.Valor, out esNovedadEmbargoGALBEDEX);
                        if (drConceptoLiquidadoz.Valor <= 0) {
                            drConceptoLiquidadoz.Valor = 0;
                            blnGrabarConcepto = false;
                        }
                    }
                    //Galbedex
                    if (EsLimiteNoDeducibleARecalc) {
                        // With limit recalculation on, a deduction that would break the limit is
                        // trimmed instead of dropped. Example: income 1000, deductions 850, limit
                        // 100 and value 250 leave a net of -100, so the value is set to the limit,
                        // 100. The net after it is then 50, which triggers the second step below.
                        if(dTotalIngresos - (dTotalEgresos + drConceptoLiquidadoz.Valor) < dLimiteRevisar && (EsProcesoParcial == false || !EsProcesoRetroactivos(ProcesoPrincipal.Proceso))) {
                            if(drConceptoLiquidadoz.Valor > dLimiteRevisar || (drConceptoLiquidadoz.Valor < dLimiteRevisar && dTotalIngresos - (dTotalEgresos + dLimiteRevisar) != 0)) {
                                // Ajusta el descuento al limite de descuento
                                drConceptoLiquidadoz.Valor = dLimiteRevisar;
                            }

                            // Second step: when the value equals the limit and net pay after it
                            // would still be at or below the limit but not zero, the value becomes
                            // that net figure. In the example the value becomes 50, net pay ends
                            // at exactly 100, and the final check accepts it.
                            if(drConceptoLiquidadoz.Valor == dLimiteRevisar && ((dTotalIngresos - (dTotalEgresos + drConceptoLiquidadoz.Valor) < dLimiteRevisar) || (dTotalIngresos - (dTotalEgresos + drConceptoLiquidadoz.Valor) == dLimiteRevisar)) && (dTotalIngresos - (dTotalEgresos + drConceptoLiquidadoz.Valor) != 0)) {
                                // Correccion de descuentos negativos en nómina
                                drConceptoLiquidadoz.Valor = dTotalIngresos - (dTotalEgresos + drConceptoLiquidadoz.Valor);
                            }
                        }
                    }
                    // Insolvency handling applies only when the periodic novelty table holds the
                    // insolvency concept as a key and insolvency liquidation is set to "S".
                    if (bdLiq.dsLiquidacion.Tables["NovPeriodica"].Rows.Contains(codConceptoInsolvencia)) {
                        if (liquidacionInsolvencia.Equals("S")) {
                            // A concept counts as exempt when any entry of the exempt list
                            // contains its code as a substring, and the loop stops at the first
                            // match. blnConceptoExcento is a field, so its value also reaches the
                            // deduction total below.
                            foreach (string concepto in conceptosExcentosInsolvencia) {
                                blnConceptoExcento = concepto.Contains(drConceptoLiquidadoz.CodConcepto);
                                if (blnConceptoExcento) {
                                    break;
                                }
                            }
                            // For an insolvent employee, a non-exempt deduction that has a
                            // periodic novelty row is not written.
                            if (EsInsolvente && !blnConceptoExcento) {
                                if (bdLiq.dsLiquidacion.Tables["NovPeriodica"].Rows.Contains(drConceptoLiquidadoz.CodConcepto)) {
                                    blnGrabarConcepto = false;
                                    Errores.Add(new ErrorEval("P", dCodEmpleado, drConceptoLiquidadoz.CodConcepto, dCodEsquema, iCodFormulaGrupo, string.Format("Precaucion. Concepto no procesado por Insolvencia  Concepto={0} ", drConceptoLiquidadoz.CodConcepto)));
                                }
                            }
                        }
                    }

                    // Garnishments already capped by ProcesarNovedadGALBEDEX bypass this limit check
                    // and are always saved if positive.
                    if (dTotalIngresos - (dTotalEgresos + drConceptoLiquidadoz.Valor) < dLimiteRevisar && (EsProcesoParcial == false || !EsProcesoRetroactivos(ProcesoPrincipal.Proceso)) && !esNovedadEmbargoGALBEDEX) {
                        // A deduction refused here with priority at or below
                        // dPrioridadDescuentoError aborts the save. Otherwise it is skipped with a
                        // warning and, for pensioners, checked for a displaced libranza.
                        if(drConceptoLiquidadoz.PrioridadDescuento <= dPrioridadDescuentoError)
                            throw new ApplicationException(string.Format("El descuento {0} de valor {1} no pudo ser aplicado. Limite={2}. Revise y vuelva a liquidar.", drConceptoLiquidadoz.CodConcepto, drConceptoLiquidadoz.Valor, dLimiteRevisar));
                        blnGrabarConcepto = false;
                        Errores.Add(new ErrorEval("S", dCodEmpleado, drConceptoLiquidadoz.CodConcepto, dCodEsquema, iCodFormulaGrupo, string.Format("Precaucion. Concepto no procesado por descuento negativo I={0} E={1} V={2} Limite={3} ", dTotalIngresos, dTotalEgresos, drConceptoLiquidadoz.Valor, dLimiteRevisar)));

                        ValidarLibranzaDesplazada(drConceptoLiquidadoz);

                    } else {
                        // Partial retroactive or reliquidation runs add the full value. Other runs
                        // add 0 for a deduction blocked by insolvency, so it has no effect on the
                        // net used by later checks.
                        if (EsProcesoParcial && (EsProcesoRetroactivos(ProcesoPrincipal.Proceso) || EsProcesoReliquidaciones(ProcesoPrincipal.Proceso))) {
                            dTotalEgresos += drConceptoLiquidadoz.Valor;
                        } else {
                            dTotalEgresos += (liquidacionInsolvencia.Equals("S") && EsInsolvente && !blnConceptoExcento && bdLiq.dsLiquidacion.Tables["NovPeriodica"].Rows.Contains(drConceptoLiquidadoz.CodConcepto)) ? 0 : drConceptoLiquidadoz.Valor;
                        }
                    }
                }

                if(blnGrabarConcepto) {
                    //-Guardar Concepto Liquidado
                    object oCodConceptoBaseValor = DBNull.Value;

                    // A concept may name a base concept whose calculated value is written with it.
                    // If that base concept has no value, the save stops with an exception.
                    object oCodConceptoBase01 = bdLiq.CodConceptoBase(drConceptoLiquidadoz.CodConcepto);

                    if(oCodConceptoBase01 != DBNull.Value) {
                        if(FormulaConValor(oCodConceptoBase01.ToString())) {
                            oCodConceptoBaseValor = FormulaValor(oCodConceptoBase01.ToString());
                        } else {
                            throw new ApplicationException(string.Format("El concepto base {0} del concepto {1} no se encuentra liquidado. Revise y vuelva a liquidar.", oCodConceptoBase01.ToString(), drConceptoLiquidadoz.CodConcepto));
                        }
                    }

                    sClaveLiquidacion = ClaveLiquidacion(drConceptoLiquidadoz.CodConcepto, drConceptoLiquidadoz.Fecha, iCodProcedencia, sCodNomina, drConceptoLiquidadoz.Valor);

                    sCodConcepto = drConceptoLiquidadoz.CodConcepto;

                    // Updates the periodic and occasional sequence pair from this row's novelty
                    // type.
                    AsignarSecuencia(drConceptoLiquidadoz, ref oCauPenROM, ref oCauPenROO);

                    // Non-pensioner rows are always written with class "VN" and the row's own
                    // type. Pensioner rows may have both replaced, and they also carry the
                    // garnishment novelty sequence and its liquidated value when there is one.
                    var claseConcepto = "VN";
                    var tipoConcepto = drConceptoLiquidadoz.TipoConcepto;
                    object secuencia = DBNull.Value;
                    object objValorNovPeriodica = DBNull.Value;
                    if (_infoGeneralPensionados.EsEsquemaPensionados) {
                        LiquidacionPensionado_M item = LiquidacionPensionado(drConceptoLiquidadoz, sCodConcepto, tipoConcepto);
                        if (!string.IsNullOrWhiteSpace(item.ClaseConcepto)) {
                            claseConcepto = item.ClaseConcepto;
                        }
                        if (!string.IsNullOrWhiteSpace(item.TipoConcepto)) {
                            tipoConcepto = item.TipoConcepto;
                        }
                        if (item.SecuenciaNovPeriodica.HasValue) {
                            secuencia = item.SecuenciaNovPeriodica.Value;
                        }
                        if (item.ValorNovPeriodica.HasValue) {
                            objValorNovPeriodica = item.ValorNovPeriodica.Value;
                        }
                        //Si es proceso de simulacion, inserto en los registros proyectados
                        if (EsProcesoSimulacion && _infoGeneralPensionados.EsEsquemaPensionados) {
                            bdLiq.InsertarLiquidacionProyectada(drConceptoLiquidadoz.CodConcepto
                                , drConceptoLiquidadoz.Fecha
                                , dCodEsquema
                                , iCodProcedencia
                                , sCodNomina
                                , i++
                                , dVinculacionDet
                                , claseConcepto
                                , tipoConcepto
                                , iCodProceso
                                , drConceptoLiquidadoz.Valor
                                , drConceptoLiquidadoz.Valor
                                , dtFechaNomina
                                , dtFechaIniLiq
                                , EsProcesoSimulacion ? "E" : "P"
                                , sClaveLiquidacion
                                , drVinculacionDet.CodCentroCosto
                                , DBNull.Value
                                , oCodConceptoBase01
                                , oCodConceptoBaseValor
                                , secuencia
                                , objValorNovPeriodica);
                        }
                        else {
                            bdLiq.InsertarLiquidacion(drConceptoLiquidadoz.CodConcepto
                                , drConceptoLiquidadoz.Fecha
                                , dCodEsquema
                                , iCodProcedencia
                                , sCodNomina
                                , i++
                                , dVinculacionDet
                                , claseConcepto
                                , tipoConcepto
                                , iCodProceso
                                , drConceptoLiquidadoz.Valor
                                , drConceptoLiquidadoz.Valor
                                , dtFechaNomina
                                , dtFechaIniLiq
                                , EsProcesoSimulacion ? "E" : "P"
                                , sClaveLiquidacion
                                , drVinculacionDet.CodCentroCosto
                                , DBNull.Value
                                , oCodConceptoBase01
                                , oCodConceptoBaseValor
                                , secuencia
                                , objValorNovPeriodica);
                        }
                    }
                    else {
                        bdLiq.InsertarLiquidacion(drConceptoLiquidadoz.CodConcepto
                                , drConceptoLiquidadoz.Fecha
                                , dCodEsquema
                                , iCodProcedencia
                                , sCodNomina
                                , i++
                                , dVinculacionDet
                                , claseConcepto
                                , tipoConcepto
                                , iCodProceso
                                , drConceptoLiquidadoz.Valor
                                , drConceptoLiquidadoz.Valor
                                , dtFechaNomina
                                , dtFechaIniLiq
                                , EsProcesoSimulacion ? "E" : "P"
                                , sClaveLiquidacion
                                , drVinculacionDet.CodCentroCosto
                                , DBNull.Value
                                , oCodConceptoBase01
                                , oCodConceptoBaseValor);
                    }

                    // Balance accumulation uses the row's original TipoConcepto, not the type that
                    // LiquidacionPensionado may have switched for the written row.
                    if(bAcumularSaldo && drConceptoLiquidadoz.TipoConcepto == "D")
                        AcumularValorSaldo(drConceptoLiquidadoz.CodConcepto, drConceptoLiquidadoz.Valor);

                    dValorTotalTP = 0;

                    //__-Guardar Concepto Liquidado

                }

            }//for i

            // When net pay is exactly zero after all concepts, the configured net message is
            // added. A failure there is ignored, and iSecMensaje is then not advanced. Adjustments
            // written by the residual loop below come after this check and are not part of it.
            if(dTotalIngresos - dTotalEgresos == 0) {
                try {
                    InsertarMensaje("P", Configuracion.sMensajeNeto);
                    iSecMensaje++;
                } catch(Exception) { }
            }

            // Residuos reajuste
            if (bHayReajuste)
            {
                // Writes, in priority order, the adjustments still pending after the last concept.
                // These include every adjustment when the concept view is empty. It uses the same
                // limit rule, linked area and item rows, and projected or regular insert as the
                // merge loop.
                while (true)
                {
                    LiquidacionDs.NovReajusteRow drNovReajuste = (LiquidacionDs.NovReajusteRow)dvNovReajuste[iRow].Row;

                    blnGrabarConcepto = true;

                    if (drNovReajuste.TipoConcepto == "I")
                    {
                        dTotalIngresos += drNovReajuste.Valor;
                    }
                    if (drNovReajuste.TipoConcepto == "D")
                    {

                        dLimiteRevisar = ConfigurarLimiteDeduccion(Configuracion.bAplicarDobleLimite, drNovReajuste.CodConcepto);

                        if (dTotalIngresos - (dTotalEgresos + drNovReajuste.Valor) < dLimiteRevisar && (EsProcesoParcial == false || !EsProcesoRetroactivos(ProcesoPrincipal.Proceso)))
                        {
                            // As in the merge loop, a refused deduction at or below the error
                            // priority aborts the save, and any other is skipped with a warning.
                            if (drNovReajuste.PrioridadDescuento <= dPrioridadDescuentoError)
                                throw new ApplicationException(string.Format("El descuento {0} de valor {1} no pudo ser aplicado. Limite={2}. Revise y vuelva a liquidar.", drNovReajuste.CodConcepto, drNovReajuste.Valor, dLimiteRevisar));
                            blnGrabarConcepto = false;
                            Errores.Add(new ErrorEval("S", dCodEmpleado, drNovReajuste.CodConcepto, dCodEsquema, iCodFormulaGrupo, string.Format("Precaucion. Concepto no procesado por descuento negativo I={0} E={1} V={2} Limite={3} ", dTotalIngresos, dTotalEgresos, drNovReajuste.Valor, dLimiteRevisar)));
                        }
                        else
                        {
                            dTotalEgresos += drNovReajuste.Valor;
                        }

                    }

                    if (blnGrabarConcepto)
                    {
                        //-Guardar Reajuste
                        string qrArea = string.Empty;
                        string qrItem = string.Empty;
                        bdLiq.DatosConceptoAreaLiquidacion(drNovReajuste.CodConcepto, ref qrArea, ref qrItem, dCodEsquema);
                        decimal qr_valorDistribuido = 0;

                        // Se guarda el valor del concepto mas los conceptos asociados al area de liquidacion
                        if (qrArea != string.Empty || qrItem != string.Empty)
                        {

                            if (!string.IsNullOrEmpty(qrArea) && drNovReajuste.CodConcepto != qrArea)
                            {
                                qr_valorDistribuido = ValorConceptoAreaLiquidacion(qrArea, "SGP", drNovReajuste.Valor);
                                if (qr_valorDistribuido > 0)
                                {
                                    sClaveLiquidacion = ClaveLiquidacion(qrArea, drNovReajuste.FechaOcurrencia, iCodProcedencia, sCodNomina, qr_valorDistribuido);
                                    bdLiq.InsertarLiquidacion(qrArea, drNovReajuste.FechaOcurrencia, dCodEsquema, iCodProcedencia, sCodNomina, i++, dVinculacionDet, drNovReajuste.ClaseConcepto, Formula(qrArea).TipoConcepto, iCodProceso, qr_valorDistribuido, qr_valorDistribuido, dtFechaNomina, dtFechaIniLiq, EsProcesoSimulacion ? "E" : "P", sClaveLiquidacion, drVinculacionDet.CodCentroCosto);
                                }
                            }

                            if (!string.IsNullOrEmpty(qrItem) && drNovReajuste.CodConcepto != qrItem)
                            {
                                qr_valorDistribuido = ValorConceptoAreaLiquidacion(qrItem, "RP", drNovReajuste.Valor);
                                if (qr_valorDistribuido > 0)
                                {
                                    sClaveLiquidacion = ClaveLiquidacion(qrItem, drNovReajuste.FechaOcurrencia, iCodProcedencia, sCodNomina, qr_valorDistribuido);
                                    bdLiq.InsertarLiquidacion(qrItem, drNovReajuste.FechaOcurrencia, dCodEsquema, iCodProcedencia, sCodNomina, i++, dVinculacionDet, drNovReajuste.ClaseConcepto, Formula(qrItem).TipoConcepto, iCodProceso, qr_valorDistribuido, qr_valorDistribuido, dtFechaNomina, dtFechaIniLiq, EsProcesoSimulacion ? "E" : "P", sClaveLiquidacion, drVinculacionDet.CodCentroCosto);
                                }
                            }

                        }


                        sClaveLiquidacion = ClaveLiquidacion(drNovReajuste.CodConcepto, drNovReajuste.FechaOcurrencia, iCodProcedencia, sCodNomina, drNovReajuste.Valor);
                        if (EsProcesoSimulacion && _infoGeneralPensionados.EsEsquemaPensionados)
                        {
                            bdLiq.InsertarLiquidacionProyectada(drNovReajuste.CodConcepto
                                    , drNovReajuste.FechaOcurrencia
                                    , dCodEsquema
                                    , iCodProcedencia
                                    , sCodNomina
                                    , i++
                                    , dVinculacionDet
                                    , drNovReajuste.ClaseConcepto
                                    , drNovReajuste.TipoConcepto
                                    , iCodProceso
                                    , drNovReajuste.Valor
                                    , drNovReajuste.Valor
                                    , dtFechaNomina
                                    , dtFechaIniLiq
                                    , EsProcesoSimulacion ? "E" : "P"
                                    , sClaveLiquidacion
                                    , drVinculacionDet.CodCentroCosto);
                        }
                        else
                        {

                            bdLiq.InsertarLiquidacion(drNovReajuste.CodConcepto, drNovReajuste.FechaOcurrencia, dCodEsquema, iCodProcedencia, sCodNomina, i++, dVinculacionDet, drNovReajuste.ClaseConcepto, drNovReajuste.TipoConcepto, iCodProceso, drNovReajuste.Valor, drNovReajuste.Valor, dtFechaNomina, dtFechaIniLiq, EsProcesoSimulacion ? "E" : "P", sClaveLiquidacion, drVinculacionDet.CodCentroCosto);

                        }
                        //-Guardar Reajuste

                        if (bAcumularSaldo && drNovReajuste.TipoConcepto == "D")
                            AcumularValorSaldo(drNovReajuste.CodConcepto, drNovReajuste.Valor);

                    }

                    iRow++;

                    if (iRow > dvNovReajuste.Count - 1)
                    { //si ya liquidó todos los reajustes, iRow se pasa del rango, por tanto ya no entra al while al siguiente ciclo
                        bHayReajuste = false;
                        break;
                    }
                }
            }

            dvConceptoLiquidado.Dispose();
            dvConceptoLiquidado = null;
            if (bHayReajuste)
            {
                dvNovReajuste.Dispose();
                dvNovReajuste = null;
            }
            // Each entry in Errores becomes a message of its own type, with its concept code in
            // brackets before the text, and advances iSecMensaje.
            for(iRow = 0; iRow < Errores.Count; iRow++) {
                ErrorEval E = (ErrorEval)Errores[iRow];

                InsertarMensaje(E.Tipo, "[" + E.CodConcepto + "]" + E.Error);
                iSecMensaje++;
            }
        }

        //Galbedex
        private LiquidacionPensionado_M LiquidacionPensionado(FormulaLiqDs.FormulacionRow drFormula, string codConcepto, string tipoConcepto) {
            // Builds the values that replace the defaults when a pensioner concept is written.
            // Members left unset mean the caller keeps class "VN", the row's own type and DBNull
            // for the novelty sequence and value.
            LiquidacionPensionado_M item = new LiquidacionPensionado_M();

            var claseconcepto = drFormula.ClaseConcepto;
            if (!string.IsNullOrWhiteSpace(claseconcepto)) {
                item.ClaseConcepto = claseconcepto;
                // Class "RI" reverses the concept's direction: an income is written as a deduction
                // and a deduction as an income. Other types are left unchanged.
                if (item.ClaseConcepto == "RI" &&
                    (tipoConcepto == "I" || tipoConcepto == "D")) {

                    item.TipoConcepto = tipoConcepto == "I" ? "D" : "I";
                }
            }

            // When the concept is tied to a garnishment novelty, the written row carries that
            // novelty's code and the value recorded as liquidated for it.
            ConceptoLiquidadoInfo_M info = _conceptoLiquidadoInfoLista[codConcepto];
            if (info.CodNovedadGALBEDEX != null) {
                item.SecuenciaNovPeriodica = info.CodNovedadGALBEDEX;
                item.ValorNovPeriodica = info.ValorLiquidado;
            }

            return item;
        }

        /// <summary>
        /// Valida si el descuento es de tipo GALBEDEX y ajusta los valores correspondientes.
        /// </summary>
        /// <param name="codConcepto">Codigo de concepto liquidado.</param>
        /// <param name="valorInicial">Valor a ser procesado por la novdad GALBEDEX indicada.</param>
        private decimal ProcesarNovedadGALBEDEX(string codConcepto, decimal valorInicial, out bool esNovedadEmbargoGALBEDEX) {
            // Only positive values linked to a garnishment novelty code can change. Zero, negative
            // or unlinked values come back unchanged with the flag false.
            esNovedadEmbargoGALBEDEX = false;
            if (valorInicial <= 0) {
                return valorInicial;
            }
            ConceptoLiquidadoInfo_M novedadLiquidada = _conceptoLiquidadoInfoLista[codConcepto];

            if (novedadLiquidada.CodNovedadGALBEDEX == null) {
                return valorInicial;
            }

            decimal retVal = valorInicial;

            // The novelty is matched by CODNOVPERIODICA. If none matches, or it has no
            // garnishment, the value is returned unchanged and the flag stays false.
            NovedadGALBEDEX_M novedadIterada = _novedadGALBEDEXLista.FirstOrDefault(x => x.Novedad.CODNOVPERIODICA == novedadLiquidada.CodNovedadGALBEDEX.Value);

            // Se procesan los descuentos de embargos etc
            if (novedadIterada?.Embargo != null) {
                esNovedadEmbargoGALBEDEX = true;
                decimal codEmbargo = novedadIterada.Embargo.CODEMBARGO;
                // A missing participation percentage counts as 100, which gives a factor of 1.
                decimal porcentajeParticipacion = (_pensionLiquidacion.Pensionado.PORCENTAJEPARTICIPACION ?? 100) / 100;
                decimal valorTotalEmbargo = novedadIterada.Embargo.VALORTOTAL ?? 0;
                decimal acumuladoEmbargo = novedadIterada.Embargo.VALORACUMULADO ?? 0;
                decimal acumuladoEmbargoSinNovedadIterada = novedadIterada.ValorAcumuladoVinculacion ?? 0;
                decimal acumuladoEmbargoGlobal = novedadIterada.ValorAcumuladoTotal ?? 0;
                string factorDescripcion = novedadIterada.Novedad.CODFACTOR;
                // A missing subtype gives a limit percentage of 0. The percentage cap below then
                // falls to zero or less, so the garnishment returns 0.
                decimal porcentajeLimite = novedadIterada.EmbargoSubTipo?.PORCENTAJELIMITE ?? 0;

                // Per garnishment code, keeps what earlier calls have already accepted. The entry
                // starts at 0 the first time a code is seen.
                if (!_acumuladoEmbargos.ContainsKey(codEmbargo)) _acumuladoEmbargos.Add(codEmbargo, 0);

                // Se valida que el valor de descueto no supere el valor maximo global
                if (valorTotalEmbargo > 0M) {
                    // Example: total 1000, VALORACUMULADO 600, ValorAcumuladoTotal 100 and
                    // participation 50% give (1000 - 600 + 100) * 0.5 = 250 before rounding. With
                    // ValorAcumuladoVinculacion 50, the room left in this run is 200. If 150 was
                    // already accepted for this garnishment, a value of 80 is cut to 50.
                    decimal valorDisponibleGlobal = valorTotalEmbargo - acumuladoEmbargo + acumuladoEmbargoGlobal;

                    // procesa la formula de calculo del embargo
                    valorDisponibleGlobal = valorDisponibleGlobal * porcentajeParticipacion;

                    valorDisponibleGlobal = Util.Redondeo(valorDisponibleGlobal, (int)dMetodoRedondeo, Configuracion.dDecRedondeo);
                    decimal valorDisponibleEnCurso = valorDisponibleGlobal - acumuladoEmbargoSinNovedadIterada;
                    // Negative room is raised to zero, so the cap can only lower the value.
                    valorDisponibleEnCurso = valorDisponibleEnCurso < 0M ? 0M : valorDisponibleEnCurso;

                    if ((_acumuladoEmbargos[codEmbargo] + retVal) > valorDisponibleEnCurso) {
                        retVal = valorDisponibleEnCurso - _acumuladoEmbargos[codEmbargo];

                        // A remainder of zero or less means the garnishment is used up, so the
                        // concept gets 0 and a warning.
                        if (retVal <= 0) {
                            Errores.Add(new ErrorEval("S", dCodEmpleado, codConcepto, dCodEsquema, iCodFormulaGrupo, factorDescripcion + ": No se puede liquidar el factor porque ya se alcanzo el acumulado del embargo"));
                            return 0;
                        }

                        Errores.Add(new ErrorEval("S", dCodEmpleado, codConcepto, dCodEsquema, iCodFormulaGrupo, factorDescripcion + ": Se normaliza el valor para que no supere el acumulado del embargo"));
                    }
                }

                decimal valorReferenciaEmbargos = 0M;
                // The percentage cap needs the reference concept's calculated value. A missing or
                // non-positive value aborts the save.
                if (FormulaCalculada(_infoGeneralPensionados.CodConceptoReferenciaEmbargos))
                    valorReferenciaEmbargos = FormulaValor(_infoGeneralPensionados.CodConceptoReferenciaEmbargos);
                if (valorReferenciaEmbargos <= 0)
                    throw new ApplicationException($"No se ha encontrado el valor del concepto de referencia {_infoGeneralPensionados.CodConceptoReferenciaEmbargos} para el descuento controlado de embargos");
                // Example: a reference of 2000 and a limit of 30% give 600. With 550 already
                // accepted across all garnishments, at most 50 more can be taken.
                decimal valorMaximoEmbargo = Util.Redondeo(valorReferenciaEmbargos * porcentajeLimite / 100, (int)dMetodoRedondeo, Configuracion.dDecRedondeo);
                valorMaximoEmbargo -= _valorAcumuladoEmbargos;
                if (retVal > valorMaximoEmbargo) {
                    retVal = valorMaximoEmbargo;
                    if (retVal <= 0) {
                        Errores.Add(new ErrorEval("S", dCodEmpleado, codConcepto, dCodEsquema, iCodFormulaGrupo, factorDescripcion + ": No se puede liquidar el factor porque ya se alcanzo el límite de descuentos por embargos"));
                        return 0;
                    }
                    Errores.Add(new ErrorEval("S", dCodEmpleado, codConcepto, dCodEsquema, iCodFormulaGrupo, factorDescripcion + ": Se normaliza el valor para que no supere el límite de decuentos por embargos"));

                }
                // Values of 10 or less after both caps are dropped with a warning.
                decimal valorMinEmbargo = 10;
                if (retVal <= valorMinEmbargo) {
                    Errores.Add(new ErrorEval("S", dCodEmpleado, codConcepto, dCodEsquema, iCodFormulaGrupo, factorDescripcion + ": El valor es menor al mínimo permitido"));
                    return 0;
                }

                // Both running totals grow as soon as a value is accepted here. The caller's later
                // insolvency check does not take them back.
                _acumuladoEmbargos[codEmbargo] += retVal;
                _valorAcumuladoEmbargos += retVal;
            }

            return retVal;
        }

        private void ValidarLibranzaDesplazada(FormulaLiqDs.FormulacionRow drFormula) {
            // Called only for deductions refused by the net-pay limit. For pensioner schemes it
            // adds an "L" entry when the concept has a periodic novelty with DescuentoLibranzaTipo
            // "S", reporting the totals, value and limit at the moment of refusal.
            if (!_infoGeneralPensionados.EsEsquemaPensionados) return;
            var dtNovPeriodica = (LiquidacionDs.NovPeriodicaDataTable)bdLiq.dsLiquidacion.Tables["NovPeriodica"];
            var np = dtNovPeriodica.FirstOrDefault(x => x.CodConcepto == drFormula.CodConcepto && x.DescuentoLibranzaTipo == "S");
            if (np != null) {
                Errores.Add(new ErrorEval("L", dCodEmpleado, drFormula.CodConcepto, dCodEsquema, iCodFormulaGrupo, string.Format("Libranza desplazada. I={0} E={1} V={2} Limite={3}", dTotalIngresos, dTotalEgresos, drFormula.Valor, dLimiteRevisar)));
            }
        }
        //Galbedex

        //Galbedex
        private void AsignarSecuencia(FormulaLiqDs.FormulacionRow drFila, ref object SecuenciaNovPeriodica, ref object SecuenciaNovOcasional) {


            // Type "P" fills the periodic sequence and clears the occasional one, and "O" does the
            // reverse. A null or any other type leaves both ref values as they were.
            if(drFila.TipoNovedad != null) {

                if(drFila.TipoNovedad == "P") {
                    SecuenciaNovPeriodica = drFila.SecuenciaNovedad;
                    SecuenciaNovOcasional = DBNull.Value;
                }

                if(drFila.TipoNovedad == "O") {
                    SecuenciaNovPeriodica = DBNull.Value;
                    SecuenciaNovOcasional = drFila.SecuenciaNovedad;
                }

            }
        }

        public decimal ConfigurarLimiteDeduccion(bool bAplicarDobleLimite, string CodConcepto) {

            // Without the double limit every concept gets dLimND. With it, dtFechaAplicacionLimite
            // must already be set, which GuardarLiquidacion does at its start.
            if(bAplicarDobleLimite) {
                // Aplicar dos límites
                if(EsConceptoLibranza(CodConcepto)) {
                    // A libranza whose periodic radication date or occasional creation date falls
                    // after the limit date gets the second limit, dLimND2. An older one falls
                    // through to dLimND.
                    if(FechaRadicacionNovPeriodica(CodConcepto) > dtFechaAplicacionLimite || FechaCreacionNovOcasional(CodConcepto) > dtFechaAplicacionLimite) {
                        return dLimND2;
                    }
                } else {
                    // Every other concept ends with dLimND. The date test here only makes the call
                    // throw when dLimND holds -1 for a concept dated after the limit date. Dates
                    // equal to default(DateTime) are ignored.
                    if(EsLimiteNoDeducibleARecalc) {
                        if(((FechaRadicacionNovPeriodica(CodConcepto) > dtFechaAplicacionLimite && FechaRadicacionNovPeriodica(CodConcepto) != default(DateTime))) || (FechaCreacionNovOcasional(CodConcepto) > dtFechaAplicacionLimite && FechaCreacionNovOcasional(CodConcepto) != default(DateTime))) {
                            if(dLimND == -1) {
                                throw new ApplicationException("");
                            }
                            return dLimND;
                        }
                    }
                }
            }
            return dLimND;

        }
    }
}
