/*
 * Deletes a payroll's liquidation results for a set of employee links (vinculaciones), either
 * whole or limited to one liquidation process, and reports progress through a process-state
 * record. The constructor reads configuration synchronously and then builds the evaluator. One of
 * the InicializarBorrarLiquidacion overloads must store the payroll, option and list and fix the
 * state record before EjecutarBorrarLiquidacion runs. Execution checks that the payroll is in
 * process or simulation, loads the affected links, and removes each link's data in its own
 * transaction through BorrarIndividual or BorrarIndividualxProceso. Failures roll back the open
 * transaction and are written to the state record with state E.
 */
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.Comun;
using System.Threading.Tasks;

namespace EvbeLio.CL.Proceso
{
    public class BorrarLiquidacionPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// These three values are set by InicializarBorrarLiquidacion. When sOpcion is "Detalle",
        /// sLista is resolved to a process code; any other option passes sLista unchanged to
        /// CargarListaVinculaciones. A second initialization on the same instance overwrites the
        /// pending request.
        /// </summary>
        private string sCodNomina;
        private string sOpcion;
        private string sLista;

        /// <summary>
        /// Code of the process-state record that every EstadoSet call in this class updates.
        /// </summary>
        private long lCodProcesoEstado;

        ProcesoEstadoPrc prcProcesoEstado;
        EvaluadorProPrc prcEvaluadorPro;
        LiquidacionConfigE Configuracion;

        public BorrarLiquidacionPrc(Motor MotorPrc) :
            base(MotorPrc)
        {
            // IniciarConfiguraciones runs on the thread pool and the constructor blocks until it
            // ends, because Configuracion must exist before EvaluadorProPrc is built below. A
            // parse failure in the settings is rethrown here as the original exception by
            // GetResult.
            var task = Task.Run(() => IniciarConfiguraciones());
            task.GetAwaiter().GetResult();
            prcProcesoEstado = new ProcesoEstadoPrc(MotorPrc);
            prcEvaluadorPro = new EvaluadorProPrc(
                Motor,
                Configuracion,
                new Dictionary<string, EvbeLio.CL.BD.FormulaLiqDs.FormulacionDataTable>(),
                "LIQUIDACION_TCL");
        }

        /// <summary>
        /// Inicializacion de Borrar Liquidacion, Crear Proceso y Valida Borrar Liquidacion
        /// </summary>
        /// <param name="CodNomina">Codigo de la nomina</param>
        /// <param name="Opcion">Opcion a borrar individual o todos los empleados</param>
        /// <param name="Lista">Lista de Vinculaciones a borrar</param>
        public long InicializarBorrarLiquidacion(string CodNomina, string Opcion, string Lista)
        {
            // The permission check comes before any field is assigned, so if Permiso throws, the
            // pending request stays as it was.
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");

            sCodNomina = CodNomina;
            sOpcion = Opcion;
            sLista = Lista;

            // Creates a new state record of type BL whose description joins the three inputs. For
            // example, payroll 5, option Detalle and list 12 give "Liquidacion = 5, Detalle = 12".
            // Its code is kept for progress updates and returned to the caller.
            lCodProcesoEstado = prcProcesoEstado.Nuevo(String.Format("Liquidacion = {0}, {1} = {2}", CodNomina, Opcion, Lista), "BL");

            return lCodProcesoEstado;
        }

        /// <summary>
        /// Variant for a state record created elsewhere: it reuses CodProceso instead of creating a
        /// record, and marks it P at 0 percent.
        /// </summary>
        public void InicializarBorrarLiquidacion(long CodProceso, string CodNomina, string Opcion, string Lista)
        {
            Motor.Seguridad.Permiso("BorrarLiquidacion", "E");

            sCodNomina = CodNomina;
            sOpcion = Opcion;
            sLista = Lista;

            lCodProcesoEstado = CodProceso;
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", 0, false);
        }

        /// <summary>
        /// The object argument is ignored; the one-object signature lets this method be passed
        /// where a single-parameter callback delegate is expected.
        /// </summary>
        public void EjecutarBorrarLiquidacion(Object o)
        {
            EjecutarBorrarLiquidacion();
        }

