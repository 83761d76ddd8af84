/*
 * Liquidates retroactive pay for one employment record (vinculación) or a list of them, and
 * recomputes historical payroll values with salary-increase percentages. For a multi-period run,
 * LiqMultiPeriodoVinculaciones walks the list and calls LiqMultiPeriodoVinculacion for each
 * record. That method builds monthly and extra-process periods with CargarPeriodos, splits each
 * period into fractions, matches each fraction to its detail row, then evaluates and saves it.
 * LiquidarRetroActivo instead replays stored history rows group by group and applies percentages
 * from PorcentajeCargo and ValorParcial. Every step shares instance fields such as dtFechaIniLiq,
 * dtFechaFinLiq, drVinculacionDet, Simbolos and dtFormulas, so these must be set before the
 * evaluation calls that read them. A failure for one record is counted and stored as a message, so
 * the outer loop can go on to the next record.
 */
using System;
using System.Data;
using System.Linq;

using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Proceso
{
        public partial class EvaluadorPrc:EVROLIN.HG.Proceso.BasePrc 
        {
        /// <summary>
        /// Drives a whole multi-period run and reports progress through prcProcesoEstado: "P" while
        /// working, "T" when finished or cancelled, "E" when the run itself fails. Failures inside
        /// a single record are caught by LiqMultiPeriodoVinculacion, so they only raise iErrorLiq
        /// and do not stop the loop.
        /// </summary>
        private void LiqMultiPeriodoVinculaciones() 
        {
            int codEmpl = 0;
            // Resets the previous-record marker so that the first record of this run never counts
            // as the same one as a record from an earlier run.
            dNumVincAnt = -1;
            try 
            {
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando vinculaciones a liquidar", 0, false);
                // Fills bdLiq.TablaMultiPeriodoLista with the records to liquidate; codEmpl then
                // holds its row count, not an employee code.
                this.bdLiq.CargarMultiPeriodoLista(this.sProcOpcion, this.sProcLista, this.bErroneos, (int)this.iCodProceso,this.sCodNomina,"P");
                codEmpl = this.bdLiq.TablaMultiPeriodoLista.Rows.Count;
                LiquidacionDs.MultiPeriodoListaDataTable tblLista = this.bdLiq.TablaMultiPeriodoLista;
                // Starts at iIniciarEn - 1, so iIniciarEn is 1-based and lets a run resume part
                // way through the list. An empty list skips the loop, so the progress division by
                // codEmpl never runs with zero.
                for (int r = this.iIniciarEn - 1; r < codEmpl; r++) 
                {
                    // Cancellation is checked before each record, so the record already in
                    // progress always finishes.
                    if (this.bCancelarProceso)
                        break;
                    LiquidacionDs.MultiPeriodoListaRow row = (LiquidacionDs.MultiPeriodoListaRow)tblLista.Rows[r];
                    this.LiqMultiPeriodoVinculacion(row.NumVinculacion, row.FechaIni, row.FechaFin, row.CodSentencia);
                    // Progress uses integer division. For example, the 3rd of 8 records gives 300
                    // / 8 = 37 percent.
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", $"Liquidado retroactivo {row.NumVinculacion}({r + 1} de {codEmpl}). Errores={this.iErrorLiq}", (r + 1) * 100 / codEmpl, false);
                }
                if (this.bCancelarProceso)
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso Cancelado", 0, false);
                else
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Terminado", 100, false);
            } 
            catch (ApplicationException ae) 
            {
                // Business errors store only their message as the run status; unexpected errors
                // are also logged and store the full exception text.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ae.Message, 0, false);
            } 
            catch (Exception e) 
            {
                UtilHG.EventoCatch(e);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", e.ToString(), 0, false);
            }
        }

        /// <summary>
        /// Liquidates one record for the retroactive range FechaIni to FechaFin under sentence
        /// CodSentencia. It loads the record and its sentence, builds the periods, and deletes
        /// earlier results for this payroll and process. For each period and each fraction it then
        /// loads the formulas, evaluates them and saves the result. Any exception is turned into a
        /// stored message tagged with the current concept and token, and iErrorLiq is incremented.
        /// </summary>
        private void LiqMultiPeriodoVinculacion(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, string CodSentencia) 
        {
            this.InstanciarObjetos();
            // Clearing the concept and token keeps an early failure from being tagged with the
            // concept of the previous record.
            this.sCodConcepto = "";
            this.sToken = "";

            try 
            {
                this.dNumVinculacion = NumVinculacion;
                this.bdLiq.NumVinculacion = NumVinculacion;
                // Only the first row loaded is used; it supplies the hire dates and the employee
                // code that later loads and the audit trail depend on.
                this.bdLiq.CargarVinculacion(1, false);
                if (this.bdLiq.TablaVinculacion.Rows.Count == 0)
                    throw new ApplicationException("No existen datos de Vinculacion");
                this.drVinculacion = (EvbeLio.CL.BD.LiquidacionDs.VinculacionRow)this.bdLiq.TablaVinculacion.Rows[0];
                this.bdLiq.FechaIngreso = this.drVinculacion.FechaIngresoEmpresa;
                this.dtFechaIngreso = this.drVinculacion.FechaIngresoEmpresa;
                this.dtFechaIngresoNomina = this.drVinculacion.FechaIngresoNomina;
                this.bdLiq.CodEmpleado = this.drVinculacion.CodEmpleado;
                this.dCodEmpleado = this.drVinculacion.CodEmpleado;
                String sMsj = string.Format("Inicio CodProceso = {0}", this.iCodProceso);
                Motor.Auditoria.Pista(drVinculacion.CodEmpleado, "CL", "Liquidacion", "E", sMsj);

                // The sentence row supplies the concept group for the monthly periods, and later
                // the interest adjustment table.
                this.bdLiq.CargarDatosSentencia(NumVinculacion, CodSentencia);
                if (this.bdLiq.TablaSentencia.Rows.Count == 0)
                    throw new ApplicationException("No existe sentencia de la vinculacion");
                LiquidacionDs.SentenciaRow drSentencia = (LiquidacionDs.SentenciaRow)this.bdLiq.TablaSentencia.Rows[0];
                // Periodo de liquidacion del retroactivo

                this.CargarPeriodos(FechaIni, FechaFin, drSentencia.CodConceptoGrupo);
                // Periods come from CargarPeriodos. Monthly rows are added before the one-day
                // extra-process rows, so the table is not in date order.
                EvbeLio.CL.BD.LiquidacionDs.PeriodosDataTable tblPeriodos = this.bdLiq.TablaPeriodos;
                if (tblPeriodos.Rows.Count == 0) throw new ApplicationException("No existen periodos a liquidar de vinculacion");

                // A view sorted by FechaIni is used only to find the latest period; its dates
                // become the frequency range in effect when IniciarLiquidarVinculacion runs.
                DataView dvPeriodos = new DataView(tblPeriodos, "", "FechaIni", DataViewRowState.CurrentRows);
                EvbeLio.CL.BD.LiquidacionDs.PeriodosRow refPeriodosRow = (EvbeLio.CL.BD.LiquidacionDs.PeriodosRow)dvPeriodos[dvPeriodos.Count - 1].Row;
                this.dtFechaIniFrec = refPeriodosRow.FechaIni;
                this.dtFechaFinFrec = refPeriodosRow.FechaFin;

                this.IniciarLiquidarVinculacion();
                // Earlier liquidation rows and messages for this payroll and process are removed
                // before any new result is saved.
                this.bdLiq.EliminarLiquidacion(sCodNomina, iCodProceso);
                this.bdLiq.EliminarMensaje(iCodProceso, sCodNomina);
                
                // Periods are walked in table order: every monthly row first, then the
                // extra-process rows.
                for (int r = 0; r < tblPeriodos.Rows.Count; r++) 
                {
                    refPeriodosRow = (EvbeLio.CL.BD.LiquidacionDs.PeriodosRow)tblPeriodos.Rows[r];
                    this.dtFechaIniLiq = refPeriodosRow.FechaIni;
                    this.dtFechaFinLiq = refPeriodosRow.FechaFin;
                    this.dtFechaNomina = refPeriodosRow.FechaNomina;
                    this.sCodConceptoGrupo = refPeriodosRow.CodConceptoGrupo;
                    // Procedencia del pago de vacaciones o primas para historial de pagos
                    this.iCodProcedencia = (EvbeLio.CL.BD.enumProcedenciaL)refPeriodosRow.CodProceso;
                    // Periodo de porcentajes de retroactivo
                    this.dtFechaIniFrec = this.dtFechaIniLiq;
                    this.dtFechaFinFrec = this.dtFechaFinLiq;

                    // Reloads the detail rows for just this period; the fraction search below
                    // reads this table.
                    bdLiq.CargarVinculacionDet(dtFechaIniLiq, dtFechaFinLiq, iCodProceso, false);
                    if (bdLiq.TablaVinculacionDet.Rows.Count == 0)
                        throw new ApplicationException("No existen datos de Vinculacion Detalle");

                    // Monthly periods start on day 1, so the first one is clipped to a retroactive
                    // start that falls mid-month. Only the start is clipped.
                    if (FechaIni > dtFechaIniLiq)
                        dtFechaIniLiq = FechaIni;

                    // FraccionarLiquidacion fills dtLiqFraccion from the dates and detail rows set
                    // above. The view sorts those fractions by start date.
                    FraccionarLiquidacion();

                    DataView dvFracciones = new DataView(dtLiqFraccion, "", "FechaIni", DataViewRowState.CurrentRows);
                    // icur is not reset between fractions, so the detail-row search only moves
                    // forward. This relies on both fractions and detail rows rising by date.
                    int icur = 0;

                    for (int fracc = 0; fracc < dvFracciones.Count; fracc++) 
                    {
                        EvbeLio.CL.BD.LiquidacionDs.LiqFraccionRow drfrac = (EvbeLio.CL.BD.LiquidacionDs.LiqFraccionRow)dvFracciones[fracc].Row;
                        this.dtFechaIniLiq = drfrac.FechaIni;
                        this.dtFechaFinLiq = drfrac.FechaFin;
                        this.dtFechaCorte = this.dtFechaFinLiq;

                        // Finds the first detail row whose range contains the fraction start. If
                        // no row matches, the last row examined stays current.
                        for (; icur < bdLiq.TablaVinculacionDet.Rows.Count; icur++) 
                        {
                            this.drVinculacionDet = (EvbeLio.CL.BD.LiquidacionDs.VinculacionDetRow)bdLiq.TablaVinculacionDet.Rows[icur];
                            // A missing end date is treated as open-ended by using a far-future
                            // date.
                            DateTime dFechaFin = new DateTime(2099, 1, 1);
                            if (!this.drVinculacionDet.IsFechaFinNull())
                                dFechaFin = this.drVinculacionDet.FechaFin;
                            if (this.drVinculacionDet.FechaIni <= drfrac.FechaIni && dFechaFin >= drfrac.FechaIni) 
                            {
                                break;
                            }
                        }
                        this.dVinculacionDet = this.drVinculacionDet.VinculacionDet;

                        // Rejects a fraction that starts before the detail row chosen for it,
                        // because no detail data covers those days.
                        if (this.drVinculacionDet.FechaIni > this.dtFechaIniLiq)
                            throw new ApplicationException(string.Format("No existen datos de VinculacionDet para {0}", this.dtFechaIniLiq.ToShortDateString()));
                        // Order matters here: the scheme must be set before symbols and formulas
                        // load. Novedades and variables come next, for the fraction end date, and
                        // only then are formulas evaluated.
                        this.IniciarLiquidarFraccion();
                        this.dCodEsquema = drVinculacionDet.CodEsquema;
                        this.bdLiq.CodEsquema = drVinculacionDet.CodEsquema;
                        this.CargarSimbolosVinculacion();
                        this.CargarFormulacion(dCodEsquema, sCodConceptoGrupo);
                        this.CargarNovedades();
                        this.CargarVariables(dtFechaFinLiq);
                        this.EvaluarFormulas();
                        // Clears the concept so that an error raised while saving is not tagged
                        // with the last concept evaluated.
                        this.sCodConcepto = "";
                        this.GuardarLiquidacion();
                    } // For fracc
                } // For r
                // Interest correction runs only when the sentence's second column is not null. It
                // is applied once per record, after all periods, to concepts of type I, D and A up
                // to FechaFin, using the sentence's adjustment table.
                if (!drSentencia.IsNull(1))
                    bdLiq.AplicarCorreccionIntereses(NumVinculacion, sCodNomina, "'I', 'D', 'A'", FechaFin, drSentencia.CodTablaAjuste);

                sMsj = $"Fin CodProceso={this.iCodProceso}, CodNomina={this.sCodNomina},";
                Motor.Auditoria.Pista(dCodEmpleado, "CL", "Liquidacion", "E", sMsj);
            } 
            catch (ApplicationException ae) 
            {
                UtilHG.EventoCatch(ae);
                this.iErrorLiq++;
                // Each message takes the current highest sequence from MaxSecuenciaMensaje. Its
                // text starts with the bracketed concept and token that were active when the error
                // occurred.
                this.bdLiq.InsertarMensaje(this.iCodProceso, this.bdLiq.MaxSecuenciaMensaje(this.iCodProceso, this.sCodNomina), "E", $"[{this.sCodConcepto}][{this.sToken}]{ae.Message}", this.sCodNomina, "");
            } 
            catch (Exception e) 
            {
                UtilHG.EventoCatch(e);
                this.iErrorLiq++;
                decimal dSec = this.bdLiq.MaxSecuenciaMensaje(this.iCodProceso, this.sCodNomina);
                this.bdLiq.InsertarMensaje(this.iCodProceso, dSec, "E", $"[{this.sCodConcepto}][{this.sToken}]{e.ToString()}", this.sCodNomina, "");
            }
        }

        /// <summary>
        /// Appends the periods to liquidate to bdLiq.TablaPeriodos. It adds one whole-month row for
        /// each calendar month in the range, and then a one-day row for each cut date of each
        /// additional process of each detail row's scheme. It also leaves the drVinculacionDet
        /// field pointing at the last detail row it read.
        /// </summary>
        private void CargarPeriodos(DateTime FechaIni, DateTime FechaFin, string CodConceptoGrupoInicial) 
        {
            // Both bounds are moved to the first of their month. A range from mid-November to
            // early January therefore gives three rows: November, December and January, each
            // ending on its last day (30, 31, 31).
            DateTime dtFechaIni = new DateTime(FechaIni.Year, FechaIni.Month, 1);
            DateTime dtFechaFin = new DateTime(FechaFin.Year, FechaFin.Month, 1);

            this.bdLiq.CargarVinculacionDet(dtFechaIni, dtFechaFin, iCodProceso, false);
            if (this.bdLiq.TablaVinculacionDet.Rows.Count == 0)
                throw new ApplicationException("No existen datos de Vinculacion Detalle");

            DateTime dtFechaFinMes;
            // Each monthly row uses the month's last day as both end date and payroll date, with
            // the sentence's concept group and process code 1.
            while (dtFechaIni <= dtFechaFin) 
            {
                dtFechaFinMes = new DateTime(dtFechaIni.Year, dtFechaIni.Month, DateTime.DaysInMonth(dtFechaIni.Year, dtFechaIni.Month));
                this.bdLiq.TablaPeriodos.AddPeriodosRow(dtFechaIni, dtFechaFinMes, dtFechaFinMes, CodConceptoGrupoInicial, 1);
                dtFechaIni = dtFechaIni.AddMonths(1);
            }
            // For each detail row, loads its scheme's additional processes into
            // TablaProcesoAdicional, replacing the previous row's processes.
            for (int r = 0; r < this.bdLiq.TablaVinculacionDet.Rows.Count; r++) 
            {
                drVinculacionDet = (EvbeLio.CL.BD.LiquidacionDs.VinculacionDetRow)this.bdLiq.TablaVinculacionDet.Rows[r];
                this.bdLiq.CargarProcesosAdicionales(drVinculacionDet.CodEsquema);

                // The detail row's end date bounds its cut dates; an open-ended row falls back to
                // the retroactive FechaFin.
                DateTime dtFechaFinEsquema = FechaFin;
                if (!drVinculacionDet.IsFechaFinNull())
                    dtFechaFinEsquema = drVinculacionDet.FechaFin;

                EvbeLio.CL.BD.LiquidacionDs.ProcesoAdicionalDataTable tblPA = this.bdLiq.TablaProcesoAdicional;
                for (int f = 0; f < tblPA.Rows.Count; f++) 
                {
                    EvbeLio.CL.BD.LiquidacionDs.ProcesoAdicionalRow drFraccPA = (EvbeLio.CL.BD.LiquidacionDs.ProcesoAdicionalRow)tblPA.Rows[f];
                    // Tries the cut month and day in every year the detail row spans, from its
                    // start year to its end year.
                    for (int anio = drVinculacionDet.FechaIni.Year; anio <= dtFechaFinEsquema.Year; anio++) {
                        dtFechaIni = new DateTime(anio, int.Parse(drFraccPA.MesCorte.ToString()), int.Parse(drFraccPA.DiaCorte.ToString()));
                        // A cut date is kept only when it falls inside the detail row's own range,
                        // so a row starting after the cut in its first year skips that year.
                        if (dtFechaIni >= drVinculacionDet.FechaIni && dtFechaIni <= dtFechaFinEsquema) {
                            dtFechaFinMes = new DateTime(anio, int.Parse(drFraccPA.MesLiquidacion.ToString()), int.Parse(drFraccPA.DiaLiquidacion.ToString()));
                            // The period starts and ends on the cut date. Its payroll date is the
                            // liquidation month and day in the same year, and it carries the
                            // process's concept group and code.
                            this.bdLiq.TablaPeriodos.AddPeriodosRow(dtFechaIni, dtFechaIni, dtFechaFinMes, drFraccPA.CodConceptoGrupo, int.Parse(drFraccPA.CodProceso.ToString()));
                        }
                    }
                } // For f
            } // For r
        }

        // Evaluando porcentaje
        private decimal PorcentajeCargo(string CodCargo, string Grado, DateTime Fecha) 
        {
            // Results are cached in CacheFunciones under a key of cargo, grade and short date.
            // Later calls for the same key skip the database and return the cached value.
            string sKey = $"PorcentajeCargo ({CodCargo},{Grado},{Fecha.ToShortDateString()})";
            decimal dBasico = 0;
            decimal dBasicoAnt = 0;
            decimal dPorcCalculado = 0;
            if (CacheFunciones.ContainsKey(sKey))
                dPorcCalculado = (decimal)CacheFunciones[sKey];
            else 
            {
                // Calculando para el cargo
                dBasico = this.bdLiq.InfoCargoValor(CodCargo, Grado, Fecha, out dBasicoAnt);
                // A zero previous base would divide by zero, so the code throws; the failing key
                // is not cached, so a later call queries again.
                if (dBasicoAnt == 0)
                    throw new ApplicationException(" dBasicoAnt es cero en " + sKey);
                // The increase is relative to the previous base. For example, a current base of
                // 1100 and a previous base of 1000 give 0.10.
                dPorcCalculado = (dBasico - dBasicoAnt) / dBasicoAnt;
                CacheFunciones.Add(sKey, dPorcCalculado);
            }
            return dPorcCalculado;
        }

        /// <summary>
        /// Reads the cargo and grade from Simbolos and takes the percentage at dtFechaFinLiq, so
        /// the symbols and fraction dates must be loaded first. The result goes to dPorcCargo.
        /// </summary>
        private void CargarPorcentajeCargo() 
        {
            string sCodCargo = (string)Simbolos["CARGO"];
            string sGrado = (string)Simbolos["GRADO"];
            dPorcCargo = PorcentajeCargo(sCodCargo, sGrado, dtFechaFinLiq);
        }

        private void CargarPorcentajeEncargo() 
        {
            string sCodCargo = (string)Simbolos["ENCARGO"];
            string sGrado = (string)Simbolos["GRADOENCARGO"];
            // Same as the cargo case, but reads the acting-assignment symbols and writes
            // dPorcEncargo.
            dPorcEncargo = PorcentajeCargo(sCodCargo, sGrado, dtFechaFinLiq);
        }

        private bool EstaEnVacaciones(DateTime FechaCorte) 
        {
            // Counts the employee as on vacation when the periodic novelty CS_VACNS has a positive
            // value at the cut date.
            return (bdLiq.NovPeriodicaValor(CS_VACNS, FechaCorte) > 0);
        }

        private decimal ValorParcial(string CodConcepto) 
        {
            // Returns the value stored for the concept in TablaLiqParcial, or 0 when that table
            // has no row for it.
            FormulaLiqDs.LiqParcialRow drParcial = this.bdLiq.TablaLiqParcial.FindByCodConcepto(CodConcepto);
            if (drParcial == null)
                return 0;
            else
                return drParcial.Valor;
        }

        // Liquidando retroactivo
        private void LiquidarRetroActivo(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            // dPorcCalculado and its flag sPagoVacacionesAnterior are local. A type "P" concept
            // can therefore only use a ratio computed earlier in this same call by the
            // base-percentage concept.
            decimal dPorcCalculado = 0;
            int iAntValor = 0;
            int dtDiasTrab = 0;
            // sAntData holds the key of the current history group: payroll code plus that
            // payroll's start date as a short date string.
            string sAntData = "";
            int iJSave = 0;
            bool sPagoVacacionesAnterior = false;
            bool bUltimaNominaVaciones = false;
            string Msj;
            InstanciarObjetos();

            try
            {
                this.sCodConcepto = "";
                this.sToken = "";
                this.dtFechaIniRetroactivo = FechaIni;
                DateTime dtFechaCambio = new DateTime(1900, 1, 1);
                DateTime dtFechaIniOld = new DateTime(1900, 1, 1);
                DateTime dtFechaFinOld = new DateTime(1900, 1, 1);

                this.bdLiq.NumVinculacion = NumVinculacion;
                this.dCodEmpleado = 0;
                // Remembers the record handled by the previous call; when it differs from this
                // record, stored results are deleted below.
                this.dNumVincAnt = this.dNumVinculacion;
                this.dNumVinculacion = NumVinculacion;

                // The load options depend on the process: retroactive, manual final settlement
                // (retired employees only) and reinstatement (no retired employees).
                if (iCodProceso == BD.enumProcesoL.ProPrc_Retroactivo)
                    bdLiq.CargarVinculacionRetroactivo(2, true);

                // Si es liquidacion definitiva solo muestra los retirados
                if (iCodProceso == BD.enumProcesoL.PrcDefinitivaManual)
                    bdLiq.CargarVinculacionRetroactivo(1, false);

                // Si es Reintegro no trae los Retirados
                if (iCodProceso == BD.enumProcesoL.PrcReintegro)
                    bdLiq.CargarVinculacionRetroactivo(2, false);
                if (bdLiq.TablaVinculacion.Rows.Count == 0)
                    throw new ApplicationException("No existen datos de Vinculacion");
                drVinculacion = (LiquidacionDs.VinculacionRow)bdLiq.TablaVinculacion.Rows[0];
                dCodEmpleado = drVinculacion.CodEmpleado;

                Msj = $"Inicio CodProceso={iCodProceso}";
                Motor.Auditoria.Pista(dCodEmpleado, "CL", "Liquidacion", "E", Msj);
                bdLiq.FechaIngreso = drVinculacion.FechaIngresoEmpresa;
                this.dtFechaIngreso = drVinculacion.FechaIngresoEmpresa;
                this.dtFechaIngresoNomina = drVinculacion.FechaIngresoNomina;
                this.bdLiq.CodEmpleado = drVinculacion.CodEmpleado;
                // The payroll date comes from the frequency end date already set on the instance.
                this.dtFechaNomina = this.dtFechaFinFrec;
                // Detail rows are loaded from the first of FechaIni's month, so a detail row that
                // starts earlier in that month can still be matched.
                this.bdLiq.CargarVinculacionDet(new DateTime(FechaIni.Year, FechaIni.Month, 1), FechaFin, iCodProceso, false);
                if (bdLiq.TablaVinculacionDet.Rows.Count == 0)
                    throw new ApplicationException("No existen datos de VinculacionDet");

                this.IniciarLiquidarVinculacion();
                this.bLiqDef = false;

                // Marks a final settlement when the retirement is confirmed with "S" and its date
                // falls inside the retroactive range.
                if (!drVinculacion.IsRetiroFechaNull() &&  !drVinculacion.IsRetiroConfirmadoNull())
                    if (drVinculacion.RetiroConfirmado=="S" && drVinculacion.RetiroFecha>=FechaIni && drVinculacion.RetiroFecha<=FechaFin) 
                        bLiqDef = true;
                
                // Deleting stored results only when the record changes lets consecutive calls for
                // the same record add to the same results; iSec restarts at 0 for a new record.
                if (dNumVincAnt != dNumVinculacion)
                {
                    bdLiq.EliminarLiquidacion(sCodNomina, iCodProceso);
                    bdLiq.EliminarMensaje(iCodProceso, sCodNomina);
                    iSec=0;
                }

                bdLiq.CargarLiqHistorica(dNumVinculacion, FechaIni, FechaFin);
                // With no history rows the method returns at once, without writing the closing
                // audit entry.
                if (this.bdLiq.TablaLiqHistorica.Rows.Count == 0)
                    return;
                // j is the forward-only cursor into the detail rows, k is the index of the row
                // after the current one, and m is the index of the detail row last examined.
                int j = 0;
                int k = 0;
                int m = 0;
                for (int r = 0; r < bdLiq.TablaLiqHistorica.Rows.Count; r++) 
                {
                    LiquidacionDs.LiqHistoricaRow drRet = (LiquidacionDs.LiqHistoricaRow)bdLiq.TablaLiqHistorica.Rows[r];

                    DateTime dtFechaHist = drRet.Fecha;
                    // The 1900 start range forces a detail search on the first row. After that, a
                    // search runs only when a history date falls outside the current detail row's
                    // range.
                    if (dtFechaHist < dtFechaIniOld || dtFechaHist > dtFechaFinOld) 
                    {
                        DateTime fechFin = new DateTime(2099, 1, 1);
                        // Finds the detail row whose range contains the history date; a missing
                        // end date counts as open-ended. The scheme and range of that row become
                        // current.
                        for (; j < this.bdLiq.TablaVinculacionDet.Rows.Count; j++) 
                        {
                            drVinculacionDet = (EvbeLio.CL.BD.LiquidacionDs.VinculacionDetRow)this.bdLiq.TablaVinculacionDet.Rows[j];
                            m = j;
                            if (this.drVinculacionDet.IsFechaFinNull())
                                fechFin = new DateTime(2099, 1, 1);
                            else
                                fechFin = this.drVinculacionDet.FechaFin;

                            if (drRet.Fecha <= fechFin && drRet.Fecha >= drVinculacionDet.FechaIni) 
                            {
                                break;
                            }
                        }

                        dVinculacionDet = drVinculacionDet.VinculacionDet;
                        dCodEsquema = drVinculacionDet.CodEsquema;
                        bdLiq.CodEsquema = drVinculacionDet.CodEsquema;
                        dtFechaIniOld = drVinculacionDet.FechaIni;
                        dtFechaFinOld = fechFin;
                    }

                    // A new group begins whenever payroll code or payroll start date changes, so
                    // rows of one payroll must be consecutive in the history table.
                    if (sAntData != (drRet.CodNomina + drRet.FechaIni.ToShortDateString())) 
                    {
                        this.sNominaRef = drRet.CodNomina;
                        // The group needs splitting when its payroll (process 1) started before
                        // the current detail row did, unless the employee was on vacation on the
                        // day that detail row starts.
                        bUltimaNominaVaciones = drRet.FechaIni < dtFechaIniOld && drRet.CodProceso == 1;
                        if (bUltimaNominaVaciones) 
                        {
                            bUltimaNominaVaciones = !this.EstaEnVacaciones(dtFechaIniOld);
                        }
                        
                        if (bUltimaNominaVaciones == true) 
                        {
                            EvbeLio.CL.BD.enumProcesoL iCodProcesoAnt = this.iCodProceso;
                            
                            // Splitting needs the earlier detail row m - 1, so a payroll that
                            // starts before the first detail row cannot be split.
                            if (m == 0)
                                throw new ApplicationException($"No existe vinculacion detalle para pagos historico de {drRet.FechaIni}. ");
                            
                            // The earlier detail row and the partial process code are swapped in
                            // only for this partial liquidation. The finally block restores row m
                            // and the original process even if it throws.
                            this.drVinculacionDet = (EvbeLio.CL.BD.LiquidacionDs.VinculacionDetRow)this.bdLiq.TablaVinculacionDet.Rows[m - 1];
                            this.iCodProceso = EvbeLio.CL.BD.enumProcesoL.PrcLiqParcial;
                            this.dtFechaIniLiq = drRet.FechaIni;
                            this.dtFechaFinLiq = dtFechaIniOld.AddDays(-1);
                            // iJSave is the length of the part before the change, from the payroll
                            // start to the day before the new detail row starts; it is used later
                            // as the weight of the partial percentage.
                            iJSave = EVROLIN.HG.Comun.Fecha.DiferenciaDias(this.dtFechaIniLiq, this.dtFechaFinLiq);
                            this.dtFechaCorte = this.dtFechaFinLiq;
                            this.dCodEsquema = drRet.CodEsquema;
                            this.dtFechaNominaHist = drRet.FechaNomina;
                            this.sCodNominaHist = drRet.CodNomina;
                            this.dPorcCargoParcial = 0;
                            this.dPorcEncargoParcial = 0;
                            try 
                            {
                                this.LiquidarVincParcial(NumVinculacion, drRet.FechaIni, this.dtFechaFinLiq, "NOMINA");
                            } 
                            finally 
                            {
                                this.drVinculacionDet = (EvbeLio.CL.BD.LiquidacionDs.VinculacionDetRow)this.bdLiq.TablaVinculacionDet.Rows[m];
                                this.iCodProceso = iCodProcesoAnt;
                            }
                        }
                        
                        // Order matters here: the group key is set, the scheme's formulas load and
                        // the fraction is reset before dates, symbols, novedades and variables are
                        // loaded for the rest of the group.
                        sAntData = drRet.CodNomina + drRet.FechaIni.ToShortDateString();

                        this.CargarFormulacion(drRet.CodEsquema);

                        this.IniciarLiquidarFraccion();
                        // A split group is liquidated only from the new detail row's start; the
                        // part before it was handled by LiquidarVincParcial.
                        if (bUltimaNominaVaciones == true)
                            this.dtFechaIniLiq = dtFechaIniOld;
                        else
                            this.dtFechaIniLiq = drRet.FechaIni;
                        this.dtFechaFinLiq = drRet.Fecha;
                        dtDiasTrab = EVROLIN.HG.Comun.Fecha.DiferenciaDias(this.dtFechaIniLiq, this.dtFechaFinLiq);
                        this.dtFechaCorte = drRet.Fecha;
                        this.dCodEsquema = drRet.CodEsquema;
                        this.dtFechaNominaHist = drRet.FechaNomina;
                        this.sCodNominaHist = drRet.CodNomina;

                        this.CargarSimbolosVinculacion();
                        this.CargarNovedades();
                        this.CargarVariables(this.dtFechaFinLiq);
                        dtFechaCambio = drRet.Fecha;
                        this.bPropRetroactivo = false;
                    }
                    // Inside a group the first row sets dtFechaCambio to its own date. Each later
                    // row with a later date moves it forward and sets the FDIAS symbol to 0.
                    if (drRet.Fecha > dtFechaCambio) 
                    {
                        dtFechaCambio = drRet.Fecha;
                        this.TablaAgregar(this.Simbolos, "FDIAS", 0m);
                    }
                    this.sCodConcepto = drRet.CodConcepto;
                    // Each history row stores its value and date on its concept's formula row;
                    // values are computed only once the group's last row has been read.
                    EvbeLio.CL.BD.FormulaLiqDs.FormulacionRow drFormulacion = this.dtFormulas.FindByCodConcepto(this.sCodConcepto);
                    drFormulacion.ValorHist = drRet.Valor;
                    drFormulacion.Fecha = drRet.Fecha;
                    bool bUltimaFraccLiq = false;
                    // After the increment, k points at the next history row. The group ends when
                    // there is no next row or when that row's key differs.
                    k++;
                    if (this.bdLiq.TablaLiqHistorica.Rows.Count == k)
                        bUltimaFraccLiq = true;
                    else 
                    {
                        LiquidacionDs.LiqHistoricaRow drSig = this.bdLiq.TablaLiqHistorica[k];
                        if (sAntData != (drSig.CodNomina + drSig.FechaIni.ToShortDateString()))
                            bUltimaFraccLiq = true;
                    }
                    if (bUltimaFraccLiq) 
                    {
                        // Porcentaje adicional para nominas anteriores. Si es ultima fraccion
                        string fechaUltimaliq = this.bdLiq.TablaLiqHistorica.Where(x => x.CodNomina.Equals(drRet.CodNomina)).Max(x => x.FechaIni).ToShortDateString();
                        // bUltimoDiaLiq is true when this group has the latest start date among
                        // all history rows of the same payroll.
                        bUltimoDiaLiq = drRet.FechaIni.ToShortDateString().Equals(fechaUltimaliq, StringComparison.OrdinalIgnoreCase);
                        // A split group keeps TablaLiqParcial, because ValorParcial reads the
                        // partial results just produced; otherwise that table is cleared.
                        if (!bUltimaNominaVaciones)
                            bdLiq.TablaLiqParcial.Rows.Clear();

                        for (int f = 0; f < dtFormulas.Rows.Count; f++) 
                        {
                            drFormulacion = dtFormulas[f];
                            this.sCodConcepto = drFormulacion.CodConcepto;

                            // si el valor historico es nulo entonces no existia o no tiene valor historico
                            if ((iAntValor = drFormulacion.IsValorHistNull()?1:0) > 0) 
                            {
                                // A concept without a history value is treated as 0, and iAntValor
                                // = 1 records that it had none.
                                drFormulacion.ValorHist = 0;
                                drFormulacion.Fecha = this.dtFechaFinLiq;
                            }
                            switch (drFormulacion.TipoRetAct)
                            {
                                case "C":
                                    this.CargarPorcentajeCargo();
                                    if (bUltimaNominaVaciones == true) 
                                    {
                                        // For a split group the percentage is weighted by days.
                                        // With iJSave 10 at 0.05 and dtDiasTrab 20 at 0.08,
                                        // (1.05·10 + 1.08·20) / 30 = 1.07, so a history value of
                                        // 1000 becomes 1070 before rounding.
                                        decimal dPorcTmp = ((1 + dPorcCargoParcial) * (decimal)iJSave + (1 + dPorcCargo) * dtDiasTrab) / (iJSave + (decimal)dtDiasTrab);
                                        drFormulacion.Valor = EVROLIN.HG.Comun.Util.Redondeo(drFormulacion.ValorHist * dPorcTmp, 1);
                                    } 
                                    else
                                        drFormulacion.Valor = EVROLIN.HG.Comun.Util.Redondeo(drFormulacion.ValorHist * (1 + dPorcCargo), 1);
                                    break;
                                case "E":
                                    this.CargarPorcentajeEncargo();
                                    if (bUltimaNominaVaciones == true) 
                                    {
                                        decimal dPorcTmp = ((1 + dPorcEncargoParcial) * (decimal)iJSave + (1 + dPorcEncargo) * dtDiasTrab) / (iJSave + (decimal)dtDiasTrab);
                                        drFormulacion.Valor = EVROLIN.HG.Comun.Util.Redondeo(drFormulacion.ValorHist * dPorcTmp, 1);
                                    } 
                                    else
                                        drFormulacion.Valor = EVROLIN.HG.Comun.Util.Redondeo(drFormulacion.ValorHist * (1 + dPorcEncargo), 1);
                                    break;
                                case "P":
                                    // Type "P" needs the ratio from the base-percentage concept,
                                    // so that concept must be handled earlier, in this group or in
                                    // an earlier one of this call.
                                    if (!sPagoVacacionesAnterior)
                                        throw new ApplicationException("Error. No se puede aplicar porcentaje porque no ha sido calculado");
                                    // The ratio already includes the base. For example, a new base
                                    // of 1100 against a historical 1000 gives 1.1, so a historical
                                    // 200 becomes 220.
                                    drFormulacion.Valor = EVROLIN.HG.Comun.Util.Redondeo(drFormulacion.ValorHist * dPorcCalculado, 1);
                                    break;
                                case "R":
                                case "L":
                                    // Without history, "R" pays nothing and "L" evaluates its
                                    // formula. With history, an "L" row is changed to "R" on the
                                    // formula row itself before its formula is evaluated.
                                    if (iAntValor > 0)
                                    {
                                        if (drFormulacion.TipoRetAct == "R")
                                            drFormulacion.Valor = 0;
                                        if (drFormulacion.TipoRetAct == "L")
                                            drFormulacion.Valor = DoEvaluate(drFormulacion.Formula, System.DBNull.Value);
                                    }
                                    else 
                                    {
                                        if (drFormulacion.TipoRetAct == "L")
                                            drFormulacion.TipoRetAct = "R";
                                        
                                        drFormulacion.Valor = DoEvaluate(drFormulacion.Formula, System.DBNull.Value);

                                        // When the new value falls below history outside a split
                                        // group, an income concept gets priority 1 and a deduction
                                        // gets a negative priority of the same size.
                                        if (bUltimaNominaVaciones == false)
                                            if (drFormulacion.Valor - drFormulacion.ValorHist < 0) 
                                            {
                                                if (drFormulacion.TipoConcepto == "I")
                                                    drFormulacion.PrioridadDescuento = 1;
                                                else if (drFormulacion.TipoConcepto == "D")
                                                    drFormulacion.PrioridadDescuento = -Math.Abs(drFormulacion.PrioridadDescuento);
                                            }
                                    }
                                    // The base-percentage concept sets the ratio used by type "P".
                                    // A zero history value throws, and that includes a base
                                    // concept that had no history.
                                    if (this.sCodConcepto == this.sCodConceptoBasePorcentaje) 
                                    {
                                        if (drFormulacion.ValorHist == 0)
                                            throw new ApplicationException("Error. Valor de concepto divisor es 0 para el calculo del porcentaje de incremento para retroactivo");
                                        // In a split group the partial value is added to the new
                                        // value before dividing, so the ratio covers the whole
                                        // payroll.
                                        if (bUltimaNominaVaciones == true)
                                            dPorcCalculado = (drFormulacion.Valor + ValorParcial(drFormulacion.CodConcepto)) / drFormulacion.ValorHist;
                                        else
                                            dPorcCalculado = (drFormulacion.Valor) / drFormulacion.ValorHist;
                                        sPagoVacacionesAnterior = true;
                                    }
                                    break;
                                case "B": // Ultimo Basico
                                    // For a split group, subtracting the partial value here and
                                    // adding it back below leaves the concept equal to its history
                                    // value.
                                    if (bUltimaNominaVaciones == true)
                                        drFormulacion.Valor = drFormulacion.ValorHist - this.ValorParcial(this.sCodConcepto);
                                    else
                                        drFormulacion.Valor = drFormulacion.ValorHist;
                                    break;
                            }
                        } // For

                        // For a split group, every concept gets its partial value added, and the
                        // lower-than-history priority rule is applied to the combined values.
                        if (bUltimaNominaVaciones == true) 
                        {
                            for (int f = 0; f < this.dtFormulas.Rows.Count; f++) 
                            {
                                drFormulacion = this.dtFormulas[f];
                                drFormulacion.Valor += (this.ValorParcial(drFormulacion.CodConcepto));

                                if (drFormulacion.Valor - drFormulacion.ValorHist < 0) 
                                {
                                    if (drFormulacion.TipoConcepto == "I")
                                        drFormulacion.PrioridadDescuento = 1;
                                    else if (drFormulacion.TipoConcepto == "D")
                                        drFormulacion.PrioridadDescuento = -Math.Abs(drFormulacion.PrioridadDescuento);
                                }
                            }
                        }

                        // The group is saved and TablaLiqFraccion is cleared, so the next group
                        // starts with no fraction rows.
                        this.GuardarLiquidacionRetroActivo();

                        bdLiq.TablaLiqFraccion.Rows.Clear();
                    }
                }
            } 
            catch (ApplicationException ae) 
            {
                UtilHG.EventoCatch(ae);
                iErrorLiq++;
                // Errors stop the rest of this record's history; they are counted and stored with
                // the active concept and token. The closing audit entry below is still written.
                bdLiq.InsertarMensaje(iCodProceso, bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina), "E", $"[{this.sCodConcepto}][{sToken}]{ae.Message}", this.sCodNomina, "");
            } 
            catch (Exception e) 
            {
                UtilHG.EventoCatch(e);
                iErrorLiq++;
                bdLiq.InsertarMensaje(iCodProceso, bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina), "E", $"[{this.sCodConcepto}][{sToken}]{e.ToString()}", this.sCodNomina,"");
            }
            Msj = $"Fin CodProceso={this.iCodProceso}, CodNomina={this.sCodNomina},";
            Motor.Auditoria.Pista(dCodEmpleado, "CL", "Liquidacion", "E", Msj);
        }
        /// <summary>
        /// Marks the matching rows for inclusion or exclusion and writes an audit entry. It returns
        /// a count message; for example, 3 rows with Incluir false give "3 registros Excluido(s)".
        /// </summary>
        public string ProgramarMultiPeriodo(string CodNomina, decimal CodProcesoLiquidacionDet, DateTime FechaIni, DateTime FechaFin, bool Incluir)
        {
            int iRowAfected = 0;
            iRowAfected = bdLiq.ProgramarMultiPeriodo(CodNomina, CodProcesoLiquidacionDet, FechaIni, FechaFin, Incluir);
            Motor.Auditoria.Pista("CL", "Sentencia", "U", $"ProgramarSentencia({CodNomina}, {CodProcesoLiquidacionDet}, {FechaIni}, {FechaFin}, {Incluir}");
            string sResult = iRowAfected.ToString() + " registros " + (Incluir ? "Incluido(s)" : "Excluido(s)");
            return sResult;
        }

        /// <summary>
        /// Clips the given range to the current fraction dtFechaIniLiq to dtFechaFinLiq and counts
        /// days with DiferenciaDias. For example, a fraction from the 1st to the 30th and a range
        /// from the 20th to the 10th of the next month give the 20th to the 30th.
        /// </summary>
        private decimal DiferenciaDiasFraccion(DateTime FechaIni, DateTime FechaFin) 
        {
            DateTime dtFechaIni = FechaIni <= dtFechaIniLiq ? dtFechaIniLiq : FechaIni;
            DateTime dtFechaFin = FechaFin >= dtFechaFinLiq ? dtFechaFinLiq : FechaFin;

            // A range that does not overlap the fraction returns 0 instead of calling the day
            // counter.
            if (dtFechaIni <= dtFechaFin)
                return EVROLIN.HG.Comun.Fecha.DiferenciaDias(dtFechaIni, dtFechaFin);
            else
                return 0;
        }

        /// <summary>
        /// Clips the range exactly like DiferenciaDiasFraccion but counts days with
        /// DiferenciaDias2; it also returns 0 when there is no overlap.
        /// </summary>
        private decimal DiferenciaDiasFraccion2(DateTime FechaIni, DateTime FechaFin) 
        {
            DateTime dtFechaIni = FechaIni <= dtFechaIniLiq ? dtFechaIniLiq : FechaIni;
            DateTime dtFechaFin = FechaFin >= dtFechaFinLiq ? dtFechaFinLiq : FechaFin;

            if (dtFechaIni <= dtFechaFin)
                return EVROLIN.HG.Comun.Fecha.DiferenciaDias2(dtFechaIni, dtFechaFin);
            else
                return 0;
        }
    }
}
