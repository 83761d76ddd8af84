/*
 * Generates compensatory-time novelties for one payroll period and reports progress in a
 * process-status record. A caller first runs one of the Inicializar overloads to set the period
 * and the status id, then calls Ejecutar, either directly or through the object overload used for
 * asynchronous calls. Ejecutar first removes any earlier run for the same period through Eliminar
 * and creates a new process header. It then calls CompensatorioVinculacion for each employee link,
 * which caps hours at a limit, records the excess as negative novelties and stores the total, in
 * one transaction per link. Errors end the run and are written to the status record instead of
 * being thrown.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.Proceso
{
    public class CompensatorioProcesoPrc : BasePrc
    {
        #region Atributos
        /// <summary>
        /// Period as year digits followed by month digits. CompensatorioVinculacion reads the first
        /// four characters as the year and the next two as the month, so Inicializar must set this
        /// before Ejecutar runs.
        /// </summary>
        string sPeriodo;
        /// <summary>
        /// Id of the status record that every EstadoSet call in this class updates with progress,
        /// completion or errors.
        /// </summary>
        long lCodProcesoEstado;
        CompensatorioProcesoBD bdCompensatorioProceso;
        ProcesoEstadoPrc prcProcesoEstado;
        CompensatorioEmpleadoPrc prcCompensatorioEmpleado;
        #endregion

        #region Constructor
        public CompensatorioProcesoPrc(Motor MotorPrc) : base(MotorPrc)
        {
            bdCompensatorioProceso = new CompensatorioProcesoBD(Motor);
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            prcCompensatorioEmpleado = new CompensatorioEmpleadoPrc(Motor);
        }

        /// <summary>
        /// Disposes the three helpers only when called with disposing true, but clears the
        /// references in both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdCompensatorioProceso.Dispose();
                prcProcesoEstado.Dispose();
                prcCompensatorioEmpleado.Dispose();
            }

            bdCompensatorioProceso = null;
            prcProcesoEstado = null;
            prcCompensatorioEmpleado = null;

            base.Dispose(disposing);
        }
        #endregion

        #region General
        /// <summary>
        /// Crea el proceso, retorna el consecutivo.
        /// </summary>
        public long Inicializar(string Periodo)
        {
            Motor.Seguridad.Permiso("CompensatorioProceso", "E");
            sPeriodo = Periodo;
            // Creates the status record; its id is both kept for later EstadoSet calls and
            // returned to the caller.
            lCodProcesoEstado = prcProcesoEstado.Nuevo(string.Format("Proceso de Compensatorios. Periodo = {0}", Periodo), "GCO");
           
            return lCodProcesoEstado;
        }

        /// <summary>
        /// Recibe un consecutivo, con este, continua la ejecucion del proceso.
        /// </summary>
        public void Inicializar(long CodProceso, string Periodo)
        {
            Motor.Seguridad.Permiso("CompensatorioProceso", "E");
            sPeriodo = Periodo;
            lCodProcesoEstado = CodProceso;
            // Reuses an existing status id and marks it in progress with zero progress instead of
            // creating a new record.
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", 0, false);
        }

        /// <summary>
        /// Se utiliza para realizar la llamada asincrona del proceso.
        /// </summary>
        public void Ejecutar(object Objeto)
        {
            // The argument is ignored; it exists only so the method fits callbacks that pass one
            // object.
            Ejecutar();
        }
        #endregion

        #region Ejecutar
        public void Ejecutar()
        {
            try
            {
               
                decimal CodCompensatorioProceso, CodCompensatorioProceso_Add;
                int cont = 0;


                // A non-zero code means the period already has a process, which is removed with
                // its employee rows before regenerating.
                CodCompensatorioProceso = bdCompensatorioProceso.CodProcesoCompensatorio(sPeriodo);
                if (CodCompensatorioProceso != 0) Eliminar(CodCompensatorioProceso);

                // Loads the period's links into TablaCompensatorioDerecho; each row supplies the
                // link number and that link's hour limit.
                bdCompensatorioProceso.CargarVinculaciones(sPeriodo);
                CompensatorioProcesoDs.CompensatorioDerechoDataTable Tabla = bdCompensatorioProceso.TablaCompensatorioDerecho;

                if (Tabla.Rows.Count > 0)
                {
                    // The new process code is the value returned by SecuenciaProcesoCompensatorio
                    // plus one, and the header is inserted before any link is processed under that
                    // code.
                    CodCompensatorioProceso_Add = bdCompensatorioProceso.SecuenciaProcesoCompensatorio() + 1;
                    bdCompensatorioProceso.Insertar(CodCompensatorioProceso_Add, sPeriodo);

                    foreach (CompensatorioProcesoDs.CompensatorioDerechoRow rowCompensatorioDerecho in Tabla)
                    {
                        cont = cont + 1;
                        // For example, the third of eight rows reads "(3 de 8)". The numeric
                        // argument is the running count cont, while the completion states pass
                        // 100.
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Gestionando Vinculacion " + rowCompensatorioDerecho.NumVinculacion.ToString() + " (" + cont.ToString() + " de " + Tabla.Rows.Count.ToString() + ")", cont, false);
                        // An exception from one link leaves this loop, so later links are not
                        // processed and control goes to the catch blocks below.
                        CompensatorioVinculacion(rowCompensatorioDerecho.NumVinculacion, CodCompensatorioProceso_Add, rowCompensatorioDerecho.LimiteHoras);
                    }

                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Termina Generacion de Compensatorios", 100, false);
                }
                else
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "No encontro registros para aplicar. Termina Generacion de Compensatorios", 100, false);

            }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                // Errors are written to the status record with state E and are not rethrown. An
                // ApplicationException keeps only its message, while any other exception keeps its
                // full text including the stack trace.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + ex.Message, 0, false);
            }
            catch (Exception ex)
            {
              UtilHG.EventoCatch(ex);
              prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + ex.ToString(), 0, false);
            }

        }


        /// <summary>
        /// Handles one link: it adds up its hour rows for the whole period month in row order, and
        /// every hour beyond LimiteHoras becomes a negative novelty tied to
        /// CodCompensatorioProceso, with the total stored through prcCompensatorioEmpleado.
        /// </summary>
        public void CompensatorioVinculacion(decimal NumVinculacion, decimal CodCompensatorioProceso, decimal LimiteHoras)
        {
            decimal HorasPagadas = 0;
            decimal HorasPagadas_Add;
            decimal sumHorasComp = 0;

            // These start as DBNull and are not reset per row, so a row with a null field reuses
            // the value from an earlier row that exceeded the limit.
            object CodActoAdministrativo = DBNull.Value;
            object ActoAdministrativoFecha = DBNull.Value;
            object ActoAdministrativoNumero = DBNull.Value;
            object FechaReajuste = DBNull.Value;
            object Obs = DBNull.Value;


            // FechaDesde is day 1 of that month and FechaHasta its last day, from 28 to 31 via
            // DaysInMonth. A period shorter than six characters makes Substring throw, and
            // non-digit characters make Parse throw.
            int nAnhoPeriodo = Int32.Parse(sPeriodo.Substring(0, 4));
            int nMesPeriodo = Int32.Parse(sPeriodo.Substring(4, 2));

            DateTime FechaDesde = new DateTime(nAnhoPeriodo, nMesPeriodo, 1);
            DateTime FechaHasta = new DateTime(nAnhoPeriodo, nMesPeriodo, DateTime.DaysInMonth(nAnhoPeriodo, nMesPeriodo));

            bdCompensatorioProceso.CargarHorasEmpleado(NumVinculacion, FechaDesde, FechaHasta);

            CompensatorioProcesoDs.DetalleHorasEmpleadoDataTable DetalleHorasEmpleado = bdCompensatorioProceso.TablaDetalleHorasEmpleado;

            if (DetalleHorasEmpleado.Rows.Count > 0)
            {
                try
                {
                    // The transaction covers this link's novelties and its total, so a failure
                    // rolls back all of them together.
                    Motor.BeginTransaction();

                    foreach (CompensatorioProcesoDs.DetalleHorasEmpleadoRow rowDetalleHorasEmpleado in DetalleHorasEmpleado)
                    {
                        HorasPagadas = HorasPagadas + rowDetalleHorasEmpleado.Valor;
                        // Worked case with limit 10 and rows 6, 7, 3: the running totals are 6 (no
                        // excess), 13 (excess 3, reset to 10), then 13 (excess 3), so sumHorasComp
                        // is 6.
                        if (HorasPagadas > LimiteHoras)
                        {
                            HorasPagadas_Add = HorasPagadas - LimiteHoras;
                            sumHorasComp = sumHorasComp + HorasPagadas_Add;

                            if (!rowDetalleHorasEmpleado.IsCodActoAdministrativoNull()) CodActoAdministrativo = rowDetalleHorasEmpleado.CodActoAdministrativo;
                            if (!rowDetalleHorasEmpleado.IsActoAdministrativoFechaNull()) ActoAdministrativoFecha = rowDetalleHorasEmpleado.ActoAdministrativoFecha;
                            if (!rowDetalleHorasEmpleado.IsActoAdministrativoNumeroNull()) ActoAdministrativoNumero = rowDetalleHorasEmpleado.ActoAdministrativoNumero;
                            if (!rowDetalleHorasEmpleado.IsTmpFechaReajNull()) FechaReajuste = rowDetalleHorasEmpleado.TmpFechaReaj;
                            if (!rowDetalleHorasEmpleado.IsObsNull()) Obs = rowDetalleHorasEmpleado.Obs;

                     
                                using (NovOcasionalPrc PrcNovOcasional = new NovOcasionalPrc(Motor))
                                {
                                    // Each excess is inserted as a negative amount,
                                    // HorasPagadas_Add times -1, using the row's concept, dates
                                    // and payroll code.
                                    PrcNovOcasional.Insertar(NumVinculacion, rowDetalleHorasEmpleado.CodConcepto, "VN", rowDetalleHorasEmpleado.FechaLiquidacion,
                                                             rowDetalleHorasEmpleado.FechaOcurrencia, "R", HorasPagadas_Add * -1, 10, CodCompensatorioProceso, 
                                                             CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                                             FechaReajuste, rowDetalleHorasEmpleado.TmpCodNomina, Obs, DBNull.Value, "", "", "", null, null);
                                }


                            // Clamping the running total to the limit means every later row's full
                            // value counts as excess.
                            HorasPagadas = LimiteHoras;
                          
                        }
                    }


                    // Totals above 999 are rejected before the employee total is stored, which
                    // rolls back the novelties already inserted for this link.
                    if (sumHorasComp > 999)
                        throw new ApplicationException("El total de horas de compensatorio generadas supera la precision establecida para el campo. Precision = 3. Valor = " + sumHorasComp.ToString());

                    prcCompensatorioEmpleado.Insertar(NumVinculacion, CodCompensatorioProceso, sumHorasComp);

                    Motor.CommitTransaction();
                }
                catch (ApplicationException ex)
                {
                    // Rolls back only if a transaction is still open, then throws a new exception
                    // that Ejecutar records. In the general case the original stack trace survives
                    // only as text inside the message.
                    if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                    throw new ApplicationException(ex.Message);
                }
                catch (Exception ex)
                {
                    if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                    throw new Exception(ex.ToString());
                }

            }
            else
                throw new ApplicationException("El empleado con numvinculacion " + NumVinculacion.ToString() + " deberia tener horas extras registradas");



        }
        #endregion

        #region Eliminar
        /// <summary>
        /// Deletes each employee row of the given process first, and only then the process header
        /// itself.
        /// </summary>
        public void Eliminar(decimal CodCompensatorioProceso)
        {
            bdCompensatorioProceso.CargarVinculacionesEliminar(CodCompensatorioProceso);
            CompensatorioProcesoDs.CompensatorioEmpleadoDataTable Tabla = bdCompensatorioProceso.TablaCompensatorioEmpleado;
            // Reports progress 1 while deleting; Ejecutar overwrites this status once it starts
            // processing links.
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Eliminando Proceso Existente", 1, false);
            foreach (CompensatorioProcesoDs.CompensatorioEmpleadoRow rowCompensatorioEmpleado in Tabla)
            {
                prcCompensatorioEmpleado.Eliminar(rowCompensatorioEmpleado.NumVinculacion, CodCompensatorioProceso);
            }
            bdCompensatorioProceso.Eliminar(CodCompensatorioProceso);

           
           
        }
        #endregion


    }
}