        /// <summary>
        /// Borrar Individual de Vinculaciones
        /// </summary>
        /// <param name="bdBorrarLiquidacion">BDBorrarLiquidacion</param>
        /// <param name="CodNomina">Codigo de la nomina</param>
        /// <param name="NumVinculacion">Numero de Vinculacion</param>
        private void BorrarIndividual(BorrarLiquidacionBD bdBorrarLiquidacion, string CodNomina, decimal NumVinculacion)
        {
            // For one link across the whole payroll, the cost-center distribution goes first and
            // then the liquidation rows. Projected rows are deleted only when
            // PensionLiquidacionPrc reports a projected pensioners payroll for this link.
            // Messages, process bases, bases and detail follow.
            bdBorrarLiquidacion.BorrarDistribucionCentroCosto(CodNomina, NumVinculacion);
            bdBorrarLiquidacion.BorrarLiquidacion(CodNomina, NumVinculacion);
            using (PensionLiquidacionPrc prcPensionLiquidacion = new PensionLiquidacionPrc(Motor))
            {
                if (prcPensionLiquidacion.EsNominaProyectadaPensionados(NumVinculacion, CodNomina))
                    bdBorrarLiquidacion.BorrarLiquidacionProyectada(CodNomina, NumVinculacion);
            }
            bdBorrarLiquidacion.BorrarLiquidacionMensaje(CodNomina, NumVinculacion);
            bdBorrarLiquidacion.BorrarLiquidacionBaseProceso(CodNomina, NumVinculacion);
            bdBorrarLiquidacion.BorrarLiquidacionBase(CodNomina, NumVinculacion);
            bdBorrarLiquidacion.BorrarLiquidacionDetalle(CodNomina, NumVinculacion);
            decimal codConceptoVP = 999; //valor prima por servicio
            decimal codConceptoVBP = 998; //valor bonificacion anticipada por servicio
            decimal codConceptoVA = 997; //valor auxilio alimentacion
            // Both data objects are disposed on leaving their using blocks even if a delete
            // throws; EjecutarBorrarLiquidacion then rolls back the open transaction.
            using (VacacionesTomadas2BD bdVacacionesTomadas = new VacacionesTomadas2BD(Motor))
            {
                using (NovOcasionalBD bdNovOcasional = new NovOcasionalBD(Motor))
                {
                    // Novelties with origin 3 are removed for each of the three concept codes, and
                    // for each code the taken-vacation detail is deleted before its header row.
                    // None of these calls receives CodNomina, so they act on the link and concept
                    // only.
                    bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", 3, codConceptoVP);
                    bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", 3, codConceptoVBP);
                    bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", 3, codConceptoVA);
                    bdVacacionesTomadas.BorrarDet(NumVinculacion, codConceptoVP);
                    bdVacacionesTomadas.Borrar(NumVinculacion, codConceptoVP);
                    bdVacacionesTomadas.BorrarDet(NumVinculacion, codConceptoVBP);
                    bdVacacionesTomadas.Borrar(NumVinculacion, codConceptoVBP);
                    bdVacacionesTomadas.BorrarDet(NumVinculacion, codConceptoVA);
                    bdVacacionesTomadas.Borrar(NumVinculacion, codConceptoVA);
                }
            }
            // Only the VP concept's vacation-right period is removed, with the P argument.
            bdBorrarLiquidacion.EliminarVacacionesDerechoPeriodo(NumVinculacion, "P", codConceptoVP);
        }

