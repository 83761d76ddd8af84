/*
 * Recalculates payroll liquidations for vinculaciones over date ranges that span several periods,
 * and recalculates historical liquidations retroactively. LiqMultiPeriodoVinculaciones walks a
 * loaded list and hands each row to LiqMultiPeriodoVinculacion. That method builds the monthly and
 * additional-process periods through CargarPeriodos, splits each period into fractions, matches
 * each fraction to its VinculacionDet row, then evaluates and saves formulas. LiquidarRetroActivo
 * regroups historical rows by nomina and start date and rescales each concept by a cargo or
 * encargo ratio, a re-evaluated formula or a base percentage. All methods communicate through
 * shared instance fields and bdLiq tables, and an error in one vinculacion becomes a stored
 * message plus an iErrorLiq increment instead of stopping the batch.
 */
using System;
using System.Linq;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using System.Data.SqlClient;

namespace EvbeLio.CL.Proceso
{
    public partial class EvaluadorProPrc : BasePrc 
    {
        public void LiqMultiPeriodoVinculaciones()
        {
            // Holds the number of rows in the loaded list; it is both the loop bound and the
            // divisor of the progress percentage.
            int iReg = 0;


            // Reset to -1 so that the first vinculacion of the batch never matches a previous one.
            dNumVincAnt = -1;
            // Both insolvency settings are read once per batch into fields, so every vinculacion
            // processed in this run sees the same values.
            liquidacionInsolvencia = Motor.LeerConfiguracion(6886, "N"); ;
            codConceptoInsolvencia = Motor.LeerConfiguracion(6557, "ND"); ;

            try
            {
                // Marks the process as running with 0% before the list is loaded, so a failure
                // while loading still leaves a status that can be overwritten with "E".
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cargando vinculaciones a liquidar", 0, false);

                // Fills bdLiq.TablaMultiPeriodoLista with the rows to liquidate, using the current
                // process option, list, erroneous-only flag, process code and nomina.
                bdLiq.CargarMultiPeriodoLista(sProcOpcion, sProcLista, bErroneos, (int)iCodProceso, sCodNomina,"P");
                iReg = bdLiq.TablaMultiPeriodoLista.Rows.Count;

                // iIniciarEn is a 1-based resume position: a value of 1 starts at row 0, and a
                // value of 5 skips the first four rows.
                for (int row = iIniciarEn - 1; row < iReg; row++)
                {

                    // Cancellation is checked before each row, so the current vinculacion always
                    // finishes and only the remaining rows are skipped.
                    if (bCancelarProceso) { break; }

                    EvbeLio.CL.BD.LiquidacionDs.MultiPeriodoListaRow drM = bdLiq.TablaMultiPeriodoLista[row];
                    // The called method catches its own errors and only increments iErrorLiq, so
                    // one failing vinculacion does not end the loop.
                    LiqMultiPeriodoVinculacion(drM.NumVinculacion, drM.FechaIni, drM.FechaFin, drM.CodSentencia);

                    // The percentage uses integer division: after row index 2 of 7 rows it is
                    // 3*100/7 = 42. iReg cannot be zero here, because the loop body only runs when
                    // rows exist.
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", string.Format("Liquidado retroactivo {0}({1} de {2}). Errores={3}", drM.NumVinculacion, row + 1, iReg, iErrorLiq), (row + 1) * 100 / iReg, false);
                }

                // A terminal "T" status is written in both cases; only the text and the percentage
                // tell a cancelled run from a completed one.
                if (bCancelarProceso)
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso Cancelado", 0, false);
                else
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Terminado", 100, false);
            }
            catch (ApplicationException ex) { prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ex.Message, 0, false); }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged and stored with their full ToString text, while
                // ApplicationException above stores only its message.
                UtilHG.EventoCatch(ex);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", ex.ToString(), 0, false);
            }
        }

        /// <summary>
        /// Liquidates one vinculacion over FechaIni..FechaFin under the given sentencia. It loads
        /// the vinculacion, the sentencia and the periods, deletes earlier results for this nomina
        /// and process, then evaluates and saves every fraction of every period. Failures are
        /// stored as messages and are never rethrown.
        /// </summary>
        private void LiqMultiPeriodoVinculacion(decimal NumVinculacion,  System.DateTime FechaIni, System.DateTime FechaFin, string CodSentencia)
        {

            // Fresh working objects are created for every vinculacion so that no state from the
            // previous one leaks into its formulas.
            InstanciarObjetos();

            // Cleared so that an error raised before any concept is evaluated is not tagged with
            // the previous vinculacion's concept or token.
            sCodConcepto = "";
            sToken = "";

            try
            {
                // Both the field and bdLiq need the number, because later bdLiq loads read it from
                // their own property.
                dNumVinculacion = NumVinculacion;
                bdLiq.NumVinculacion = NumVinculacion;
                // Loads the vinculacion row; an empty result aborts this vinculacion with a stored
                // message.
                bdLiq.CargarVinculacion(1, false);

                if (bdLiq.TablaVinculacion.Rows.Count == 0)
                    throw new ApplicationException("No existen datos de Vinculacion");

                drVinculacion = bdLiq.TablaVinculacion[0];


                // Verificar si Funcio.
                bdLiq.FechaIngreso = drVinculacion.FechaIngresoEmpresa;
                // Both entry dates are kept in fields for later formula symbols; the company entry
                // date is also given to bdLiq.
                dtFechaIngreso = drVinculacion.FechaIngresoEmpresa;
                dtFechaIngresoNomina = drVinculacion.FechaIngresoNomina;

                bdLiq.CodEmpleado = drVinculacion.CodEmpleado;
                // Kept in a field for the audit entries and for comparison with the previous
                // employee.
                dCodEmpleado = drVinculacion.CodEmpleado;


                // Cargar Ultimo Rango de la Puedad Liquidada

                if (!CodEmpleadoAnt.Equals(dCodEmpleado))
                    LastOne = bdLiq.VinculacionesListado(dCodEmpleado, dtFechaIniFrec, dtFechaFinFrec);  
                
                // Recorded on every call, so the next vinculacion reloads LastOne only if it
                // belongs to a different employee. When LastOne is reloaded it uses dtFechaIniFrec
                // and dtFechaFinFrec, which still hold the values left by the previous
                // vinculacion, because this method sets them only further down.
                CodEmpleadoAnt = dCodEmpleado;

                // The start audit entry is written only after the vinculacion has loaded, so a
                // vinculacion with no data leaves just an error message.
                string msg = string.Format("Inicio CodProceso = {0}", iCodProceso);
                Motor.Auditoria.Pista(drVinculacion.CodEmpleado, "CL", "Liquidacion", "E", msg);


                // Cargar Sentencia
                bdLiq.CargarDatosSentencia(NumVinculacion, CodSentencia);

                // A sentencia row is required; its CodConceptoGrupo seeds the monthly periods, and
                // its adjustment table drives the interest correction at the end.
                if (bdLiq.TablaSentencia.Rows.Count == 0)
                    throw new ApplicationException("No existe sentencia de la vinculacion");
                // Only the first sentencia row is used.
                EvbeLio.CL.BD.LiquidacionDs.SentenciaRow drSentencia = bdLiq.TablaSentencia[0];

                //Crear Tanla con lineas de los meses a liquidar

                CargarPeriodos(FechaIni, FechaFin, drSentencia.CodConceptoGrupo);

                // Cargar los period apra saber el ultimo

                if (bdLiq.TablaPeriodos.Rows.Count == 0)
                    throw new ApplicationException("No existen periodos a liquidar de vinculacion");
                // A view sorted by FechaIni finds the latest period, because the table holds
                // monthly rows followed by additional-process rows in insertion order, not by
                // date.
                System.Data.DataView dv = new DataView(bdLiq.TablaPeriodos, "", "FechaIni", DataViewRowState.CurrentRows);
                // The last row of the sorted view is the period with the latest start date.
                EvbeLio.CL.BD.LiquidacionDs.PeriodosRow drP = (EvbeLio.CL.BD.LiquidacionDs.PeriodosRow)dv[dv.Count - 1].Row;
                // These values are overwritten for each period inside the loop below; after the
                // loop they hold the last period in table order.
                dtFechaIniFrec = drP.FechaIni;
                dtFechaFinFrec = drP.FechaFin;



                // Si es la primera linea del cursor Inicializar variables en cada registro
                IniciarLiquidarVinculacion();

                // Borrar Anteriores Liquidaciones
                bdLiq.EliminarLiquidacion(sCodNomina, iCodProceso);
                // Earlier liquidations and messages for this nomina and process are deleted only
                // after the vinculacion, sentencia and periods have been checked, so those
                // failures keep the previous results.
                bdLiq.EliminarMensaje(iCodProceso, sCodNomina);

                // Periods are processed in table order: all monthly rows first, then any
                // additional-process rows.
                for (int i = 0; i < bdLiq.TablaPeriodos.Rows.Count; i++)
                {
                    // The sorted view is no longer needed, so drP is reused for the unsorted table
                    // rows.
                    drP = bdLiq.TablaPeriodos[i];

                    dtFechaIniLiq = drP.FechaIni;
                    dtFechaFinLiq = drP.FechaFin;
                    dtFechaNomina = drP.FechaNomina;
                    sCodConceptoGrupo = drP.CodConceptoGrupo;
                    // Monthly rows carry process 1, and additional rows carry the CodProceso of
                    // their additional process.
                    iCodProcedencia = (enumProcedenciaL)drP.CodProceso;

                    // The frequency dates follow the current period so that the helpers used below
                    // see the period being liquidated.
                    dtFechaIniFrec = dtFechaIniLiq;
                    dtFechaFinFrec = dtFechaFinLiq;
                    // Reloads the VinculacionDet rows that cover this period; the fraction search
                    // below walks this table.
                    bdLiq.CargarVinculacionDet(dtFechaIniLiq, dtFechaFinLiq, iCodProceso, false);
                    if (bdLiq.TablaVinculacionDet.Rows.Count == 0)
                        throw new ApplicationException("No existen datos de Vinculacion Detalle");

                    //FechaIni menor liq debe ser mayor que fecha ini rango
                    if (FechaIni > dtFechaIniLiq) dtFechaIniLiq = FechaIni;

                    // Fraccionar Periodo en los meses que corresponden
                    FraccionarLiquidacion();

                    // The fractions are visited in FechaIni order.
                    dv = new DataView(dtLiqFraccion, "", "FechaIni", DataViewRowState.CurrentRows);
                    EvbeLio.CL.BD.LiquidacionDs.LiqFraccionRow drLF;
                    // posicion is reset once per period but not per fraction, so each fraction's
                    // search resumes at the detail row that matched the previous fraction.
                    int posicion = 0;
                    DateTime FechaVinFin;
                    for (int ivf = 0; ivf < dv.Count; ivf++)
                    {
                        drLF = (EvbeLio.CL.BD.LiquidacionDs.LiqFraccionRow)dv[ivf].Row;
                        dtFechaIniLiq = drLF.FechaIni;
                        dtFechaFinLiq = drLF.FechaFin;
                        // The cut-off date for this fraction is its own end date.
                        dtFechaCorte = dtFechaFinLiq;

                        // Cargar Vinculacion Det
                        for (; posicion < bdLiq.TablaVinculacionDet.Rows.Count; posicion++)
                        {
                            drVinculacionDet = bdLiq.TablaVinculacionDet[posicion];
                            // An open-ended detail row, one with a null FechaFin, is treated as
                            // running until 1 January 2099.
                            FechaVinFin = new DateTime(2099, 1, 1);
                            if (!drVinculacionDet.IsFechaFinNull()) FechaVinFin = drVinculacionDet.FechaFin;
                            // Matches the first detail row that starts on or before the fraction
                            // start and ends on or after it.
                            if (drVinculacionDet.FechaIni <= drLF.FechaIni && FechaVinFin >= drLF.FechaIni)
                            {
                                break;   //Buscamos la fecha que corresponda a intervalor del registro liqFraccion
                            }
                        }
                        // If no row matches, drVinculacionDet keeps the last row examined, so the
                        // start-date check below is the only guard against using it.
                        dVinculacionDet = drVinculacionDet.VinculacionDet;
                        // This throws only when the chosen detail starts after the fraction. A
                        // detail row that ended before the fraction does not trigger it.
                        if (drVinculacionDet.FechaIni > dtFechaIniLiq)
                            throw new ApplicationException(
                                 string.Format("No existen datos de VinculacionDet para {0}",
                                     dtFechaIniLiq.ToShortDateString()));

                        // Per-fraction initialisation runs before the esquema is set and before
                        // symbols and formulas are loaded for this fraction.
                        IniciarLiquidarFraccion();

                        // The esquema comes from the matched detail row, so a change of esquema
                        // within a period is picked up fraction by fraction.
                        dCodEsquema = (int)drVinculacionDet.CodEsquema;
                        bdLiq.CodEsquema = drVinculacionDet.CodEsquema;
   
                        // The order matters: symbols, then the formulation for the esquema and
                        // concept group, then novelties, then variables as of the fraction end,
                        // then evaluation and saving.
                        CargarSimbolosVinculacion();
                        CargarFormulacion(dCodEsquema, sCodConceptoGrupo);

                        CargarNovedades();

                        CargarVariables(dtFechaFinLiq);
 
                        EvaluarFormulas();

                        // Cleared so that a failure while saving is not reported under the last
                        // evaluated concept.
                        sCodConcepto = "";
                        GuardarLiquidacion();

                    }
                }


                // The interest correction runs once per vinculacion, after all periods, and only
                // when the sentencia row's second column is not null. It covers concept types 'I',
                // 'D' and 'A' up to FechaFin.
                if (!drSentencia.IsNull(1)) bdLiq.AplicarCorreccionIntereses(NumVinculacion,sCodNomina, "'I', 'D', 'A'", FechaFin, drSentencia.CodTablaAjuste);

                // The end audit entry is written only when the whole vinculacion succeeds.
                msg = string.Format("Fin CodProceso={0}, CodNomina={1},", iCodProceso, sCodNomina);
                Motor.Auditoria.Pista(dCodEmpleado, "CL", "Liquidacion", "E", msg);
            }
            catch (ApplicationException ex)
            {
                // The message is tagged with the concept and token active when the failure
                // happened, and gets the sequence number returned by MaxSecuenciaMensaje.
                UtilHG.EventoCatch(ex);
                iErrorLiq++;
                bdLiq.InsertarMensaje(iCodProceso, bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina), "E", string.Format("[{0}][{1}]{2}", sCodConcepto, sToken, ex.Message), sCodNomina, "");
  
            }
            catch (Exception ex)
            {
                // Same handling as above, but the stored text includes the full exception detail.
                UtilHG.EventoCatch(ex);
                iErrorLiq++;
                decimal dNumMensaje = bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina);
                bdLiq.InsertarMensaje(iCodProceso, dNumMensaje, "E", string.Format("[{0}][{1}]{2}", sCodConcepto, sToken, ex.ToString()), sCodNomina, "");
            }

        }

        // Carga la tabla PeriodosTabla incluyendo los meses necesarios con los 
        // esquemas y la data necesaaria para aplicar las formulas con los parametros correspondientes
        private void CargarPeriodos(DateTime FechaIni, DateTime FechaFin, String CodConceptoGrupoInicial)
        {
            // Both limits are moved to the first day of their month. For example, 15 March 2020 to
            // 10 June 2020 gives 1 March and 1 June, which produces four monthly rows.
            DateTime FechaIniAux = new DateTime(FechaIni.Year, FechaIni.Month, 1);

            DateTime FechaFinAux = new DateTime(FechaFin.Year, FechaFin.Month, 1);


            // Detail rows are loaded from the first day of the start month to the first day of the
            // end month; they decide which additional processes apply.
            bdLiq.CargarVinculacionDet(FechaIniAux, FechaFinAux, iCodProceso, false);
            if (bdLiq.TablaVinculacionDet.Rows.Count == 0)
                throw new ApplicationException("No existen datos de Vinculacion Detalle");

            DateTime FechaNomina;
            //Incluyendo periodos en la tabla Periodos a partir del Rango de fechas
            while (FechaIniAux <= FechaFinAux)
            {
                // For each monthly row, FechaFin and FechaNomina are both the month's last day: 31
                // March, 30 April, 31 May, 30 June.
                FechaNomina = new DateTime(FechaIniAux.Year, FechaIniAux.Month, DateTime.DaysInMonth(FechaIniAux.Year, FechaIniAux.Month));
                // Monthly rows use the sentencia's concept group and process code 1.
                bdLiq.TablaPeriodos.AddPeriodosRow(FechaIniAux, FechaNomina, FechaNomina, CodConceptoGrupoInicial, 1);
                // AddMonths keeps the day at 1, so the loop ends after the month of FechaFin.
                FechaIniAux = FechaIniAux.AddMonths(1);
            }

            //Buscando en la tabla VinculacionDet para agregar los proceso adicionales
            DateTime unaFecha, dtFechaFinIntervalo;
            // Each detail row contributes the additional processes configured for its esquema.
            for (int i = 0; i < bdLiq.TablaVinculacionDet.Rows.Count; i++)
            {
                drVinculacionDet = bdLiq.TablaVinculacionDet[i];
                bdLiq.CargarProcesosAdicionales(drVinculacionDet.CodEsquema);

                // An open-ended detail row is bounded by the requested FechaFin.
                dtFechaFinIntervalo = FechaFin; //Fecha de Liquidación principal
                if (!drVinculacionDet.IsFechaFinNull()) dtFechaFinIntervalo = drVinculacionDet.FechaFin;

                // This table holds the additional processes that CargarProcesosAdicionales loaded
                // for the current detail's esquema.
                EvbeLio.CL.BD.LiquidacionDs.ProcesoAdicionalDataTable dtPAdd = bdLiq.TablaProcesoAdicional;

                for (int j = 0; j < dtPAdd.Rows.Count; j++)
                {
                    // Each additional process has a cut-off month and day and a liquidation month
                    // and day.
                    EvbeLio.CL.BD.LiquidacionDs.ProcesoAdicionalRow drPA = dtPAdd[j];
                    
                    // One candidate cut-off date is built for every calendar year the detail
                    // spans. For example, a detail from 1 July 2019, open-ended, with FechaFin 10
                    // June 2021 and a cut-off of 15 December yields 15 Dec 2019 and 15 Dec 2020;
                    // 15 Dec 2021 falls after the bound.
                    for (int year = drVinculacionDet.FechaIni.Year; year <= dtFechaFinIntervalo.Year; year++)
                    {
                        // A month and day that do not form a valid date for that year make the
                        // DateTime constructor throw, which ends this vinculacion through the
                        // general handler.
                        unaFecha = new DateTime(year, int.Parse(drPA.MesCorte.ToString()), int.Parse(drPA.DiaCorte.ToString()));
                        // Only cut-off dates inside the detail's own range are added, so two
                        // detail rows never add the same year twice unless their ranges overlap.
                        if (unaFecha >= drVinculacionDet.FechaIni && unaFecha <= dtFechaFinIntervalo)
                        {
                            FechaNomina = new DateTime(year, int.Parse(drPA.MesLiquidacion.ToString()), int.Parse(drPA.DiaLiquidacion.ToString()));
                            // Additional rows are single-day periods on the cut-off date; their
                            // payroll date uses the liquidation month and day of the same year.
                            bdLiq.TablaPeriodos.AddPeriodosRow(unaFecha, unaFecha, FechaNomina, drPA.CodConceptoGrupo, int.Parse(drPA.CodProceso.ToString()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the relative change between two values that InfoCargoValor gives for a cargo and
        /// grado on a date. The result is cached under a key built from all three.
        /// </summary>
        private Decimal PorcentajeCargo(string CodCargo, string Grado, DateTime Fecha)
        {
            // Calcula y cachea % de cargo
            string sKey;
            Decimal dFin;
            Decimal dIni = 0;

            Decimal dValor;

            // The date appears in the key as a short date string, so two calls on the same day
            // share one cache entry.
            sKey = string.Format("PorcentajeCargo ({0},{1},{2})", CodCargo, Grado, Fecha.ToShortDateString());
            if (CacheFunciones.ContainsKey(sKey))
                dValor = (decimal)CacheFunciones[sKey];
            else
            {
                // The returned value is the final value; the initial value comes back through the
                // ref argument.
                dFin = bdLiq.InfoCargoValor(CodCargo, Grado, Fecha, ref dIni);
                // A zero initial value would divide by zero, so it is rejected. The entry is not
                // cached, so a later call queries again.
                if (dIni == 0)
                    throw new ApplicationException(" dBasicoAnt es cero en " + sKey);

                // For example, dIni = 1000 and dFin = 1050 give (1050 - 1000) / 1000 = 0.05, which
                // callers apply as a factor of 1.05.
                dValor = (dFin - dIni) / dIni;
                CacheFunciones.Add(sKey, dValor);
            }
            return dValor;
        }
        /// <summary>
        /// Sets dPorcCargo from the CARGO and GRADO symbols on the current fraction's end date; the
        /// "C" retroactive case uses it.
        /// </summary>
        private void CargarPorcentajeCargo()
        {
            // Se quita la Fecha.
            string sCodCargo = (String)Simbolos["CARGO"];
            string sGrado = (String)Simbolos["GRADO"];            
            dPorcCargo = PorcentajeCargo(sCodCargo, sGrado, dtFechaFinLiq);
        }
        /// <summary>
        /// Same as CargarPorcentajeCargo but for the encargo symbols; the result goes to
        /// dPorcEncargo for the "E" case.
        /// </summary>
        private void CargarPorcentajeEncargo()
        {
       
            // Se quita la Fecha.
            string sCodCargo = (String)Simbolos["ENCARGO"];
            string sGrado = (String)Simbolos["GRADOENCARGO"];
            dPorcEncargo = PorcentajeCargo(sCodCargo, sGrado, dtFechaFinLiq);
        }

        /// <summary>
        /// Counts the employee as on vacation when the periodic novelty CS_VACNS has a positive
        /// value on the given date.
        /// </summary>
        private Boolean EstaEnVacaciones(DateTime FechaCorte)
        {
            return bdLiq.NovPeriodicaValor(CS_VACNS, FechaCorte) > 0;
        }

        /// <summary>
        /// Returns the partial-liquidation value of a concept, or 0 when the partial table has no
        /// row for it.
        /// </summary>
        private Decimal ValorParcial(string CodConcepto)
        {
            EvbeLio.CL.BD.FormulaLiqDs.LiqParcialRow drParcial = bdLiq.TablaLiqParcial.FindByCodConcepto(CodConcepto);
            if (drParcial == null) return 0;
            return drParcial.Valor;
        }



        /// <summary>
        /// Recalculates the historical liquidation rows of one vinculacion between FechaIni and
        /// FechaFin. Consecutive rows with the same nomina and start date form a group, and each
        /// concept in the group is rescaled by its TipoRetAct and saved when the group ends. When a
        /// group starts before the current detail row, the span before the detail is first
        /// liquidated as NominaParcial, and the two parts are blended by days.
        /// </summary>
        private void LiquidarRetroActivo(Decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {

            string msg;
            bool bRetFraccionado, bRetFraccionadoSig;
            DateTime dtFechaRetAct, dtFechaVinIni, dtFechaVinFin;
            // Identifies the current group as CodNomina followed by the short FechaIni; an empty
            // key forces the first row to open a group.
            string sKeyRetVac = "";
            DateTime dtFechaOldREt = new DateTime(1900, 1, 1);
            bool bIsVacRetro = false;
            // Stays false until the base-percentage concept has been evaluated; "P" concepts need
            // it.
            bool bdifePorcRet = false;
            // Kept across groups within one call, so a "P" concept uses the ratio computed most
            // recently.
            decimal porcentajeIncremento = 1;
            // Days in the partial span before the detail change; the result is the weight of the
            // partial percentages in the blend.
            int iDiasTranscurridos = 0;
            int iDiasTotal = 0;

            InstanciarObjetos();

            try
            {

                sCodConcepto = "";
                sToken = "";

                dtFechaIniRetroactivo = FechaIni;

                dtFechaRetAct = new DateTime(1900, 1, 1);

                dtFechaVinFin = new DateTime(1900, 1, 1);
                dtFechaVinIni = new DateTime(1900, 1, 1);

                bdLiq.NumVinculacion = NumVinculacion;

                // Zeroed first so that a failure before the vinculacion loads writes the end audit
                // entry with employee 0 instead of the previous employee.
                dCodEmpleado = 0;
                // fin para verificar cuando se cambi o la vinc
                dNumVincAnt = dNumVinculacion;
                dNumVinculacion = NumVinculacion;

                // Si el proceso es multiperido, no se carga para que lo lea de
                // las sentencias
                if (iCodProceso == enumProcesoL.RetroActivoVacResolucion ) 
                    bdLiq.CargarVinculacionRetroactivo(2, true);
                // The load arguments depend on the process code; for any other process code none
                // of these loads runs.
                if (iCodProceso == enumProcesoL.RetroFecAjuste) bdLiq.CargarVinculacionRetroactivo(1, false);
                if (iCodProceso == enumProcesoL.Retroactivo) bdLiq.CargarVinculacionRetroactivo(2, false);

                // Se debe cargar por vinculacion detalle
                if (bdLiq.TablaVinculacion.Rows.Count == 0)
                    throw new ApplicationException("No existen datos de Vinculacion");

                drVinculacion = bdLiq.TablaVinculacion[0];
                // esto es para capturar el seleccionado para los ciclos
                dCodEmpleado = drVinculacion.CodEmpleado;


                // CodEmpleadoAnt is updated on every call, even when LastOne is not reloaded.
                if (!CodEmpleadoAnt.Equals(dCodEmpleado))
                    LastOne = bdLiq.VinculacionesListado(dCodEmpleado, dtFechaIniFrec, dtFechaFinFrec); CodEmpleadoAnt = dCodEmpleado;
                msg = string.Format("Inicio CodProceso={0}", iCodProceso);
                Motor.Auditoria.Pista(dCodEmpleado, "CL", "Liquidacion", "E", msg);


                bdLiq.FechaIngreso = drVinculacion.FechaIngresoEmpresa;
                dtFechaIngreso = drVinculacion.FechaIngresoEmpresa;
                dtFechaIngresoNomina = drVinculacion.FechaIngresoNomina;

                bdLiq.CodEmpleado = drVinculacion.CodEmpleado;

                // The payroll date is taken from the current frequency end date.
                dtFechaNomina = dtFechaFinFrec;

                // Details are loaded from the first day of FechaIni's month so that a detail
                // starting earlier in that month is found.
                bdLiq.CargarVinculacionDet(new DateTime(FechaIni.Year, FechaIni.Month, 1), FechaFin, iCodProceso, false);
                if (bdLiq.TablaVinculacionDet.Rows.Count == 0)
                    throw new ApplicationException("No existen datos de VinculacionDet");

                // Si es la primera linea del cursor Inicializar variables en cada registro
                IniciarLiquidarVinculacion();

                // comprobar si el retiro del empleado esta dentro de la fecha de liq retroactivo
                bLiqDef = false;
                // bLiqDef is true only when a retirement is confirmed with "S" and its date lies
                // within FechaIni..FechaFin.
                if (!drVinculacion.IsRetiroFechaNull() && !drVinculacion.IsRetiroConfirmadoNull())
                    if (drVinculacion.RetiroConfirmado == "S" && drVinculacion.RetiroFecha >= FechaIni && drVinculacion.RetiroFecha <= FechaFin)
                        bLiqDef = true;

                if (dNumVincAnt != dNumVinculacion)
                {
                    // Borrar Anteriores Liquidaciones 
                    // En lugar de hacer la liquidacion con try catch,
                    // se validan los registros y despues se hacen los deletes
                    // de esta forma si ocurre algun error previo, no se pierden
                    // las liquidaciones anteriores.
                     bdLiq.EliminarLiquidacion(sCodNomina, iCodProceso);
                     // Consecutive calls for the same vinculacion skip this deletion and keep
                     // adding to the results already stored.
                     bdLiq.EliminarMensaje(iCodProceso, sCodNomina);
                    //la secuencia en los eventos, volver a cero
                    iSec = 0;
                }

                // With no historical rows the method returns from inside the try, which also skips
                // the end audit entry below.
                bdLiq.CargarLiqHistorica(dNumVinculacion, FechaIni, FechaFin);
                if (bdLiq.TablaLiqHistorica.Rows.Count == 0) return;

                int row;
                int indVinculacionDet = 0;
                int posVinculacionDetAnt = 0;
                row = 0;
                // The first row is read before the loop; each pass then advances row and reads the
                // next row so it can detect the end of a group.
                EvbeLio.CL.BD.LiquidacionDs.LiqHistoricaRow drRet = bdLiq.TablaLiqHistorica[row];

                while (row < bdLiq.TablaLiqHistorica.Rows.Count)
                {
                    // The 1900 start values of dtFechaVinIni and dtFechaVinFin place any real date
                    // outside the range, which forces a detail lookup on the first row.
                    dtFechaRetAct = drRet.Fecha;

                    if (dtFechaRetAct < dtFechaVinIni || dtFechaRetAct > dtFechaVinFin)
                    {
                        // An open-ended detail row is treated as ending on 1 January 2099.
                        DateTime dtFechaVinFinAux = new DateTime(2099, 1, 1);

                        // Cargar Vinculacion Det
                        for (; indVinculacionDet < bdLiq.TablaVinculacionDet.Rows.Count; indVinculacionDet++)
                        {
                            drVinculacionDet = bdLiq.TablaVinculacionDet[indVinculacionDet];
                            // Records the index of the matched detail so that the vacation case
                            // can step back to the previous detail.
                            posVinculacionDetAnt = indVinculacionDet;
                            if (!drVinculacionDet.IsFechaFinNull()) dtFechaVinFinAux = drVinculacionDet.FechaFin;
                            if (drRet.Fecha <= dtFechaVinFinAux && drRet.Fecha >= drVinculacionDet.FechaIni)
                            {
                                break;   //Buscamos la fecha que corresponda a intervalor del registro liqFraccion
                            }
                        }

                        // Esquema and detail number follow the matched detail, and are overwritten
                        // per group from the historical row further down.
                        dVinculacionDet = drVinculacionDet.VinculacionDet;
                        dCodEsquema = (int)drVinculacionDet.CodEsquema;
                        bdLiq.CodEsquema = drVinculacionDet.CodEsquema;


                        //Verificar cambio de esquema o de cargo o de grado
                        dtFechaVinIni = drVinculacionDet.FechaIni;
                        // The current detail's range is cached so that later rows inside it skip
                        // the search.
                        dtFechaVinFin = dtFechaVinFinAux;
                    }

                    // A new group starts whenever the nomina or the historical start date changes.
                    if (sKeyRetVac != drRet.CodNomina + drRet.FechaIni.ToShortDateString())
                    {
                        sNominaRef = drRet.CodNomina;
                        // A historical process-1 row that began before the current detail is
                        // split, unless the employee is already on vacation on the detail start
                        // date.
                        bIsVacRetro = drRet.FechaIni < dtFechaVinIni && drRet.CodProceso == 1; //Vacaciones
                        if (bIsVacRetro)
                        {
                            bIsVacRetro = !EstaEnVacaciones(dtFechaVinIni);
                        }

                        //Para calcular cuando el retroactivo de nomina cae en periodos distintos de VinculacionDet
                        if (bIsVacRetro)
                        {
                            // The process code is saved so that it can be restored after the
                            // NominaParcial run.
                            enumProcesoL tmpProceso = this.iCodProceso;

                            // A split needs the preceding detail row; the first detail has none.
                            if (posVinculacionDetAnt == 0)
                                throw new ApplicationException(String.Format("No existe vinculacion detalle para pagos historico de {0}. ", drRet.FechaIni));
                            drVinculacionDet = bdLiq.TablaVinculacionDet[posVinculacionDetAnt - 1];

                            // The partial run covers the historical start up to the day before the
                            // current detail began, evaluated with the previous detail.
                            this.iCodProceso = enumProcesoL.NominaParcial;
                            dtFechaIniLiq = drRet.FechaIni;
                            dtFechaFinLiq = dtFechaVinIni.AddDays(-1);
                            iDiasTranscurridos = Fecha.DiferenciaDias(dtFechaIniLiq, dtFechaFinLiq);
                            dtFechaCorte = dtFechaFinLiq;
                            dCodEsquema = drRet.CodEsquema;
                            dtFechaNominaHist = drRet.FechaNomina;
                            sCodNominaHist = drRet.CodNomina;
                            // The partial percentages are cleared before the partial run; any
                            // values it leaves are blended below.
                            dPorcCargoParcial = 0;
                            dPorcEncargoParcial = 0;
                            try
                            {
                                LiquidarVincParcial(NumVinculacion, drRet.FechaIni, dtFechaFinLiq, "NOMINA");
                            }
                            finally
                            {
                                // Restored even if the partial run throws, so the outer handler
                                // stores its message under the original process code.
                                drVinculacionDet = bdLiq.TablaVinculacionDet[posVinculacionDetAnt];
                                this.iCodProceso = tmpProceso;
                            }
                        }

                        sKeyRetVac = drRet.CodNomina + drRet.FechaIni.ToShortDateString();

                        // The formulation is reloaded from the historical row's esquema for every
                        // group.
                        CargarFormulacion((decimal)drRet.CodEsquema);

                        IniciarLiquidarFraccion();

                        // In the split case the main part starts at the detail start, so the
                        // partial span and the main span do not overlap.
                        if (bIsVacRetro)
                            dtFechaIniLiq = dtFechaVinIni;
                        else
                            dtFechaIniLiq = drRet.FechaIni;

                        dtFechaFinLiq = drRet.Fecha;
                        // Days in the main span, the weight of the current percentages in the
                        // blend.
                        iDiasTotal = Fecha.DiferenciaDias(dtFechaIniLiq, dtFechaFinLiq);
                        dtFechaCorte = drRet.Fecha;
                        dCodEsquema = drRet.CodEsquema;
                        dtFechaNominaHist = drRet.FechaNomina;
                        sCodNominaHist = drRet.CodNomina;
                        CargarSimbolosVinculacion();
                        CargarNovedades();
                        CargarVariables(dtFechaFinLiq);
                        dtFechaOldREt = drRet.Fecha;
                        // Reset at the start of each group.
                        bPropRetroactivo = false;
                    }

                    // When a later dated row appears within the same group, the FDIAS symbol is
                    // reset to 0.
                    if (drRet.Fecha > dtFechaOldREt)
                    {
                        dtFechaOldREt = drRet.Fecha;
                        TablaAgregar(Simbolos, "FDIAS", 0m);
                    }


                    sCodConcepto = drRet.CodConcepto;
                    // A historical concept missing from the formulation leaves drNomina null, so
                    // the next line throws and this vinculacion ends through the general handler.
                    EvbeLio.CL.BD.FormulaLiqDs.FormulacionRow drNomina = dtFormulas.FindByCodConcepto(sCodConcepto);
                    // The historical value and date are stored on the formula row, which the
                    // switch below rescales.
                    drNomina.ValorHist = drRet.Valor;
                    drNomina.Fecha = drRet.Fecha;

                    bRetFraccionado = false;

                    row++;

                    // The group ends on the last row or when the next row's key differs; drRet
                    // then already points to the first row of the next group.
                    if (bdLiq.TablaLiqHistorica.Rows.Count == row)
                        bRetFraccionado = true;
                    else
                    {
                        drRet = bdLiq.TablaLiqHistorica[row];
                        if (sKeyRetVac != drRet.CodNomina + drRet.FechaIni.ToShortDateString())
                            bRetFraccionado = true;
                    }

                    if (bRetFraccionado)
                    {

                        // row has already advanced, so row - 1 is the last row of the closing
                        // group.
                        EvbeLio.CL.BD.LiquidacionDs.LiqHistoricaRow drRetGrupo = bdLiq.TablaLiqHistorica[row - 1];
                        // Finds the latest historical start date for this nomina across the whole
                        // table. bUltimoDiaLiq is then true only for that nomina's last group.
                        string sMaxNomina = bdLiq.TablaLiqHistorica.Where(x => x.CodNomina.Equals(drRetGrupo.CodNomina)).Max(x => x.FechaIni).ToShortDateString();

                        bUltimoDiaLiq = drRetGrupo.FechaIni.ToShortDateString().Equals(sMaxNomina, StringComparison.OrdinalIgnoreCase);

                        // In the split case the partial results are kept, because they are added
                        // to every concept below.
                        if (!bIsVacRetro) bdLiq.TablaLiqParcial.Rows.Clear();

                        for (int i = 0; i < dtFormulas.Rows.Count; i++)
                        {
                            drNomina = dtFormulas[i];
                            sCodConcepto = drNomina.CodConcepto;
                            //Consideramos conceptos que no tenga valor historico pero si formula
                            bRetFraccionadoSig = drNomina.IsValorHistNull();
                            if (bRetFraccionadoSig)
                            {
                                drNomina.ValorHist = 0;
                                drNomina.Fecha = dtFechaFinLiq;
                            }

                            switch (drNomina.TipoRetAct)
                            {
                                case "C": //Aplicamos cambio de cargo
                                    CargarPorcentajeCargo();
                                    if (bIsVacRetro)
                                    {
                                        decimal iDiasTranscurridosGeneral = iDiasTotal + iDiasTranscurridos;
                                        // Blends the two cargo factors by days. For example, 10
                                        // partial days at 0.02 and 20 main days at 0.05 give
                                        // (1.02*10 + 1.05*20)/30 = 1.04, so a ValorHist of 1000
                                        // becomes about 1040.
                                        decimal porCargo = ((1 + dPorcCargoParcial) * iDiasTranscurridos + (1 + dPorcCargo) * iDiasTotal) / iDiasTranscurridosGeneral;
                                        drNomina.Valor = Util.Redondeo(drNomina.ValorHist * porCargo, 1, 1);
                                    }
                                    else
                                    {
                                        // Without a split the whole historical value is scaled by
                                        // 1 + dPorcCargo; for example, 0.05 turns 1000 into 1050.
                                        drNomina.Valor = Util.Redondeo(drNomina.ValorHist * (1 + dPorcCargo), 1, 1);
                                    }
                                    break;
                                case "E": //Aplicamos cambio de encargo
                                    CargarPorcentajeEncargo();

                                    if (bIsVacRetro)
                                    {
                                        decimal iDiasTranscurridosGeneral = iDiasTotal + iDiasTranscurridos;
                                        // The same day-weighted blend as the cargo case, using the
                                        // encargo factors.
                                        decimal porEncargo = ((1 + dPorcEncargoParcial) * iDiasTranscurridos + (1 + dPorcEncargo) * iDiasTotal) / iDiasTranscurridosGeneral;
                                        drNomina.Valor = Util.Redondeo(drNomina.ValorHist * porEncargo, 1, 1);
                                    }
                                    else
                                    {
                                        drNomina.Valor = Util.Redondeo(drNomina.ValorHist * (1 + dPorcEncargo), 1, 1);
                                    }
                                    break;
                                case "P":
                                    // "P" concepts need the base concept to have been evaluated
                                    // earlier in dtFormulas order in this or a previous group;
                                    // otherwise the group fails.
                                    if (!bdifePorcRet)
                                        throw new ApplicationException("Error. No se puede aplicar porcentaje porque no ha sido calculado");
                                    // For example, an increment of 1.1 turns a historical 500 into
                                    // 550.
                                    drNomina.Valor = EVROLIN.HG.Comun.Util.Redondeo(drNomina.ValorHist * porcentajeIncremento, 1, 1);
                                    break;
                                case "R": //Se calcula el Retroactivo a partir de la formula Nomina
                                case "L":
                                    // Without a historical value, "R" yields 0 and "L" is
                                    // evaluated from its formula.
                                    if (bRetFraccionadoSig)
                                    {
                                        if (drNomina.TipoRetAct == "R")
                                            drNomina.Valor = 0;
                                        if (drNomina.TipoRetAct == "L")
                                            drNomina.Valor = DoEvaluate(dtFormulas[i].Formula, DBNull.Value); // Evalua grado.
                                    }
                                    else
                                    {
                                        // An "L" concept that has a historical value is changed to
                                        // "R" on the row itself and then evaluated like "R".
                                        if (drNomina.TipoRetAct == "L")
                                            drNomina.TipoRetAct = "R";
                                        drNomina.Valor = DoEvaluate(drNomina.Formula, DBNull.Value);
                                        if (!bIsVacRetro)
                                        {
                                            // When the recalculated value falls below the
                                            // historical one, income concepts get priority 1 and
                                            // deduction concepts get a negative priority.
                                            if (drNomina.Valor - drNomina.ValorHist < 0)
                                            {
                                                if (drNomina.TipoConcepto == "I")
                                                    drNomina.PrioridadDescuento = 1;
                                                else if (drNomina.TipoConcepto == "D")
                                                    drNomina.PrioridadDescuento = -Math.Abs(drNomina.PrioridadDescuento);


                                            }
                                        }
                                    }

                                    // The base concept defines the increment that later "P"
                                    // concepts use.
                                    if (sCodConcepto == sCodConceptoBasePorcentaje)
                                    {
                                        // Se calcula el porc de cambio 
                                        // de los conceptos, como el porcentaje que se ha usado 
                                        // en retroactivo es el mismo para todos los conceptos
                                        // no se tiene problema

                                        if (drNomina.ValorHist == 0) throw new ApplicationException("Error. Valor de concepto divisor es 0 para el calculo del porcentaje de incremento para retroactivo");
                                        // For example, Valor 1050, partial 50 and ValorHist 1000
                                        // give 1.1; without a split, 1050/1000 gives 1.05.
                                        if (bIsVacRetro)
                                            porcentajeIncremento = (drNomina.Valor + ValorParcial(drNomina.CodConcepto)) / drNomina.ValorHist;
                                        else
                                            porcentajeIncremento = drNomina.Valor / drNomina.ValorHist;
                                        bdifePorcRet = true;
                                    }
                                    break;
                                case "B":
                                    // In the split case "B" subtracts the partial value here, and
                                    // the loop below adds it back, so the concept ends at exactly
                                    // its historical value.
                                    if (bIsVacRetro)
                                    {
                                        drNomina.Valor = drNomina.ValorHist - ValorParcial(sCodConcepto);
                                    }
                                    else
                                        drNomina.Valor = drNomina.ValorHist;
                                    break;
                                default:  //Calculamos retroactivo a partir de valor histórico
                                    // Any other type keeps the historical value unchanged, before
                                    // partial values are added.
                                    drNomina.Valor = drNomina.ValorHist;
                                    break;
                            }
                        }

                        //A los retroactivos debemos incluir los ValorParciales
                        if (bIsVacRetro)
                        {
                            // Every concept gets its partial value added, including concepts
                            // already blended above.
                            for (int i = 0; i < dtFormulas.Rows.Count; i++)
                            {
                                drNomina = dtFormulas[i];
                                // Se operaciona cada campo con los valores parciales
                                drNomina.Valor = drNomina.Valor + ValorParcial(drNomina.CodConcepto);

                                // Se evalua el tipo de concepto para saber si se considera
                                // para el descuento de la anualidad respaldando 
                                // las posibilidades de que el parcial altere la prioridad
                                if (drNomina.Valor - drNomina.ValorHist < 0)
                                {
                                    // The sign check is repeated because adding the partial value
                                    // can change whether the concept fell below its historical
                                    // value.
                                    if (drNomina.TipoConcepto == "I")
                                        drNomina.PrioridadDescuento = 1;
                                    else if (drNomina.TipoConcepto == "D")
                                        drNomina.PrioridadDescuento = -Math.Abs(drNomina.PrioridadDescuento);
                                }
                            }
                        }



                        // The group is saved before the fraction table is cleared for the next
                        // group.
                        GuardarLiquidacionRetroActivo();

                        bdLiq.TablaLiqFraccion.Rows.Clear();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                // As in the multi-period method, the error is counted and stored as a message, and
                // the caller continues with the next vinculacion.
                iErrorLiq++;
                bdLiq.InsertarMensaje(iCodProceso, bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina), "E", string.Format("[{0}][{1}]{2}", sCodConcepto, sToken, ex.Message), sCodNomina, "");
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                iErrorLiq++;
                decimal dNumMensaje = bdLiq.MaxSecuenciaMensaje(iCodProceso, sCodNomina);
                bdLiq.InsertarMensaje(iCodProceso, dNumMensaje, "E", string.Format("[{0}][{1}]{2}", sCodConcepto, sToken, ex.ToString()), sCodNomina, "");
            }
            // The end audit entry runs after either handler, so failed vinculaciones get one too;
            // only the early return skips it.
            msg = string.Format("Fin CodProceso={0}, CodNomina={1},", iCodProceso, sCodNomina);
            Motor.Auditoria.Pista(dCodEmpleado, "CL", "Liquidacion", "E", msg);
        }


        /// <summary>
        /// Marks or unmarks records of a nomina and process detail for multi-period liquidation
        /// between two dates. It returns a count message such as "3 registros Incluido(s)" and
        /// writes an audit entry.
        /// </summary>
        public string ProgramarMultiPeriodo(string CodNomina, Decimal CodProcesoLiquidacionDet, DateTime FechaIni, DateTime FechaFin, Boolean Incluir)
        {
            int iReg = 0;
            // The data layer returns the number of affected records.
            iReg = bdLiq.ProgramarMultiPeriodo(CodNomina, CodProcesoLiquidacionDet, FechaIni, FechaFin, Incluir);
            Motor.Auditoria.Pista("CL", "Sentencia", "U", "ProgramarSentencia(" + CodNomina + ", " + CodProcesoLiquidacionDet + ", " + FechaIni + ", " + FechaFin + ", " + Incluir);

            String sMensaje = iReg.ToString() + " registros " + (Incluir ? "Incluido(s)" : "Excluido(s)");

            return sMensaje;
        }



        /// <summary>
        /// Returns the days of FechaIni..FechaFin that overlap the current liquidation range
        /// dtFechaIniLiq..dtFechaFinLiq. For example, with a liquidation of 1-31 March, a span of
        /// 15 February to 10 March is clipped to 1-10 March. A span that does not overlap returns
        /// 0.
        /// </summary>
        private Decimal DiferenciaDiasFraccion(DateTime FechaIni, DateTime FechaFin)
        {
            // Se toma el rango de liquidacion liqFraccion para
            // calcular el rango de fechas para las dias periodo, 
            // si el periodo esta dentro , entones toma el periodo, 
            // si calcula con las propiedades liq de la tabla principal
            DateTime FechaIniCalculo;
            DateTime FechaFinCalculo;
            // The later of the two start dates.
            FechaIniCalculo = ((FechaIni <= dtFechaIniLiq) ? dtFechaIniLiq : FechaIni);
            // The earlier of the two end dates.
            FechaFinCalculo = ((FechaFin >= dtFechaFinLiq) ? dtFechaFinLiq : FechaFin);

            if (FechaIniCalculo <= FechaFinCalculo)
                return Fecha.DiferenciaDias(FechaIniCalculo, FechaFinCalculo);
            else
                return 0;
        }

        /// <summary>
        /// Clips the span to the liquidation range exactly as DiferenciaDiasFraccion does, but
        /// counts the days with Fecha.DiferenciaDias2.
        /// </summary>
        private Decimal DiferenciaDiasFraccion2(DateTime FechaIni, DateTime FechaFin)
        {
            // Se toma el rango de liquidacion liqFraccion para
            // calcular el rango de fechas para las dias periodo, 
            // si el periodo esta dentro , entones toma el periodo, 
            // si calcula con las propiedades liq de la tabla principal
            DateTime FechaIniCalculo;
            DateTime FechaFinCalculo;
            // The later of the two start dates.
            FechaIniCalculo = ((FechaIni <= dtFechaIniLiq) ? dtFechaIniLiq : FechaIni);
            // The earlier of the two end dates; no overlap again returns 0.
            FechaFinCalculo = ((FechaFin >= dtFechaFinLiq) ? dtFechaFinLiq : FechaFin);

            if (FechaIniCalculo <= FechaFinCalculo)
                return Fecha.DiferenciaDias2(FechaIniCalculo, FechaFinCalculo);
            else
                return 0;
        }
    }
}
