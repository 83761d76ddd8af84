/*
 * Runs the liquidation of one vinculación for a nomina. It loads the vinculation and its detail
 * rows, has FraccionarLiquidacion split the period into fractions, and walks those fractions in
 * start-date order. For each fraction it picks the covering detail row, sets the origin and, for
 * final settlements, reshapes the liquidation window. It then loads symbols, formulas, novelties
 * and variables, evaluates the formulas and saves the result. All of this state sits in fields of
 * the partial class that the called methods read, so the dates and flags must be set before the
 * loading steps run. Failures are not rethrown: each is counted in iErrorLiq and stored as an 'E'
 * message for the nomina.
 */
using System;
using System.Data;

using System.Data.SqlClient;

using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorPrc
    {




        private enum EnumState
        {
            NONE,
            OPERAND,
            OPERATOR,
            UNARYOP,
            FUNCTION,
        }

        /// <summary>
        /// Liquidates NumVinculacion within the current iCodProceso and the frequency window
        /// dtFechaIniFrec–dtFechaFinFrec, which the caller must already have set; CodNomina is the
        /// nomina used for every message, deletion and saved row.
        /// </summary>
        public async void LiquidarVinculacion(decimal NumVinculacion, string CodNomina)
        {

            log("5185: LiquidarVinculacion", NumVinculacion, 10);

            string sCodNominaXtra = "";
            // InstanciarObjetos runs first, and the resets below clear concept, token and
            // paid-rest-day values that a previous call may have left in the shared fields.
            InstanciarObjetos();

            sCodConcepto = "";
            sToken = "";
            bool bLiqDefEscis = false;

            diasDescansoRemunerado = 0;

            try
            {
                // The min/max window starts as the full frequency; these bounds are passed to
                // CargarVinculacionDet only after FraccionarLiquidacion has run.
                dtFechaMinLiq = dtFechaIniFrec;
                dtFechaMaxLiq = dtFechaFinFrec;
                dNumVinculacion = NumVinculacion;
                sCodNomina = CodNomina;
                dtFechaNomina = dtFechaFinFrec;
                dCodEmpleado = bdLiq.ObtenerCodEmpleado(NumVinculacion);

                bdLiq.NumVinculacion = NumVinculacion;
                    
                // Individual payment loads the vinculation with mode 2 and every other process
                // with mode 1; the meaning of the mode is decided inside CargarVinculacion.
                if (iCodProceso == enumProcesoL.PagoIndividual)
                    bdLiq.CargarVinculacion(2, false);
                else
                    bdLiq.CargarVinculacion(1, false);

                // With no vinculation row nothing can be liquidated; the ApplicationException is
                // caught at the end and stored as an error message.
                if (bdLiq.TablaVinculacion.Rows.Count == 0)
                {
                    throw new ApplicationException("No existen datos de Vinculacion");
                }

                // Only the first loaded row is used as the vinculation for the whole run.
                drVinculacion = (LiquidacionDs.VinculacionRow)(bdLiq.TablaVinculacion.Rows[0]);

                string sPista = string.Format("Inicio CodProceso={0}, CodNomina ={1}", iCodProceso, sCodNomina);
                Motor.Auditoria.Pista(drVinculacion.CodEmpleado, "CL", "Liquidacion", "E", sPista);

                bdLiq.FechaIngreso = drVinculacion.FechaIngresoEmpresa;
                bdLiq.CodEmpleado = drVinculacion.CodEmpleado;

                dtFechaIngreso = drVinculacion.FechaIngresoEmpresa;
                dtFechaIngresoNomina = drVinculacion.FechaIngresoNomina;

                dtFechaIniLiq = dtFechaIniFrec;
                dtFechaFinLiq = dtFechaFinFrec;

                log("5230: FraccionarLiquidacion", NumVinculacion, 11);

                // Builds the dtLiqFraccion rows that the loop below walks; it runs after the entry
                // dates and the initial liquidation window above are set.
                FraccionarLiquidacion();

                log("5232: FraccionarLiquidacion", NumVinculacion, 12);

                bdLiq.CargarVinculacionDet(dtFechaMinLiq, dtFechaMaxLiq, iCodProceso, false);

                if (bdLiq.TablaVinculacionDet.Rows.Count == 0)
                {
                    throw new ApplicationException("No existen datos de VinculacionDet");
                }

                bdLiq.CargarContrato();
                IniciarLiquidarVinculacion();

                // Earlier results for this nomina and vinculation are deleted before the
                // other-process check. If that check then throws, the earlier rows are already
                // gone.
                BorrarLiquidacionIndividual(sCodNomina, dNumVinculacion);

                log("5244: BorrarLiquidacionIndividual", NumVinculacion, 13);

                //Validar que no exista otro proceso de liquidacion
                sCodNominaXtra = bdLiq.CodNominaOtroProceso(dNumVinculacion, iCodProceso, dtFechaIniFrec);
                // A non-empty code means another nomina already holds a liquidation for this
                // vinculation, process and start date, so the run stops with an error naming that
                // nomina.
                if (sCodNominaXtra != "")
                    throw new ApplicationException("Ya existe otro proceso de liquidacion en CodNomina = " + sCodNominaXtra);

                // Records the base process row before any fraction is evaluated.
                bdLiq.InsertarLiquidacionBaseProceso(dNumVinculacion, sCodNomina, iCodProcesoLiquidacionDet, iCodProceso, dtFechaIniFrec, dtFechaFinFrec);


                log("LiquidarVinculacion", NumVinculacion, 14);

                //Recorrer las fracciones


                DataView dvFraccion = new DataView((DataTable)dtLiqFraccion, "", "FechaIni", DataViewRowState.CurrentRows);

                int i;
                int iRegVinculacionDet = 0;
                // Balances accumulate across fractions only when there is more than one; for
                // example, a period split in two gives bAcumularSaldo true.
                bAcumularSaldo = (dvFraccion.Count > 1);
                LiquidacionDs.LiqFraccionRow drFraccion;
                DateTime dtFechaFinVig;
                DateTime dtFechaUltimoPago;
                decimal dDummy;

                // Individual payment always uses the last detail row for every fraction instead of
                // searching for a covering one.
                if (iCodProceso == enumProcesoL.PagoIndividual)
                    iRegVinculacionDet = bdLiq.TablaVinculacionDet.Rows.Count - 1;


                for (i = 0; i < dvFraccion.Count; i++)
                {
                    log("LiquidarVinculacion", NumVinculacion, 15);

                    // Marks the last fraction so later steps can tell it apart.
                    bUltimoDiaLiq = (i == dvFraccion.Count - 1);

                    drFraccion = (LiquidacionDs.LiqFraccionRow)(dvFraccion[i].Row);
                    dtFechaIniLiq = drFraccion.FechaIni;
                    dtFechaFinLiq = drFraccion.FechaFin;
                    // The cutoff starts at the fraction end; the final-settlement branches below
                    // may move it to the retirement date.
                    dtFechaCorte = dtFechaFinLiq;

                    // A fraction starting before the nomina entry date is liquidated with origin
                    // Ingreso. Otherwise FiestaDeNomina is recorded as LiqGeneral, and every other
                    // process uses its own code as the origin.
                    if (dtFechaIniLiq < drVinculacion.FechaIngresoNomina)
                        iCodProcedencia = enumProcedenciaL.Ingreso;
                    else
                    {
                        if (iCodProceso == enumProcesoL.FiestaDeNomina)
                            iCodProcedencia = enumProcedenciaL.LiqGeneral;
                        else
                            iCodProcedencia = iCodProceso;
                    }

                    log("LiquidarVinculacion", NumVinculacion, 16);

                    //obtener DetVinculacion

                    if (iCodProceso == enumProcesoL.PagoIndividual)
                    {

                        drVinculacionDet = (LiquidacionDs.VinculacionDetRow)(bdLiq.TablaVinculacionDet.Rows[iRegVinculacionDet]);

                        dtFechaFinVig = new DateTime(2099, 1, 1);

                        if (!drVinculacionDet.IsFechaFinNull())
                            dtFechaFinVig = drVinculacionDet.FechaFin;
                    }
                    else
                    {
                        // The search resumes from the last matched index rather than zero, so it
                        // relies on detail rows being ordered by start date like the fractions. It
                        // stops at the first row whose validity covers the fraction start, with a
                        // null end treated as open. If no row matches, drVinculacionDet keeps the
                        // last row it was set to.
                        for (; iRegVinculacionDet < bdLiq.TablaVinculacionDet.Rows.Count; iRegVinculacionDet++)
                        {
                            drVinculacionDet = (LiquidacionDs.VinculacionDetRow)(bdLiq.TablaVinculacionDet.Rows[iRegVinculacionDet]);
                            dtFechaFinVig = new DateTime(2099, 1, 1);

                            if (!drVinculacionDet.IsFechaFinNull())
                                dtFechaFinVig = drVinculacionDet.FechaFin;

                            if (drVinculacionDet.FechaIni <= drFraccion.FechaIni &&
                                dtFechaFinVig >= drFraccion.FechaIni)
                            {
                                break;
                            }
                        }
                    }



                    log("LiquidarVinculacion", NumVinculacion, 17);

                    dVinculacionDet = drVinculacionDet.VinculacionDet;

                    if (!drVinculacionDet.IsRefNumVinculacionNull())
                        dRefNumvinculacion = drVinculacionDet.RefNumVinculacion;

                    // Catches the case where the chosen detail starts after the fraction, as when
                    // no row covered it; individual payment skips this check.
                    if (iCodProceso != enumProcesoL.PagoIndividual && drVinculacionDet.FechaIni > dtFechaIniLiq)
                        throw new ApplicationException(string.Format("No existen datos de VinculacionDet para {0}", dtFechaIniLiq.ToShortDateString()));


                    // With the inactive-reference control on, a detail pointing to an inactive
                    // referenced vinculation raises an alert. In restrictive mode it is an 'E'
                    // message, counts as an error and skips the fraction; otherwise a 'P' message
                    // is logged and liquidation goes on.
                    if (string.Compare(esCtrlLiqInact, "S", true) == 0)
                    {
                        //Existe una referencia inactiva
                        if (!drVinculacionDet.IsRefNumVinculacionNull())
                        {
                            dDummy = bdLiq.ExisteReferenciaVinculacionInactiva(dNumVinculacion, dVinculacionDet);
                            if (dDummy > 0)
                            {
                                if (string.Compare(esCtrlLiqInactRestric, "S", true) == 0)
                                {
                                    bdLiq.InsertarMensaje(iCodProceso, bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina), "E", "Alerta: La vinculacion "
                                    + dNumVinculacion.ToString() + " tiene una referencia inactiva", sCodNomina, "");
                                    iErrorLiq = iErrorLiq + 1;
                                    continue;
                                }
                                else
                                {
                                    bdLiq.InsertarMensaje(iCodProceso, bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina), "P", "Alerta: La vinculacion "
                                    + dNumVinculacion.ToString() + " tiene una referencia inactiva", sCodNomina, "");
                                }

                            }
                        }
                    }

                    log("LiquidarVinculacion", NumVinculacion, 18);

                    // The per-fraction reset runs before the esquema and the final-settlement
                    // flags are set below, so they survive it.
                    IniciarLiquidarFraccion();

                    dCodEsquema = (int)(drVinculacionDet.CodEsquema);
                    bdLiq.CodEsquema = drVinculacionDet.CodEsquema;

                    // Only the general nomina decides here whether a fraction is a final
                    // settlement: the retirement must be confirmed with "S" and its liquidation
                    // date must fall inside the fraction.
                    if (iCodProceso == enumProcesoL.FiestaDeNomina)
                    {

                        bLiqDef = false;
                        bLiqDefAtrasada = false;

                        if (!drVinculacion.IsRetiroFechaLiqNull() &&
                            !drVinculacion.IsRetiroConfirmadoNull())
                            if (drVinculacion.RetiroConfirmado == "S" &&
                                drVinculacion.RetiroFechaLiq >= dtFechaIniLiq &&
                                drVinculacion.RetiroFechaLiq <= dtFechaFinLiq
                                )
                            {
                                bLiqDef = true;
                                bRetiroDesligar = (drVinculacion.RetiroDesligar == "S");
                            }

                        // A retirement marked RetiroDesligar is not settled as final. If the
                        // retirement is before the frequency start, the method returns without
                        // liquidating or counting an error. Otherwise the fraction is cut at the
                        // retirement date and then handled as an ordinary NOMINA fraction.
                        if (bLiqDef && bRetiroDesligar)
                        {
                            if (drVinculacion.RetiroFecha < dtFechaIniFrec)
                                return;

                            dtFechaFinLiq = drVinculacion.RetiroFecha;
                            dtFechaCorte = drVinculacion.RetiroFecha;
                            //Liquidacion de Vacaciones al Ultimo dia de la mensualidad
                            bLiqDefEscis = true;
                            bLiqDef = false;
                        }

                        if (bLiqDef)
                        {
                            //Liquidacion Definitiva
                            bLiqDefEscis = true;
                            sCodConceptoGrupo = "LIQDEF";

                            // A retirement dated before the fraction is a late settlement. If the
                            // fraction starts on the next day in 30-day months, the window
                            // collapses to the last day of the retirement month with no negative
                            // days. Otherwise it spans from the day after retirement to the day
                            // before the fraction and is liquidated as negative days. For example,
                            // a retirement on the 10th with a fraction starting on the 1st of the
                            // next month gives the 11th through the previous month's last day.
                            if (drVinculacion.RetiroFecha < dtFechaIniLiq)
                            {
                                bLiqDefAtrasada = true;
                                bLiqDefDiasNeg = true;

                                if (Fecha.SiguienteDiaMeses30(drVinculacion.RetiroFecha) == dtFechaIniLiq)
                                {
                                    //Dias 30                                    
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
                            else //fechalIquidacion es mayor o igual
                            {
                                // A retirement on or after the fraction start simply ends the
                                // fraction at the retirement date.
                                dtFechaFinLiq = drVinculacion.RetiroFecha;
                                dtFechaCorte = drVinculacion.RetiroFecha;
                            }

                            //Día de descanso remunerado
                            diasDescansoRemunerado = CalculaFechaDescansoRemunerado(); 
                            // When paid rest days exist, a DIDRLD record is inserted running from
                            // the adjusted dtFechaIniLiq to the retirement date, with the day
                            // count as quantity and with its sequence taken from
                            // SecuenciaNovPeriodica.
                            using (NovOcasionalBD bd= new NovOcasionalBD(Motor))
                            {
                                if (diasDescansoRemunerado > 0)
                                {
                                    decimal dSecuencia = SecuenciaNovPeriodica("DIDRLD");
                                    bd.Insertar(dNumVinculacion,"DIDRLD","VN",dtFechaIniLiq,drVinculacion.RetiroFecha,
                                    "R",(decimal)diasDescansoRemunerado,24m,0m,DBNull.Value,DBNull.Value,DBNull.Value,DBNull.Value,"ND",dSecuencia,DBNull.Value,"N",null,null);
                                }
                            }
                        }
                        else
                        {
                            // Not a final settlement: the ordinary NOMINA concept group is used
                            // after the vacation-right check.
                            sCodConceptoGrupo = "NOMINA";
                            VerificarVacacionesDerecho();
                        }
                    }

                    log("LiquidarVinculacion", NumVinculacion, 19);

                    // SoloLiqDef always liquidates a final settlement against the last paid date
                    // up to the cutoff. A retirement before that date yields negative days from
                    // the day after retirement to the last paid date. Otherwise the window is just
                    // the retirement day. For example, a last payment at month end and a
                    // retirement on the 20th gives the 21st through month end.
                    if (iCodProceso == enumProcesoL.SoloLiqDef)
                    {
                        bLiqDef = true; //Comparar contra la ultima liquidacion
                        dtFechaUltimoPago = bdLiq.FechaUltimoPago(CS_DIASL, dtFechaCorte);

                        if (drVinculacion.RetiroFecha < dtFechaUltimoPago)
                        {
                            bLiqDefAtrasada = true;
                            bLiqDefDiasNeg = true;
                            dtFechaFinLiq = dtFechaUltimoPago;
                            dtFechaIniLiq = drVinculacion.RetiroFecha.AddDays(1);
                            dtFechaCorte = drVinculacion.RetiroFecha;
                        }
                        else
                        {
                            //se asume que la liq definitiva fue atrasada   
                            bLiqDefAtrasada = true;
                            bLiqDefDiasNeg = false;
                            dtFechaIniLiq = drVinculacion.RetiroFecha;
                            dtFechaCorte = drVinculacion.RetiroFecha;
                            dtFechaFinLiq = drVinculacion.RetiroFecha;
                        }

                        sCodConceptoGrupo = "SOLOLIQDEF";

                        diasDescansoRemunerado = CalculaFechaDescansoRemunerado(); 
                        // Same DIDRLD insertion as in the general-nomina final settlement, using
                        // the window just set.
                        using (NovOcasionalBD bd= new NovOcasionalBD(Motor))
                        {
                            if (diasDescansoRemunerado > 0)
                            {
                                decimal dSecuencia = SecuenciaNovPeriodica("DIDRLD");
                                bd.Insertar(dNumVinculacion,"DIDRLD","VN",dtFechaIniLiq,drVinculacion.RetiroFecha,
                                "R",(decimal)diasDescansoRemunerado,24m,0m,DBNull.Value,DBNull.Value,DBNull.Value,DBNull.Value,"ND",dSecuencia,DBNull.Value,"N",null,null);
                            }
                        }

                    }

                    log("LiquidarVinculacion", NumVinculacion, 20);

                    // When ValidaAusentismo returns true, the fraction is skipped and nothing is
                    // evaluated or saved for it.
                    if (ValidaAusentismo(dRefNumvinculacion, NumVinculacion))
                        continue;


                    log("LiquidarVinculacion", NumVinculacion, 21);

                    // For final settlements, pending vacations are inserted with the retirement
                    // date as a provisional nomina date before the symbols and formulas are
                    // loaded.
                    if (bLiqDef)
                    {

                        log("VacacionesPendientes2", NumVinculacion, 22);

                        //Fecha de Nomina provisional
                        InsertaVacacionesPendientes2(drVinculacion.RetiroFecha, dtFechaIniLiq);

                        log("VacacionesIndependientes2", NumVinculacion, 23);
                    }

                    // Loading order for evaluation: vinculation symbols, the formulas for the
                    // esquema and concept group chosen above, novelties, and variables up to
                    // dtFechaFinLiq; only then are the formulas evaluated and saved.
                    CargarSimbolosVinculacion();

                    log("LiquidarVinculacion", NumVinculacion, 24);

                    CargarFormulacion(dCodEsquema, sCodConceptoGrupo);

                    log("LiquidarVinculacion", NumVinculacion, 25);

                    CargarNovedades();

                    log("LiquidarVinculacion", NumVinculacion, 26);

                    CargarVariables(dtFechaFinLiq);

                    log("LiquidarVinculacion", NumVinculacion, 27);

                    EvaluarFormulas();

                    log("LiquidarVinculacion", NumVinculacion, 28);

                    // Clearing sCodConcepto before saving keeps an error raised while saving from
                    // being tagged with the last evaluated concept.
                    sCodConcepto = "";
                    GuardarLiquidacion();

                    log("LiquidarVinculacion", NumVinculacion, 29);

                    // In the general nomina a final settlement ends the loop: the origin of the
                    // saved rows is switched to final settlement, and later fractions are not
                    // liquidated.
                    if (bLiqDef && iCodProceso == enumProcesoL.FiestaDeNomina)
                    {
                        bdLiq.CambiarProcedenciaLiqDefinitiva(NumVinculacion, CodNomina);
                        break;
                    }
                }
                drFraccion = null;

            }
            catch (ApplicationException ex)
            {
                // Business errors are counted and stored as 'E' messages prefixed with the concept
                // and token being evaluated, carrying only the exception message.
                UtilHG.EventoCatch(ex);

                iErrorLiq += 1;


                bdLiq.InsertarMensaje(
                    iCodProceso,
                    bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina),
                    "E",
                    string.Format("[{0}][{1}]{2}", sCodConcepto, sToken, ex.Message),
                    sCodNomina,
                    "");
            }
            catch (Exception ex)
            {
                // Any other exception is handled the same way but stores ex.ToString(), which
                // includes the exception type and stack trace.
                UtilHG.EventoCatch(ex);
                iErrorLiq += 1;
                decimal secuencia = bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina);

                bdLiq.InsertarMensaje(iCodProceso, secuencia, "E", string.Format("[{0}][{1}]{2}", sCodConcepto, sToken, ex.ToString()), sCodNomina, "");
            }
        }
    }
}
