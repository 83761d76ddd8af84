/*
 * Assigns marked interest-on-severance records to one schedule and records the outcome per record.
 * Ejecutar checks the schedule and sets it to the in-process state. It then picks the records in
 * one of two ways: "PER" takes the records marked for the schedule and period, and "ENT" takes
 * them per entity from a comma-separated list. ProcesarAsignadoLista checks each record and either
 * assigns it or stores the error on it. It also updates the shared counters and writes progress
 * through ProcesoEstadoPrc. Inicializar must run before Ejecutar, and the finally block puts the
 * schedule back to Activo.
 */
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using System;
using System.Collections.Generic;
using System.Linq;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;

namespace EvbeLio.FM.Proceso
{
    public class AsignarIntCesantiasPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// Helpers built in the constructor on the base Motor and released in Dispose.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private CronogramaBD _cronogramaBD;
        private InteresesCesantiasPrc _interesesCesantiasPrc;
        private InteresesCesantiasBD _interesesCesantiasBD;

        /// <summary>
        /// These are set by Inicializar, and _mensajeGeneral is the prefix for every progress
        /// message.
        /// </summary>
        private long _codProceso;
        private string _tipo;
        private string _codCronogramaTexto;
        private decimal _periodo;
        private string _entidadLista;
        private string _mensajeGeneral;

        /// <summary>
        /// Counters shared by Ejecutar and ProcesarAsignadoLista across every entity processed in
        /// one run.
        /// </summary>
        private int _totalEntidad = 0;
        /// <summary>
        /// Count of the current entity's records, used as the divisor for the progress percentage.
        /// </summary>
        private int _total = 0;
        /// <summary>
        /// Records handed to ProcesarAsignadoLista plus the success and failure counts returned by
        /// the remote service.
        /// </summary>
        private int _totalConsolidado = 0;
        private int _porcentaje = 0;
        private int _exitosos = 0;
        private int _fallidos = 0;
        /// <summary>
        /// 1-based index of the current entity, shown with _totalEntidad in "ENT" progress
        /// messages.
        /// </summary>
        private int _registroEntidad = 0;