        /// <summary>
        /// Same cleanup as BorrarIndividual but tied to one liquidation process. Distribution,
        /// messages and bases are filtered by CodProceso, while the liquidation and projected rows
        /// use the sLista field as it was given. The novelty and vacation deletions below are not
        /// limited to the process.
        /// </summary>
        private void BorrarIndividualxProceso(BorrarLiquidacionBD bdBorrarLiquidacion, string CodNomina, decimal NumVinculacion, string Opcion, decimal CodProceso)
        {
            bdBorrarLiquidacion.BorrarDistribucionCentroCostoXProceso(CodNomina, NumVinculacion, CodProceso);
            bdBorrarLiquidacion.BorrarLiquidacionMensajeXProceso(CodNomina, NumVinculacion, CodProceso);
            bdBorrarLiquidacion.BorrarLiquidacionBaseProcesoXProceso(CodNomina, NumVinculacion, CodProceso);
            bdBorrarLiquidacion.BorrarLiquidacionXProceso(CodNomina, NumVinculacion, sLista);
            using (PensionLiquidacionPrc prcPensionLiquidacion = new PensionLiquidacionPrc(Motor))
            {
                if (prcPensionLiquidacion.EsNominaProyectadaPensionados(NumVinculacion, CodNomina))
                    bdBorrarLiquidacion.BorrarLiquidacionXProcesoProyectada(CodNomina, NumVinculacion, sLista);
            }
            bdBorrarLiquidacion.BorrarLiquidacionBaseXProceso(CodNomina, NumVinculacion, CodProceso);
            decimal codConceptoVP = 999; //valor prima por servicio
            decimal codConceptoVBP = 998; //valor bonificacion anticipada por servicio
            decimal codConceptoVA = 997; //valor auxilio alimentacion
            using (VacacionesTomadas2BD bdVacacionesTomadas = new VacacionesTomadas2BD(Motor))
            {
                using (NovOcasionalBD bdNovOcasional = new NovOcasionalBD(Motor))
                {
                    bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", 3, codConceptoVP);
                    bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", 3, codConceptoVBP);
                    bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", 3, codConceptoVA);
                    bdVacacionesTomadas.BorrarDet(NumVinculacion, codConceptoVP);
                    bdVacacionesTomadas.Borrar(NumVinculacion, codConceptoVP);
                    bdVacacionesTomadas.BorrarDet(NumVinculacion, codConceptoVBP);
                    bdVacacionesTomadas.Borrar(NumVinculacion, codConceptoVBP);
                    bdVacacionesTomadas.BorrarDet(NumVinculacion, codConceptoVA);
                    bdVacacionesTomadas.Borrar(NumVinculacion, codConceptoVA);
                }
            }
            bdBorrarLiquidacion.EliminarVacacionesDerechoPeriodo(NumVinculacion, "P", codConceptoVP);
        }

        public void EjecutarBorrarLiquidacion()
        {
            try
            {
                using (BorrarLiquidacionBD bdBorrarLiquidacion = new BorrarLiquidacionBD(Motor))
                {
                    // Only a payroll in process or in simulation may be cleared. Otherwise the
                    // ApplicationException reaches the first catch, and only its message is
                    // written to the state record.
                    if (!bdBorrarLiquidacion.EsNominaEnProceso(sCodNomina) &&
                    !bdBorrarLiquidacion.EsNominaEnSimulacion(sCodNomina))
                        throw new ApplicationException("No se pueden borrar liquidaciones que no esten en proceso o simulacion");

                    //Pasa los datos al Objeto
                    decimal CodProceso = 0;
                    // With Detalle, sLista names a liquidation inside the payroll; it is
                    // translated to a process code, and the links are loaded by that code's text.
                    // If neither initializer ran, sOpcion is null and this Equals call throws into
                    // the general catch.
                    if (sOpcion.Equals("Detalle"))
                    {
                        CodProceso = bdBorrarLiquidacion.ObtenerCodProceso(sCodNomina, sLista);
                        bdBorrarLiquidacion.CargarListaVinculaciones(sCodNomina, sOpcion, CodProceso.ToString());
                    }
                    else
                        bdBorrarLiquidacion.CargarListaVinculaciones(sCodNomina, sOpcion, sLista);


                    //Barra de Estado
                    int iCount = 0;
                    // Each link gets its own transaction, so an error rolls back only the current
                    // link while earlier links stay deleted. Column 0 must hold a decimal or the
                    // cast throws. An empty table skips the loop and goes straight to the finished
                    // state.
                    foreach (DataRow drVinculacion in bdBorrarLiquidacion.dtVinculaciones.Rows)
                    {
                        Motor.BeginTransaction();
                        if (sOpcion.Equals("Detalle"))
                            BorrarIndividualxProceso(bdBorrarLiquidacion, sCodNomina, (decimal)drVinculacion[0], sOpcion, CodProceso);
                        else
                            BorrarIndividual(bdBorrarLiquidacion, sCodNomina, (decimal)drVinculacion[0]);
                        Motor.CommitTransaction();
                        iCount++;
                        // Progress uses integer division before the cast: 1 of 3 links gives
                        // 1*100/3 = 33, 2 of 3 gives 66 and 3 of 3 gives 100.
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", String.Format(" Eliminando datos de {0}({1} de {2})", drVinculacion[0].ToString(), iCount, bdBorrarLiquidacion.dtVinculaciones.Rows.Count), (decimal)((iCount) * 100 / (bdBorrarLiquidacion.dtVinculaciones.Rows.Count)), false);
                    }
                }

                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", String.Format(" Proceso de borrado de liquidacion terminado"), 100, false);

            }
            catch (ApplicationException ex)
            {
                // ApplicationException, raised here by the payroll-state check, records just its
                // message. A rollback happens only if a transaction is still open.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                UtilHG.EventoCatch(ex);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + ex.Message, 0, false);
            }
            catch (Exception ex)
            {
                // Any other error records ex.ToString(), which adds the type and stack trace,
                // after the same rollback and logging.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                UtilHG.EventoCatch(ex);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + ex.ToString(), 0, false);
            }
        }

