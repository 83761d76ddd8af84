/*
 * Runs collective and simulated vacation processes for groups of employment links, using a header
 * record with a state code (I, P, H) and one detail row per link. Most methods take a case string:
 * only "simulada" selects the simulated tables, and any other value, null included, selects the
 * collective ones. Inicializar or InicializarReversar store the record code, filters and case in
 * fields and open a progress entry. Ejecutar or Reversar then read those fields, handle each link
 * in its own transaction through EjecutarVinculacion or ReversarVinculacion, and report progress
 * and errors to that entry. The remaining methods wrap single data-layer calls.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Contiene vacacionesColectivas ordinarias o en la nomina
    /// </summary>
    public class VacacionesColectivasPrc : BasePrc
    {
        /// <summary>
        /// Data access for the collective tables. It is used whenever the case is not "simulada",
        /// and in both cases for shared lookups such as the vacation method, the company hire date,
        /// the right period of a process and the historic-state check.
        /// </summary>
        private VacacionesColectivasBD bdVacacionesColectivas;
        /// <summary>
        /// Data access for the simulated tables, reached only in branches where the case equals
        /// "simulada".
        /// </summary>
        private VacacionesSimuladasBD bdVacacionesSimuladas;
        /// <summary>
        /// Code of the header being run or reversed. Inicializar and InicializarReversar store it,
        /// and Ejecutar, Reversar and the per-link methods read it to update the header state, the
        /// link process codes and the error messages.
        /// </summary>
        private decimal dCodVacacionesColectivas;
        /// <summary>
        /// Code of the progress entry that every EstadoSet call reports to. It comes from
        /// ProcesoEstadoPrc.Nuevo, or from the caller in the overloads that take CodProceso.
        /// </summary>
        private long lCodProcesoEstado;
        /// <summary>
        /// Employee filter stored by Inicializar and passed unchanged to CargarParaProcesar when
        /// Ejecutar loads the links.
        /// </summary>
        private Object oCodEmpleado;
        /// <summary>
        /// State filter stored by Inicializar and passed together with the employee filter to
        /// CargarParaProcesar.
        /// </summary>
        private Object oEstado;
        /// <summary>
        /// Case stored at initialisation, because Ejecutar and Reversar take no parameters. It
        /// decides which tables the run and the per-link methods write to.
        /// </summary>
        private string sCaso;
        /// <summary>
        /// Day type of the right periods, set as a side effect of
        /// ProcesarVacacionesDerechoXVacacionesColectiva. It holds C, D or H from the loaded rows,
        /// or configuration 6258 when there are no rows, and it chooses how the end date of a newly
        /// opened period is computed.
        /// </summary>
        public string CampoHabilitado = string.Empty;
        public DataView VacacionesDerechoTemporales = new DataView();

        /// <summary>
        /// Progress entry that receives the start, the per-link percentages and the final T or E
        /// state of a run.
        /// </summary>
        private ProcesoEstadoPrc prcProcesoEstado;
        /// <summary>
        /// Holds the taken-vacation and novelty rows built for one link, then writes them through
        /// EjecutarInsercionColectivas. It also provides the calendar lookups (SumaDiasHabiles,
        /// FechaHabilSiguiente) used by the right-period methods.
        /// </summary>
        private VacacionesTomadas2Prc prcVacacionesTomadas2;
        /// <summary>
        /// Source of the current link detail, the right periods and the test for a planta novelty
        /// that overlaps the vacation dates.
        /// </summary>
        private VacacionesTomadas2BD bdVacacionesTomadas2;
        
        /// <summary>
        /// End date of the vacation set by the right-period methods. EjecutarVinculacion reads it
        /// right after calling them, so those methods must run first for each link.
        /// </summary>
        private DateTime dtFechaFinProceso;
        /// <summary>
        /// Return date passed to EjecutarInsercionColectivas.
        /// ProcesarVacacionesDerechoXVacacionesColectiva copies the caller's return date here,
        /// while ProcesarVacacionesDerecho computes the next business day after the end date.
        /// </summary>
        private DateTime dtFechaRetorno;
        #region Constructores

        /// <summary>
        /// Relaciona el motor de base de datos con las clases hijas de BasePrc
        /// </summary>
        /// <param name="MotorPrc"></param>
        public VacacionesColectivasPrc(EVROLIN.HG.BD.Motor MotorPrc)
            : base(MotorPrc)
        {
            // These five helpers live as long as this object and are released in Dispose. Each of
            // them is built on the same engine instance passed to the base class.
            bdVacacionesColectivas = new VacacionesColectivasBD(MotorPrc);
            bdVacacionesSimuladas = new VacacionesSimuladasBD(MotorPrc);
            prcProcesoEstado = new ProcesoEstadoPrc(MotorPrc);
            prcVacacionesTomadas2 = new VacacionesTomadas2Prc(MotorPrc);
            bdVacacionesTomadas2 = new VacacionesTomadas2BD(MotorPrc);
        }

        /// <summary>
        /// Libera recursos no manejados y opcional mente los manejados
        /// </summary>
        /// <param name="disposing">Indica si debe liberarse recursos no manejados y manejados</param>
        protected override void Dispose(bool disposing)
        {
            // The child helpers are disposed only on an explicit dispose. The references are
            // cleared in both cases, and the base class is released last.
            if (disposing)
            {
                bdVacacionesColectivas.Dispose();
                bdVacacionesSimuladas.Dispose();
                prcProcesoEstado.Dispose();
                prcVacacionesTomadas2.Dispose();
                bdVacacionesTomadas2.Dispose();
            }
            bdVacacionesColectivas = null;
            bdVacacionesSimuladas = null;
            prcProcesoEstado = null;
            prcVacacionesTomadas2 = null;
            bdVacacionesTomadas2 = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Inserta una vacacionesColectivas nueva a la base de datos
        /// </summary>
        public void Insertar(string VacacionesColectivas,
                        DateTime FechaIni, DateTime FechaLiquidacion, decimal Dias, Object CodActoAdministrativo,
                        Object ActoAdministrativoFecha, Object ActoAdministrativoNumero,
						Object FechaFinal, Object FechaRetorno, Object DiasHabiles,
                        Object Observacion, string sCaso)
        {
            // The comparison is exact and case-sensitive, so "Simulada", null or any other text
            // inserts into the collective table.
            if (sCaso == "simulada") {
                // A new key is drawn from the sequence of the simulated table's key column. The
                // record is created in state I, the only state in which Actualizar and Borrar
                // accept it.
                decimal decodigo = Motor.SecuenciaCodigo("VacacionesSimuladas_TCL", "CodVacacionesSimuladas");
                bdVacacionesSimuladas.Insertar(decodigo, VacacionesColectivas, FechaIni, FechaLiquidacion, Dias, "I",
                                                CodActoAdministrativo, ActoAdministrativoFecha,
                                                ActoAdministrativoNumero, FechaFinal, FechaRetorno, DiasHabiles, Observacion);
            } else {
                // The collective table uses its own sequence, so codes in the two tables are
                // numbered independently.
                decimal decodigo = Motor.SecuenciaCodigo("VacacionesColectivas_TCL", "CodVacacionesColectivas");
                bdVacacionesColectivas.Insertar(decodigo, VacacionesColectivas, FechaIni, FechaLiquidacion, Dias, "I",
                                            CodActoAdministrativo, ActoAdministrativoFecha,
                                            ActoAdministrativoNumero, FechaFinal, FechaRetorno, DiasHabiles, Observacion);
            }
        }

        /// <summary>
        /// Actualiza una vacacionesColectivas 
        /// </summary>
        /// <param name="CodVacacionesColectivas">Código VacacionesColectivas</param>
        public void Actualizar(Decimal CodVacacionesColectivas, string VacacionesColectivas,
                                DateTime FechaIni, DateTime FechaLiquidacion, decimal Dias,
                                string Estado, Object CodActoAdministrativo,
                                Object ActoAdministrativoFecha, Object ActoAdministrativoNumero,
									Object FechaFinal, Object FechaRetorno, Object DiasHabiles,
                                Object Observacion, string sCaso)
        {
            // The check uses the Estado value the caller passes, not a value read from the
            // database. Any value other than I, null included, stops the update before anything is
            // written.
            if (Estado != "I")
                throw new ApplicationException("El proceso debe encontrarse en estado inicial (I) para poderse actualizar. Estado actual: " + Estado);
            if (sCaso == "simulada")
                bdVacacionesSimuladas.Actualizar(CodVacacionesColectivas, VacacionesColectivas, FechaIni, FechaLiquidacion, Dias, Estado, CodActoAdministrativo,
                    ActoAdministrativoFecha, ActoAdministrativoNumero, FechaFinal, FechaRetorno, DiasHabiles, Observacion);
            else
                bdVacacionesColectivas.Actualizar(CodVacacionesColectivas, VacacionesColectivas, FechaIni, FechaLiquidacion, Dias, Estado, CodActoAdministrativo,
                    ActoAdministrativoFecha, ActoAdministrativoNumero, FechaFinal, FechaRetorno, DiasHabiles, Observacion);
        }

        /// <summary>
        /// Borra una vacacionesColectivas y todo su detalle
        /// </summary>
        /// <param name="CodVacacionesColectivas">Código VacacionesColectivas</param>
        public void Borrar(Decimal CodVacacionesColectivas, string sCaso)
        {
            string est;
            //Validar estado I
            if (sCaso == "simulada")
                est = bdVacacionesSimuladas.Estado(CodVacacionesColectivas);
            else
                est = bdVacacionesColectivas.Estado(CodVacacionesColectivas);
            if (est != "I")
                throw new ApplicationException("El proceso debe encontrarse en estado I (Inicial) para poder borrarse. Estado actual: " + est);
            // The delete permission is checked after the state test, so a record in the wrong
            // state is reported before any permission failure.
            if(sCaso == "simulada")
                Motor.Seguridad.Permiso("VacacionesSimuladas", "D");
            else
                Motor.Seguridad.Permiso("VacacionesColectivas", "D");
            //Ejecutar
            try
            {
                // Detail rows are deleted first and the header last. If deleting the details
                // fails, the header stays in place.
                if (sCaso == "simulada")
                {
                    bdVacacionesSimuladas.BorrarDet(CodVacacionesColectivas);
                    bdVacacionesSimuladas.Borrar(CodVacacionesColectivas);
                }
                else
                {
                    bdVacacionesColectivas.BorrarDet(CodVacacionesColectivas);
                    bdVacacionesColectivas.Borrar(CodVacacionesColectivas);
                }
            }
            catch (ApplicationException ex)
            {
                // This method opens no transaction itself. The rollback runs only when the engine
                // reports one is open, for example one opened by the caller or by the data layer.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                // Only the message is carried over, and business errors stay ApplicationException,
                // so callers can still tell them apart from other failures.
                throw new ApplicationException(ex.Message);
            }
            catch (Exception ex)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                // Any other failure is rethrown as a plain Exception whose text is the full
                // ToString of the original, stack trace included.
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Removes the rows tied to one link and one taken-vacation process through a new
        /// collective data object and returns its result. No state or permission check is made on
        /// this path.
        /// </summary>
        public bool Borrar(Decimal NumVinculacion, Decimal ProcesoTomadas)
        {
            var bdVC = new VacacionesColectivasBD(Motor);
            return bdVC.Borrar(NumVinculacion, ProcesoTomadas);
        }

        /// <summary>
        /// inicializa el proceso de liquidacion
        /// </summary>
        /// <param name="CodVacacionesColectivas"></param>
        /// <returns>CodProceso de estado</returns>
        public long InicializarReversar(Decimal CodVacacionesColectivas, string Caso=null)
        {
            // The execute permission for the table chosen by the case is checked before any field
            // is stored or any progress entry is created.
            if (Caso == "simulada")
                Motor.Seguridad.Permiso("VacacionesSimuladas", "E");
            else
                Motor.Seguridad.Permiso("VacacionesColectivas", "E");
            // Reversar reads these fields, so the case must be stored here. A later call with a
            // different case replaces it for the next run.
            dCodVacacionesColectivas = CodVacacionesColectivas;
            sCaso = Caso;
            // Opens a new progress entry with type VSR for simulated or VCR for collective
            // reversals and returns its code. For example, record 25 with a null case gives the
            // title "Reversar Vacaciones colectivas, Proceso = 25".
            lCodProcesoEstado = prcProcesoEstado.Nuevo(string.Format("Reversar Vacaciones " + (sCaso=="simulada"?"simuladas":"colectivas") +", Proceso = {0}", dCodVacacionesColectivas), (sCaso == "simulada" ? "VSR": "VCR"));
            return lCodProcesoEstado;
        }

        /// <summary>
        /// configura el proceso de pago de vacaciones
        /// </summary>
        public void InicializarReversar(long CodProceso, Decimal CodVacacionesColectivas)
        {
            // Reuses an existing progress entry given by the caller and moves it to P at 0
            // percent. It checks the collective permission and does not touch the stored case, so
            // Reversar keeps using the case from the last initialisation.
            Motor.Seguridad.Permiso("VacacionesColectivas", "E");
            dCodVacacionesColectivas = CodVacacionesColectivas;
            lCodProcesoEstado = CodProceso;
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", 0, false);
        }

        /// <summary>
        /// Reversa  el proceso de vacacionesColectivas
        /// </summary>
        public void Reversar(object o)
        {
            // The argument is ignored. The single-object signature matches
            // ParameterizedThreadStart and WaitCallback, so the reversal can be started on another
            // thread.
            Reversar();
        }

        /// <summary>
        /// Reversa  el proceso de vacacionesColectivas
        /// </summary>
        public void Reversar()
        {
            // The whole reversal is in one try block. Any failure outside the per-link calls,
            // including the state check, ends the progress entry in E instead of reaching the
            // caller.
            try
            {
                int i;
                int iErrores = 0;
                int iRowCount = 0;
                int icount;
                string st;
                if(sCaso == "simulada")
                    st = bdVacacionesSimuladas.Estado(dCodVacacionesColectivas);
                else
                    st = bdVacacionesColectivas.Estado(dCodVacacionesColectivas);
                if (st != "P")
                    throw new ApplicationException("El proceso debe encontrarse en estado P (Proceso) para poder reversarse. Estado actual: " + st);
                Object oNull;
                if (sCaso == "simulada")
                {
                    // CargarReversar fills the detail table of this record, and the loop reverses
                    // its links one by one.
                    bdVacacionesSimuladas.CargarReversar(dCodVacacionesColectivas);
                    VacacionesSimuladasDs.VacacionesSimuladasDetDataTable tbVacacionesSimuladasDet = (VacacionesSimuladasDs.VacacionesSimuladasDetDataTable)bdVacacionesSimuladas.TablaVacacionesSimuladasDet;
                    // The total is taken once for the progress text. Percentages use integer
                    // division, so with 3 links the entry shows 33, 66 and 100. With no rows the
                    // loop never runs, so the division by zero is never reached.
                    icount = tbVacacionesSimuladasDet.Rows.Count;
                    for (i = 0; i < tbVacacionesSimuladasDet.Rows.Count; i++)
                    {
                        VacacionesSimuladasDs.VacacionesSimuladasDetRow rwVacacionesSimuladasDet = (VacacionesSimuladasDs.VacacionesSimuladasDetRow)tbVacacionesSimuladasDet.Rows[i];
                        iRowCount = iRowCount + 1;
                        // Reset on every pass, so a link without a taken-vacation process is sent
                        // as DBNull and its reversal only clears the error message.
                        oNull = System.DBNull.Value;
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Procesando Vinculacion " + rwVacacionesSimuladasDet.NumVinculacion.ToString()
                            + " (" + iRowCount.ToString() + " de " + icount.ToString() + ")", ((iRowCount * 100) / icount), false);
                        if (!rwVacacionesSimuladasDet.IsProcesoTomadasNull())
                            oNull = rwVacacionesSimuladasDet.ProcesoTomadas;
                        // ReversarVinculacion returns 0 or 1, so iErrores counts the failed links.
                        // A failure does not stop the loop.
                        iErrores += ReversarVinculacion(rwVacacionesSimuladasDet.NumVinculacion, oNull);
                    }
                    if (iErrores == 0)
                        bdVacacionesSimuladas.ActualizarEstado(dCodVacacionesColectivas, "I");
                    // The entry ends in T even when some links failed. The error count appears
                    // only in the text.
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", " Proceso de reversion de vacaciones simuladas terminado. " + iErrores.ToString() + " errores", 100, false);
                }
                else 
                {
                    // The collective branch follows the simulated one step by step, using the
                    // collective detail table and header.
                    bdVacacionesColectivas.CargarReversar(dCodVacacionesColectivas);
                        VacacionesColectivasDs.VacacionesColectivasDetDataTable tbVacacionesColectivasDet = (VacacionesColectivasDs.VacacionesColectivasDetDataTable)bdVacacionesColectivas.TablaVacacionesColectivasDet;
                        icount = tbVacacionesColectivasDet.Rows.Count;
                        for (i = 0; i < tbVacacionesColectivasDet.Rows.Count; i++)
                        {
                            VacacionesColectivasDs.VacacionesColectivasDetRow rwVacacionesColectivasDet = (VacacionesColectivasDs.VacacionesColectivasDetRow)tbVacacionesColectivasDet.Rows[i];
                            iRowCount = iRowCount + 1;
                            oNull = System.DBNull.Value;
                            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Procesando Vinculacion " + rwVacacionesColectivasDet.NumVinculacion.ToString()
                                + " (" + iRowCount.ToString() + " de " + icount.ToString() + ")", ((iRowCount * 100) / icount), false);
                            if (!rwVacacionesColectivasDet.IsProcesoTomadasNull())
                                oNull = rwVacacionesColectivasDet.ProcesoTomadas;
                            iErrores += ReversarVinculacion(rwVacacionesColectivasDet.NumVinculacion, oNull);
                        }
                        if (iErrores == 0)
                            bdVacacionesColectivas.ActualizarEstado(dCodVacacionesColectivas, "I");
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", " Proceso de reversion de vacaciones colectivas terminado. " + iErrores.ToString() + " errores", 100, false);
                }
            }
            catch (ApplicationException ex)
            {
                // The error is logged through EventoCatch and its text is written to the progress
                // entry in state E at 0 percent. Nothing is rethrown, so a thread running this
                // method ends normally.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasPrc"), 0, false);
            }
            catch (Exception ex)
            {
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasPrc"), 0, false);
            }
        }

        /// <summary>
        /// Reversa el proceso de una vinculacion en el ProcesoTomadas indicado
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="ProcesoTomadas"></param>
        /// <returns>0 si se reversa correctamente, 1 si hubo error</returns>
        public int ReversarVinculacion(Decimal NumVinculacion, Object ProcesoTomadas)
        {
            try
            {
                // Each link gets its own transaction, so a failure rolls back only that link's
                // changes. Links already committed stay reversed.
                Motor.BeginTransaction();
                // DBNull means the link was never given a taken-vacation process. In that case
                // only its error message is cleared.
                if (ProcesoTomadas != System.DBNull.Value)
                {
                    // The stored value is converted to a decimal process code through its text
                    // form.
                    Decimal ProcesoTomada = decimal.Parse(ProcesoTomadas.ToString());
                    // A right period already in state H blocks the reversal. The exception is
                    // caught below and stored as this link's message.
                    if (bdVacacionesColectivas.ExistenVacacionesDerechoXEstado(NumVinculacion, ProcesoTomada, "H"))
                        throw new ApplicationException("No se puede reversar vacaciones derecho, ya se encuentra en estado historico");
                    // The right period is looked up from the process code before that process's
                    // taken-vacation rows are deleted. The right record of that period is then
                    // deleted as well.
                    Decimal PeriodoDerecho = bdVacacionesColectivas.PeriodoDerechoXProcesoTomadas(NumVinculacion , ProcesoTomada); 
                    prcVacacionesTomadas2.BorrarVacacionesTomadas(NumVinculacion, ProcesoTomada, false);
                    bdVacacionesColectivas.BorrarVacacionesDerecho(NumVinculacion, PeriodoDerecho);
                    // The link's process reference is cleared, so a repeated reversal sends DBNull
                    // for this link and does not try to delete again.
                    if (sCaso == "simulada")
                        bdVacacionesSimuladas.ActualizarProcesoTomadas(dCodVacacionesColectivas, NumVinculacion, System.DBNull.Value);
                    else
                        bdVacacionesColectivas.ActualizarProcesoTomadas(dCodVacacionesColectivas, NumVinculacion, System.DBNull.Value);
                }
                // On success the error message is cleared inside the same transaction, so the
                // detail row shows no leftover error from an earlier attempt.
                if(sCaso == "simulada")
                    bdVacacionesSimuladas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, System.DBNull.Value);
                else
                    bdVacacionesColectivas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, System.DBNull.Value);
                Motor.CommitTransaction();
                return 0;
            }
            catch (ApplicationException ex)
            {
                // The message is written after the rollback, so the failure text is kept. Business
                // errors store only the message; other errors store the full ToString text.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                if (sCaso == "simulada")
                    bdVacacionesSimuladas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, "Error al reversar: " + ex.Message);
                else
                    bdVacacionesColectivas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, "Error al reversar: " + ex.Message);
                return 1;
            }
            catch (Exception ex)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                if (sCaso == "simulada")
                    bdVacacionesSimuladas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, "Error al reversar: " + ex.ToString());
                else
                    bdVacacionesColectivas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, "Error al reversar: " + ex.ToString());
                return 1;
            }
        }

        /// <summary>
        /// inicializa el proceso de liquidacion
        /// </summary>
        /// <param name="CodVacacionesColectivas"></param>
        /// <returns>CodProceso de estado</returns>
        public long Inicializar(Decimal CodVacacionesColectivas, object CodEmpleado, object Estado, string Caso=null)
        {
            // The execute permission for the chosen case is checked before the run parameters are
            // stored.
            if (Caso == "simulada")
                Motor.Seguridad.Permiso("VacacionesSimuladas", "E");
            else
                Motor.Seguridad.Permiso("VacacionesColectivas", "E");
            // Ejecutar reads these values: the record code, the employee and state filters, and
            // the case.
            dCodVacacionesColectivas = CodVacacionesColectivas;
            oCodEmpleado = CodEmpleado;
            oEstado = Estado;
            sCaso = Caso;
            // Opens a progress entry of type VS or VC. For example, record 25 with case "simulada"
            // gives the title "Vacaciones simuladas, Proceso = 25".
            lCodProcesoEstado = prcProcesoEstado.Nuevo(string.Format("Vacaciones " + (sCaso=="simulada"?"simuladas":"colectivas") + ", Proceso = {0}", dCodVacacionesColectivas), (sCaso=="simulada"?"VS":"VC"));
            return lCodProcesoEstado;
        }

        /// <summary>
        /// configura el proceso de pago de vacaciones
        /// </summary>
        public void Inicializar(long CodProceso, Decimal CodVacacionesColectivas, object CodEmpleado, Object Estado)
        {
            // Reuses a progress entry supplied by the caller and marks it P at 0 percent. Only the
            // collective permission is checked, and the stored case is left as it was.
            Motor.Seguridad.Permiso("VacacionesColectivas", "E");
            dCodVacacionesColectivas = CodVacacionesColectivas;
            oCodEmpleado = CodEmpleado;
            oEstado = Estado;
            lCodProcesoEstado = CodProceso;
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", 0, false);
        }

        /// <summary>
        /// Ejecuta el proceso de vacacionesColectivas
        /// </summary>
        public void Ejecutar(object o)
        {
            // The argument is ignored. The signature fits ParameterizedThreadStart and
            // WaitCallback, so the run can be started on another thread.
            Ejecutar();
        }

        /// <summary>
        /// Ejecuta el proceso de vacacionesColectivas
        /// </summary>
        public void Ejecutar()
        {
            // The whole run is in one try block. Failures outside the per-link calls, such as a
            // historic record or an empty list, end the progress entry in E.
            try
            {
                DataTable tbEmpleadosAProcesar;
                if (sCaso == "simulada") {
                    if (bdVacacionesSimuladas.Estado(dCodVacacionesColectivas) == "H")
                        throw new ApplicationException("El proceso ya se encuentra en estado historico");
                } else {
                    if (bdVacacionesColectivas.Estado(dCodVacacionesColectivas) == "H")
                        throw new ApplicationException("El proceso ya se encuentra en estado historico");
                }   
                

                if (sCaso == "simulada")
                {
                    // CargarParaProcesar fills the employee table using the stored filters, and
                    // the cast gives typed row access in the loop.
                    bdVacacionesSimuladas.CargarParaProcesar(dCodVacacionesColectivas, oCodEmpleado, oEstado);
                    tbEmpleadosAProcesar = (VacacionesSimuladasDs.EmpleadosAProcesarDataTable)bdVacacionesSimuladas.TablaEmpleadosAProcesar;
                }
                else
                {
                    bdVacacionesColectivas.CargarParaProcesar(dCodVacacionesColectivas, oCodEmpleado, oEstado);
                    tbEmpleadosAProcesar = (VacacionesColectivasDs.EmpleadosAProcesarDataTable)bdVacacionesColectivas.TablaEmpleadosAProcesar;
                }
                // The count is taken once for the progress text. With 4 links the percentages are
                // 25, 50, 75 and 100.
                int iCantidad = tbEmpleadosAProcesar.Rows.Count;
                //Ejecutar proceso
                int i;
                int iErrores = 0;
                int iRowCount = 0;
                Object oActoAdministrativo;
                Object oActoAdministrativoFecha; 
                Object oActoAdministrativoNumero; 

                // When the list is empty an error is raised, and the header state is left
                // unchanged.
                if (tbEmpleadosAProcesar.Rows.Count > 0)
                {
                    for (i = 0; i < tbEmpleadosAProcesar.Rows.Count; i++)
                    {
                        iRowCount = iRowCount + 1;
                        // Reset on every pass, so a missing administrative act value reaches
                        // EjecutarVinculacion as DBNull instead of the previous link's value.
                        oActoAdministrativo = System.DBNull.Value;
                        oActoAdministrativoFecha = System.DBNull.Value;
                        oActoAdministrativoNumero = System.DBNull.Value;
                        if (sCaso == "simulada")
                        {
                            VacacionesSimuladasDs.EmpleadosAProcesarRow rw = (VacacionesSimuladasDs.EmpleadosAProcesarRow)tbEmpleadosAProcesar.Rows[i];
                            // Progress is reported before the link is processed, so the entry
                            // shows the link currently in work.
                            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Procesando Vinculacion Simulada " + rw.NumVinculacion.ToString()
                                + " (" + iRowCount.ToString() + " de " + iCantidad.ToString() + ")", ((iRowCount * 100) / iCantidad), false);
                            if (!rw.IsCodActoAdministrativoNull())
                                oActoAdministrativo = rw.CodActoAdministrativo;
                            if (!rw.IsActoAdministrativoFechaNull())
                                oActoAdministrativoFecha = rw.ActoAdministrativoFecha;
                            if (!rw.IsActoAdministrativoNumeroNull())
                                oActoAdministrativoNumero = rw.ActoAdministrativoNumero;
                            // Each link runs in its own transaction. The return value adds 1 for
                            // each failed link and does not stop the loop.
                            iErrores += EjecutarVinculacion(rw.NumVinculacion, rw.FechaIni , rw.FechaFinal, rw.FechaRetorno, rw.FechaLiquidacion,
                                rw.DiasCalendario, oActoAdministrativo, oActoAdministrativoFecha,
                                oActoAdministrativoNumero, rw.CodVacacionesSimuladas, rw.DiasHabiles);
                        }
                        else
                        {
                            VacacionesColectivasDs.EmpleadosAProcesarRow rw = (VacacionesColectivasDs.EmpleadosAProcesarRow)tbEmpleadosAProcesar.Rows[i];
                            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Procesando Vinculacion Colectiva " + rw.NumVinculacion.ToString()
                                + " (" + iRowCount.ToString() + " de " + iCantidad.ToString() + ")", ((iRowCount * 100) / iCantidad), false);
                            if (!rw.IsCodActoAdministrativoNull())
                                oActoAdministrativo = rw.CodActoAdministrativo;
                            if (!rw.IsActoAdministrativoFechaNull())
                                oActoAdministrativoFecha = rw.ActoAdministrativoFecha;
                            if (!rw.IsActoAdministrativoNumeroNull())
                                oActoAdministrativoNumero = rw.ActoAdministrativoNumero;
                            iErrores += EjecutarVinculacion(rw.NumVinculacion,
                                rw.FechaIni , rw.FechaFinal, rw.FechaRetorno, rw.FechaLiquidacion,
                                rw.DiasCalendario, oActoAdministrativo, oActoAdministrativoFecha,
                                oActoAdministrativoNumero, rw.CodVacacionesColectivas, rw.DiasHabiles);
                        }
                    }
                }
                else
                {
                    throw new ApplicationException("No se han agregado empleados para generar el  procesos.");
                }
                // The header moves to P after the loop even when some links failed. Failed links
                // keep their message on the detail row, and Reversar is needed to bring the header
                // back to I.
                if(sCaso == "simulada")
                    bdVacacionesSimuladas.ActualizarEstado(dCodVacacionesColectivas, "P");
                else
                    bdVacacionesColectivas.ActualizarEstado(dCodVacacionesColectivas, "P");
                // The final text names the case and the number of failed links, and the entry is
                // closed at 100 percent.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", " Proceso de vacaciones "+(sCaso=="simulada"?"simuladas":"colectivas")+" terminado. " + iErrores.ToString() + " errores", 100, false);
            }
            catch (ApplicationException ex)
            {
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasPrc"), 0, false);
            }
            catch (Exception ex)
            {
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesColectivasPrc"), 0, false);
            }
        }

        /// <summary>
        /// Processes one link. It checks that the link is not in definitive liquidation and has no
        /// overlapping planta novelty, may move the start to the hire date, builds the taken rows
        /// from the right periods, writes them, and stores the resulting process code on the detail
        /// row. It returns 0 on success and 1 on failure, and on failure stores the error text on
        /// the detail row.
        /// </summary>
        public int EjecutarVinculacion(Decimal NumVinculacion, DateTime FechaIni, DateTime FechaFinal, 
            DateTime FechaRetorno, DateTime FechaLiquidacion, Decimal Dias, Object CodActoAdministrativo, Object ActoAdministrativoFecha, Object ActoAdministrativoNumero, Decimal CodVacacionesColectivas, Decimal DiasHabiles)
        {
            try
            {
                // Both checks run before BeginTransaction, so nothing has been written when they
                // throw. Their exceptions are handled by the catch blocks below like any other
                // failure.
                if(EsLiquidacionDefinitiva(NumVinculacion))
                    throw new ApplicationException("La vinculación se encuentra en liquidación definitiva");
                if (bdVacacionesTomadas2.ExisteNovSituacionLaboralQueCruzaVacaciones(NumVinculacion, FechaIni, FechaFinal))
                    throw new ApplicationException("El Empleado se encuentra en una Novedad de Planta por lo que no se le pueden programar vacaciones, favor revisar");
                // Every write from here until CommitTransaction belongs to this link's
                // transaction.
                Motor.BeginTransaction();
                using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
                {
                    using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
                    {
                        object fecInnPerAct = bdVinculacion.ObtenerFechaIngresoPorVinculacion(NumVinculacion);
                        // The start moves forward only when the hire date is later than the
                        // requested start. A null or DBNull hire date, or an earlier one, keeps
                        // FechaIni.
                        if (fecInnPerAct != null && fecInnPerAct != DBNull.Value && ((DateTime)fecInnPerAct) > FechaIni)
                        {
                            FechaIni = (DateTime)fecInnPerAct;
                            // Configuration 6258, default C and upper-cased, decides how the
                            // shortened span is counted. C and H count calendar days as DateDiff
                            // plus one, and D uses DiferenciaDias. Business days are calendar days
                            // minus non-working days for C and D, and DiferenciaDiasHabiles for H.
                            // Any other value keeps the incoming counts with the new start.
                            string caso = Motor.LeerConfiguracion(6258, "C").ToUpper();
                            if (caso.Equals("C"))
                            {
                                Dias = Fecha.DateDiff("D", FechaIni, FechaFinal) + 1;
                                DiasHabiles = Dias - bdUtilHG.DiasNoHabiles(1, FechaIni, FechaFinal);
                            }
                            else
                            {
                                if (caso.Equals("D"))
                                {
                                    Dias = Fecha.DiferenciaDias(FechaIni, FechaFinal);
                                    DiasHabiles = Dias - bdUtilHG.DiasNoHabiles(1, FechaIni, FechaFinal);
                                }
                                else
                                {
                                    if (caso.Equals("H"))
                                    {
                                        Dias = Fecha.DateDiff("D", FechaIni, FechaFinal) + 1;
                                        DiasHabiles = bdUtilHG.DiferenciaDiasHabiles(1, FechaIni, FechaFinal);
                                    }
                                }
                            }
                        }
                    }
                }

                // Must run before the insertion: it fills the rows held by prcVacacionesTomadas2
                // and sets dtFechaFinProceso and dtFechaRetorno, which are used on the next lines.
                // Its result is the number of right periods involved.
                decimal i = ProcesarVacacionesDerechoXVacacionesColectiva(NumVinculacion, FechaIni , FechaFinal, FechaRetorno , Dias, CodVacacionesColectivas, DiasHabiles);
                prcVacacionesTomadas2.PeriodosDerecho = i;

                // Each link records exactly one taken period.
                prcVacacionesTomadas2.PeriodosTomados = 1;
                // Writes the prepared rows with the codes D and N and returns the new process
                // code. That code is stored on the detail row, and ReversarVinculacion later uses
                // it to undo the process.
                Decimal ProcesoTomadas = prcVacacionesTomadas2.EjecutarInsercionColectivas(NumVinculacion, FechaIni, dtFechaFinProceso,
                                                        dtFechaRetorno, FechaLiquidacion,
                                    "D", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, "N",sCaso);
                if (sCaso != "simulada")
                {
                    bdVacacionesColectivas.ActualizarProcesoTomadas(dCodVacacionesColectivas, NumVinculacion, ProcesoTomadas);
                    bdVacacionesColectivas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, System.DBNull.Value);
                }
                else
                {
                    bdVacacionesSimuladas.ActualizarProcesoTomadas(dCodVacacionesColectivas, NumVinculacion, ProcesoTomadas);
                    bdVacacionesSimuladas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, System.DBNull.Value);
                }
                // The commit covers the inserted vacations, the new right period if one was
                // opened, and the detail row updates.
                Motor.CommitTransaction();
                return 0;
            }
            catch (ApplicationException ex)
            {
                //Devolver transaccion
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                // The message is stored after the rollback, so it is kept. Both catch blocks store
                // only ex.Message.
                if(sCaso == "simulada")
                    bdVacacionesSimuladas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, "Error al procesar: " + ex.Message);
                else
                    bdVacacionesColectivas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, "Error al procesar: " + ex.Message);
                return 1;
            }
            catch (Exception ex)
            {
                //Devolver transaccion
                if (Motor.TransaccionActiva)
                {
                    Motor.RollbackTransaction();
                }
                if (sCaso == "simulada")
                    bdVacacionesSimuladas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, "Error al procesar: " + ex.Message);
                else
                    bdVacacionesColectivas.ActualizarMensajeError(dCodVacacionesColectivas, NumVinculacion, "Error al procesar: " + ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// Spreads Dias over the link's pending right periods, from the last loaded row back to the
        /// first. When those periods fall short, it opens the next period and takes the remainder
        /// from it. It fills prcVacacionesTomadas2 with one range per period used, sets
        /// dtFechaFinProceso and dtFechaRetorno, and returns the number of loaded periods plus one
        /// if a new period was opened.
        /// </summary>
        public decimal ProcesarVacacionesDerecho(decimal NumVinculacion, DateTime FechaIni, decimal Dias)
        {
            VacacionesTomadas2Ds.VacacionesDerechoDataTable tbVacacionesDerecho; VacacionesTomadas2Ds.VacacionesDerechoRow rwVacacionesDerecho;
            LiquidacionDs.VacacionesDerechoRow rwVacacionesDerechoPeRelacionAnt;
            decimal Periodo;
            decimal iAux;
            // fechafin starts at 1900-01-01. If Dias is zero or less no range is built, and that
            // date becomes the process end date.
            decimal dias; DateTime fechaini; DateTime fechafin = new DateTime(1900, 1, 1);
            DateTime fechaNoHab;
            decimal Periodos;
            decimal acumVacNoRem;
            Object dimetvac = System.DBNull.Value; Object tipoDias = System.DBNull.Value;

            iAux = 0;
            bdVacacionesTomadas2.CargarVacacionesDerecho(NumVinculacion);
            tbVacacionesDerecho = (VacacionesTomadas2Ds.VacacionesDerechoDataTable)(bdVacacionesTomadas2.DataSourceVacacionesDerecho);

            //Sumar con los periodos de derecho pendientes
            fechaini = FechaIni;
            int cal = prcVacacionesTomadas2.ObtenerCodCalendario(NumVinculacion);
            Periodos = tbVacacionesDerecho.Rows.Count;
            // Rows held by the helper are cleared, so only this link's ranges are written later.
            prcVacacionesTomadas2.LimpiarVacaciones();
            // Rows are walked from last to first, so the last row of the loaded table is used
            // first.
            for ( int i = tbVacacionesDerecho.Rows.Count -1; i >= 0; i--)
            {
                rwVacacionesDerecho = (VacacionesTomadas2Ds.VacacionesDerechoRow)tbVacacionesDerecho.Rows[i];
                // Each period gives all its days while they fit and only the remainder otherwise.
                // For example, Dias 15 with periods of 10 and 8 days gives 10, then 15 - 10 = 5,
                // and the next pass stops because iAux equals Dias.
                dias = iAux + rwVacacionesDerecho.Dias <= Dias ? rwVacacionesDerecho.Dias : Dias - iAux;
                if (iAux < Dias)
                {
                    // The end date depends on the period's day type. C counts calendar days, so 10
                    // days starting on the 1st end on the 10th. D uses 30-day-month arithmetic,
                    // and any other type counts business days on the link's calendar.
                    if (rwVacacionesDerecho.DiasTipo == "C")
                    {
                        fechafin = fechaini.AddDays((double)dias - 1);
                    }
                    else
                    {
                        if (rwVacacionesDerecho.DiasTipo == "D")
                        {
                            fechafin = Fecha.SumaDias30(fechaini, (int)dias);
                        }
                        else
                        {
                            fechafin = prcVacacionesTomadas2.SumaDiasHabiles(cal,fechaini, dias);
                        }
                    }
                    prcVacacionesTomadas2.CargarVacaciones(rwVacacionesDerecho.Periodo, fechaini, fechafin, dias, "T", 0);
                    // The next range starts right after this one, following the same day type: the
                    // next calendar day, the next day in the 30-day scheme, or the next business
                    // day.
                    if (rwVacacionesDerecho.DiasTipo == "C")
                    {
                        fechaini = fechafin.AddDays(1);
                    }
                    else
                    {
                        if (rwVacacionesDerecho.DiasTipo == "D")
                        {
                            fechaini = Fecha.SiguienteDiaMeses30(fechafin);
                        }
                        else
                        {
                            fechaini = prcVacacionesTomadas2.FechaHabilSiguiente(cal,fechafin);
                        }
                    }
                    iAux += dias;
                }
                else
                {
                    break;
                }
            }
            //Sumar con el ultimo periodo
            if (iAux < Dias)
            {
                // The pending periods did not cover Dias, so the next period is opened in the
                // liquidation tables and added to the count.
                Periodos = Periodos + 1;
                LiquidacionBD bd = new LiquidacionBD(Motor);
                try
                {
                    // Last period number of the link. Zero means there is none yet, so the new
                    // period starts at the company hire date with no accumulated days.
                    Periodo = bd.VacacionesUltimoPerido(NumVinculacion);

                    decimal CodVacacionesMetodo = bdVacacionesColectivas.CodVacacionesMetodo(NumVinculacion);

                    decimal DiasPeriodo = bd.VacacionesMetodoDiasPeriodo(CodVacacionesMetodo);

                    // Los dias del periodo deben ser mayores a cero; con valores negativos se generaba error fuera de memoria
                    if (DiasPeriodo <= decimal.Zero)
                        throw new ApplicationException("Los dias del periodo para calcular derecho deben ser mayores a cero");

                    if (Periodo != 0)
                    {
                        bd.CargarVacacionesDerecho(NumVinculacion, Periodo);
                        // Only the first row of the previous period is read. Its end date plus one
                        // day becomes the start of the new period, and its accumulated days are
                        // the base of the new total.
                        rwVacacionesDerechoPeRelacionAnt = (LiquidacionDs.VacacionesDerechoRow)((LiquidacionDs.VacacionesDerechoDataTable)bd.TablaVacacionesDerecho).Rows[0];
                        if (rwVacacionesDerechoPeRelacionAnt.IsFechaFinNull())
                            throw new ApplicationException(string.Format("Periodo {0} de vacaciones derecho historico con fecha final vacia", Periodo));
                        fechaNoHab =rwVacacionesDerechoPeRelacionAnt.FechaFin.AddDays(1);
                        acumVacNoRem = rwVacacionesDerechoPeRelacionAnt.AcumuladoDiasL;
                    }
                    else
                    {
                        fechaNoHab = bdVacacionesColectivas.FechaIngresoEmpresa(NumVinculacion);
                        acumVacNoRem = 0;
                    }
                    // The new period number is the last one plus one, or 1 when the link had none.
                    Periodo = Periodo + 1;


                    // The right days and their day type for the new period come from the vacation
                    // method. DBNull days mean the method has no entry for that period number.
                    bd.VacacionesDiasDerecho(CodVacacionesMetodo, Periodo,
                                        ref dimetvac, ref tipoDias);

                    if (dimetvac == System.DBNull.Value)
                        throw new ApplicationException(string.Format("No se encuentran dias derecho para metodo vacaciones = {0} y Periodo = {1}",
                            CodVacacionesMetodo,
                                                        Periodo));
                    // The new period must cover the whole remainder. For example, with iAux 10 and
                    // Dias 15 it needs at least 5 right days; with fewer, the link fails with this
                    // message.
                    if (iAux + Convert.ToDecimal(dimetvac) < Dias)
                        throw new ApplicationException("El Empleado no cumple con un periodo para otorgar las vacaciones.");
                    // The accumulated total grows by the method's days per period, not by the
                    // right days just granted.
                    acumVacNoRem = acumVacNoRem + DiasPeriodo;
                    // The new period is inserted in state P with no end date.
                    bd.InsertarVacacionesDerecho(NumVinculacion, Periodo, CodVacacionesMetodo, Convert.ToDecimal(dimetvac), (string)tipoDias,
                        fechaNoHab, System.DBNull.Value, "P", acumVacNoRem , System.DBNull.Value);
                }
                finally
                {
                    // The liquidation data object is disposed whether or not a check above threw.
                    bd.Dispose();
                }

                // The new period supplies only what the pending periods did not cover.
                dias = Dias - iAux;

                // Here the end date follows the day type that the vacation method returned for the
                // new period.
                if ((string)tipoDias == "C")
                {
                    fechafin = fechaini.AddDays((double)dias - 1);
                }
                else
                {
                    if ((string)tipoDias == "D")
                    {
                        fechafin = Fecha.SumaDias30(fechaini, (int)dias);
                    }
                    else
                    {
                        fechafin = prcVacacionesTomadas2.SumaDiasHabiles(cal,fechaini, dias);
                    }
                }
                prcVacacionesTomadas2.CargarVacaciones(Periodo, fechaini, fechafin, dias, "T", 0);
            }

            // These are the values EjecutarVinculacion reads: the end of the last range built, and
            // the next business day after it as the return date.
            dtFechaFinProceso = fechafin;
            dtFechaRetorno = prcVacacionesTomadas2.FechaHabilSiguiente(cal,dtFechaFinProceso);

            return Periodos;
        }

        /// <summary>
        /// Variant used by EjecutarVinculacion. It walks the right periods from first to last, may
        /// switch Dias to business days, and fills both the taken-vacation and novelty rows. When
        /// the periods fall short it opens a new period, but only after checking that the link has
        /// no other open record of the same case. The caller's return date and final date become
        /// the process dates, and the result is the number of periods involved.
        /// </summary>
        public decimal ProcesarVacacionesDerechoXVacacionesColectiva(decimal NumVinculacion, DateTime FechaIni, DateTime Fechafinal, DateTime FechaRetorno, decimal Dias, decimal CodVacacionesColectivas, decimal DiasHabiles)
        {
            string caso = Motor.LeerConfiguracion(2011, "0").ToString();
            VacacionesTomadas2Ds.VacacionesDerechoDataTable tbVacacionesDerecho; VacacionesTomadas2Ds.VacacionesDerechoRow rwVacacionesDerecho;
            LiquidacionDs.VacacionesDerechoRow rwVacacionesDerechoPeRelacionAnt;
            decimal Periodo;
            decimal iAux;
            decimal dias; DateTime fechaini; DateTime fechafin = new DateTime(1900, 1, 1);
            DateTime fechaNoHab;
            decimal Periodos;
            decimal acumVacNoRem;
            Object dimetvac = System.DBNull.Value; Object tipoDias = System.DBNull.Value;

            iAux = 0;

            // The cached right-period table on the shared helper is emptied and its changes
            // accepted, so no rows from an earlier link remain there.
            bdVacacionesTomadas2.DataSourceVacacionesDerecho.Clear();
            bdVacacionesTomadas2.DataSourceVacacionesDerecho.AcceptChanges();

            // Loads the postponed and right periods through a separate data object.
            tbVacacionesDerecho = (VacacionesTomadas2Ds.VacacionesDerechoDataTable)CargarVacacionesDerecho(NumVinculacion);

            //Sumar con los periodos de derecho pendientes
            fechaini = FechaIni;
            // The return date is taken from the caller here, not computed from the end date.
            dtFechaRetorno = FechaRetorno;
            int cal = prcVacacionesTomadas2.ObtenerCodCalendario(NumVinculacion);
            Periodos = tbVacacionesDerecho.Rows.Count;

            prcVacacionesTomadas2.LimpiarVacaciones();
            // Both the taken rows and the novelty rows are reset for this link.
            prcVacacionesTomadas2.LimpiarVacacionesNov();
            if (tbVacacionesDerecho.Rows.Count > 0)
            {
                // After the loop CampoHabilitado holds the day type of the last row. If any row is
                // H, Dias is replaced by DiasHabiles, so the periods are used in business days.
                foreach (VacacionesTomadas2Ds.VacacionesDerechoRow vw in tbVacacionesDerecho)
                {
                    if (vw.DiasTipo == "H")
                    {
                        Dias = DiasHabiles;
                        CampoHabilitado = "H";
                    }
                    else if (vw.DiasTipo == "C")
                    {
                        CampoHabilitado = "C";
                    }
                    else if (vw.DiasTipo == "D")
                    {
                        CampoHabilitado = "D";
                    }
                }
            }
            else
            {
                // With no periods the day type comes from configuration 6258 (default C). H again
                // switches Dias to business days.
                CampoHabilitado = Motor.LeerConfiguracion(6258, "C");
                if (CampoHabilitado == "H")
                {
                    Dias = DiasHabiles;
                    CampoHabilitado = "H";
                }
            }



            for (int i = 0; i < tbVacacionesDerecho.Rows.Count; i++)
            {
                rwVacacionesDerecho = (VacacionesTomadas2Ds.VacacionesDerechoRow)tbVacacionesDerecho.Rows[i];

                // A row with period 999 raises the definitive-liquidation error, and the whole
                // link fails.
                if (rwVacacionesDerecho.Periodo == 999)
                    throw new ApplicationException("La vinculación se encuentra en liquidación definitiva");

                // Each period gives all its days while they fit and only the remainder otherwise,
                // walking the rows in table order.
                dias = iAux + rwVacacionesDerecho.Dias <= Dias ? rwVacacionesDerecho.Dias : Dias - iAux;
                if (iAux < Dias)
                {
                    // With configuration 6049 set to N, the last row takes the whole remainder.
                    // For example, Dias 15, iAux 10 and a last row of 3 days gives 5, so no new
                    // period is opened. With the default S the row keeps 3 days and the missing 2
                    // come from a new period.
                    if (Motor.LeerConfiguracion(6049, "S") == "N")
                    {
                        if (i == tbVacacionesDerecho.Rows.Count - 1)
                        {
                            if (dias + iAux < Dias)
                            {
                                dias = Dias - iAux;
                            }
                        }
                    }

                    // The end date follows the row's day type: calendar days, 30-day-month
                    // arithmetic, or business days on the link's calendar.
                    if (rwVacacionesDerecho.DiasTipo == "C")
                    {
                        fechafin = fechaini.AddDays((double)dias - 1);
                    }
                    else
                    {
                        if (rwVacacionesDerecho.DiasTipo == "D")
                        {
                            fechafin = Fecha.SumaDias30(fechaini, (int)dias);
                        }
                        else
                        {
                            fechafin = prcVacacionesTomadas2.SumaDiasHabiles(cal,fechaini, dias);
                        }
                    }
                    // Each range is written twice: as a novelty row carrying its start and end
                    // dates, and as a taken-vacation row.
                    prcVacacionesTomadas2.CargarVacacionesNov(rwVacacionesDerecho.Periodo, fechaini, fechafin, dias, "T", fechaini, fechafin);
                    prcVacacionesTomadas2.CargarVacaciones(rwVacacionesDerecho.Periodo, fechaini, fechafin, dias, "T", 0);
                    // The next range starts right after this one, following the same day type as
                    // the current row.
                    if (rwVacacionesDerecho.DiasTipo == "C")
                    {
                        fechaini = fechafin.AddDays(1);
                    }
                    else
                    {
                        if (rwVacacionesDerecho.DiasTipo == "D")
                        {
                            fechaini = Fecha.SiguienteDiaMeses30(fechafin);
                        }
                        else
                        {
                            fechaini = prcVacacionesTomadas2.FechaHabilSiguiente(cal,fechafin);
                        }
                    }
                    iAux += dias;
                }
                else
                {
                    break;
                }
            }
            //Sumar con el ultimo periodo
            if (iAux < Dias)
            {
                // The loaded periods did not cover Dias, so a new period is opened and added to
                // the count.
                Periodos = Periodos + 1;
                LiquidacionBD bd = new LiquidacionBD(Motor);
                // A second collective data object is used for the overlap checks. It is disposed
                // together with the liquidation object in the finally block.
                VacacionesColectivasBD bdVacaColectivas = new VacacionesColectivasBD(Motor);
                try
                {
                    // Zero means the link has no period yet. In that case the new period starts at
                    // the company hire date, and the checks for open records are skipped.
                    Periodo = bd.VacacionesUltimoPerido(NumVinculacion);

                    decimal CodVacacionesMetodo = bdVacacionesColectivas.CodVacacionesMetodo(NumVinculacion);

                    decimal DiasPeriodo = bd.VacacionesMetodoDiasPeriodo(CodVacacionesMetodo);

                    // Los dias del periodo deben ser mayores a cero; con valores negativos se generaba error fuera de memoria
                    if (DiasPeriodo <= decimal.Zero)
                        throw new ApplicationException("Los dias del periodo para calcular derecho deben ser mayores a cero");

                    if (Periodo != 0)
                    {
                        bd.CargarVacacionesDerecho(NumVinculacion, Periodo);
                        rwVacacionesDerechoPeRelacionAnt = (LiquidacionDs.VacacionesDerechoRow)((LiquidacionDs.VacacionesDerechoDataTable)bd.TablaVacacionesDerecho).Rows[0];

                        // Only when the link already has a period is it checked for another record
                        // of the same case in P or I. The current record code is passed to these
                        // checks, and the message uses the employee label from the app settings,
                        // with "Empleado" as default.
                        if (sCaso == "simulada")
                        {
                            using (EvbeLio.CL.BD.VacacionesSimuladasBD bdVaca = new EvbeLio.CL.BD.VacacionesSimuladasBD(Motor))
                            {
                                if (bdVaca.VacacionesSimuladasEnProceso(NumVinculacion, CodVacacionesColectivas))
                                    throw new ApplicationException("El " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " ya cuenta con un registro de vacaciones simuladas en estado P (Proceso)");

                                if (bdVaca.VacacionesSimuladasEnIniciado(NumVinculacion, CodVacacionesColectivas))
                                    throw new ApplicationException("El " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " ya cuenta con un registro de vacaciones simuladas en estado I (Iniciado)");
                            }
                        }
                        else
                        {
                            if (bdVacaColectivas.VacacionesColectivasEnProceso(NumVinculacion, CodVacacionesColectivas))
                                throw new ApplicationException("El " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " ya cuenta con un registro de vacaciones colectivas en estado P (Proceso)");

                            if (bdVacaColectivas.VacacionesColectivasEnIniciado(NumVinculacion, CodVacacionesColectivas))
                                throw new ApplicationException("El " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " ya cuenta con un registro de vacaciones colectivas en estado I (Iniciado)");
                        }

                        // A previous period without an end date cannot give a start date for the
                        // new one, so the link fails.
                        if (rwVacacionesDerechoPeRelacionAnt.IsFechaFinNull())
                            throw new ApplicationException(string.Format("Periodo {0} de vacaciones derecho historico con fecha final vacia", Periodo));
                        fechaNoHab = rwVacacionesDerechoPeRelacionAnt.FechaFin.AddDays(1);
                        acumVacNoRem = rwVacacionesDerechoPeRelacionAnt.AcumuladoDiasL;
                    }
                    else
                    {
                        fechaNoHab = bdVacacionesColectivas.FechaIngresoEmpresa(NumVinculacion);
                        acumVacNoRem = 0;
                    }
                    // The new period number is the last one plus one.
                    Periodo = Periodo + 1;


                    // The right days and their day type for the new period come from the vacation
                    // method. DBNull days mean the method has no entry for that period number.
                    bd.VacacionesDiasDerecho(CodVacacionesMetodo, Periodo,
                                        ref dimetvac, ref tipoDias);

                    if (dimetvac == System.DBNull.Value)
                        throw new ApplicationException(string.Format("No se encuentran dias derecho para metodo vacaciones = {0} y Periodo = {1}",
                            CodVacacionesMetodo,
                                        Periodo));
                    // The new period must cover the remainder. For example, iAux 10 with Dias 15
                    // needs at least 5 right days.
                    if (iAux + Convert.ToDecimal(dimetvac) < Dias)
                        throw new ApplicationException("El Empleado no cumple con un periodo para otorgar las vacaciones.");
                    acumVacNoRem = acumVacNoRem + DiasPeriodo;
                    // The new period is inserted in state P with no end date. Its accumulated
                    // total is the previous total plus the method's days per period.
                    bd.InsertarVacacionesDerecho(NumVinculacion, Periodo, CodVacacionesMetodo, Convert.ToDecimal(dimetvac), (string)tipoDias,
                        fechaNoHab, System.DBNull.Value, "P", acumVacNoRem, System.DBNull.Value);
                }
                finally
                {
                    // Both data objects are disposed whether or not a check above threw.
                    bdVacaColectivas.Dispose();
                    bd.Dispose();
                }

                // The new period supplies only what the loaded periods did not cover.
                dias = Dias - iAux;

                // Here the end date follows CampoHabilitado from the loaded rows or the
                // configuration, not the day type returned for the new period.
                if (CampoHabilitado == "C")
                {
                    fechafin = fechaini.AddDays((double)dias - 1);

                }
                else
                {
                    if (CampoHabilitado == "D")
                    {
                        fechafin = Fecha.SumaDias30(fechaini, (int)dias);
                    }
                    else
                    {
                        fechafin = prcVacacionesTomadas2.SumaDiasHabiles(cal,fechaini, dias);
                    }
                }
                
                // The taken row uses the caller's Fechafinal as its end date. The novelty row also
                // gets the computed fechafin as its last date.
                prcVacacionesTomadas2.CargarVacaciones(Periodo, fechaini, Fechafinal, dias, "T", 0);

                prcVacacionesTomadas2.CargarVacacionesNov(Periodo, fechaini, Fechafinal, dias, "T", fechaini, fechafin);
            }

            // The process end date is always the caller's Fechafinal, whatever ranges were built
            // above.
            dtFechaFinProceso = Fechafinal;

            return Periodos;
        }

        /// <summary>
        /// Returns what EstaEnRetiroFechaLiq reports for the link, checked against the start and
        /// end dates of the payment frequency of its current detail. A current detail code of zero
        /// raises an error instead.
        /// </summary>
        private bool EsLiquidacionDefinitiva(Decimal NumVinculacion)
        {
            Decimal CodVinculacionDetActual = bdVacacionesTomadas2.VinculacionDetActual(NumVinculacion);
            if (CodVinculacionDetActual == decimal.Zero)
                throw new ApplicationException("No presenta un registro de vinculacion detalle actual");

            decimal CodFrecuencia;
            DateTime FechaIni, FechaFin;
            using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
            {
                CodFrecuencia = bdUtilHG.CodFrecuencia(NumVinculacion, CodVinculacionDetActual);
                FechaIni = bdUtilHG.FrecuenciaFechaIni(CodFrecuencia);
                FechaFin = bdUtilHG.FrecuenciaFechaFin(CodFrecuencia);
            }
            return bdVacacionesColectivas.EstaEnRetiroFechaLiq(NumVinculacion, FechaIni, FechaFin);
        }

        

        /// <summary>
        /// Carga según los filtros seleccionados.
        /// </summary>
        /// <param name="CodVacacionesColectivas">Control validar filtro</param>
        /// <param name="FechaIni">Filtro de FechaIni</param>
        /// <param name="FechaFin">Filtro de FechaFin</param>
        /// <param name="FechaLiquidacion">Filtro de FechaLiquidacion</param>
        /// <param name="Estado">Filtro de Estado</param>
        public IDbCommand CargarFiltro(string CodVacacionesColectivas,
									string FechaIni, string FechaFin, string FechaLiquidacion, string Estado,string sCaso)
        {
            // Returns the filter command of the table chosen by the case. This class does not keep
            // the data object that built it.
            if (sCaso == "simulada")
            {
                VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor);
                return bdVaca.CargarFiltro(CodVacacionesColectivas, FechaIni, FechaFin, FechaLiquidacion, Estado);
            }
            else
            {
                VacacionesColectivasBD bdVaca = new VacacionesColectivasBD(Motor);
                return bdVaca.CargarFiltro(CodVacacionesColectivas, FechaIni, FechaFin, FechaLiquidacion, Estado);
            }
        }

        /// <summary>
        /// Carga según los filtros seleccionados.
        /// </summary>
        /// <param name="CodVacacionesColectivas">Filtro de Código de las vacaciones</param>
        /// <param name="CodEmpleado">Filtro de Numero de vinculación</param>
        /// <param name="Estado">Filtro de Estado</param>
        public IDbCommand CargarFiltroDetalle(Decimal CodVacacionesColectivas, Object CodEmpleado, Object Estado,string sCaso)
        {
            // Returns the detail filter command of the table chosen by the case, filtered by
            // employee and state.
            if (sCaso == "simulada")
            {
                VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor);
                return bdVaca.CargarFiltroDetalle(CodVacacionesColectivas, CodEmpleado, Estado);
            }
            else
            {
                VacacionesColectivasBD bdVaca = new VacacionesColectivasBD(Motor);
                return bdVaca.CargarFiltroDetalle(CodVacacionesColectivas, CodEmpleado, Estado);
            }
        }

        /// <summary>
        /// Obtiene la consulta de los registros de TS_VinculacionRetSimulacion segun los filtros indicados.
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado</param>
        /// <param name="FechaRetiro">Fecha del retiro a filtrar</param>
        /// <param name="FechaRetiroLiq">Fecha de retiro para liquidación a filtrar</param>
        /// <returns>Consulta con los registros de TS_VinculacionRetSimulacion segun los filtros indicados</returns>
        public IDbCommand CargarFiltroVinculacionRetiroSimulacion(Object CodEmpleado, Object FechaRetiro, Object FechaRetiroLiq)
        {
            // Always built on the simulated data object, whatever case the caller is working with.
            VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor);
            return bdVaca.CargarFiltroVincRetiroSimulacion(CodEmpleado, FechaRetiro, FechaRetiroLiq);
        }

        /// <summary>
        /// Obtiene la consulta de los registros de TS_NovedadesSimulacion segun los filtros indicados.
        /// </summary>
        /// <param name="NumVinculacion">Codigo del empleado</param>
        /// <param name="FechaIni">Fecha inicio a filtrar</param>
        /// <param name="FechaLiq">Fecha de liquidación a filtrar</param>
        /// <param name="CodConcepto">Codigo de concepto para el filtro de la novedad a simular</param>
        /// <param name="sCaso">Caso de la liquidacion</param>
        /// <returns>Consulta con los registros de TS_NovedadesSimulacion segun los filtros indicados</returns>
        public IDbCommand CargarFiltroNovedadesSimulacion(Object NumVinculacion, Object FechaIni, Object FechaLiq, Object CodConcepto, string sCaso)
        {
            // The case is passed on to the simulated data object, which builds the novelty filter.
            VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor);
            return bdVaca.CargarFiltroNovedadesSimulacion(NumVinculacion, FechaIni, FechaLiq, CodConcepto, sCaso);
        }

        /// <summary>
        /// Obtiene el proceso de las vacaciones tomadas del registo especificado
        /// </summary>
        /// <param name="CodVacacionesColectivas">Código de liquidación</param>
        /// <param name="NumVinculacion">Número de vinculación</param>
        public object ProcesoTomadas(decimal CodVacacionesColectivas, decimal NumVinculacion, string sCaso)
        {
            // Reads the process code of one link from the table chosen by the case. The data
            // object is disposed before returning, and the value is passed through as object.
            object resultado;
            if (sCaso == "simulada")
            {
                using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
                {
                    resultado = bdVaca.ProcesoTomadas(CodVacacionesColectivas, NumVinculacion);
                }
            }
            else
            {
                using (VacacionesColectivasBD bdVaca = new VacacionesColectivasBD(Motor))
                {
                    resultado = bdVaca.ProcesoTomadas(CodVacacionesColectivas, NumVinculacion);
                }
            }
            return resultado;
        }

        /// <summary>
        /// Obtiene el mensaje de error de las vacaciones  del registo especificado
        /// </summary>
        /// <param name="CodVacacionesColectivas">Código de liquidación</param>
        /// <param name="NumVinculacion">Número de vinculación</param>
        public object MensajeError(decimal CodVacacionesColectivas, decimal NumVinculacion, string sCaso)
        {
            // Reads the stored error message of one link from the table chosen by the case and
            // returns it as object.
            object resultado;
            if (sCaso == "simulada")
            {
                using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
                {
                    resultado = bdVaca.MensajeError(CodVacacionesColectivas, NumVinculacion);
                }
            }
            else
            {
                using (VacacionesColectivasBD bdVaca = new VacacionesColectivasBD(Motor))
                {
                    resultado = bdVaca.MensajeError(CodVacacionesColectivas, NumVinculacion);
                }
            }
            return resultado;
        }

        /// <summary>
        /// Borra  de la lista de procesar el registro indicado.
        /// </summary>
        /// <param name="CodVacacionesColectivas">Código de Vacaciones a modificar</param>
        /// <param name="NumVinculacion">Número de vinculación a borrar</param>
        public void BorrarLista(decimal CodVacacionesColectivas, decimal NumVinculacion, string sCaso)
        {
            // Removes a single link from the list to process of the record.
            if (sCaso == "simulada")
            {
                using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
                {
                    bdVaca.BorrarLista(CodVacacionesColectivas, NumVinculacion);
                }
            }
            else
            {
                using (VacacionesColectivasBD bdVaca = new VacacionesColectivasBD(Motor))
                {
                    bdVaca.BorrarLista(CodVacacionesColectivas, NumVinculacion);
                }
            }
        }

        /// <summary>
        /// Borra  los registros de la lista de procesar.
        /// </summary>
        /// <param name="CodVacacionesColectivas">Código de Vacaciones a borrar</param>
        public bool RestaurarLista(decimal CodVacacionesColectivas, string sCaso)
        {
            // Removes every row of the record's list to process and returns the data object's
            // result.
            if (sCaso == "simulada")
            {
                using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
                {
                    return bdVaca.BorrarLista(CodVacacionesColectivas);
                }
            }
            else
            {
                using (VacacionesColectivasBD bdVaca = new VacacionesColectivasBD(Motor))
                {
                    return bdVaca.BorrarLista(CodVacacionesColectivas);
                }
            }
        }

        /// <summary>
        /// Borra de la consulta de los registros de TS_VinculacionRetSimulacion la consulta existente
        /// </summary>
        /// <returns>verdadero si es exitoso el borrado, falso si no</returns>
        public bool RestaurarListaVincRetiroSimulacion()
        {
            // Clears the retirement simulation list and returns the data object's result.
            using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
            {
                return bdVaca.BorrarListaVincRetSimulacion();
            }
        }

        /// <summary>
        /// Borra de la consulta de los registros de TS_NovedadesSimulacion segun los filtros indicados.
        /// </summary>
        /// <returns>verdadero si es exitoso el borrado, falso si no</returns>
        public bool RestaurarListaNovedadesSimulacion()
        {
            using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
            {
                return bdVaca.BorrarListaVincRetSimulacion();
            }
        }

        /// <summary>
        /// Borra de la consulta de los registros de TS_VinculacionRetSimulacion si el registro seleccionado.
        /// </summary>
        /// <param name="NumVinculacion">Numero de la vinculacion a borrar</param>
        /// <param name="RetiroDesligar">Retiro por desligar de la vinculacion</param>
        public void BorrarListaVincRetiroSimulacion(decimal NumVinculacion, bool RetiroDesligar)
        {
            // Removes one link from the retirement simulation list. The flag tells whether the
            // retirement is unlinked.
            using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
            {
                bdVaca.BorrarListaVincRetSimulacion(NumVinculacion, RetiroDesligar);
            }
        }

        /// <summary>
        /// Valida si existen registros iniciados en la lista a procesar, luego se borran.
        /// </summary>
        /// <param name="CodVacacionesColectivas">Código de Vacaciones a borrar</param>
        public bool ValidarEmpleadosIniciados(decimal CodVacacionesColectivas, string sCaso)
        {
            // Returns false when the record has no initiated rows. Otherwise it deletes them and
            // returns the result of that deletion.
            if (sCaso == "simulada")
            {
                using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
                {
                    if (bdVaca.ValidarEmpleadosIniciados(CodVacacionesColectivas))
                        return bdVaca.BorrarEmpleadosIniciado(CodVacacionesColectivas);
                    return false;
                }
            }
            else
            {
                using (VacacionesColectivasBD bdVaca = new VacacionesColectivasBD(Motor))
                {
                    if (bdVaca.ValidarEmpleadosIniciados(CodVacacionesColectivas))
                        return bdVaca.BorrarEmpleadosIniciado(CodVacacionesColectivas);
                    return false;
                }
            }
        }

        /// <summary>
        /// Obtiene el valor del campo VacacionesSimuladas dependiendo del CodVacacionesColectivas
        /// </summary>
        /// <param name="CodVacacionesColectivas">Código de Vacaciones a consultar</param>
        /// <return> Valor correspondiente de vacaciones</return>
        public string VacacionesColectivas(decimal CodVacacionesColectivas, string sCaso)
        {
            // Reads the name text of the record from the table chosen by the case.
            if (sCaso == "simulada")
            {
                using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
                {
                    return bdVaca.VacacionesSimuladas(CodVacacionesColectivas);
                }
            }
            else
            {
                using (VacacionesColectivasBD bdVaca = new VacacionesColectivasBD(Motor))
                {
                    return bdVaca.VacacionesColectivas(CodVacacionesColectivas);
                }
            }
        }

        /// <summary>
        /// Buscar la fecha de la suma de dias habiles 
        /// </summary>
        public DateTime SumaDiasHabiles(int CodCalendario, DateTime FechaIni, decimal DiasHabiles)
        {
            // The decimal count is truncated to int, so 5.5 business days count as 5.
            using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
            {
                return bdUtilHG.SumaDiasHabiles(CodCalendario, FechaIni, (int)DiasHabiles);
            }
        }

        /// <summary>
        /// Busca la sigiente fecha habil 
        /// </summary>
        public DateTime FechaHabilSiguiente(int CodCalendario, DateTime FechaIni)
        {
            // Uses a short-lived data object that is disposed before returning.
            using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
            {
                return bdUtilHG.FechaHabilSiguiente(CodCalendario, FechaIni);
            }
        }

        /// <summary>
        /// Valida que la fecha de liquidacion entregada, sea superior a la frecuencia máxima o mínima del proceso.
        /// según si es simulación o liquidación de vacaciones.
        /// </summary>
        /// <param name="Fechaliquidacion"></param>
        public void calcularFrecuencia(DateTime Fechaliquidacion, string sCaso,string tipofecha)
        {
            // Simulated runs compare against the latest frequency date, collective runs against
            // the earliest one. A date equal to it passes, an earlier date raises an error naming
            // tipofecha, and no frequency at all raises a separate error.
            DateTime dtFrecuenciaMinMax;
            object CodFrecuencia;
            if (sCaso == "simulada")
            {
                using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
                {
                    CodFrecuencia = bdVaca.FechaMaximaFrecuencia();
                }
                if (CodFrecuencia != System.DBNull.Value)
                {
                    // The value is converted to a DateTime through its string form.
                    dtFrecuenciaMinMax = Convert.ToDateTime(CodFrecuencia.ToString());

                    if (dtFrecuenciaMinMax > Fechaliquidacion)
                        throw new ApplicationException("La fecha " + tipofecha + " debe de ser mayor a  " + dtFrecuenciaMinMax.ToLongDateString());
                }
                else
                    throw new ApplicationException("No existe frecuencia de pago");
                
            }
            else
            {
               
                using (VacacionesColectivasBD bdVaca = new VacacionesColectivasBD(Motor))
                {
                    CodFrecuencia = bdVaca.FechaMinimaFrecuencia();
                }
                    if (CodFrecuencia != System.DBNull.Value)
                    {
                        dtFrecuenciaMinMax = Convert.ToDateTime(CodFrecuencia.ToString());

                        // Only a strictly later frequency date fails, so a liquidation date equal
                        // to it is accepted.
                        if (dtFrecuenciaMinMax > Fechaliquidacion)
                            throw new ApplicationException("La fecha " + tipofecha + " debe de ser mayor a  " + dtFrecuenciaMinMax.ToLongDateString());
                    }
                    else
                        throw new ApplicationException("No existe frecuencia de pago");
                
            }
        }

        /// <summary>
        /// Cuenta la cantidad de registros a procesar segun el filtro.
        /// </summary>
        public string ContarEmpleadosFiltrados(string Opcion, decimal dCodVacacionesColectivas, string sCaso)
        {
            // Counts the rows to process for the chosen option in the table chosen by the case.
            // The count comes back as text.
            if (sCaso == "simulada")
            {
                using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
                {
                    return bdVaca.ContarEmpleadosFiltrados(Opcion, dCodVacacionesColectivas);
                }
            }
            else
            {
                using (VacacionesColectivasBD bdVaca = new VacacionesColectivasBD(Motor))
                {
                    return bdVaca.ContarEmpleadosFiltrados(Opcion, dCodVacacionesColectivas);
                }
            }
        }

        /// <summary>
        /// Cuenta la cantidad de registros a procesar segun el filtro
        /// </summary>
        /// <param name="Opcion">Opcion del combo</param>
        public string ContarEmpleadosFiltradosVincRetiroSimulacion(string Opcion)
        {
            // Counts the rows of the retirement simulation list for the chosen option. The count
            // comes back as text.
            using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
            {
                return bdVaca.ContarEmpleadosFiltradosVincRetiro(Opcion);
            }
        }

        /// <summary>
        /// Returns the data object's answer for the link, using the table chosen by the case.
        /// </summary>
        public bool ValidarEmpleadoVacacionesColectiva(decimal NumVinculacion , string sCaso)
        {
            if (sCaso == "simulada")
            {
                using (VacacionesSimuladasBD bdVaca = new VacacionesSimuladasBD(Motor))
                {
                    return bdVaca.ValidarEmpleadoVacacionesColectiva(NumVinculacion);
                }
            }
            else
            {
                using (VacacionesColectivasBD bdVaca = new VacacionesColectivasBD(Motor))
                {
                    return bdVaca.ValidarEmpleadoVacacionesColectiva(NumVinculacion);
                }
            }
        }


        /// <summary>
        /// Loads the postponed and right periods of the link with the flag false. The returned
        /// table reference is taken before the data object is disposed at the end of the using
        /// block.
        /// </summary>
        public DataTable CargarVacacionesDerecho(decimal NumVinculacion)
        {
            using (VacacionesTomadas2BD bdTomadas = new VacacionesTomadas2BD(Motor))
            {
                bdTomadas.CargarVacacionesAplazadasyPorDerecho(NumVinculacion, false);
                return bdTomadas.DataSourceVacacionesDerecho;
            }
        }

        #endregion
    }
}