        public AsignarIntCesantiasPrc(Motor MotorBD) : base(MotorBD) 
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
            _interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
            _interesesCesantiasBD = new InteresesCesantiasBD(Motor);
        }

        /// <summary>
        /// Helpers are disposed only when disposing is true, but the fields are set to null in
        /// either case before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _cronogramaBD.Dispose();
                _interesesCesantiasPrc.Dispose();
                _interesesCesantiasBD.Dispose();
            }

            _procesoEstadoPrc = null;
            _cronogramaBD = null;
            _interesesCesantiasPrc = null;
            _interesesCesantiasBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Parameter positions are 0 = type ("PER" or "ENT"), 1 = schedule code, 2 = period, 3 =
        /// comma-separated entity codes. The direct casts need each value to already have that
        /// runtime type.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            _tipo = (string)parametros.ValorParametro(0);
            _codCronogramaTexto = (string)parametros.ValorParametro(1);
            _periodo = (decimal)parametros.ValorParametro(2);
            _entidadLista = (string)parametros.ValorParametro(3);
        }

        /// <summary>
        /// The state object is ignored, so a delegate that takes one argument can run the process.
        /// </summary>
        public void Ejecutar(object obj) 
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // This becomes true only after the schedule is moved to Proceso. A schedule that fails
            // a check, such as one locked in state 3, is then not reset to Activo by the finally
            // block.
            bool cerrarProceso = false;

            try
            {
                _mensajeGeneral = "Asignación pago intereses cesantías por entidad: CodCronograma = " + _codCronogramaTexto;

                _procesoEstadoPrc.EstadoSet(_codProceso, "P", _mensajeGeneral + ".", 0m, false);

                // A missing schedule, a wrong schedule type or a locked schedule ends the run
                // through the ApplicationException handler with status "E".
                Cronograma_MFM cronograma = _cronogramaBD.Seleccionar(_codCronogramaTexto);

                if (cronograma == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);

                if (cronograma.CODTIPOCRONOGRAMA != 2)
                    throw new ApplicationException("Solo es válido para cronogramas de intereses de cesantías");

                if (cronograma.CODESTADOCRONOGRAMA == 3)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");

                // The schedule is marked in process before any record is touched, and the finally
                // block restores it to Activo.
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Proceso);

                cerrarProceso = true;

                // Entity and connection lists are read once with the base Motor and shared by both
                // branches.
                List<Entidad_MH> entidadLista = _interesesCesantiasBD.SeleccionarEntidadLista();
                List<Conexion_MH> conexionLista = _interesesCesantiasBD.SeleccionarConexionLista();

                // Only the first entity marked USARAPI = "S" is sent to the remote service, and on
                // the entity path only when it is one of the listed entities. If no connection
                // matches its CODCONEXION, the remote step is skipped without an error.
                Entidad_MH entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");

                if (_tipo == "PER")
                {
                    // Only records whose status is in the filter list {2, 4} are selected, the
                    // same filter used on the "ENT" path.
                    List<AsignadoIntCesantias_MFM> asignadoLista = _interesesCesantiasBD.SeleccionarAsignadosMarcadosParaAsignar(_codCronogramaTexto, _periodo, new List<decimal> {
                        2m,
                        4m
                    });

                    // This is a deferred query, so Count and the foreach each evaluate it again
                    // over the unchanged list.
                    IEnumerable<decimal> entidadBaseLista = asignadoLista.Select(x => x.CODENTIDAD).Distinct();

                    _total = asignadoLista.Count();

                    // Online lookup is chosen from the total across all entities, with
                    // INTCES_MINREGEL defaulting to 10. For example, 8 records gives true and 25
                    // gives false. The same flag is sent in the remote request.
                    bool consultarEnLinea = _total <= Convert.ToDecimal(Motor.LeerConfiguracion2EF("INTCES_MINREGEL", "10"));

                    _totalEntidad = entidadBaseLista.Count();

                    foreach (decimal codEntidad in entidadBaseLista)
                    {
                        _registroEntidad++;
                        // _total is overwritten with this entity's count, so progress percentages
                        // restart for each entity.
                        _total = asignadoLista.Where(x => x.CODENTIDAD == codEntidad).Count();

                        // Each entity gets its own Motor for the deceased check, while writes
                        // still go through _interesesCesantiasBD on the base Motor.
                        Motor motorEntidad = UtilHGPrc.ObtenerMotor(Motor, codEntidad, true);

                        ProcesarAsignadoLista(motorEntidad, asignadoLista.Where(x => x.CODENTIDAD == codEntidad), consultarEnLinea);
                    }

                    if (entidadExterna != null)
                    {
                        Conexion_MH conexion = conexionLista.Where(x => x.CODCONEXION == entidadExterna.CODCONEXION).FirstOrDefault();

                        if (conexion != null)
                        {
                            // The endpoint comes from FMCES_PROCESARASIGNADO, with an empty
                            // default.
                            string api = Motor.LeerConfiguracion2EF("FMCES_PROCESARASIGNADO", "");

                            RequesAsignarCronogramaIntereses requesAsignarCronogramaIntereses = new RequesAsignarCronogramaIntereses
                            {
                                ConsultarEnLinea = consultarEnLinea,
                                Periodo = _periodo,
                                CodCronograma = _codCronogramaTexto,
                                CodEntidad = entidadExterna.CODENTIDAD
                            };

                            (int exitosos, int fallidos) = _interesesCesantiasPrc.ClienteHttpCesantias<(int exitosos, int fallidos), RequesAsignarCronogramaIntereses>(api, requesAsignarCronogramaIntereses, conexion);

                            // With no local records and nothing processed remotely, the run ends
                            // with a "no records" message instead of the summary. The finally
                            // block still restores the schedule. This early return is reachable
                            // only when a connection was found.
                            if (!asignadoLista.Any() && (exitosos + fallidos) == 0)
                            {
                                _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay registros marcados para liquidar. Proceso Terminado.", 100, false);
                                return;
                            }

                            // Remote counts are merged into the same totals shown in the final
                            // summary.
                            _totalConsolidado += exitosos + fallidos;
                            _exitosos += exitosos;
                            _fallidos += fallidos;
                        }
                    }
                }
                else if (_tipo == "ENT")
                {
                    // Each piece goes through Convert.ToDecimal. A non-numeric piece throws a
                    // FormatException, which the general catch reports, and it stops the remaining
                    // entities.
                    string[] entidadArreglo = _entidadLista.Split(',');

                    _totalEntidad = entidadArreglo.Count();

                    foreach (string entidad in entidadArreglo)
                    {
                        _registroEntidad++;

                        // Records here are selected by entity and period, not by the schedule
                        // code.
                        List<AsignadoIntCesantias_MFM> asignadoLista = _interesesCesantiasBD.SeleccionarAsignadosXEntidad(Convert.ToDecimal(entidad), _periodo, new List<decimal> {
                            2m,
                            4m
                        });

                        // An entity with no records is skipped after _registroEntidad has already
                        // counted it, so "Entidad n de m" still reaches m.
                        if (asignadoLista == null || !asignadoLista.Any())
                            continue;

                        _total = asignadoLista.Count();

                        Motor motorEntidad = UtilHGPrc.ObtenerMotor(Motor, Convert.ToDecimal(entidad), true);

                        // Online lookup is never used on the "ENT" path.
                        ProcesarAsignadoLista(motorEntidad, asignadoLista, false);
                    }

                    // Codes are compared as decimals, so a listed "05" matches entity 5.
                    if (entidadExterna != null && entidadArreglo.Any(c => Convert.ToDecimal(c) == Convert.ToDecimal(entidadExterna.CODENTIDAD)))
                    {
                        Conexion_MH conexion = conexionLista.Where(x => x.CODCONEXION == entidadExterna.CODCONEXION).FirstOrDefault();

                        if (conexion != null)
                        {
                            // This path uses its own endpoint key, FMCES_PROCESARASIGNADOENT.
                            // ConsultarEnLinea is left at its default in the request.
                            string api = Motor.LeerConfiguracion2EF("FMCES_PROCESARASIGNADOENT", "");

                            RequesAsignarCronogramaIntereses requesAsignarCronogramaIntereses = new RequesAsignarCronogramaIntereses
                            {
                                CodEntidad = entidadExterna.CODENTIDAD,
                                CodCronograma = _codCronogramaTexto,
                                Periodo = _periodo
                            };

                            (int exitosos, int fallidos) = _interesesCesantiasPrc.ClienteHttpCesantias<(int exitosos, int fallidos), RequesAsignarCronogramaIntereses>(api, requesAsignarCronogramaIntereses, conexion);

                            _totalConsolidado += exitosos + fallidos;
                            _exitosos += exitosos;
                            _fallidos += fallidos;
                        }
                    }
                }
                else
                {
                    throw new ApplicationException("Tipo desconocido: " + _tipo);
                }

                // The summary shows _totalConsolidado, which counts every record handed to
                // ProcesarAsignadoLista, whether it succeeded or failed.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", $" Proceso Terminado. Se procesaron {_totalConsolidado} registros. Exitosos: {_exitosos}, Fallidos: {_fallidos}", 100, false);
            }
            catch (ApplicationException ex)
            {
                // Validation failures raised as ApplicationException are reported with their
                // message as written. Any other exception is also logged through
                // UtilHG.EventoCatch.
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100, false);
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);

                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensaje + ".", 100, false);
            }
            finally
            {
                if (cerrarProceso)
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Activo);
            }
        }

        /// <summary>
        /// Uses the same per-record checks as ProcesarAsignadoLista, but with the base Motor. It
        /// returns its own counts and leaves the shared counters and progress messages untouched.
        /// When entidad is true, codEntidad must not be null, or the cast throws
        /// InvalidOperationException.
        /// </summary>
        public (int exitosos, int fallidos) ProcesarAsignacionCronograma(bool consultarEnLinea, string codCronograma, decimal periodo, bool entidad, decimal? codEntidad = null)
        {
            List<AsignadoIntCesantias_MFM> asignadoLista = new List<AsignadoIntCesantias_MFM>();

            if (entidad)
                asignadoLista = _interesesCesantiasBD.SeleccionarAsignadosXEntidad((decimal)codEntidad, periodo, new List<decimal> { 2m, 4m });
            else
                asignadoLista = _interesesCesantiasBD.SeleccionarAsignadosMarcadosParaAsignar(codCronograma, periodo, new List<decimal> { 2m, 4m });

            // An empty selection returns (0, 0) without touching any record.
            if (!asignadoLista.Any())
                return (0, 0);

            int exitosos = 0;
            int fallidos = 0;

            foreach (AsignadoIntCesantias_MFM asignado in asignadoLista)
            {
                try
                {
                    // The checks run in order: bank account, final balance, then interest. The
                    // first one that fails is stored on the record by the catch below.
                    if (asignado.CODCUENTATIPO == "0")
                        throw new ApplicationException("No se encontro información bancaria del docente.");

                    if (asignado.SALDOFINAL <= 0)
                        throw new ApplicationException(string.Format("El valor del saldo final debe ser mayor a cero. Valor actual: {0}", asignado.SALDO));

                    if (asignado.VALORINTERES <= 0)
                        throw new ApplicationException(string.Format("El valor del interes debe ser mayor a cero. Valor actual: {0}", asignado.VALORINTERES));
                    
                    (bool actualizado, DateTime? fechaFallecido) = _interesesCesantiasPrc.ActualizarAsignadoFallecido(Motor, asignado, consultarEnLinea);
                    
                    if (actualizado && asignado.PROCESARFALLECIDO != "S")
                    {
                        _interesesCesantiasBD.EliminarCronogramaAsignadoFallecido(asignado);
                        throw new ApplicationException(string.Format("No puede asignar al empleado con código {0}. Esta marcado como fallecido", asignado.CODEMPLEADO));
                    }
                    
                    _interesesCesantiasBD.AsignarIntCesantias(asignado.CODASIGNADO, codCronograma, asignado.CODENTIDAD);

                    exitosos++;
                }
                catch (Exception ex)
                {
                    // A failure on one record is saved on that record and does not stop the loop.
                    string mensaje = UtilPrc.ObtenerCadenaMensajeException(ex);
                    _interesesCesantiasBD.ActualizarAsignadoConError(asignado.CODENTIDAD, asignado.CODASIGNADO, "Error asignando a cronograma: " + mensaje);
                    fallidos++;
                }
            }

            return (exitosos, fallidos);
        }

        /// <summary>
        /// Adds the entity's _total to _totalConsolidado up front and then checks and assigns each
        /// record. Failures are written back to the record, and _exitosos or _fallidos is updated.
        /// </summary>
        private void ProcesarAsignadoLista(Motor motorEntidad, IEnumerable<AsignadoIntCesantias_MFM> asignadoLista, bool consultarEnLinea)
        {
            int registro = 1;

            _totalConsolidado += _total;

            foreach (AsignadoIntCesantias_MFM asignado in asignadoLista)
            {
                // Integer division, and _total is never zero here because empty lists never reach
                // this method. For example, with _total = 250, record 1 gives 0, record 100 gives
                // 40 and record 250 gives 100.
                _porcentaje = (registro * 100) / _total;

                // Status is written only on the first record, every 100th record and the last one,
                // which limits writes on large entities.
                if (registro == 1 || registro % 100 == 0 || registro == _total)
                {
                    // "PER" messages leave out the entity position, while "ENT" messages show it
                    // as "Entidad n de m".
                    if (_tipo == "PER")
                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Asignando {1} de {2} registros. Entidad: {3}, Asignado: {4}, Empleado: {5}.", _mensajeGeneral, registro, _total, asignado.CODENTIDAD, asignado.CODASIGNADO, asignado.CODEMPLEADO), _porcentaje, false);
                    else
                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Entidad {1} de {2}. Asignando {3} de {4} registros. Entidad: {5}, Asignado: {6}, Empleado: {7}.", _mensajeGeneral, _registroEntidad, _totalEntidad, registro, _total, asignado.CODENTIDAD, asignado.CODASIGNADO, asignado.CODEMPLEADO), _porcentaje, false);
                }

                // The counter advances before the try, so a failing record still moves the
                // progress on.
                registro++;
                    
                try
                {
                    if (asignado.CODCUENTATIPO == "0")
                        throw new ApplicationException("No se encontro información bancaria del docente.");

                    if (asignado.SALDOFINAL <= 0)
                        throw new ApplicationException(string.Format("El valor del saldo final debe ser mayor a cero. Valor actual: {0}", asignado.SALDO));

                    if (asignado.VALORINTERES <= 0)
                        throw new ApplicationException(string.Format("El valor del interes debe ser mayor a cero. Valor actual: {0}", asignado.VALORINTERES));

                    (bool actualizado, DateTime? fechaFallecido) = _interesesCesantiasPrc.ActualizarAsignadoFallecido(motorEntidad, asignado, consultarEnLinea);

                    if (actualizado && asignado.PROCESARFALLECIDO != "S")
                    {
                        _interesesCesantiasBD.EliminarCronogramaAsignadoFallecido(asignado);
                        throw new ApplicationException(string.Format("No puede asignar al empleado con código {0}. Esta marcado como fallecido", asignado.CODEMPLEADO));
                    }

                    // The record is assigned to the schedule given to Inicializar.
                    _interesesCesantiasBD.AsignarIntCesantias(asignado.CODASIGNADO, _codCronogramaTexto, asignado.CODENTIDAD);

                    _exitosos++;
                }
                catch (Exception ex)
                {
                    string mensaje = UtilPrc.ObtenerCadenaMensajeException(ex);

                    // The error text is stored on the record so that it can be found after the
                    // run.
                    _interesesCesantiasBD.ActualizarAsignadoConError(asignado.CODENTIDAD, asignado.CODASIGNADO, "Error asignando a cronograma: " + mensaje);

                    _fallidos++;
                }
            }
        }
    }
}