        /// <summary>
        /// Reads the liquidation settings by numeric key and packs them into Configuracion in the
        /// constructor order of LiquidacionConfigE. Decimal.Parse and int.Parse throw on
        /// non-numeric stored values, and that exception reaches the constructor.
        /// </summary>
        private async Task IniciarConfiguraciones() 
        {
            #region config

            decimal dValorMaximo = Decimal.Parse((await Motor.LeerConfiguracionAsync(1163, "1000000000")).ToString());

            string sMetodoVacAnualOMensual = await Motor.LeerConfiguracionAsync(6049, "S");

            string[] Palabra = (await Motor.LeerConfiguracionAsync(6101, "N")).Split(',');

            // Flags built with Equals("S", OrdinalIgnoreCase) treat "s" and "S" as true; any other
            // text, including empty, is false.
            bool bAplicarDobleLimite = (await Motor.LeerConfiguracionAsync(1225, "N")).Equals("S", StringComparison.OrdinalIgnoreCase);

            string sFechaAplicacionLimite = await Motor.LeerConfiguracionAsync(1224, "2000/01/01");

            string sMensajeNeto = await Motor.LeerConfiguracionAsync(6098, "Precaucion. Empleado liquidado en neto cero (0)");

            string sNoPropConcepto = await Motor.LeerConfiguracionAsync(122, "");

            string sSumaEgresos = await Motor.LeerConfiguracionAsync(6131, "N");

            bool bVacacionesAnticiparPago = (await Motor.LeerConfiguracionAsync(137, "S")).Equals("S", StringComparison.OrdinalIgnoreCase);

            string sDiasNoJust = await Motor.LeerConfiguracionAsync(6143, "1");
	        decimal NumDiasNoJustificados = (decimal)int.Parse(sDiasNoJust);

            // Key 6049 is read twice: once as raw text above and here as a flag that is true only
            // when the value is N. Key 137 is likewise read twice into two flags that are both
            // true on S.
            bool bBorrarVacDerecho = (await Motor.LeerConfiguracionAsync(6049, "S")).Equals("N", StringComparison.OrdinalIgnoreCase);

            int iPeriodosAtras = int.Parse(await Motor.LeerConfiguracionAsync(1035, "2"));

            decimal dDiasConfigurados = decimal.Parse(await Motor.LeerConfiguracionAsync(1067, "360"));

            bool esAnticipado = (await Motor.LeerConfiguracionAsync(137, "S")).Equals("S", StringComparison.OrdinalIgnoreCase);

            bool bValidaDia31 = (await Motor.LeerConfiguracionAsync(6129, "S")).Equals("N", StringComparison.OrdinalIgnoreCase);

            bool bContarDia31 = (await Motor.LeerConfiguracionAsync(6130, "S")).Equals("N", StringComparison.OrdinalIgnoreCase);

            string sConceptoDiasTP = await Motor.LeerConfiguracionAsync(6176, "DIASL");

            string sConceptoValorTP = await Motor.LeerConfiguracionAsync(6177, "APTTER");

            string sConceptoTiempoServicio = await Motor.LeerConfiguracionAsync(6213, "TIESER");

            // The zero test returns 0 either way, so dDecRedondeo equals the integer read.
            // dDecRedondeoVac takes key 6066 unless that value is 0, in which case it copies
            // dDecRedondeo as it stands before the clamps below.
            decimal dDecRedondeo = (int.Parse((await Motor.LeerConfiguracionAsync(1101, "0")).ToString()).Equals(0) ? 0 : int.Parse((await Motor.LeerConfiguracionAsync(1101, "0")).ToString()));

            decimal dDecRedondeoVac = int.Parse((await Motor.LeerConfiguracionAsync(6066, "0")).ToString()).Equals(0) ?
                    dDecRedondeo : int.Parse(
                            (await Motor.LeerConfiguracionAsync(6066, "0"))
                                .ToString());

            // Example of the clamps: 1101 = -1 and 6066 = 0 give -1 for both, then each becomes 2.
            // With 1101 = 3 and 6066 = 9, the vacation value 9 exceeds 7 and falls back to 3.
            if (dDecRedondeo < 0) dDecRedondeo = 2;

            if (dDecRedondeoVac < 0) dDecRedondeoVac = 2;
            if (dDecRedondeoVac > 7) dDecRedondeoVac = dDecRedondeo;

            //Conceptos
            DataTable dtConceptosSumTiempoServicio = new DataTable();
            // This table and the one above are passed empty to LiquidacionConfigE.
            DataTable dtConceptosReiTiempoServicio = new DataTable();

            // Unlike the flags above, this comparison is case-sensitive: only exactly N gives
            // false, so n, empty or any other text gives true.
            bool bEstadoPorFormula = (await Motor.LeerConfiguracionAsync(-1, "N") == "N" ? false : true);

            // These three settings are read synchronously with LeerConfiguracionPrincipal and
            // passed on as raw strings.
            string esCtrlLiqInact = Motor.LeerConfiguracionPrincipal(19, "N");
            string esCtrlLiqInactRestric = Motor.LeerConfiguracionPrincipal(20, "N");

            string esCtrlValidaLimiteValorNovPer = Motor.LeerConfiguracionPrincipal(21, "N");

            #endregion
            Configuracion = new LiquidacionConfigE
               (
                  dValorMaximo,
                  sMetodoVacAnualOMensual,
                  Palabra,
                  bAplicarDobleLimite,
                  sFechaAplicacionLimite,
                  sMensajeNeto,
                  sNoPropConcepto,
                  sSumaEgresos,
                  bVacacionesAnticiparPago,
                  NumDiasNoJustificados,
                  bBorrarVacDerecho,
                  iPeriodosAtras,
                  dDiasConfigurados,
                  esAnticipado,
                  bValidaDia31,
                  bContarDia31,
                  sConceptoDiasTP,
                  sConceptoValorTP,
                  sConceptoTiempoServicio,
                  dDecRedondeo,
                  dDecRedondeoVac,
                  dtConceptosSumTiempoServicio,
                  dtConceptosReiTiempoServicio,
                  bEstadoPorFormula,
                  esCtrlLiqInact,
                  esCtrlLiqInactRestric,
                  esCtrlValidaLimiteValorNovPer
               );
        }
    }

    /// <summary>
    /// Carries the same three values that InicializarBorrarLiquidacion takes, as public fields; the
    /// parameterless constructor leaves all three null.
    /// </summary>
    public class ParamBorrarLiquidacion
    {
        public string CodNomina;
        public string Opcion;
        public string Lista;

        public ParamBorrarLiquidacion()
        {
        }

        public ParamBorrarLiquidacion(string CodNomina, string Opcion, string Lista)
        {
            this.CodNomina = CodNomina;
            this.Opcion = Opcion;
            this.Lista = Lista;
        }
    }
}
