/*
 * Manages employee evaluation records through the EvaluacionEmpleado2BD and EvaluacionBD data
 * helpers. It inserts and updates evaluations with a JSON before/after change history, builds and
 * refreshes annual teacher assignments from employment history, grades a group → type → attribute
 * hierarchy, records improvement plans and reassigns evaluators in bulk. Multi-step writes run
 * inside Motor transactions that roll back and rethrow on failure. Batch jobs report progress
 * through ProcesoEstadoPrc and collect per-employee errors instead of stopping. The Inicializar*
 * methods store job parameters in private fields, so one of them must run before the parameterless
 * runner that reads those fields.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
// using EVROLIN.HG.Web;  (the web assembly, which this library cannot reference; nothing in this file uses it)
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;
using EvbeLio.EO.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using static EvbeLio.ED.BD.EvaluacionEmpleado2Ds;
using static EvbeLio.ED.Proceso.ClasesGeneralesPrc;

namespace EvbeLio.ED.Proceso
{
    /// <summary>
    /// Inherits from BasePrc, which receives the Motor given to the constructor and exposes it as
    /// Motor; every database helper created here and every transaction below goes through that same
    /// Motor.
    /// </summary>
    public class EvaluacionEmpleado2Prc : BasePrc
    {
        /// <summary>
        /// Owned helpers created in the constructor and released in Dispose; after Dispose they are
        /// null, so the instance must not be reused.
        /// </summary>
        private EvaluacionEmpleado2BD _evaluacionEmpleado2BD;
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private EvaluacionBD _evaluacionBD;
        /// <summary>
        /// Job parameters. _codEvaluacion and _codProceso are written by both Inicializar* families
        /// and _listaEmpleados only by InicializarActualizacion. _codEvaluador, _codMotivoCambio,
        /// _codDependencia and _fechaCambio are written only by InicializarActualizacionEvaluador.
        /// The parameterless runners read these fields, so calling a runner first leaves them at
        /// their defaults.
        /// </summary>
        private decimal _codEvaluacion;
        private decimal _codEvaluador;
        private decimal _codMotivoCambio;
        private string _listaEmpleados;
        private string _codDependencia;
        private DateTime _fechaCambio;
        private long _codProceso;
        /// <summary>
        /// Filled by Seleccionar from the first matching row. When no row is found only Existe
        /// changes, and CodEmpleadoEvaluador and FechaNotiResultados keep their earlier values when
        /// their columns are null, so read them right after a Seleccionar call that set Existe to
        /// true.
        /// </summary>
        public decimal NumVinculacion { get; set; }
        public decimal VinculacionDet { get; set; }
        public string Estado { get; set; }
        public decimal CodEmpleadoJefeInmediato { get; set; }
        public decimal CodEmpleadoEvaluador { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public DateTime? FechaNotiResultados { get; set; }
        public string CodCargoEmpresaEval { get; set; }
        public bool Existe { get; set; }

        /// <summary>
        /// All three helpers are built on the Motor passed here, the same one that
        /// BeginTransaction, CommitTransaction and RollbackTransaction are called on below.
        /// </summary>
        public EvaluacionEmpleado2Prc(Motor MotorBD) : base(MotorBD)
        {
            _evaluacionEmpleado2BD = new EvaluacionEmpleado2BD(Motor);
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _evaluacionBD = new EvaluacionBD(Motor);
        }

        /// <summary>
        /// Helpers are disposed only on the explicit disposing path, but the references are cleared
        /// in both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _evaluacionEmpleado2BD.Dispose();
                _procesoEstadoPrc.Dispose();
                _evaluacionBD.Dispose();
            }
            _evaluacionEmpleado2BD = null;
            _procesoEstadoPrc = null;
            _evaluacionBD = null;
            base.Dispose(disposing);
        }

        #region Graduandos Docentes 
        /// <summary>
        /// Inserts a new evaluation under the next sequence for the evaluation and employee.
        /// Numeric strings go through decimal.Parse and dates through Fecha.ParseFecha, so an empty
        /// or non-numeric value throws before anything is written. No transaction is opened here;
        /// the single BD insert is the only write.
        /// </summary>
        public void Insertar(string codEvaluacion, string codEmpleado, string tipo, string vinculacionDet, string numVinculacion, string fechaCorte, string codCiudad, string codEvaluacionMotivo, string codJefeInmediato, string empleoJefeInmediato, string areaJefeInmediato, Object codEvaluador, object empleoEvaluador, object areaEvaluador, string fechaIni, string fechaFin, string dias, Object fechaFirma, string calificacionControlInterno, string observaciones, decimal calificacionEvaluacion, decimal calificacionFinal, string plan, string estado, string codCargoEmpresa, object fechaCompromisos, object nivelCargoEmpresa, object origen, object referenciaOrigen)
        {
            // Counts the evaluations already stored for this evaluation and employee; the count
            // only matters for the origen check below.
            int cantidadEvaluacionesIinsertadas = _evaluacionEmpleado2BD.GetNumeroEvaluacionesInsertadas(decimal.Parse(codEvaluacion), decimal.Parse(codEmpleado));

            // A duplicate is rejected only when origen's text is "1". For example, with one
            // existing row, origen "1" throws, while origen "2" continues and inserts under
            // whatever sequence SiguienteSecuencia returns.
            if (cantidadEvaluacionesIinsertadas > 0 && origen.ToString() == "1")
                throw new ApplicationException("El Empleado ya tiene una evaluacion ingresada");

            // The evaluation, employee and sequence together identify a record everywhere in this
            // class, so the sequence obtained here is what later calls must pass back.
            decimal secuencia = _evaluacionEmpleado2BD.SiguienteSecuencia(decimal.Parse(codEvaluacion), decimal.Parse(codEmpleado));
            // Arguments keep the BD method's positional order; object parameters such as
            // codEvaluador, fechaFirma and fechaCompromisos are passed through untouched, so
            // callers can send DBNull.Value for empty values.
            _evaluacionEmpleado2BD.Insertar(decimal.Parse(codEvaluacion), decimal.Parse(codEmpleado), secuencia, tipo, decimal.Parse(vinculacionDet), decimal.Parse(numVinculacion), Fecha.ParseFecha(fechaCorte), decimal.Parse(codCiudad), decimal.Parse(codEvaluacionMotivo), decimal.Parse(codJefeInmediato), empleoJefeInmediato, areaJefeInmediato, codEvaluador, empleoEvaluador, areaEvaluador, Fecha.ParseFecha(fechaIni), Fecha.ParseFecha(fechaFin), decimal.Parse(dias), fechaFirma, decimal.Parse(calificacionControlInterno), observaciones, calificacionEvaluacion, calificacionFinal, plan, estado.ToString(), codCargoEmpresa, fechaCompromisos, nivelCargoEmpresa, origen, referenciaOrigen);
        }

        /// <summary>
        /// Updates one evaluation. When hayMotivoCambio is true, it also records a change motive
        /// whose JSON holds the boss and evaluator before and after the update. The before values
        /// are read outside the transaction; the update and the motive insert then commit together
        /// or both roll back.
        /// </summary>
        public void Actualizar(string codEvaluacion, string codEmpleado, string secuencia, string tipo, string vinculacionDet, string numVinculacion, string fechaCorte, string codCiudad, string codEvaluacionMotivo, string codJefeInmediato, string empleoJefeInmediato, string areaJefeInmediato, Object codEvaluador, object empleoEvaluador, object areaEvaluador, string fechaIni, string fechaFin, string dias, Object fechaFirma, string calificacionControlInterno, string observaciones, decimal calificacionEvaluacion, decimal calificacionFinal, string plan, string estado, string codCargoEmpresa, object fechaCompromisos, object nivelCargoEmpresa, object origen, object referenciaOrigen, bool hayMotivoCambio, object codMotivoCambio, object fechaCambio)
        {
            // Both details stay as newly constructed when hayMotivoCambio is false; they are only
            // serialized on that path.
            DetalleCambio detalleCambioImportacion = new DetalleCambio();
            DetalleCambio detalleCambioImportacionAnterior = new DetalleCambio();

            if (hayMotivoCambio)
            {
                // Reads the stored record before it is overwritten; the list holds just this
                // employee, and only the first returned row is used.
                DataTable dt = _evaluacionEmpleado2BD.ObtenerEvaluacionEmpleados(decimal.Parse(codEvaluacion), new List<decimal> { decimal.Parse(codEmpleado) });
                // If no stored row exists, the previous detail stays as newly constructed, so
                // whatever the new detail sets is later compared against those constructed values.
                if (dt.Rows.Count > 0)
                {
                    DataRow drActual = dt.Rows[0];

                    detalleCambioImportacionAnterior.CodJefeInmediato = drActual["codempleadojefeinmediato"].ToString();
                    // A null evaluator column leaves CodEvaluador at its constructed value instead
                    // of an empty string.
                    if (!drActual.IsNull("codempleadoevaluador"))
                        detalleCambioImportacionAnterior.CodEvaluador = drActual["codempleadoevaluador"].ToString();
                }

                detalleCambioImportacion.CodJefeInmediato = codJefeInmediato;
                // DBNull.Value means no evaluator was sent, so the new detail's evaluator is left
                // untouched, just as a null column leaves the previous side untouched.
                if (codEvaluador != DBNull.Value)
                    detalleCambioImportacion.CodEvaluador = codEvaluador.ToString();
            }

            try
            {
                // The transaction starts before any parsing, so a malformed secuencia or date
                // below also ends in the catch block and rolls back.
                Motor.BeginTransaction();
                decimal seqDecimal = decimal.Parse(secuencia);

                // Actualizar la evaluación
                _evaluacionEmpleado2BD.Actualizar(decimal.Parse(codEvaluacion), decimal.Parse(codEmpleado), seqDecimal, tipo, decimal.Parse(vinculacionDet), decimal.Parse(numVinculacion), Fecha.ParseFecha(fechaCorte), decimal.Parse(codCiudad), decimal.Parse(codEvaluacionMotivo), decimal.Parse(codJefeInmediato), empleoJefeInmediato, areaJefeInmediato, codEvaluador, empleoEvaluador, areaEvaluador, Fecha.ParseFecha(fechaIni), Fecha.ParseFecha(fechaFin), decimal.Parse(dias), fechaFirma, decimal.Parse(calificacionControlInterno), observaciones, calificacionEvaluacion, calificacionFinal, plan, estado, codCargoEmpresa, fechaCompromisos, nivelCargoEmpresa, origen, referenciaOrigen);

                // Si hay cambio, insertar el motivo de cambio
                if (hayMotivoCambio)
                    InsertarMotivoCambio(Convert.ToDecimal(codEvaluacion), Convert.ToDecimal(codEmpleado), seqDecimal, Convert.ToDecimal(codMotivoCambio), Fecha.ParseFecha(fechaCambio.ToString()), detalleCambioImportacion, detalleCambioImportacionAnterior);

                // Commit only after both writes succeed; the motive row refers to the same
                // sequence the update just wrote.
                Motor.CommitTransaction();
            }
            catch
            {
                // TransaccionActiva guards the rollback in case BeginTransaction itself failed;
                // the original exception is then rethrown unchanged.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Each overload takes a new id from the database sequence EvaluacionMotivoCambio_TED,
        /// serializes the new detail and the previous detail with Json.NET and stores both strings.
        /// Callers in this class pass the new detail first and the previous one second.
        /// </summary>
        public void InsertarMotivoCambio(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codMotivoCambio, DateTime fechaCambio, DetalleCambio detalleCambio, DetalleCambio detalleCambioAnterior)
        {
            long codInsercion = Motor.ValorSecuencia("EvaluacionMotivoCambio_TED");
            string detalleCambioJson = JsonConvert.SerializeObject(detalleCambio);
            string detalleCambioAnteriorJson = JsonConvert.SerializeObject(detalleCambioAnterior);
            _evaluacionEmpleado2BD.InsertarMotivoCambio(codInsercion, codEvaluacion, codEmpleado, secuencia, codMotivoCambio, fechaCambio, detalleCambioJson, detalleCambioAnteriorJson);
        }

        /// <summary>
        /// Same steps as the DetalleCambio overload; only the serialized type differs, so the JSON
        /// shape follows DetalleCambioAtributoTipo.
        /// </summary>
        public void InsertarMotivoCambio(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codMotivoCambio, DateTime fechaCambio, DetalleCambioAtributoTipo detalleCambio, DetalleCambioAtributoTipo detalleCambioAnterior)
        {
            long codInsercion = Motor.ValorSecuencia("EvaluacionMotivoCambio_TED");
            string detalleCambioJson = JsonConvert.SerializeObject(detalleCambio);
            string detalleCambioAnteriorJson = JsonConvert.SerializeObject(detalleCambioAnterior);
            _evaluacionEmpleado2BD.InsertarMotivoCambio(codInsercion, codEvaluacion, codEmpleado, secuencia, codMotivoCambio, fechaCambio, detalleCambioJson, detalleCambioAnteriorJson);
        }

        /// <summary>
        /// Same steps again for DetalleCambioRol details. MotivoCambioDetalle deserializes every
        /// stored row as DetalleCambio, and Json.NET by default ignores JSON members that the
        /// target type lacks.
        /// </summary>
        public void InsertarMotivoCambio(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codMotivoCambio, DateTime fechaCambio, DetalleCambioRol detalleCambio, DetalleCambioRol detalleCambioAnterior)
        {
            long codInsercion = Motor.ValorSecuencia("EvaluacionMotivoCambio_TED");
            string detalleCambioJson = JsonConvert.SerializeObject(detalleCambio);
            string detalleCambioAnteriorJson = JsonConvert.SerializeObject(detalleCambioAnterior);
            _evaluacionEmpleado2BD.InsertarMotivoCambio(codInsercion, codEvaluacion, codEmpleado, secuencia, codMotivoCambio, fechaCambio, detalleCambioJson, detalleCambioAnteriorJson);
        }

        /// <summary>
        /// Marks one sequence as annulled through the BD helper; ActualizarDocenteAnual uses the
        /// same call before inserting a replacement sequence.
        /// </summary>
        public void AnularEvaluacionEmpleado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            _evaluacionEmpleado2BD.Anular(codEvaluacion, codEmpleado, secuencia);
        }

        /// <summary>
        /// Evaluable days for the period: the day difference from Fecha.DiferenciaDias minus the
        /// absences returned by DiasAusenciasEmpleadoPPrueba. For example, 120 days with 8 absence
        /// days gives 112.
        /// </summary>
        public decimal DiasEvaluacionPeriodoEmpleado(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {
            decimal numDiasEvaluacion = Convert.ToDecimal(Fecha.DiferenciaDias(fechaIni, fechaFin));
            numDiasEvaluacion -= _evaluacionEmpleado2BD.DiasAusenciasEmpleadoPPrueba(codEmpleado, fechaIni, fechaFin);
            return numDiasEvaluacion;
        }

        /// <summary>
        /// Same subtraction using DiasAusenciasEmpleado, e.g. 365 days minus 20 absences gives 345.
        /// ObtenerEmpleadosEvaluacionDocenteAnual compares this result with the configured minimum
        /// to decide whether a history stretch qualifies.
        /// </summary>
        public decimal DiasEvaluacionEmpleado(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {
            decimal numDiasEvaluacion = Convert.ToDecimal(Fecha.DiferenciaDias(fechaIni, fechaFin));
            numDiasEvaluacion -= _evaluacionEmpleado2BD.DiasAusenciasEmpleado(codEmpleado, fechaIni, fechaFin);
            return numDiasEvaluacion;
        }

        /// <summary>
        /// Builds a readable change history for one evaluation sequence. Each stored motive row is
        /// deserialized into new and previous DetalleCambio values and compared field by field.
        /// Each differing row becomes one line such as "Desde el &lt;date&gt;: Jefe Inmediato:
        /// &lt;name&gt; (123), Grado: 2", listing the new value with its looked-up name. Rows with
        /// no differing field are skipped, and an empty string is returned when nothing changed.
        /// </summary>
        public string MotivoCambioDetalle(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            List<string> listadoCambios = new List<string>();
            List<Dictionary<string, object>> listaDt = _evaluacionEmpleado2BD.MotivoCambioDetalle(codEvaluacion, codEmpleado, secuencia);

            if (listaDt.Count > 0)
            {
                // Only created when there is at least one row, since it is only needed for the
                // name lookups.
                ClasesGeneralesPrc _generalesPrc = new ClasesGeneralesPrc(Motor);
                DetalleCambio detalle;
                DetalleCambio detalleAnterior;
                string nombre = string.Empty;

                foreach (Dictionary<string, object> dr in listaDt)
                {
                    List<string> cambiosDesde = new List<string>();
                    detalle = Newtonsoft.Json.JsonConvert.DeserializeObject<DetalleCambio>((string)dr["Detalle"]);
                    detalleAnterior = Newtonsoft.Json.JsonConvert.DeserializeObject<DetalleCambio>((string)dr["DetalleAnterior"]);

                    // Plain string comparison: "123" against "123" is no change, while null
                    // against "" or "0123" against "123" counts as one.
                    if (detalle.CodJefeInmediato != detalleAnterior.CodJefeInmediato)
                    {
                        // ValidarEmpleado is called with false, and its result is used as the
                        // display name shown next to the code.
                        nombre = _generalesPrc.ValidarEmpleado(detalle.CodJefeInmediato, false);
                        cambiosDesde.Add("Jefe Inmediato: " + nombre + " (" + detalle.CodJefeInmediato + ")");
                    }

                    if (detalle.CodEvaluador != detalleAnterior.CodEvaluador)
                    {
                        nombre = _generalesPrc.ValidarEmpleado(detalle.CodEvaluador, false);
                        cambiosDesde.Add("Evaluador: " + nombre + " (" + detalle.CodEvaluador + ")");
                    }

                    if (detalle.CodDependenciaEncargo != detalleAnterior.CodDependenciaEncargo)
                    {
                        nombre = _generalesPrc.ValidarDependencia(detalle.CodDependenciaEncargo, false);
                        cambiosDesde.Add("Dependencia Encargo: " + nombre + " (" + detalle.CodDependenciaEncargo + ")");
                    }

                    if (detalle.CodDependencia != detalleAnterior.CodDependencia)
                    {
                        nombre = _generalesPrc.ValidarDependencia(detalle.CodDependencia, false);
                        cambiosDesde.Add("Dependencia: " + nombre + " (" + detalle.CodDependencia + ")");
                    }

                    if (detalle.CodEncargo != detalleAnterior.CodEncargo)
                    {
                        nombre = _generalesPrc.ValidarCargoEmpresa(detalle.CodEncargo, false);
                        cambiosDesde.Add("Encargo: " + nombre + " (" + detalle.CodEncargo + ")");
                    }

                    if (detalle.CodCargoEmpresa != detalleAnterior.CodCargoEmpresa)
                    {
                        nombre = _generalesPrc.ValidarCargoEmpresa(detalle.CodCargoEmpresa, false);
                        cambiosDesde.Add("Cargo Empresa: " + nombre + " (" + detalle.CodCargoEmpresa + ")");
                    }

                    // Grado is shown as its raw value without a name lookup.
                    if (detalle.Grado != detalleAnterior.Grado)
                        cambiosDesde.Add("Grado: " + detalle.Grado);

                    // A row whose JSON differs only in fields not compared here produces no line.
                    if (cambiosDesde.Count == 0)
                        continue;

                    // ToShortDateString formats with the current thread culture, so the date text
                    // depends on the culture in effect when this runs.
                    listadoCambios.Add("Desde el " + ((DateTime)dr["FechaCambio"]).ToShortDateString() + ": " + string.Join(", ", cambiosDesde));
                }
            }
            // Lines keep the order returned by MotivoCambioDetalle; no rows gives an empty string.
            return string.Join(Environment.NewLine, listadoCambios);
        }
        #endregion

        #region Docente anual
        /// <summary>
        /// Creates annual teacher evaluations for everyone ObtenerEmpleadosEvaluacionDocenteAnual
        /// returns in Asignar mode. Each employee is inserted as sequence 1, with the computed boss
        /// as both immediate boss and evaluator. A failed insert is noted and the loop moves on.
        /// The returned string and the process status carry the summary, and any other exception
        /// becomes status "E" and is returned as the message instead of being thrown.
        /// </summary>
        public string AsignarDocentesAnual(long codProceso, decimal codEvaluacion)
        {
            try
            {
                int numeroProcesados = 0;
                int numeroAsignados = 0;
                decimal porcentaje = 0;

                // Status "P" marks the process as running, with the percentage starting at 0.
                _procesoEstadoPrc.EstadoSet(codProceso, "P", " CodEvaluacion = " + codEvaluacion.ToString() + " Procesando Datos.", porcentaje);

                // Se obtiene la lista de empleados a asignar
                List<AsignacionEmpleadoProcesada> listaEmpleados = ObtenerEmpleadosEvaluacionDocenteAnual(codEvaluacion, EvaluacionEmpleadoTipoProceso.Asignar, codProceso: codProceso);


                // Computing the list already posts per-employee progress because codProceso is
                // passed, so that step can take much of the run.
                int totalEmpleados = listaEmpleados.Count;
                // With no qualifying employees, the process finishes with "T" at 100% and returns
                // without inserting.
                if (totalEmpleados == 0)
                {
                    _procesoEstadoPrc.EstadoSet(codProceso, "T", "No hay empleados para asignar a la evaluación " + codEvaluacion.ToString() + ". Proceso Terminado.", 100);
                    return "No hay empleados para asignar a la evaluación " + codEvaluacion.ToString() + ".";
                }
                // Resets the status text and percentage after the per-employee messages posted
                // while the list was computed.
                _procesoEstadoPrc.EstadoSet(codProceso, "P", " CodEvaluacion = " + codEvaluacion.ToString() + " Procesando Datos.", porcentaje);
                //Se hace primero la concateación (al final convertido en String  para evitar problemas si empizo concatenando cadenas vacias o nulas
                StringBuilder errores = new StringBuilder();
                AsignacionEmpleado asignacionEmpleado;
                int i = 0;
                //Comienza el procesamiento 
                foreach (AsignacionEmpleadoProcesada AsignacionEmpleadoProc in listaEmpleados)
                {
                    // AsignacionEmpleadoFinal is the qualifying history stretch chosen for the
                    // employee; the list was already filtered, so it is never null here.
                    asignacionEmpleado = AsignacionEmpleadoProc.AsignacionEmpleadoFinal;

                    i++;
                    // The arithmetic is on integers before the assignment, so the percentage
                    // truncates: employee 7 of 30 gives 700 / 30 = 23, and the last employee
                    // always gives 100.
                    porcentaje = i * 100 / totalEmpleados;

                    // Status is written for the first employee, every tenth and the last, e.g. 1,
                    // 10, 20 and 25 for 25 employees, which limits status writes on long runs.
                    if (i == 1 || i % 10 == 0 || i == totalEmpleados)
                        _procesoEstadoPrc.EstadoSet(codProceso, "P", " CodEvaluacion = " + codEvaluacion.ToString() + " Asignando CodEmpleado = " + AsignacionEmpleadoProc.CodEmpleado.ToString(), porcentaje);

                    try
                    {
                        // Fixed values for a fresh assignment: sequence 1, type "N", no signature
                        // date, blank observations, zero grades, empty plan and estado "V". The
                        // computed boss fills both boss and evaluator positions. No transaction is
                        // opened, so each insert stands alone.
                        _evaluacionEmpleado2BD.Insertar(codEvaluacion, AsignacionEmpleadoProc.CodEmpleado, 1, "N", asignacionEmpleado.VinculacionDet, asignacionEmpleado.NumVinculacion, AsignacionEmpleadoProc.FechaCierre, asignacionEmpleado.CodCiudadUbicacionLaboral, AsignacionEmpleadoProc.CodEvaluacionMotivo, asignacionEmpleado.CodJefe, asignacionEmpleado.CargoJefe, asignacionEmpleado.DependenciaJefe, asignacionEmpleado.CodJefe, asignacionEmpleado.CargoJefe, asignacionEmpleado.DependenciaJefe, asignacionEmpleado.FechaIni, asignacionEmpleado.FechaFin, asignacionEmpleado.DiasEvaluados, DBNull.Value, 0, " ", 0, 0, "", "V", asignacionEmpleado.CodCargoEmpresaFinal, DBNull.Value, 1, DBNull.Value, asignacionEmpleado.Nivel);
                        // Only successful inserts are counted here.
                        numeroAsignados++;
                    }
                    catch
                    {
                        numeroProcesados++;
                        // The message lists each failed employee code; the exception itself is
                        // discarded, so its cause is not kept.
                        errores.Append(string.Format("\n No fue posible agregar el codempleado: {0}. ", AsignacionEmpleadoProc.CodEmpleado));
                    }
                }
                // Final status "T" carries the success count, the total and the accumulated error
                // text.
                _procesoEstadoPrc.EstadoSet(codProceso, "T", string.Format(" Se han asignado {0} de {1} empleados que cumplen los criterios. Proceso Terminado. {2}", numeroAsignados, totalEmpleados, errores.ToString()), porcentaje);
                return "Se han asignado " + numeroAsignados.ToString() + " de " + totalEmpleados.ToString() + " empleados que cumplen los criterios para la evaluación " + codEvaluacion.ToString() + ".";
            }
            catch (Exception e)
            {
                // Any failure outside the per-employee loop, e.g. while computing the list, ends
                // the process with "E" at 100%, and the message is returned rather than thrown.
                _procesoEstadoPrc.EstadoSet(codProceso, "E", e.Message ?? "", 100);
                return e.Message;
            }
        }

        /// <summary>
        /// Prepares an ActualizarDocentesAnual run. It stores the evaluation and the
        /// comma-separated employee codes, opens a new process record of kind "EDAC" and returns
        /// its id for status polling. The local ProcesoEstadoPrc hides the field of the same name
        /// and is disposed when the using block ends.
        /// </summary>
        public long InicializarActualizacion(decimal codEvaluacion, string listaEmpleados)
        {
            _codEvaluacion = codEvaluacion;
            _listaEmpleados = listaEmpleados;
            using (ProcesoEstadoPrc _procesoEstadoPrc = new ProcesoEstadoPrc(Motor))
            {
                _codProceso = _procesoEstadoPrc.Nuevo("Actualización de empleados para la evaluación = " + _codEvaluacion.ToString(), "EDAC");
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", "Proceso configurado", 0);
                return _codProceso;
            }
        }

        /// <summary>
        /// Stores the same parameters but reuses a process id created elsewhere; no process record
        /// is created and no status is written.
        /// </summary>
        public void InicializarActualizacion(long codProceso, decimal codEvaluacion, string listaEmpleados)
        {
            _codEvaluacion = codEvaluacion;
            _listaEmpleados = listaEmpleados;
            _codProceso = codProceso;
        }

        /// <summary>
        /// The single object argument is ignored; the signature matches one-object delegate shapes
        /// such as ParameterizedThreadStart.
        /// </summary>
        public void ActualizarDocentesAnual(Object obj)
        {
            ActualizarDocentesAnual();
        }

        /// <summary>
        /// Splits the stored list on commas and converts each piece with Convert.ToDecimal, so
        /// "101,205" becomes 101 and 205. An empty piece, as in "101,,205", throws, and because
        /// this happens before the try block of the overload below, that exception reaches the
        /// caller instead of the process status.
        /// </summary>
        public void ActualizarDocentesAnual()
        {
            var codEmpleadoLista = _listaEmpleados.Split(',').Select(x => Convert.ToDecimal(x)).ToList();
            ActualizarDocentesAnual(_codProceso, _codEvaluacion, codEmpleadoLista);
        }

        /// <summary>
        /// Refreshes the stored evaluations of the given employees against their current employment
        /// history. The loop walks the records already in the evaluation, and only employees that
        /// also appear in the recomputed list are passed to ActualizarDocenteAnual; others are
        /// skipped without counting as errors. A non-empty result counts as modified, failures are
        /// collected, and the final "T" status reports both.
        /// </summary>
        public void ActualizarDocentesAnual(long codProceso, decimal codEvaluacion, List<decimal> codEmpleadoLista)
        {
            try
            {
                decimal codEmpleado;
                int numeroProcesados = 0;
                int numeroModificados = 0;
                decimal porcentaje = 0;
                string result;
                _procesoEstadoPrc.EstadoSet(codProceso, "P", " CodEvaluacion = " + codEvaluacion.ToString() + " Cargando datos.", porcentaje);

                System.Text.StringBuilder errores = new System.Text.StringBuilder();


                // Current records are read first so their values can serve as the before side in
                // ActualizarDocenteAnual.
                DataTable dtActual = _evaluacionEmpleado2BD.ObtenerEvaluacionEmpleados(codEvaluacion, codEmpleadoLista);

                List<AsignacionEmpleadoProcesada> listaEmpleados = ObtenerEmpleadosEvaluacionDocenteAnual(codEvaluacion, EvaluacionEmpleadoTipoProceso.Actualizar, codEmpleadoLista, codProceso);


                // The total counts stored records, not recomputed assignments, so the modified
                // count can stay below the total even with no errors.
                int totalEmpleados = dtActual.Rows.Count;
                if (totalEmpleados == 0)
                    _procesoEstadoPrc.EstadoSet(codProceso, "T", "No se encontraron los empleados en la evaluación " + codEvaluacion.ToString() + ". Proceso Terminado.", 100);

                AsignacionEmpleadoProcesada AsignacionEmpleadoProc;
                for (int i = 0; i < totalEmpleados; i++)
                {
                    DataRow drActual = dtActual.Rows[i];
                    codEmpleado = (decimal)drActual["codempleado"];

                    try
                    {
                        // (i + 1) is the one-based position; as above, integer division truncates,
                        // so 3 of 8 gives 37.
                        porcentaje = (i + 1) * 100 / totalEmpleados;
                        if (i + 1 == 1 || (i + 1) % 10 == 0 || i + 1 == totalEmpleados)
                            _procesoEstadoPrc.EstadoSet(codProceso, "P", " CodEvaluacion = " + codEvaluacion.ToString() + " Actualizando codempleado = " + codEmpleado.ToString(), porcentaje);
                        // Exists and then FirstOrDefault find the same computed entry by employee
                        // code; that entry holds the qualifying stretch.
                        if (listaEmpleados.Exists(x => x.CodEmpleado == codEmpleado))
                        {
                            AsignacionEmpleadoProc = listaEmpleados.FirstOrDefault(x => x.CodEmpleado == codEmpleado);
                            result = ActualizarDocenteAnual(codEvaluacion, codEmpleado, drActual, AsignacionEmpleadoProc);
                            // An empty string means no compared field differed and nothing was
                            // written.
                            if (!string.IsNullOrWhiteSpace(result))
                                numeroModificados++;
                        }
                    }
                    catch (Exception)
                    {
                        numeroProcesados++;
                        // The loop continues with the next record; only the employee code is kept,
                        // not the exception.
                        errores.Append(string.Format("No fue posible actualizar el codempleado: {0}. ", codEmpleado));
                    }
                }

                _procesoEstadoPrc.EstadoSet(codProceso, "T", string.Format(" Se han actualizado {0} de {1} empleados que cumplen los criterios. Proceso Terminado. {2}", numeroModificados, totalEmpleados, errores.ToString()), porcentaje);
            }
            catch (Exception ex)
            {
                // Errors outside the loop, e.g. in either query, end the process with "E"; nothing
                // is thrown to the caller.
                _procesoEstadoPrc.EstadoSet(codProceso, "E", ex.Message ?? "", 100);
            }
        }

        /// <summary>
        /// Single-employee refresh. It runs the same comparison as the batch but writes no process
        /// status, and every outcome other than an actual change throws an ApplicationException
        /// giving the reason. It returns the change lines from ActualizarDocenteAnual.
        /// </summary>
        public string ActualizarDocentesAnual(decimal codEvaluacion, decimal codEmpleado)
        {
            DataTable dtActual = _evaluacionEmpleado2BD.ObtenerEvaluacionEmpleados(codEvaluacion, new List<decimal> { codEmpleado });

            // No codProceso is passed, so the default Int64.MinValue keeps
            // ObtenerEmpleadosEvaluacionDocenteAnual from writing progress.
            var listas = ObtenerEmpleadosEvaluacionDocenteAnual(codEvaluacion, EvaluacionEmpleadoTipoProceso.Actualizar, new List<decimal> { codEmpleado });

            int totalEmpleados = dtActual.Rows.Count;
            // The employee must already have a record in this evaluation.
            if (totalEmpleados == 0)
                throw new ApplicationException("No se encontro el empleado en la evaluación " + codEvaluacion.ToString());

            DataRow drActual = dtActual.Rows[0];
            // The recomputed history must still yield a qualifying stretch; otherwise there is
            // nothing to compare against.
            if (!listas.Exists(x => x.CodEmpleado == codEmpleado))
                throw new ApplicationException("No se encuentra un registro que cumpla con las condiciones necesarias para el empleado en la evaluación " + codEvaluacion.ToString());

            AsignacionEmpleadoProcesada AsignacionEmpleadoProc = listas.FirstOrDefault(x => x.CodEmpleado == codEmpleado);

            string resultado = ActualizarDocenteAnual(codEvaluacion, codEmpleado, drActual, AsignacionEmpleadoProc);
            // An empty result means no change, and that is reported as an error rather than
            // returned.
            if (!string.IsNullOrWhiteSpace(resultado))
                return resultado;
            else
                throw new ApplicationException("No se encuentran cambios para el empleado en la evaluación " + codEvaluacion.ToString());
        }

        /// <summary>
        /// Compares one stored evaluation row with the recomputed assignment and applies the
        /// difference. The first differing field, checked in the order dependencia encargo,
        /// dependencia, encargo, cargo empresa, chooses the change motive. If encargo or cargo
        /// empresa changed and the attribute model differs, the old sequence is annulled and a new
        /// one inserted. Otherwise the existing sequence is updated in place with an audit entry.
        /// Returns the change lines, or an empty string when nothing differed and nothing was
        /// written.
        /// </summary>
        private string ActualizarDocenteAnual(decimal codEvaluacion, decimal codEmpleado, DataRow drActual, AsignacionEmpleadoProcesada asignacionEmpleadoProcesada)
        {
            List<string> listaCambios = new List<string>();
            // The fixed vinculacion 2 and vinculacionDet 5 are only used to look up the new
            // attribute model below.
            decimal vinculacion = 2;
            decimal vinculacionDet = 5;
            string codCargoEncargo = null;
            string codDependenciaEncargo = null;
            string codEvaluador = null;
            // The recomputed stretch supplies every new value, and drActual supplies the old ones.
            AsignacionEmpleado asignacionEmpleado = asignacionEmpleadoProcesada.AsignacionEmpleadoFinal;
            // Se obtiene la secuencia
            decimal codSecuencia = (decimal)drActual["secuencia"];
            // The direct decimal cast requires a non-null decimal column; a database null here
            // throws InvalidCastException, which the batch caller records as a failed employee.
            decimal codJefeAnterior = (decimal)drActual["codempleadojefeinmediato"];
            string codCargoEmpresaAnterior = drActual["codcargoempresa"].ToString();
            string codDependenciaAnterior = drActual["coddependencia"].ToString();
            // These optional values stay null when their columns are null, and a null compared
            // with an empty string counts as a change below.
            if (!drActual.IsNull("codempleadoevaluador"))
                codEvaluador = drActual["codempleadoevaluador"].ToString();
            if (!drActual.IsNull("codencargo"))
                codCargoEncargo = drActual["codencargo"].ToString();
            if (!drActual.IsNull("coddependenciaencargo"))
                codDependenciaEncargo = drActual["coddependenciaencargo"].ToString();

            // Default means no change was found. The first detected change sets the option, and
            // later ones only set their flag, so the priority is dependencia encargo, dependencia,
            // encargo, cargo empresa.
            MotivoCambioOpciones opcionCambio = MotivoCambioOpciones.Default;
            bool cambioDependenciaEncargo = false;
            bool cambioDependencia = false;
            bool cambioJefe = false;
            bool cambioEncargo = false;
            bool cambioCargoEmpresa = false;


            if (codDependenciaEncargo != asignacionEmpleado.CodDependenciaEncargo)
            {
                opcionCambio = MotivoCambioOpciones.CambioDependenciaEncargo;
                cambioDependenciaEncargo = true;
            }

            if (codDependenciaAnterior != asignacionEmpleado.CodDependencia)
            {
                if (opcionCambio == MotivoCambioOpciones.Default)
                    opcionCambio = MotivoCambioOpciones.CambioDependencia;

                cambioDependencia = true;
            }

            // A boss change is only noticed together with a dependency change; a new boss alone
            // leaves opcionCambio at Default, and nothing is updated.
            if (cambioDependenciaEncargo || cambioDependencia)
            {
                if (codJefeAnterior != asignacionEmpleado.CodJefe)
                    cambioJefe = true;
            }

            if (codCargoEncargo != asignacionEmpleado.CodEncargo)
            {
                if (opcionCambio == MotivoCambioOpciones.Default)
                    opcionCambio = MotivoCambioOpciones.CambioEncargo;

                cambioEncargo = true;
            }

            if (codCargoEmpresaAnterior != asignacionEmpleado.CodCargoEmpresa)
            {
                if (opcionCambio == MotivoCambioOpciones.Default)
                    opcionCambio = MotivoCambioOpciones.CambioCargoEmpresa;

                cambioCargoEmpresa = true;
            }

            // Returning before ObtenerCodMotivoCambio keeps unchanged employees free of any
            // database write.
            if (opcionCambio == MotivoCambioOpciones.Default)
            {
                return string.Empty;
            }

            // The enum value is cast to int and mapped to a motive code; 0 means none is
            // configured and aborts before any write.
            decimal codMotivoCambio = _evaluacionEmpleado2BD.ObtenerCodMotivoCambio((int)opcionCambio);
            if (codMotivoCambio == 0)
                throw new ApplicationException("Error tratando de obtener el código de motivo");

            // detalleCambio holds the stored before values and detalleCambioNuevo the recomputed
            // after values; InsertarMotivoCambio receives the new one first and the previous one
            // second.
            DetalleCambio detalleCambio = new DetalleCambio();
            detalleCambio.CodJefeInmediato = codJefeAnterior.ToString();
            detalleCambio.CodCargoEmpresa = codCargoEmpresaAnterior.ToString();
            detalleCambio.CodDependencia = codDependenciaAnterior.ToString();
            if (!string.IsNullOrWhiteSpace(codEvaluador))
                detalleCambio.CodEvaluador = codEvaluador.ToString();

            if (!string.IsNullOrWhiteSpace(codCargoEncargo))
                detalleCambio.CodEncargo = codCargoEncargo.ToString();

            if (!string.IsNullOrWhiteSpace(codDependenciaEncargo))
                detalleCambio.CodDependenciaEncargo = codDependenciaEncargo.ToString();

            DetalleCambio detalleCambioNuevo = new DetalleCambio();
            detalleCambioNuevo.CodJefeInmediato = asignacionEmpleado.CodJefe.ToString();
            detalleCambioNuevo.CodCargoEmpresa = asignacionEmpleado.CodCargoEmpresa;
            detalleCambioNuevo.CodDependencia = asignacionEmpleado.CodDependencia;
            // The new evaluator is always the computed boss, matching how assignments are inserted
            // with the boss in both roles.
            detalleCambioNuevo.CodEvaluador = asignacionEmpleado.CodJefe.ToString();
            if (!string.IsNullOrWhiteSpace(asignacionEmpleado.CodEncargo))
                detalleCambioNuevo.CodEncargo = asignacionEmpleado.CodEncargo;

            if (!string.IsNullOrWhiteSpace(asignacionEmpleado.CodDependenciaEncargo))
                detalleCambioNuevo.CodDependenciaEncargo = asignacionEmpleado.CodDependenciaEncargo;

            // Si hay cambio de modelo requiere un recalculo
            if (cambioEncargo || cambioCargoEmpresa)
            {
                // Attribute model of the stored sequence against the model for the new cargo and
                // Nivel; only these two lists decide whether a new sequence is needed.
                List<decimal> atributosAntiguos = _evaluacionEmpleado2BD.ObtenerModeloAtributos(codEvaluacion, codEmpleado, codSecuencia);
                List<decimal> atributoNuevos = _evaluacionEmpleado2BD.ObtenerModeloAtributos(vinculacion, vinculacionDet, asignacionEmpleado.CodCargoEmpresaFinal, asignacionEmpleado.Nivel);

                // The lists are compared as comma-joined text, so order matters: [3,7,9] and
                // [3,7,10] differ, and so would [7,3,9]. An empty stored list skips re-creation
                // and falls through to the in-place update.
                if (atributosAntiguos.Count > 0 && string.Join(",", atributosAntiguos) != string.Join(",", atributoNuevos))
                {
                    try
                    {
                        // Annulment, insert and motive share one transaction, so a failure leaves
                        // the old sequence active.
                        Motor.BeginTransaction();
                        // Anulamos la evaluación
                        _evaluacionEmpleado2BD.Anular(codEvaluacion, codEmpleado, codSecuencia);

                        // Ingresamos una version nueva de la evaluación
                        decimal seqNuevaEvaluacion = _evaluacionEmpleado2BD.ObtenerMaxSecuencia(codEvaluacion, codEmpleado) + 1;
                        // The new sequence is the stored maximum plus one, so sequences 1 and 2
                        // give 3. The record is inserted with the same fixed values
                        // AsignarDocentesAnual uses.
                        _evaluacionEmpleado2BD.Insertar(codEvaluacion, asignacionEmpleadoProcesada.CodEmpleado, seqNuevaEvaluacion, "N", asignacionEmpleado.VinculacionDet, asignacionEmpleado.NumVinculacion, asignacionEmpleadoProcesada.FechaCierre, asignacionEmpleado.CodCiudadUbicacionLaboral, asignacionEmpleadoProcesada.CodEvaluacionMotivo, asignacionEmpleado.CodJefe, asignacionEmpleado.CargoJefe, asignacionEmpleado.DependenciaJefe, asignacionEmpleado.CodJefe, asignacionEmpleado.CargoJefe, asignacionEmpleado.DependenciaJefe, asignacionEmpleado.FechaIni, asignacionEmpleado.FechaFin, asignacionEmpleado.DiasEvaluados, DBNull.Value, 0, " ", 0, 0, "", "V", asignacionEmpleado.CodCargoEmpresaFinal, DBNull.Value, 1, DBNull.Value, asignacionEmpleado.Nivel);

                        // Insertar motivo de cambio
                        InsertarMotivoCambio(codEvaluacion, codEmpleado, seqNuevaEvaluacion, codMotivoCambio, DateTime.Now, detalleCambioNuevo, detalleCambio);
                        Motor.CommitTransaction();
                    }
                    catch
                    {
                        if (Motor.TransaccionActiva)
                            Motor.RollbackTransaction();

                        throw;
                    }

                    // Agregar registro que hubo cambios
                    listaCambios.Add("Cambio de modelo");
                    // These lines are what callers count as a modification; this model-change path
                    // writes no audit entry.
                    listaCambios.Add(string.Format("Se anula la evaluación del empleado con secuencia {0}", codSecuencia));
                    listaCambios.Add(string.Format("Se crea nueva evaluación para el empleado con secuencia {0}", codSecuencia));
                }
            }

            // Si no hubo cambio de modelo actualizamos los datos de la evaluación
            if (listaCambios.Count == 0)
            {
                // Runs when no model change happened: either encargo and cargo empresa are
                // unchanged, or the attribute lists matched.
                try
                {
                    // The snapshot is taken before the transaction so the audit entry can hold the
                    // old JSON next to the new one.
                    _evaluacionEmpleado2BD.Seleccionar(codEvaluacion, codEmpleado, codSecuencia);
                    string serializacionAntigua = Motor.Auditoria.SerializarJson(_evaluacionEmpleado2BD.DataSource);
                    Motor.BeginTransaction();

                    // Actualizamos los datos del Empleado Evaluación
                    _evaluacionEmpleado2BD.Actualizar(codEvaluacion, codEmpleado, codSecuencia, asignacionEmpleado.NumVinculacion, asignacionEmpleado.VinculacionDet, asignacionEmpleado.FechaIni, asignacionEmpleado.FechaFin, asignacionEmpleado.CodCiudadUbicacionLaboral, asignacionEmpleado.CodCargoEmpresaFinal, asignacionEmpleado.Nivel, asignacionEmpleado.CodJefe, asignacionEmpleado.CargoJefe, asignacionEmpleado.DependenciaJefe);
                    // Insertamos el motivo del cambio
                    InsertarMotivoCambio(codEvaluacion, codEmpleado, codSecuencia, codMotivoCambio, DateTime.Now, detalleCambioNuevo, detalleCambio);
                    Motor.CommitTransaction();

                    // The audit entry is built after the commit from a fresh read, passing the new
                    // JSON first and the old second, so it lies outside the transaction.
                    _evaluacionEmpleado2BD.Seleccionar(codEvaluacion, codEmpleado, codSecuencia);
                    string serializacionNueva = Motor.Auditoria.SerializarJson(_evaluacionEmpleado2BD.DataSource);
                    Motor.Auditoria.Pista(codEmpleado, "ED", "EvaluacionEmpleado2", "U", serializacionNueva, serializacionAntigua);
                }
                catch
                {
                    if (Motor.TransaccionActiva)
                        Motor.RollbackTransaction();

                    throw;
                }

                // Agregar registro que hubo cambios
                if (cambioDependenciaEncargo)
                    listaCambios.Add("Cambio de dependencia encargo");

                if (cambioDependencia)
                    listaCambios.Add("Cambio de dependencia");

                if (cambioJefe)
                    listaCambios.Add("Cambio de jefe inmediato");

                if (cambioEncargo)
                    listaCambios.Add("Cambio de encargo");

                if (cambioCargoEmpresa)
                    listaCambios.Add("Cambio de cargo empresa");

                // Always added on this path, after one line per flag in fixed order, so the result
                // is never empty here.
                listaCambios.Add(string.Format("Se actualiza la información de evaluación del empleado con secuencia {0}", codSecuencia));
            }

            return string.Join(Environment.NewLine, listaCambios);
        }


        #region Obtener empleados

        /// <summary>
        /// Computes, for each employee the query returns, the stretch of employment history to
        /// evaluate, plus its boss and Nivel. Rows of one employee must be contiguous and in date
        /// order. Consecutive rows with the same effective cargo and dependency whose dates touch
        /// form one stretch, and any gap or change starts another. The latest stretch whose
        /// evaluable days reach the configured minimum becomes AsignacionEmpleadoFinal, and
        /// employees with none are dropped.
        /// </summary>
        private List<AsignacionEmpleadoProcesada> ObtenerEmpleadosEvaluacionDocenteAnual(decimal codEvaluacion, EvaluacionEmpleadoTipoProceso tipoProceso, List<decimal> codEmpleadoLista = null, Int64 codProceso = Int64.MinValue)
        {
            // meses and vinculacionDet are inputs to ObtenerCriterios; every other criterion comes
            // back through the ref parameters.
            decimal meses = 2;
            decimal vinculacionDet = 5;
            decimal estudianteDiasMinimo = 0;
            string modeloNuevo = "";
            string codCargoEmpresa01 = "";
            string codCargoEmpresa04 = "";
            string codCargoEmpresa07 = "";
            int codEvaluacionMotivo = 0;
            List<AsignacionEmpleadoProcesada> listaEmpleados = new List<AsignacionEmpleadoProcesada>();
            _evaluacionBD.ObtenerCriterios(meses, vinculacionDet, ref modeloNuevo, ref codCargoEmpresa01,
                                            ref estudianteDiasMinimo, ref codCargoEmpresa04,
                                            ref codEvaluacionMotivo, ref codCargoEmpresa07);

            DataTable dt;
            // Asignar reads every eligible employee; Actualizar passes the same criteria plus
            // codEmpleadoLista.
            if (tipoProceso == EvaluacionEmpleadoTipoProceso.Asignar)
                dt = _evaluacionEmpleado2BD.ObtenerEmpleadosDocenteAnual(codEvaluacion, modeloNuevo, codCargoEmpresa01, codCargoEmpresa04);
            else
                dt = _evaluacionEmpleado2BD.ObtenerEmpleadosDocenteAnualParaActualizar(codEvaluacion, modeloNuevo, codCargoEmpresa01, codCargoEmpresa04, codEmpleadoLista);

            AsignacionEmpleadoProcesada asignacionEmpleadoProcesada;
            List<CacheResponsable> cacheResponsables;
            CacheResponsable cacheResponsable;
            DataRow dr;
            AsignacionEmpleado asignacionEmpleado;
            decimal diasEvaluacion;
            string codCargoEmpresa;
            string codDependencia;
            // Output buffers for ObtenerDatosResponsables, reused across employees; that method
            // resets them to empty strings on each call.
            string codResponsable = "";
            string codCargoResponsable = "";
            string codDependenciaResponsable = "";
            int nivel;
            int i;
            int totalEmpleados;
            decimal porcentaje;
            if (dt != null && dt.Rows.Count > 0)
            {
                // Responsible data is cached by cargo, dependency and end date, so employees
                // sharing all three cost one lookup.
                cacheResponsables = new List<CacheResponsable>();
                i = 0;
                totalEmpleados = dt.Rows.Count;
                // FILTRO POR EMPLEADO
                for (int row = 0; row < dt.Rows.Count; row++)
                {
                    dr = dt.Rows[row];
                    // First row of an employee: start a processed entry and a fresh stretch loaded
                    // from this row with Cargar(dr, true).
                    if (!listaEmpleados.Exists(x => x.CodEmpleado == (decimal)dr["codempleado"]))
                    {
                        // Progress is only posted when a process id was passed; the default
                        // Int64.MinValue means no status writes.
                        if (codProceso != Int64.MinValue)
                        {
                            i++;
                            porcentaje = (i * 100 / totalEmpleados);
                            if (i == 1 || i % 10 == 0 || i == totalEmpleados)
                                _procesoEstadoPrc.EstadoSet(codProceso, "P", string.Format(" CodEvaluacion = {0}, Procesando CodEmpleado = {1}", codEvaluacion, (decimal)dr["codempleado"]), porcentaje);
                        }

                        asignacionEmpleadoProcesada = new AsignacionEmpleadoProcesada
                        {
                            CodEmpleado = (decimal)dr["codempleado"],
                            FechaCierre = (DateTime)dr["fechacierre"],
                            CodEvaluacionMotivo = codEvaluacionMotivo
                        };

                        asignacionEmpleado = new AsignacionEmpleado();
                        asignacionEmpleado.Cargar(dr, true);
                        asignacionEmpleadoProcesada.AsignacionEmpleadoActual = asignacionEmpleado;
                        listaEmpleados.Add(asignacionEmpleadoProcesada);

                    }
                    else
                    {
                        // Later rows of the same employee continue from the current stretch kept
                        // in AsignacionEmpleadoActual.
                        asignacionEmpleadoProcesada = listaEmpleados.FirstOrDefault(x => x.CodEmpleado == (decimal)dt.Rows[row]["codempleado"]);
                        asignacionEmpleado = asignacionEmpleadoProcesada.AsignacionEmpleadoActual;

                        // Obtenemos los valores a comparar
                        codCargoEmpresa = dr["codcargoempresa"].ToString();
                        // An encargo overrides the cargo and a dependencia encargo overrides the
                        // dependency, so the stretch follows the effective position.
                        if (!dr.IsNull("codencargo"))
                            codCargoEmpresa = dr["codencargo"].ToString();

                        codDependencia = dr["coddependencia"].ToString();
                        if (!dr.IsNull("coddependenciaencargo"))
                            codDependencia = dr["coddependenciaencargo"].ToString();

                        // A new stretch starts when the row does not begin on the day after the
                        // current FechaFin, or when the effective cargo or dependency differs. For
                        // example, if the current stretch ends on 31 March, a row starting 1 April
                        // with the same values continues it, while a row starting 15 April or in
                        // another dependency closes it.
                        if (asignacionEmpleado.FechaFin.AddDays(1) != (DateTime)dr["fechaini"] || asignacionEmpleado.CodCargoEmpresaFinal != codCargoEmpresa || asignacionEmpleado.CodDependenciaFinal != codDependencia)
                        {
                            // Closing the stretch: it replaces AsignacionEmpleadoFinal only if its
                            // evaluable days reach estudianteDiasMinimo, so with a minimum of 60,
                            // a stretch of 45 days leaves the earlier choice in place.
                            diasEvaluacion = DiasEvaluacionEmpleado(asignacionEmpleadoProcesada.CodEmpleado, asignacionEmpleado.FechaIni, asignacionEmpleado.FechaFin);
                            if (diasEvaluacion >= estudianteDiasMinimo)
                            {
                                asignacionEmpleado.DiasEvaluados = diasEvaluacion;
                                asignacionEmpleadoProcesada.AsignacionEmpleadoFinal = asignacionEmpleado;
                            }

                            // Reinicamos el objeto y le cargamos el nuevo historico
                            asignacionEmpleado = new AsignacionEmpleado();
                            // The new stretch starts from this row; the closed object stays
                            // referenced by AsignacionEmpleadoFinal when it qualified.
                            asignacionEmpleado.Cargar(dr, true);
                            asignacionEmpleadoProcesada.AsignacionEmpleadoActual = asignacionEmpleado;
                        }
                        else
                        {
                            // Continuing stretch: the row is loaded into the same object with
                            // false instead of starting a new one.
                            asignacionEmpleado.Cargar(dr, false);
                        }
                    }
                    // Si es el ultimo registro de las vinculaciones del empleado se guarda la evaluacion de esta historia
                    if (row + 1 >= dt.Rows.Count || asignacionEmpleadoProcesada.CodEmpleado != (decimal)dt.Rows[row + 1]["codempleado"])
                    {
                        // The last row of an employee (end of table, or the next row has another
                        // code) closes the open stretch under the same minimum-days rule, so the
                        // latest qualifying stretch wins.
                        diasEvaluacion = DiasEvaluacionEmpleado(asignacionEmpleadoProcesada.CodEmpleado, asignacionEmpleado.FechaIni, asignacionEmpleado.FechaFin);
                        if (diasEvaluacion >= estudianteDiasMinimo)
                        {
                            asignacionEmpleado.DiasEvaluados = diasEvaluacion;
                            asignacionEmpleadoProcesada.AsignacionEmpleadoFinal = asignacionEmpleado;
                        }

                        // Con el CargoEmpresa final calculamos el responsable y el Nivel en el que quedo el empleado
                        if (asignacionEmpleadoProcesada.AsignacionEmpleadoFinal != null)
                        {
                            // Boss and Nivel are computed only for the chosen stretch, using its
                            // final cargo, dependency and end date.
                            asignacionEmpleado = asignacionEmpleadoProcesada.AsignacionEmpleadoFinal;

                            // A cache hit skips ObtenerDatosResponsables; the key compares cargo,
                            // dependency and Fecha exactly.
                            if (cacheResponsables.Exists(x => x.CodCargoEmpresa == asignacionEmpleado.CodCargoEmpresaFinal && x.CodDependencia == asignacionEmpleado.CodDependenciaFinal && x.Fecha == asignacionEmpleado.FechaFin))
                            {
                                cacheResponsable = cacheResponsables.FirstOrDefault(x => x.CodCargoEmpresa == asignacionEmpleado.CodCargoEmpresaFinal && x.CodDependencia == asignacionEmpleado.CodDependenciaFinal && x.Fecha == asignacionEmpleado.FechaFin);
                            }
                            else
                            {
                                ObtenerDatosResponsables(asignacionEmpleado.CodCargoEmpresaFinal, asignacionEmpleado.CodDependenciaFinal, asignacionEmpleado.FechaFin,
                                                        ref codResponsable, ref codCargoResponsable, ref codDependenciaResponsable);

                                cacheResponsable = new CacheResponsable
                                {
                                    CodCargoEmpresa = asignacionEmpleado.CodCargoEmpresaFinal,
                                    CodDependencia = asignacionEmpleado.CodDependenciaFinal,
                                    Fecha = asignacionEmpleado.FechaFin,
                                    CodJefe = Convert.ToDecimal(codResponsable),
                                    CodCargoJefe = codCargoResponsable,
                                    CodDependenciaJefe = codDependenciaResponsable
                                };

                                cacheResponsables.Add(cacheResponsable);
                            }

                            asignacionEmpleado.CodJefe = cacheResponsable.CodJefe;
                            asignacionEmpleado.CargoJefe = cacheResponsable.CodCargoJefe;
                            asignacionEmpleado.DependenciaJefe = cacheResponsable.CodDependenciaJefe;

                            // Nivel defaults to -1; any exception from ObtenerNivelEmpleado, such
                            // as a cargo with no levels configured, is swallowed and leaves -1
                            // instead of failing the employee.
                            nivel = -1;
                            try
                            {
                                nivel = ObtenerNivelEmpleado(asignacionEmpleado.NumVinculacion.ToString(), asignacionEmpleado.VinculacionDet.ToString(), asignacionEmpleado.CodCargoEmpresaFinal);
                            }
                            catch { }
                            asignacionEmpleado.Nivel = nivel;
                        }
                    }
                }

                // Employees whose every stretch fell below the minimum days are removed, so
                // callers can use AsignacionEmpleadoFinal without a null check.
                listaEmpleados = listaEmpleados
                    .Where(x => x.AsignacionEmpleadoFinal != null).ToList();
            }
            // A null or empty query result returns an empty list.
            return listaEmpleados;
        }

        /// <summary>
        /// Resolves who is responsible for a cargo and dependency at a cut date, returned through
        /// the three ref strings. A cargo flagged as responsible takes its values from
        /// configuration keys 1108, 1109 and 1110. Otherwise the dependency's responsible at
        /// fechaCorte is read; when none is found, configuration key 1111 supplies the code, with
        /// "Sin Cargo" and "Sin Area" as the other values.
        /// </summary>
        public void ObtenerDatosResponsables(string codCargoEmpresa, string codDependencia, DateTime fechaCorte, ref string CodJefe, ref string CargoJefe, ref string DependenciaJefe)
        {
            // The outputs are cleared first so a previous call's values never carry over.
            CodJefe = "";
            CargoJefe = "";
            DependenciaJefe = "";
            DataTable dtDatosResponsable = new DataTable();

            bool esResponsable = _evaluacionBD.CargoEmpresaEsResponsable(codCargoEmpresa);
            if (esResponsable)
            {
                CodJefe = Motor.LeerConfiguracion(1108, "");
                CargoJefe = Motor.LeerConfiguracion(1109, "");
                DependenciaJefe = Motor.LeerConfiguracion(1110, "");
            }
            else
            {
                dtDatosResponsable = _evaluacionBD.ObetenerResponsable(codDependencia, fechaCorte);
                if (dtDatosResponsable.Rows.Count == 0)
                {
                    CodJefe = Motor.LeerConfiguracion(1111, "");
                    CargoJefe = "Sin Cargo";
                    DependenciaJefe = "Sin Area";
                }
                else
                {
                    // Only the first returned row is used when the query finds several
                    // responsibles.
                    CodJefe = dtDatosResponsable.Rows[0]["codempleado"].ToString();
                    CargoJefe = dtDatosResponsable.Rows[0]["cargoEmpresa"].ToString();
                    DependenciaJefe = dtDatosResponsable.Rows[0]["Dependencia"].ToString();
                }
            }
        }

        /// <summary>
        /// Finds an employee's Nivel for a cargo. The cargo's level rows must be either one row, or
        /// two rows whose first has no campo; anything else throws. One row, or a second row
        /// without a campo, gives Nivel 0. Otherwise the campo names a value read from the
        /// employee's vinculación detail, and DefinirNivelCargoEmpresa maps that value to a level,
        /// throwing when the result is negative.
        /// </summary>
        public int ObtenerNivelEmpleado(string sNumVinculacion, string sVinculacionDet, string sCargoEmpresa)
        {
            //Funcion que determina el nivel del empleado a partir del cargoEmpresa y la VinculacionDet
            DataTable dt = new DataTable();
            int nivel = -1;
            string sCampo = "";
            string sValor = "";
            int firstCondicional = 0;

            dt = _evaluacionBD.ConsultarCampoCargoEmpresaNivel(sCargoEmpresa);

            //Verifica que existan niveles agregados para el cargo de empresa
            if (dt.Rows.Count == 0)
                throw new ApplicationException("El CargoEmpresa :" + sCargoEmpresa + " No tiene niveles parametrizados");

            // Three or more rows, or two rows where the first already has a campo, mean more than
            // one criterion: rows (null, F) pass, while rows (F, G) throw.
            if (dt.Rows.Count > 2 || (dt.Rows.Count == 2 && dt.Rows[0]["campo"] != DBNull.Value))
                throw new ApplicationException("Existe mas de un campo como criterio para determinar el Nivel del CargoEmpresa :" + sCargoEmpresa);

            //Verifica donde esta el nivel por defecto
            if (dt.Rows.Count == 2 && dt.Rows[0]["campo"] == DBNull.Value)
                firstCondicional = 1;

            // With a single row the level is 0, even when that row names a campo.
            if (dt.Rows[firstCondicional]["campo"] == DBNull.Value || dt.Rows.Count == 1)
            {
                nivel = 0;
            }
            else
            {
                // The campo name is upper-cased before it is used both to read the value and to
                // map it to a level.
                sCampo = dt.Rows[firstCondicional]["campo"].ToString().ToUpper();
                sValor = _evaluacionBD.ObtenerValorCampoVinculacionDet(sNumVinculacion, sVinculacionDet, sCampo);
                nivel = _evaluacionBD.DefinirNivelCargoEmpresa(sCargoEmpresa, sCampo, sValor);
                // A negative result means no level row matched the campo and value.
                if (nivel < 0)
                    throw new ApplicationException("No existe nivel asociado al CargoEmpresa:" + sCargoEmpresa + " Campo: " + sCampo + " Valor: " + sValor);
            }

            return nivel;
        }
        #endregion

        #region v2
        public bool EsJefeInmediato(decimal codEmpleado)
        {
            return _evaluacionEmpleado2BD.EsJefeInmediato(codEmpleado);
        }

        /// <summary>
        /// Loads one record into the public properties; see the note on those properties about
        /// values kept from earlier calls.
        /// </summary>
        public void Seleccionar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            _evaluacionEmpleado2BD.Seleccionar(codEvaluacion, codEmpleado, secuencia);
            EvaluacionEmpleado2_TEDDataTable dt = (EvaluacionEmpleado2_TEDDataTable)_evaluacionEmpleado2BD.DataSource;
            Existe = dt.Rows.Count > 0;
            if (Existe)
            {
                EvaluacionEmpleado2_TEDRow dr = (EvaluacionEmpleado2_TEDRow)dt.Rows[0];
                CodEmpleadoJefeInmediato = dr.CodEmpleadoJefeInmediato;
                if (!dr.IsCodEmpleadoEvaluadorNull())
                    CodEmpleadoEvaluador = dr.CodEmpleadoEvaluador;

                NumVinculacion = dr.NumVinculacion;
                VinculacionDet = dr.VinculacionDet;
                Estado = dr.Estado;
                FechaIni = dr.FechaIni;
                FechaFin = dr.FechaFin;
                CodCargoEmpresaEval = dr.CodCargoEmpresaEval;
                if (!dr.IsFechaNotiResultadosNull())
                    FechaNotiResultados = dr.FechaNotiResultados;
            }
        }

        /// <summary>
        /// Maps attribute rows into CalificacionAtributo objects; the -1 defaults are passed to the
        /// query unchanged. Integer flag columns become booleans through Convert.ToInt32, so 0 is
        /// false and any other number is true. Nullable text and date columns are left at their
        /// defaults when null.
        /// </summary>
        public List<CalificacionAtributo> SeleccionarCalificacionAtributo(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codAtributoTipo = -1, Decimal codAtributo = -1)
        {
            List<CalificacionAtributo> calificacionAtributoLista = new List<CalificacionAtributo>();
            DataTable dt = _evaluacionEmpleado2BD.SeleccionarCalificacionAtributo(codEvaluacion, codEmpleado, secuencia, codAtributoTipo, codAtributo);
            CalificacionAtributo resultado;
            for (int row = 0; row < dt.Rows.Count; row++)
            {
                DataRow dr = dt.Rows[row];
                resultado = new CalificacionAtributo();
                resultado.CodAtributo = (decimal)dr["codatributo"];
                resultado.Atributo = dr["atributo"].ToString();
                resultado.CodAtributoTipo = (decimal)dr["codatributotipo"];
                resultado.CodAtributoGrupo = (decimal)dr["codatributogrupo"];
                resultado.AplicaContribucion = Convert.ToBoolean(Convert.ToInt32(dr["aplicacontribucion"]));
                resultado.Puntaje = (decimal)dr["puntaje"];
                if (!dr.IsNull("contribucion"))
                    resultado.Contribucion = dr["contribucion"].ToString();
                if (!dr.IsNull("criterios"))
                    resultado.Criterios = dr["criterios"].ToString();
                if (!dr.IsNull("observaciones"))
                    resultado.Observaciones = dr["observaciones"].ToString();
                if (!dr.IsNull("fechaelaboracionplan"))
                    resultado.FechaElaboracionPlan = (DateTime)dr["fechaelaboracionplan"];
                if (!dr.IsNull("accionesmejoramiento"))
                    resultado.AccionesMejoramiento = dr["accionesmejoramiento"].ToString();
                // Here the value goes through ToString before Convert.ToInt32, so a textual "1" is
                // also accepted.
                resultado.AplicaCalificacion = Convert.ToBoolean(Convert.ToInt32(dr["aplicacalificacion"].ToString()));
                calificacionAtributoLista.Add(resultado);
            }
            return calificacionAtributoLista;
        }

        /// <summary>
        /// Maps attribute-type rows and attaches each type's attributes through one extra
        /// SeleccionarCalificacionAtributo call per type, filtered by that type's code.
        /// </summary>
        public List<CalificacionAtributoTipo> SeleccionarCalificacionAtributoTipo(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codAtributoGrupo = -1)
        {
            List<CalificacionAtributoTipo> calificacionAtributoTipoLista = new List<CalificacionAtributoTipo>();
            DataTable dt = _evaluacionEmpleado2BD.SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, codAtributoGrupo);
            CalificacionAtributoTipo resultado;
            for (int row = 0; row < dt.Rows.Count; row++)
            {
                DataRow dr = dt.Rows[row];
                resultado = new CalificacionAtributoTipo();
                resultado.CodAtributoTipo = (decimal)dr["codatributotipo"];
                resultado.AtributoTipo = dr["atributotipo"].ToString();
                resultado.CodAtributoGrupo = (decimal)dr["codatributogrupo"];
                resultado.Porcentaje = (decimal)dr["porcentaje"];
                resultado.Promedio = (decimal)dr["promedio"];
                resultado.Ponderacion = (decimal)dr["ponderacion"];
                resultado.Existe = Convert.ToBoolean(Convert.ToInt32(dr["existe"]));
                resultado.CalificacionAtributoLista = SeleccionarCalificacionAtributo(codEvaluacion, codEmpleado, secuencia, resultado.CodAtributoTipo, -1);
                calificacionAtributoTipoLista.Add(resultado);
            }
            return calificacionAtributoTipoLista;
        }

        /// <summary>
        /// Builds the full group → type → attribute tree. Each level queries the next, so one call
        /// runs 1 + groups + types queries; for example, 2 groups with 3 types each take 1 + 2 + 6
        /// = 9 queries. The grading methods below load this tree once and compute from it.
        /// </summary>
        public List<CalificacionAtributoGrupo> SeleccionarCalificacionAtributoGrupo(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
        {
            List<CalificacionAtributoGrupo> calificacionAtributoTipoLista = new List<CalificacionAtributoGrupo>();
            DataTable dt = _evaluacionEmpleado2BD.SeleccionarCalificacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia);
            CalificacionAtributoGrupo resultado;
            for (int row = 0; row < dt.Rows.Count; row++)
            {
                DataRow dr = dt.Rows[row];
                resultado = new CalificacionAtributoGrupo();
                resultado.CodAtributoGrupo = (decimal)dr["codatributogrupo"];
                resultado.AtributoGrupo = dr["atributogrupo"].ToString();
                resultado.LimiteSuperior = (decimal)dr["limitesuperior"];
                resultado.Calificacion = (decimal)dr["calificacion"];
                resultado.Existe = Convert.ToBoolean(Convert.ToInt32(dr["existe"]));
                resultado.CalificacionAtributoTipoLista = SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, resultado.CodAtributoGrupo);
                calificacionAtributoTipoLista.Add(resultado);
            }
            return calificacionAtributoTipoLista;
        }

        /// <summary>
        /// Existe tells callers whether to write the final grade with "U" or "I"; the other fields
        /// keep their defaults when no row exists.
        /// </summary>
        public CalificacionFinal SeleccionarCalificacionFinal(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
        {
            CalificacionFinal calificacionFinal = new CalificacionFinal();
            DataTable dt = _evaluacionEmpleado2BD.SeleccionarCalificacionFinal(codEvaluacion, codEmpleado, secuencia);
            calificacionFinal.Existe = dt.Rows.Count > 0;
            if (calificacionFinal.Existe)
            {
                DataRow dr = dt.Rows[0];
                calificacionFinal.Calificacion = (decimal)dr["calificacion"];
                calificacionFinal.CodEvaluacionValoracion = (decimal)dr["codevaluacionvaloracion"];
            }
            return calificacionFinal;
        }

        /// <summary>
        /// Lists the evaluators of one sequence, each with the date it took over. Every change row
        /// whose new evaluator is set and differs from the previous one adds a line with the new
        /// evaluator. The previous evaluator of the last such row in list order is then added,
        /// dated fechaIniEvaluacion. Without any line, the current record's evaluator is shown from
        /// fechaIniEvaluacion, with an empty name when that code is 0.
        /// </summary>
        public string ObtenerHistorialEvaluadores(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, DateTime fechaIniEvaluacion)
        {
            List<string> listadoCambios = new List<string>();
            List<Dictionary<string, object>> listaDt = _evaluacionEmpleado2BD.MotivoCambioDetalle(codEvaluacion, codEmpleado, secuencia);
            ClasesGeneralesPrc _generalesPrc = new ClasesGeneralesPrc(Motor);
            string nombre = string.Empty;

            if (listaDt.Count > 0)
            {
                DetalleCambio detalle;
                DetalleCambio detalleAnterior;
                DetalleCambio primerDetalle = null;
                foreach (Dictionary<string, object> dr in listaDt)
                {
                    detalle = Newtonsoft.Json.JsonConvert.DeserializeObject<DetalleCambio>((string)dr["Detalle"]);
                    detalleAnterior = Newtonsoft.Json.JsonConvert.DeserializeObject<DetalleCambio>((string)dr["DetalleAnterior"]);

                    if (!string.IsNullOrWhiteSpace(detalle.CodEvaluador) && detalle.CodEvaluador != detalleAnterior.CodEvaluador)
                    {
                        nombre = _generalesPrc.ValidarEmpleado(detalle.CodEvaluador, false);
                        listadoCambios.Add("Desde el " + ((DateTime)dr["FechaCambio"]).ToShortDateString() + ": " + nombre + " (" + detalle.CodEvaluador + ")");
                        // Overwritten on every match, so it ends as the previous side of the last
                        // matching row.
                        primerDetalle = detalleAnterior;
                    }
                }

                if (primerDetalle != null)
                {
                    if (!string.IsNullOrWhiteSpace(primerDetalle.CodEvaluador))
                    {
                        nombre = _generalesPrc.ValidarEmpleado(primerDetalle.CodEvaluador, false);
                        listadoCambios.Add("Desde el " + fechaIniEvaluacion.ToShortDateString() + ": " + nombre + " (" + primerDetalle.CodEvaluador + ")");
                    }
                }
            }

            if (listadoCambios.Count == 0)
            {
                // Seleccionar refreshes the public properties; CodEmpleadoEvaluador keeps an
                // earlier value when the column is null, and it is 0 on a fresh instance.
                Seleccionar(codEvaluacion, codEmpleado, secuencia);
                nombre = string.Empty;
                if (CodEmpleadoEvaluador != 0)
                    nombre = _generalesPrc.ValidarEmpleado(CodEmpleadoEvaluador.ToString(), false);

                // For example, evaluator 0 on a fresh instance yields "Desde el <date>:  (0)" with
                // an empty name.
                listadoCambios.Add(string.Format("Desde el {0}: {1} ({2})", fechaIniEvaluacion.ToShortDateString(), nombre, CodEmpleadoEvaluador));
            }

            return string.Join(Environment.NewLine, listadoCambios);
        }

        /// <summary>
        /// Builds an indented outline of the attributes not yet graded. Rows whose calificado flag
        /// is 0 are grouped by group, type and attribute name, duplicates are dropped, and each
        /// level is sorted by name. Lines start with "- ", "-- " and "---- ". When everything is
        /// graded a completion message is returned; with no attribute rows at all it throws.
        /// </summary>
        public string ObtenerAtributosPendientes(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            List<string> atributosPendientes = new List<string>();
            DataTable dt = _evaluacionEmpleado2BD.SeleccionarEvaluacionEmpleadoAtributos(codEvaluacion, codEmpleado, secuencia);
            Dictionary<string, Dictionary<string, List<string>>> agrupadoLista = new Dictionary<string, Dictionary<string, List<string>>>();
            if (dt.Rows.Count == 0)
                throw new ApplicationException("No se encuentra un modelo que aplique a esta evaluación");

            DataRow dr;
            string grupo = "";
            string tipo = "";
            string competencia = "";
            for (int row = 0; row < dt.Rows.Count; row++)
            {
                dr = dt.Rows[row];
                // calificado is stored as an integer flag; 0 marks a pending attribute.
                if (Convert.ToBoolean(Convert.ToInt32(dr["calificado"])) == false)
                {
                    grupo = dr["atributogrupo"].ToString();
                    tipo = dr["atributotipo"].ToString();
                    competencia = dr["atributo"].ToString();
                    if (!agrupadoLista.ContainsKey(grupo))
                        agrupadoLista.Add(grupo, new Dictionary<string, List<string>>());
                    if (!agrupadoLista[grupo].ContainsKey(tipo))
                        agrupadoLista[grupo].Add(tipo, new List<string>());
                    // Contains keeps an attribute listed once, even if the query returns it twice
                    // for the same group and type.
                    if (!agrupadoLista[grupo][tipo].Contains(competencia))
                        agrupadoLista[grupo][tipo].Add(competencia);
                }
            }

            // OrderBy on string keys uses the default culture-aware comparer, so the outline order
            // follows the current culture.
            foreach (var itemLista1 in agrupadoLista.OrderBy(x => x.Key))
            {
                atributosPendientes.Add("- " + itemLista1.Key);
                foreach (var itemLista2 in itemLista1.Value.OrderBy(x => x.Key))
                {
                    atributosPendientes.Add("-- " + itemLista2.Key);
                    foreach (string itemLista3 in itemLista2.Value.OrderBy(x => x))
                        atributosPendientes.Add("---- " + itemLista3);
                }
            }
            if (atributosPendientes.Count == 0)
                atributosPendientes.Add("Has terminado con éxito el proceso de calificación de tu colaborador");

            string atributosPendientesResult = string.Join(Environment.NewLine, atributosPendientes);
            return atributosPendientesResult;
        }

        /// <summary>
        /// Checks the three codes in the order group, type, attribute and stores each in the DTO as
        /// soon as it passes. The first invalid code throws with its own message, and the fields
        /// after it stay unset.
        /// </summary>
        public void ValidarDocentesAnualAtributo(ActualizacionDocentesAnual actualizacionDocentesAnual, string codAtributo, string codAtributoTipo, string codAtributoGrupo)
        {
            if (!Validar.EsNumero(codAtributoGrupo))
                throw new ApplicationException("El valor del grupo no es válido");

            actualizacionDocentesAnual.CodAtributoGrupo = Convert.ToDecimal(codAtributoGrupo);

            if (!Validar.EsNumero(codAtributoTipo))
                throw new ApplicationException("El valor del tipo no es válido");

            actualizacionDocentesAnual.CodAtributoTipo = Convert.ToDecimal(codAtributoTipo);

            if (!Validar.EsNumero(codAtributo))
                throw new ApplicationException("El valor del atributo no es válido");

            actualizacionDocentesAnual.CodAtributo = Convert.ToDecimal(codAtributo);
        }

        /// <summary>
        /// Parses and range-checks the type percentage and the attribute score, then stores the
        /// optional texts. Commas are turned into dots and parsing uses the invariant culture, so
        /// "85,5" and "85.5" both give 85.5. Values are rounded to two places away from zero, so
        /// 33.335 becomes 33.34. The text rules run only when actualizaAtributo is true.
        /// </summary>
        public void ValidarDocentesAnualCalificacion(ActualizacionDocentesAnual actualizacionDocentesAnual, string porcentajeAtributoTipo, string puntajeAtributo, string contribucion, string criterios, string observaciones, bool actualizaAtributo)
        {
            if (!Validar.EsNumero(porcentajeAtributoTipo))
                throw new ApplicationException("El valor del porcentaje tipo no es válido");

            actualizacionDocentesAnual.PorcentajeAtributoTipo = Convert.ToDecimal(porcentajeAtributoTipo.Replace(",", "."), CultureInfo.InvariantCulture);
            actualizacionDocentesAnual.PorcentajeAtributoTipo = Decimal.Round(actualizacionDocentesAnual.PorcentajeAtributoTipo, 2, MidpointRounding.AwayFromZero);
            // The range 1 to 100 applies after rounding: 0.004 rounds to 0.00 and fails, while
            // 0.995 rounds to 1.00 and passes.
            if (actualizacionDocentesAnual.PorcentajeAtributoTipo < 1 || actualizacionDocentesAnual.PorcentajeAtributoTipo > 100)
                throw new ApplicationException("El valor del porcentaje tipo debe estar entre 1 y 100");

            if (!Validar.EsNumero(puntajeAtributo))
                throw new ApplicationException("El valor del puntaje no es válido");

            actualizacionDocentesAnual.PuntajeAtributo = Convert.ToDecimal(puntajeAtributo.Replace(",", "."), CultureInfo.InvariantCulture);
            actualizacionDocentesAnual.PuntajeAtributo = Decimal.Round(actualizacionDocentesAnual.PuntajeAtributo, 2, MidpointRounding.AwayFromZero);
            // The score may be 0, which the calificación-date rule in
            // CalcularCalificacionDocentesAnual treats as ungraded.
            if (actualizacionDocentesAnual.PuntajeAtributo < 0 || actualizacionDocentesAnual.PuntajeAtributo > 100)
                throw new ApplicationException("El valor del puntaje debe estar entre 0 y 100");

            if (actualizaAtributo)
            {
                // The stored attribute decides whether a contribution is required.
                CalificacionAtributo cal = SeleccionarCalificacionAtributo(actualizacionDocentesAnual.CodEvaluacion, actualizacionDocentesAnual.CodEmpleado, actualizacionDocentesAnual.Secuencia, -1, actualizacionDocentesAnual.CodAtributo).FirstOrDefault();
                if (cal.AplicaContribucion && string.IsNullOrWhiteSpace(contribucion))
                    throw new ApplicationException("El valor de la contribución individual no es válido");

                if (string.IsNullOrWhiteSpace(criterios))
                    throw new ApplicationException("El valor de los criterios no es válido");

                // Limits are in characters as counted by string.Length: criterios up to 1000,
                // observaciones up to 2000.
                if (criterios.Length > 1000)
                    throw new ApplicationException("El valor de los criterios excede el máximo de caracteres aceptado (1000)");

                if (!string.IsNullOrWhiteSpace(observaciones) && observaciones.Length > 2000)
                    throw new ApplicationException("El valor de las observaciones excede el máximo de caracteres aceptado (2000)");
            }

            // Blank or whitespace texts are stored as DBNull.Value, so clearing a field writes a
            // database null rather than an empty string.
            actualizacionDocentesAnual.Contribucion = DBNull.Value;
            if (!string.IsNullOrWhiteSpace(contribucion))
                actualizacionDocentesAnual.Contribucion = contribucion;

            actualizacionDocentesAnual.Criterios = DBNull.Value;
            if (!string.IsNullOrWhiteSpace(criterios))
                actualizacionDocentesAnual.Criterios = criterios;

            actualizacionDocentesAnual.Observaciones = DBNull.Value;
            if (!string.IsNullOrWhiteSpace(observaciones))
                actualizacionDocentesAnual.Observaciones = observaciones;
        }

        /// <summary>
        /// Changes only the type percentage. The attribute's stored score and texts are read back
        /// and revalidated with actualizaAtributo false, so the contribution and criterios rules
        /// are not applied again; then the normal save runs.
        /// </summary>
        public void ActualizarCalificacionDocentesAnual(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string codAtributo, string codAtributoTipo, string codAtributoGrupo, string porcentajeAtributoTipo)
        {
            ActualizacionDocentesAnual actualizacionDocentesAnual = new ActualizacionDocentesAnual { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia };
            ValidarDocentesAnualAtributo(actualizacionDocentesAnual, codAtributo, codAtributoTipo, codAtributoGrupo);

            CalificacionAtributo cal = SeleccionarCalificacionAtributo(codEvaluacion, codEmpleado, secuencia, -1, actualizacionDocentesAnual.CodAtributo).FirstOrDefault();
            // Puntaje.ToString uses the current culture; a comma decimal separator still parses
            // because ValidarDocentesAnualCalificacion replaces commas with dots.
            ValidarDocentesAnualCalificacion(actualizacionDocentesAnual, porcentajeAtributoTipo, cal.Puntaje.ToString(), cal.Contribucion, cal.Criterios, cal.Observaciones, false);

            ActualizarCalificacionDocentesAnual(actualizacionDocentesAnual);
        }

        /// <summary>
        /// Saves a graded attribute with its texts. For the comportamental type (configuration
        /// 6188, default 1), it first limits how many attributes may carry criterios, with the
        /// limit taken from configuration 6189 (default 3). It then validates with
        /// actualizaAtributo true and saves.
        /// </summary>
        public void ActualizarCalificacionDocentesAnual(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string codAtributo, string codAtributoTipo, string codAtributoGrupo, string porcentajeAtributoTipo, string puntajeAtributo, string contribucion, string criterios, string observaciones)
        {
            ActualizacionDocentesAnual actualizacionDocentesAnual = new ActualizacionDocentesAnual { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia };
            ValidarDocentesAnualAtributo(actualizacionDocentesAnual, codAtributo, codAtributoTipo, codAtributoGrupo);

            decimal codAtributoTipoComportamentales = Convert.ToDecimal(Motor.LeerConfiguracion(6188, "1"));
            decimal numAtributosCompTarea = Convert.ToDecimal(Motor.LeerConfiguracion(6189, "3"));

            if (actualizacionDocentesAnual.CodAtributoTipo == codAtributoTipoComportamentales)
            {
                // Counts the other comportamental attributes that already have criterios. The
                // attribute being edited is excluded, so re-saving it never blocks itself; with a
                // limit of 3, two others are allowed, while three others block the save.
                int asignadosUnicos = SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia)
                    .Where(x => x.CodAtributoTipo == codAtributoTipoComportamentales).FirstOrDefault()
                    .CalificacionAtributoLista.Count(x => x.CodAtributo != actualizacionDocentesAnual.CodAtributo && !string.IsNullOrWhiteSpace(x.Criterios));

                if (asignadosUnicos >= numAtributosCompTarea)
                    throw new ApplicationException(string.Format("No es posible calificar esta competencia. Ya llego al limite de competencias comportamentales ({0}).", numAtributosCompTarea));
            }

            ValidarDocentesAnualCalificacion(actualizacionDocentesAnual, porcentajeAtributoTipo, puntajeAtributo, contribucion, criterios, observaciones, true);

            ActualizarCalificacionDocentesAnual(actualizacionDocentesAnual);
        }

        /// <summary>
        /// Computes all derived values first, which may throw before any write. It then saves the
        /// attribute, the type, the two configured groups and the final grade in one transaction.
        /// Each upsert uses "U" when the tree loaded before the transaction showed the row existed,
        /// and "I" otherwise.
        /// </summary>
        public void ActualizarCalificacionDocentesAnual(ActualizacionDocentesAnual actualizacionDocentesAnual)
        {
            List<CalificacionAtributoGrupo> grupos = SeleccionarCalificacionAtributoGrupo(actualizacionDocentesAnual.CodEvaluacion, actualizacionDocentesAnual.CodEmpleado, actualizacionDocentesAnual.Secuencia);
            CalcularCalificacionDocentesAnual(actualizacionDocentesAnual, grupos);

            try
            {
                Motor.BeginTransaction();
                // The trailing 1 occupies the position where AplicaCalificacionDocentesAnual
                // passes its boolean as 0 or 1.
                _evaluacionEmpleado2BD.ActualizarEvaluacionAtributo(actualizacionDocentesAnual.CodEvaluacion, actualizacionDocentesAnual.CodEmpleado, actualizacionDocentesAnual.Secuencia, actualizacionDocentesAnual.CodAtributo, actualizacionDocentesAnual.CodAtributoTipo, actualizacionDocentesAnual.PuntajeAtributo, actualizacionDocentesAnual.Contribucion, actualizacionDocentesAnual.Criterios, actualizacionDocentesAnual.Observaciones, 1);

                string opcion;
                // Type existence comes from the tree loaded before the transaction.
                CalificacionAtributoTipo tipo = grupos.FirstOrDefault(x => x.CodAtributoGrupo == actualizacionDocentesAnual.CodAtributoGrupo).CalificacionAtributoTipoLista.FirstOrDefault(x => x.CodAtributoTipo == actualizacionDocentesAnual.CodAtributoTipo);
                opcion = tipo.Existe ? "U" : "I";
                _evaluacionEmpleado2BD.ActualizarEvaluacionAtributoTipo(actualizacionDocentesAnual.CodEvaluacion, actualizacionDocentesAnual.CodEmpleado, actualizacionDocentesAnual.Secuencia, actualizacionDocentesAnual.CodAtributoTipo, actualizacionDocentesAnual.PorcentajeAtributoTipo, actualizacionDocentesAnual.PromedioAtributoTipo, actualizacionDocentesAnual.PonderacionAtributoTipo, opcion);

                // Group rows are written only for the configured functional (6185) and
                // comportamental (6186) groups present in the tree; a missing group is skipped.
                decimal codAtributoGrupoFuncionales = Convert.ToDecimal(Motor.LeerConfiguracion(6185, "0"));
                CalificacionAtributoGrupo gru = grupos.FirstOrDefault(x => x.CodAtributoGrupo == codAtributoGrupoFuncionales);
                if (gru != null)
                {
                    opcion = gru.Existe ? "U" : "I";
                    _evaluacionEmpleado2BD.ActualizarEvaluacionAtributoGrupo(actualizacionDocentesAnual.CodEvaluacion, actualizacionDocentesAnual.CodEmpleado, actualizacionDocentesAnual.Secuencia, codAtributoGrupoFuncionales, actualizacionDocentesAnual.CalificacionFuncionales, opcion);
                }

                decimal codAtributoGrupoComportamentales = Convert.ToDecimal(Motor.LeerConfiguracion(6186, "0"));
                CalificacionAtributoGrupo gru2 = grupos.FirstOrDefault(x => x.CodAtributoGrupo == codAtributoGrupoComportamentales);
                if (gru2 != null)
                {
                    opcion = gru2.Existe ? "U" : "I";
                    _evaluacionEmpleado2BD.ActualizarEvaluacionAtributoGrupo(actualizacionDocentesAnual.CodEvaluacion, actualizacionDocentesAnual.CodEmpleado, actualizacionDocentesAnual.Secuencia, codAtributoGrupoComportamentales, actualizacionDocentesAnual.CalificacionComportamentales, opcion);
                }

                // The final grade's existence is checked with a fresh query inside the
                // transaction.
                opcion = SeleccionarCalificacionFinal(actualizacionDocentesAnual.CodEvaluacion, actualizacionDocentesAnual.CodEmpleado, actualizacionDocentesAnual.Secuencia).Existe ? "U" : "I";
                _evaluacionEmpleado2BD.ActualizarEvaluacionCalificacionFinal(actualizacionDocentesAnual.CodEvaluacion, actualizacionDocentesAnual.CodEmpleado, actualizacionDocentesAnual.Secuencia, actualizacionDocentesAnual.CalificacionFinal, actualizacionDocentesAnual.CodValoracion, opcion);
                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Validates and computes a grade without saving anything. The returned DTO carries the
        /// average, weighting, group totals, final grade and valoración code. The texts are
        /// validated as empty, with actualizaAtributo false.
        /// </summary>
        public ActualizacionDocentesAnual CalcularCalificacionDocentesAnual(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string codAtributo, string codAtributoTipo, string codAtributoGrupo, string porcentajeAtributoTipo, string puntajeAtributo)
        {
            ActualizacionDocentesAnual actualizacionDocentesAnual = new ActualizacionDocentesAnual { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia };
            ValidarDocentesAnualAtributo(actualizacionDocentesAnual, codAtributo, codAtributoTipo, codAtributoGrupo);
            ValidarDocentesAnualCalificacion(actualizacionDocentesAnual, porcentajeAtributoTipo, puntajeAtributo, string.Empty, string.Empty, string.Empty, false);

            List<CalificacionAtributoGrupo> grupos = SeleccionarCalificacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia);

            CalcularCalificacionDocentesAnual(actualizacionDocentesAnual, grupos);

            return actualizacionDocentesAnual;
        }

        /// <summary>
        /// Computes derived grades for one attribute change against the loaded tree, changing only
        /// the DTO. It enforces the group's percentage ceiling, and requires the sum to reach that
        /// ceiling exactly when no other type of the group is still at 0%. It then checks the
        /// calificación start date and derives the type average and weighting, the two group
        /// grades, the final grade and its valoración code.
        /// </summary>
        public void CalcularCalificacionDocentesAnual(ActualizacionDocentesAnual actualizacionDocentesAnual, List<CalificacionAtributoGrupo> grupos)
        {
            decimal codAtributoGrupoFuncionales = Convert.ToDecimal(Motor.LeerConfiguracion(6185, "0"));
            decimal codAtributoGrupoComportamentales = Convert.ToDecimal(Motor.LeerConfiguracion(6186, "0"));
            decimal codAtributoTipoComportamentales = Convert.ToDecimal(Motor.LeerConfiguracion(6188, "1"));
            decimal numAtributosCompTarea = Convert.ToDecimal(Motor.LeerConfiguracion(6189, "3"));

            // Validamos el porcentaje agregado del grupo y tipo
            CalificacionAtributoGrupo gru = grupos.Where(x => x.CodAtributoGrupo == actualizacionDocentesAnual.CodAtributoGrupo).FirstOrDefault();
            CalificacionAtributoTipo tipo;

            // Adds the stored percentages of the group's other types; the edited type's stored
            // percentage is left out because the new one takes its place.
            decimal sumaPorcentajeOtrosAtributoTipo = gru.CalificacionAtributoTipoLista.Where(x => x.CodAtributoTipo != actualizacionDocentesAnual.CodAtributoTipo).Sum(x => x.Porcentaje);
            decimal totalPorcentajeAtributoTipo = grupos.Sum(x => x.CalificacionAtributoTipoLista.Sum(y => y.Porcentaje));
            // Ceiling check: the other types' percentages plus the new one may not exceed
            // LimiteSuperior. With a limit of 100, others at 60 and a new 50, the total is 110,
            // and the message reports 40 as the maximum.
            if (gru.LimiteSuperior < sumaPorcentajeOtrosAtributoTipo + actualizacionDocentesAnual.PorcentajeAtributoTipo)
                throw new ApplicationException(string.Format("Se excede el valor máximo del porcentaje por tipo. El valor no pueda ser mayor a {0}", (gru.LimiteSuperior - sumaPorcentajeOtrosAtributoTipo)));

            // Number of types in the group still at 0%; unico tells whether the edited type is one
            // of them.
            int countUnicosPorcentaje = (gru.CalificacionAtributoTipoLista.Where(x => x.Porcentaje == 0).Count());

            bool unico = gru.CalificacionAtributoTipoLista.Where(x => x.Porcentaje == 0 && x.CodAtributoTipo == actualizacionDocentesAnual.CodAtributoTipo).Count() > 0 ? true : false;

            // When no type is at 0%, or the only type at 0% is the edited one, the sum must reach
            // LimiteSuperior exactly, since the ceiling check already ruled out more. With a limit
            // of 100 and another type at 60, the edited type must be 40. While other types are
            // still at 0%, a partial sum is allowed. The first message is used when a score above
            // 0 is saved for the last 0% type.
            if (countUnicosPorcentaje == 1 && unico && actualizacionDocentesAnual.PuntajeAtributo > 0 && (sumaPorcentajeOtrosAtributoTipo + actualizacionDocentesAnual.PorcentajeAtributoTipo) < gru.LimiteSuperior)
                throw new ApplicationException(string.Format("No se puede calificar. El valor total de {0} es menor a {1}%.", gru.AtributoGrupo.ToLower(), gru.LimiteSuperior));
            else if ((countUnicosPorcentaje == 1 && unico && gru.LimiteSuperior > (sumaPorcentajeOtrosAtributoTipo + actualizacionDocentesAnual.PorcentajeAtributoTipo)) || (countUnicosPorcentaje == 0 && gru.LimiteSuperior > (sumaPorcentajeOtrosAtributoTipo + actualizacionDocentesAnual.PorcentajeAtributoTipo)))
                throw new ApplicationException(string.Format("El valor total de {0} es menor a {1}%.", gru.AtributoGrupo.ToLower(), gru.LimiteSuperior));

            // EvaluacionPrc is created on the same Motor only to read the evaluation's
            // FechaCalificacion and is disposed right after.
            using (EvaluacionPrc _evaluacionPrc = new EvaluacionPrc(Motor))
            {
                _evaluacionPrc.Seleccionar(actualizacionDocentesAnual.CodEvaluacion);
                // When a calificación date is set (not DateTime.MinValue), scores above 0 are
                // refused before that date, and a score of 0 is refused from that day on. With the
                // date on the 10th, saving 80 on the 9th or 0 on the 10th throws.
                if (actualizacionDocentesAnual.PuntajeAtributo > 0 && (!_evaluacionPrc.FechaCalificacion.Equals(DateTime.MinValue) && _evaluacionPrc.FechaCalificacion > DateTime.Now))
                    throw new ApplicationException("No se puede calificar. El proceso de calificación inicia el " + _evaluacionPrc.FechaCalificacion.ToShortDateString());

                if (actualizacionDocentesAnual.PuntajeAtributo == 0 && (!_evaluacionPrc.FechaCalificacion.Equals(DateTime.MinValue) && DateTime.Today >= _evaluacionPrc.FechaCalificacion))
                    throw new ApplicationException("El proceso de calificación ha iniciado; el campo puntaje debe estar entre 1 y 100.");
            }

            // Obtenemos el tipo
            tipo = gru.CalificacionAtributoTipoLista.FirstOrDefault(x => x.CodAtributoTipo == actualizacionDocentesAnual.CodAtributoTipo);

            // Calculamos el promedio del tipo
            var atributos = tipo.CalificacionAtributoLista.Where(x => x.AplicaCalificacion && x.CodAtributo != actualizacionDocentesAnual.CodAtributo);
            // Average of the type's other applied attributes plus the new score, with the new one
            // counted once: others at 80 and 90 with a new 70 give (170 + 70) / 3 = 80. The result
            // is rounded to two places away from zero.
            actualizacionDocentesAnual.PromedioAtributoTipo = (atributos.Sum(x => x.Puntaje) + actualizacionDocentesAnual.PuntajeAtributo) / (atributos.Count() + 1);
            actualizacionDocentesAnual.PromedioAtributoTipo = decimal.Round(actualizacionDocentesAnual.PromedioAtributoTipo, 2, MidpointRounding.AwayFromZero);

            // Calculamos el ponderado del tipo
            actualizacionDocentesAnual.PonderacionAtributoTipo = actualizacionDocentesAnual.PromedioAtributoTipo * (actualizacionDocentesAnual.PorcentajeAtributoTipo / 100);
            // The weighting is the average times the type percentage: 80 × 40 / 100 = 32.00.
            actualizacionDocentesAnual.PonderacionAtributoTipo = decimal.Round(actualizacionDocentesAnual.PonderacionAtributoTipo, 2, MidpointRounding.AwayFromZero);

            // Calculamos la calificación del grupo funcional
            CalificacionAtributoGrupo gru2 = grupos.FirstOrDefault(x => x.CodAtributoGrupo == codAtributoGrupoFuncionales);
            // A group grade is the sum of the stored weightings of the group's other types, plus
            // the new weighting when the edited type belongs to that group; other functional types
            // at 30 plus 32 give 62. A group not present leaves its grade at whatever the DTO
            // already held.
            if (gru2 != null)
            {
                actualizacionDocentesAnual.CalificacionFuncionales = gru2.CalificacionAtributoTipoLista.Where(x => x.CodAtributoTipo != actualizacionDocentesAnual.CodAtributoTipo).Sum(z => z.Ponderacion);
                if (tipo.CodAtributoGrupo == codAtributoGrupoFuncionales)
                    actualizacionDocentesAnual.CalificacionFuncionales += actualizacionDocentesAnual.PonderacionAtributoTipo;
            }

            // Calculamos la calificación del grupo comportamental
            CalificacionAtributoGrupo gru3 = grupos.FirstOrDefault(x => x.CodAtributoGrupo == codAtributoGrupoComportamentales);
            if (gru3 != null)
            {
                actualizacionDocentesAnual.CalificacionComportamentales = gru3.CalificacionAtributoTipoLista.Where(x => x.CodAtributoTipo != actualizacionDocentesAnual.CodAtributoTipo).Sum(z => z.Ponderacion);
                if (tipo.CodAtributoGrupo == codAtributoGrupoComportamentales)
                    actualizacionDocentesAnual.CalificacionComportamentales += actualizacionDocentesAnual.PonderacionAtributoTipo;
            }

            // The final grade adds both groups, e.g. 62 + 25 = 87, and ObtenerCodValoracion maps
            // it to a valoración code, with 0 meaning none applies.
            actualizacionDocentesAnual.CalificacionFinal = actualizacionDocentesAnual.CalificacionFuncionales + actualizacionDocentesAnual.CalificacionComportamentales;

            // Obtenemos la valoración de la calificación
            actualizacionDocentesAnual.CodValoracion = _evaluacionEmpleado2BD.ObtenerCodValoracion(actualizacionDocentesAnual.CalificacionFinal);
            if (actualizacionDocentesAnual.CodValoracion == 0)
                throw new ApplicationException("No fue posible obtener la valoración asociada a esta calificación");
        }

        /// <summary>
        /// Switches an attribute on or off for grading. Switching off is allowed only for the
        /// comportamental type, and only while at least the configured number of other
        /// comportamental attributes stay applied. The switch resets the score and texts (and
        /// deletes evidences when switching off) in one transaction. The grades are then recomputed
        /// from a fresh tree and saved in a second transaction.
        /// </summary>
        public void AplicaCalificacionDocentesAnual(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string codAtributo, string codAtributoTipo, string codAtributoGrupo, bool AplicaCalificacion = true)
        {
            ActualizacionDocentesAnual actualizacionDocentesAnual = new ActualizacionDocentesAnual { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia };
            ValidarDocentesAnualAtributo(actualizacionDocentesAnual, codAtributo, codAtributoTipo, codAtributoGrupo);

            if (AplicaCalificacion == false)
            {
                decimal codAtributoTipoComportamentales = Convert.ToDecimal(Motor.LeerConfiguracion(6188, "1"));
                decimal numAtributosCompTarea = Convert.ToDecimal(Motor.LeerConfiguracion(6189, "3"));
                if (actualizacionDocentesAnual.CodAtributoTipo != codAtributoTipoComportamentales)
                    throw new ApplicationException("La opción de aplicar o no una competencia es exclusiva de las competencias comportamentales.");

                CalificacionAtributoTipo tipoComportamental = SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia).Where(x => x.CodAtributoTipo == codAtributoTipoComportamentales).FirstOrDefault();
                int aplicadosUnicos = tipoComportamental.CalificacionAtributoLista.Count(x => x.CodAtributo != actualizacionDocentesAnual.CodAtributo && x.AplicaCalificacion == true);
                // With the limit at 3, four applied attributes including this one leave three
                // others and pass; three applied leave two and throw.
                if (aplicadosUnicos < numAtributosCompTarea)
                    throw new ApplicationException(string.Format("No puede remover esta competencia. Ya llego al limite de competencias comportamentales ({0}).", numAtributosCompTarea));
            }

            try
            {
                Motor.BeginTransaction();
                // Score 0 and null texts are written in both directions, so re-applying an
                // attribute starts it ungraded.
                _evaluacionEmpleado2BD.ActualizarEvaluacionAtributo(codEvaluacion, codEmpleado, secuencia, actualizacionDocentesAnual.CodAtributo, actualizacionDocentesAnual.CodAtributoTipo, 0, DBNull.Value, DBNull.Value, DBNull.Value, Convert.ToInt32(AplicaCalificacion));
                // Evidences are removed only when switching off, inside the same transaction.
                if (!AplicaCalificacion)
                    _evaluacionEmpleado2BD.EliminarEvidenciasAtributo(codEvaluacion, codEmpleado, secuencia, actualizacionDocentesAnual.CodAtributo);

                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }

            // The tree is reloaded after the commit so the recalculation sees the new flag and the
            // zeroed score.
            List<CalificacionAtributoGrupo> grupos = SeleccionarCalificacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia);
            CalificacionAtributoTipo tipo;
            CalificacionAtributo atributo;

            tipo = grupos.FirstOrDefault(x => x.CodAtributoGrupo == actualizacionDocentesAnual.CodAtributoGrupo).CalificacionAtributoTipoLista.FirstOrDefault(x => x.CodAtributoTipo == actualizacionDocentesAnual.CodAtributoTipo);
            atributo = tipo.CalificacionAtributoLista.FirstOrDefault(x => x.CodAtributo == actualizacionDocentesAnual.CodAtributo);
            // Feeds the stored type percentage and attribute values back through validation to
            // fill the DTO's percentage, score and texts.
            ValidarDocentesAnualCalificacion(actualizacionDocentesAnual, tipo.Porcentaje.ToString(), atributo.Puntaje.ToString(), atributo.Contribucion, atributo.Criterios, atributo.Observaciones, false);

            RecalcularCalificacionDocentesAnual(actualizacionDocentesAnual, grupos);

            // This second transaction is separate; the flag change above is already committed when
            // it starts.
            try
            {
                Motor.BeginTransaction();
                string opcion;
                opcion = tipo.Existe ? "U" : "I";
                _evaluacionEmpleado2BD.ActualizarEvaluacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, actualizacionDocentesAnual.CodAtributoTipo, actualizacionDocentesAnual.PorcentajeAtributoTipo, actualizacionDocentesAnual.PromedioAtributoTipo, actualizacionDocentesAnual.PonderacionAtributoTipo, opcion);

                decimal codAtributoGrupoFuncionales = Convert.ToDecimal(Motor.LeerConfiguracion(6185, "0"));
                CalificacionAtributoGrupo gru = grupos.FirstOrDefault(x => x.CodAtributoGrupo == codAtributoGrupoFuncionales);
                if (gru != null)
                {
                    opcion = gru.Existe ? "U" : "I";
                    _evaluacionEmpleado2BD.ActualizarEvaluacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia, codAtributoGrupoFuncionales, actualizacionDocentesAnual.CalificacionFuncionales, opcion);
                }

                decimal codAtributoGrupoComportamentales = Convert.ToDecimal(Motor.LeerConfiguracion(6186, "0"));
                CalificacionAtributoGrupo gru2 = grupos.FirstOrDefault(x => x.CodAtributoGrupo == codAtributoGrupoComportamentales);
                if (gru2 != null)
                {
                    opcion = gru2.Existe ? "U" : "I";
                    _evaluacionEmpleado2BD.ActualizarEvaluacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia, codAtributoGrupoComportamentales, actualizacionDocentesAnual.CalificacionComportamentales, opcion);
                }

                opcion = SeleccionarCalificacionFinal(codEvaluacion, codEmpleado, secuencia).Existe ? "U" : "I";
                _evaluacionEmpleado2BD.ActualizarEvaluacionCalificacionFinal(codEvaluacion, codEmpleado, secuencia, actualizacionDocentesAnual.CalificacionFinal, actualizacionDocentesAnual.CodValoracion, opcion);
                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Recomputes the type average, weighting, group grades, final grade and valoración from
        /// the saved tree, after a change that is already stored. Unlike
        /// CalcularCalificacionDocentesAnual, it runs no percentage or date checks, and it averages
        /// every applied attribute, including the edited one as stored.
        /// </summary>
        public void RecalcularCalificacionDocentesAnual(ActualizacionDocentesAnual actualizacionDocentesAnual, List<CalificacionAtributoGrupo> grupos)
        {
            decimal codAtributoGrupoFuncionales = Convert.ToDecimal(Motor.LeerConfiguracion(6185, "0"));
            decimal codAtributoGrupoComportamentales = Convert.ToDecimal(Motor.LeerConfiguracion(6186, "0"));
            decimal codAtributoTipoComportamentales = Convert.ToDecimal(Motor.LeerConfiguracion(6188, "1"));
            decimal numAtributosCompTarea = Convert.ToDecimal(Motor.LeerConfiguracion(6189, "3"));

            // Calculamos el promedio del tipo
            CalificacionAtributoGrupo gru = grupos.Where(x => x.CodAtributoGrupo == actualizacionDocentesAnual.CodAtributoGrupo).FirstOrDefault();
            CalificacionAtributoTipo tipo = gru.CalificacionAtributoTipoLista.Where(x => x.CodAtributoTipo == actualizacionDocentesAnual.CodAtributoTipo).FirstOrDefault();
            // Para promediar tomamos solo las competencias aplicadas
            var atributos = tipo.CalificacionAtributoLista.Where(x => x.AplicaCalificacion);
            // Applied attributes scored 80, 0 and 70 give 150 / 3 = 50.00; attributes switched off
            // are left out of both the sum and the count.
            actualizacionDocentesAnual.PromedioAtributoTipo = (atributos.Sum(x => x.Puntaje) / atributos.Count());
            actualizacionDocentesAnual.PromedioAtributoTipo = decimal.Round(actualizacionDocentesAnual.PromedioAtributoTipo, 2, MidpointRounding.AwayFromZero);

            // Calculamos el ponderado del atributo
            actualizacionDocentesAnual.PonderacionAtributoTipo = actualizacionDocentesAnual.PromedioAtributoTipo * (actualizacionDocentesAnual.PorcentajeAtributoTipo / 100);
            actualizacionDocentesAnual.PonderacionAtributoTipo = decimal.Round(actualizacionDocentesAnual.PonderacionAtributoTipo, 2, MidpointRounding.AwayFromZero);

            // Calculamos la calificación del grupo funcional
            CalificacionAtributoGrupo gru2 = grupos.FirstOrDefault(x => x.CodAtributoGrupo == codAtributoGrupoFuncionales);
            if (gru2 != null)
            {
                actualizacionDocentesAnual.CalificacionFuncionales = gru2.CalificacionAtributoTipoLista.Where(x => x.CodAtributoTipo != actualizacionDocentesAnual.CodAtributoTipo).Sum(z => z.Ponderacion);
                if (tipo.CodAtributoGrupo == codAtributoGrupoFuncionales)
                    actualizacionDocentesAnual.CalificacionFuncionales += actualizacionDocentesAnual.PonderacionAtributoTipo;
            }

            // Calculamos la calificación del grupo comportamental
            CalificacionAtributoGrupo gru3 = grupos.FirstOrDefault(x => x.CodAtributoGrupo == codAtributoGrupoComportamentales);
            if (gru3 != null)
            {
                actualizacionDocentesAnual.CalificacionComportamentales = gru3.CalificacionAtributoTipoLista.Where(x => x.CodAtributoTipo != actualizacionDocentesAnual.CodAtributoTipo).Sum(z => z.Ponderacion);
                if (tipo.CodAtributoGrupo == codAtributoGrupoComportamentales)
                    actualizacionDocentesAnual.CalificacionComportamentales += actualizacionDocentesAnual.PonderacionAtributoTipo;
            }
            actualizacionDocentesAnual.CalificacionFinal = actualizacionDocentesAnual.CalificacionFuncionales + actualizacionDocentesAnual.CalificacionComportamentales;
            // Obtenemos la valoración de la calificación
            actualizacionDocentesAnual.CodValoracion = _evaluacionEmpleado2BD.ObtenerCodValoracion(actualizacionDocentesAnual.CalificacionFinal);
            if (actualizacionDocentesAnual.CodValoracion == 0)
                throw new ApplicationException("No fue posible obtener la valoración asociada a esta calificación");
        }

        #region METODOS PLAN
        public DataTable CargarConductasAsociadas(decimal codAtributo, string codCargoEmpresa)
        {
            return _evaluacionEmpleado2BD.CargarConductasAsociadas(codAtributo, codCargoEmpresa);
        }

        /// <summary>
        /// Builds dropdown items for the improvement plan at one level of the tree, always starting
        /// with a "(seleccionar)" entry with an empty value. An attribute qualifies when its score
        /// is above 0 and below the threshold from configuration 6187 (default 60), or when it
        /// already has a plan date. A group or type qualifies when any attribute below it does.
        /// Items keep query order.
        /// </summary>
        public List<ElementoTextoValor> CargarAtributosMejoramiento(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, AtributoNivel atributoNivel, decimal codPadre = -1)
        {
            decimal puntaje = Convert.ToDecimal(Motor.LeerConfiguracion(6187, "60"));

            IEnumerable<ElementoTextoValor> lst = null;
            List<ElementoTextoValor> retorno = new List<ElementoTextoValor>();
            retorno.Add(new ElementoTextoValor { Texto = "(seleccionar)", Valor = "" });
            switch (atributoNivel)
            {
                case AtributoNivel.Grupo:
                    // With a threshold of 60, scores of 45 and 59 qualify, while 0 (ungraded) and
                    // 60 do not, unless a plan date is set.
                    lst = SeleccionarCalificacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia)
                        .Where(x => x.CalificacionAtributoTipoLista.Exists(y => y.CalificacionAtributoLista.Exists(z => ((z.Puntaje > 0
                                        && z.Puntaje < puntaje)) || z.FechaElaboracionPlan.HasValue)))
                        .Select(x => new ElementoTextoValor { Texto = x.AtributoGrupo, Valor = x.CodAtributoGrupo.ToString() });
                    break;

                case AtributoNivel.Tipo:
                    lst = SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, codPadre)
                    .Where(x => x.CalificacionAtributoLista.Exists(y => ((y.Puntaje > 0 && y.Puntaje < puntaje)) || y.FechaElaboracionPlan.HasValue))
                    .Select(x => new ElementoTextoValor { Texto = x.AtributoTipo, Valor = x.CodAtributoTipo.ToString() });
                    break;

                case AtributoNivel.Atributo:
                    lst = SeleccionarCalificacionAtributo(codEvaluacion, codEmpleado, secuencia, codPadre)
                   .Where(x => (x.Puntaje > 0 && x.Puntaje < puntaje) || x.FechaElaboracionPlan.HasValue)
                   .Select(x => new ElementoTextoValor { Texto = x.Atributo, Valor = x.CodAtributo.ToString() });
                    break;
            }

            if (lst != null)
            {
                foreach (var atributo in lst)
                    retorno.Add(new ElementoTextoValor { Texto = atributo.Texto, Valor = atributo.Valor });
            }

            return retorno;
        }

        /// <summary>
        /// Saves the improvement-plan date and actions for one attribute. Both must be given
        /// together or both left blank; blanks are stored as DBNull.Value, so sending both blank
        /// clears the plan.
        /// </summary>
        public void ActualizarEvaluacionAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string codAtributo, string fechaElaboracionPlan, string accionesMejoramiento)
        {
            object fechaElaboracionPlanV2 = DBNull.Value;
            object accionesMejoramientoV2 = DBNull.Value;

            if (!Validar.EsNumero(codAtributo))
                throw new ApplicationException("El valor de la competencia no es válido");
            // The date is validated only when given, and Fecha.ParseFecha then converts it.
            if (!string.IsNullOrWhiteSpace(fechaElaboracionPlan) && !Validar.EsFecha(fechaElaboracionPlan))
                throw new ApplicationException("El valor de la fecha de elaboración del plan no es válido");

            if (!string.IsNullOrWhiteSpace(fechaElaboracionPlan))
                fechaElaboracionPlanV2 = Fecha.ParseFecha(fechaElaboracionPlan);
            if (!string.IsNullOrWhiteSpace(accionesMejoramiento))
                accionesMejoramientoV2 = accionesMejoramiento;

            if (fechaElaboracionPlanV2 != DBNull.Value && accionesMejoramientoV2 == DBNull.Value)
                throw new ApplicationException("Si selecciono una fecha de elaboración es necesario que diligencia algunas acciones de mejoramiento");
            else if (fechaElaboracionPlanV2 == DBNull.Value && accionesMejoramientoV2 != DBNull.Value)
                throw new ApplicationException("Si diligencio acciones de mejoramiento es necesario que seleccione una fecha de elaboración");

            _evaluacionEmpleado2BD.ActualizarEvaluacionAtributo(codEvaluacion, codEmpleado, secuencia, Convert.ToDecimal(codAtributo), fechaElaboracionPlanV2, accionesMejoramientoV2);
        }
        #endregion METODOS PLAN
        #region DATOS ATRIBUTOS
        /// <summary>
        /// Seeds the evaluation's attributes from its model once; nothing happens when attributes
        /// already exist. The model must return rows and include at least the configured number of
        /// comportamental attributes. Each attribute is then inserted with 0 as the last argument,
        /// without a transaction.
        /// </summary>
        public void CargarAtributosModeloDocentesAnual(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
        {
            List<CalificacionAtributo> atributos = SeleccionarCalificacionAtributo(codEvaluacion, codEmpleado, secuencia);
            if (atributos.Count == 0)
            {
                DataTable dt = _evaluacionEmpleado2BD.CargarAtributosModelo(codEvaluacion, codEmpleado, secuencia);
                if (dt.Rows.Count == 0)
                    throw new ApplicationException("No existe un modelo que cumpla con las condiciones necesarias para este empleado");

                decimal codAtributoTipoComportamentales = Convert.ToDecimal(Motor.LeerConfiguracion(6188, "1"));
                decimal numAtributosCompTarea = Convert.ToDecimal(Motor.LeerConfiguracion(6189, "3"));
                Dictionary<decimal, decimal> atributosInsertados = new Dictionary<decimal, decimal>();
                // Dictionary.Add throws ArgumentException when the model returns the same
                // attribute code twice, which stops seeding before any insert.
                for (int row = 0; row < dt.Rows.Count; row++)
                    atributosInsertados.Add((decimal)dt.Rows[row]["codatributo"], (decimal)dt.Rows[row]["codatributotipo"]);

                // With the limit at 3, a model with only two comportamental attributes throws, and
                // nothing is inserted.
                if (atributosInsertados.Values.Where(x => x == codAtributoTipoComportamentales).Count() < numAtributosCompTarea)
                    throw new ApplicationException(string.Format("El modelo no cumple las condiciones esperadas, debe tener por lo menos {0} competencias comportamentales", numAtributosCompTarea));

                foreach (var atributo in atributosInsertados)
                    _evaluacionEmpleado2BD.InsertarEvaluacionAtributo(codEvaluacion, codEmpleado, secuencia, atributo.Key, atributo.Value, 0);
            }
        }

        /// <summary>
        /// Same three-level listing as CargarAtributosMejoramiento, without the placeholder or the
        /// score filter, and sorted by display text.
        /// </summary>
        public List<ElementoTextoValor> CargarAtributos(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, AtributoNivel atributoNivel, decimal codPadre = -1)
        {
            IEnumerable<ElementoTextoValor> lst = null;
            List<ElementoTextoValor> retorno = new List<ElementoTextoValor>();
            switch (atributoNivel)
            {
                case AtributoNivel.Grupo:
                    lst = SeleccionarCalificacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia)
                        .Select(x => new ElementoTextoValor { Texto = x.AtributoGrupo, Valor = x.CodAtributoGrupo.ToString() });
                    break;

                case AtributoNivel.Tipo:
                    lst = SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, codPadre)
                    .Select(x => new ElementoTextoValor { Texto = x.AtributoTipo, Valor = x.CodAtributoTipo.ToString() });
                    break;

                case AtributoNivel.Atributo:
                    lst = SeleccionarCalificacionAtributo(codEvaluacion, codEmpleado, secuencia, codPadre)
                   .Select(x => new ElementoTextoValor { Texto = x.Atributo, Valor = x.CodAtributo.ToString() });
                    break;
            }

            if (lst != null)
            {
                foreach (var atributo in lst.OrderBy(x => x.Texto))
                    retorno.Add(new ElementoTextoValor { Texto = atributo.Texto, Valor = atributo.Valor });
            }

            return retorno;
        }
        #endregion DATOS ATRIBUTOS

        #region OPCIONES AVANZADO
        /// <summary>
        /// Share of applied attributes that have a score above 0. The division is on integers
        /// before rounding, so 2 of 3 gives 200 / 3 = 66; no applied attributes returns 0.
        /// </summary>
        public decimal PorcentajeAvanzado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            var atributosLista = SeleccionarCalificacionAtributo(codEvaluacion, codEmpleado, secuencia).Where(x => x.AplicaCalificacion);
            int calif = atributosLista.Where(x => x.Puntaje > 0).Count();
            if (atributosLista.Count() > 0)
                return decimal.Round(calif * 100 / atributosLista.Count(), 2, MidpointRounding.AwayFromZero);
            else
                return 0;
        }

        /// <summary>
        /// Sum of the stored percentages of every attribute type, across all groups of the
        /// sequence.
        /// </summary>
        public decimal PorcentajeConcertado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            decimal totalPconcertado = SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia).Sum(x => x.Porcentaje);
            return totalPconcertado;
        }

        /// <summary>
        /// Forwards to the percentage-only overload of ActualizarCalificacionDocentesAnual.
        /// </summary>
        public void ActualizarPorcentajeAtributoTipo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string codAtributo, string codAtributoTipo, string codAtributoGrupo, string porcentajeAtributoTipo)
        {
            ActualizarCalificacionDocentesAnual(codEvaluacion, codEmpleado, secuencia, codAtributo, codAtributoTipo, codAtributoGrupo, porcentajeAtributoTipo);
        }

        /// <summary>
        /// A blank value clears the notification date by writing DBNull.Value; a non-blank value
        /// must first pass Validar.EsFecha.
        /// </summary>
        public void ActualizarFechaNotificacionResultados(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string fechaNotificacion)
        {
            if (!string.IsNullOrWhiteSpace(fechaNotificacion) && !Validar.EsFecha(fechaNotificacion))
                throw new ApplicationException("La fecha de notificación no es válida");

            object fechaNotificacionFinal = DBNull.Value;
            if (!string.IsNullOrWhiteSpace(fechaNotificacion))
                fechaNotificacionFinal = Fecha.ParseFecha(fechaNotificacion);

            _evaluacionEmpleado2BD.ActualizarFechaNotificacionResultados(codEvaluacion, codEmpleado, secuencia, fechaNotificacionFinal);
        }

        /// <summary>
        /// Returns the dependency for the record's vinculación, read after Seleccionar fills
        /// NumVinculacion and VinculacionDet; the encargo dependency also returned by
        /// ObtenerDependencia is discarded.
        /// </summary>
        public string DependenciaEmpleadoEvaluacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            string codDependenciaEncargo = "";
            string codDependencia = "";
            Seleccionar(codEvaluacion, codEmpleado, secuencia);
            _evaluacionEmpleado2BD.ObtenerDependencia(NumVinculacion, VinculacionDet, false, ref codDependenciaEncargo, ref codDependencia);
            return codDependencia;
        }
        #endregion
        #endregion
        #endregion

        #region ActualizacionEvaluador
        /// <summary>
        /// Prepares EjecutarActualizacionEvaluador. It stores the evaluation, dependency, new
        /// evaluator, motive and change date, opens a process record of kind "EDACE" and returns
        /// its id.
        /// </summary>
        public long InicializarActualizacionEvaluador(decimal codEvaluacion, string codDependencia, decimal codEvaluador, decimal codMotivoCambio, DateTime fechaCambio)
        {
            _codEvaluacion = codEvaluacion;
            _codDependencia = codDependencia;
            _codEvaluador = codEvaluador;
            _codMotivoCambio = codMotivoCambio;
            _fechaCambio = fechaCambio;
            using (ProcesoEstadoPrc _procesoEstadoPrc = new ProcesoEstadoPrc(Motor))
            {
                _codProceso = _procesoEstadoPrc.Nuevo(string.Format("Actualización evaluador de la dependencia {0} en la evaluación = {1}", _codDependencia, _codEvaluacion), "EDACE");

                _procesoEstadoPrc.EstadoSet(_codProceso, "P", "Proceso configurado", 0);
                return _codProceso;
            }
        }

        /// <summary>
        /// Stores the same parameters with a process id created elsewhere; no status is written.
        /// </summary>
        public void InicializarActualizacionEvaluador(long codProceso, decimal codEvaluacion, string codDependencia, decimal codEvaluador, decimal codMotivoCambio, DateTime fechaCambio)
        {
            _codEvaluacion = codEvaluacion;
            _codDependencia = codDependencia;
            _codEvaluador = codEvaluador;
            _codMotivoCambio = codMotivoCambio;
            _fechaCambio = fechaCambio;
            _codProceso = codProceso;
        }

        /// <summary>
        /// The object argument is ignored, as in ActualizarDocentesAnual(Object).
        /// </summary>
        public void EjecutarActualizacionEvaluador(Object obj)
        {
            EjecutarActualizacionEvaluador();
        }

        /// <summary>
        /// Assigns the stored evaluator as both immediate boss and evaluator on every record
        /// ObtenerEvaluacionEmpleados returns for the stored evaluation, dependency and evaluator.
        /// The evaluator's cargo and dependency are read once. Each record is then updated with its
        /// change motive in its own transaction and audited, so one failure rolls back only that
        /// record and the loop continues. The status ends with "T" and the counts, or "E" when
        /// setup fails.
        /// </summary>
        public void EjecutarActualizacionEvaluador()
        {
            try
            {
                int numeroProcesados = 0;
                int numeroModificados = 0;
                decimal porcentaje = 0;
                decimal codEmpleado;
                decimal secuencia;
                System.Text.StringBuilder errores = new System.Text.StringBuilder();

                _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format(" CodEvaluacion = {0} Cargando datos.", _codEvaluacion), porcentaje);

                DataTable dt = _evaluacionEmpleado2BD.ObtenerEvaluacionEmpleados(_codEvaluacion, _codDependencia, _codEvaluador);

                int totalEmpleados = dt.Rows.Count;
                // An empty result finishes with "T" at 100% and returns before the evaluator
                // lookup.
                if (totalEmpleados == 0)
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format("No se encontraron empleados en la dependencia {0} de la evaluación {1}.", _codDependencia, _codEvaluacion) + " Proceso Terminado.", 100);
                    return;
                }

                DataTable dtDatosEvaluador = _evaluacionEmpleado2BD.ObtenerDatosEvaluador(_codEvaluador, _codEvaluacion);
                // Missing evaluator data is a setup failure: the throw reaches the outer catch and
                // ends the process with "E" before any record changes.
                if (dtDatosEvaluador.Rows.Count == 0)
                    throw new ApplicationException("No se encontro la información del evaluador necesaria para asignarlo al proceso");

                DataRow drEvaluador = dtDatosEvaluador.Rows[0];
                string cargoempresa = drEvaluador["cargoempresa"].ToString();
                string dependencia = drEvaluador["dependencia"].ToString();

                for (int row = 0; row < totalEmpleados; row++)
                {
                    DataRow drActual = dt.Rows[row];
                    codEmpleado = (decimal)drActual["codempleado"];
                    secuencia = (decimal)drActual["secuencia"];

                    try
                    {
                        // Same truncating progress as the other batches: record 5 of 12 gives 41.
                        porcentaje = ((row + 1) * 100 / totalEmpleados);
                        if (row + 1 == 1 || (row + 1) % 10 == 0 || row + 1 == totalEmpleados)
                            _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format(" CodDependencia {0}, CodEvaluacion = {1}. Actualizando Codempleado = {2}", _codDependencia, _codEvaluacion, codEmpleado), porcentaje);

                        // Obtenemos los valores a comparar
                        DetalleCambio detalleCambioAnterior = new DetalleCambio();
                        // The before side is taken from the row already loaded, so no extra read
                        // is needed for the motive.
                        detalleCambioAnterior.CodJefeInmediato = drActual["codempleadojefeinmediato"].ToString();

                        if (!drActual.IsNull("codempleadoevaluador"))
                            detalleCambioAnterior.CodEvaluador = drActual["codempleadoevaluador"].ToString();

                        DetalleCambio detalleCambioNuevo = new DetalleCambio();
                        detalleCambioNuevo.CodJefeInmediato = _codEvaluador.ToString();
                        detalleCambioNuevo.CodEvaluador = _codEvaluador.ToString();

                        // Snapshot for the audit entry, taken before the transaction starts.
                        _evaluacionEmpleado2BD.Seleccionar(_codEvaluacion, codEmpleado, secuencia);
                        string serializacionAntigua = Motor.Auditoria.SerializarJson(_evaluacionEmpleado2BD.DataSource);

                        // Actualizamos laevaluación
                        Motor.BeginTransaction();
                        // The evaluator's code, cargo and dependency are written twice, once as
                        // immediate boss and once as evaluator.
                        _evaluacionEmpleado2BD.ActualizarEvaluador(_codEvaluacion, codEmpleado, secuencia, _codEvaluador, cargoempresa, dependencia, _codEvaluador, cargoempresa, dependencia);

                        // Insertamos el motivo del cambio
                        InsertarMotivoCambio(_codEvaluacion, codEmpleado, secuencia, _codMotivoCambio, _fechaCambio, detalleCambioNuevo, detalleCambioAnterior);

                        Motor.CommitTransaction();

                        // The audit entry is read and written after the commit, outside the
                        // transaction, passing the new JSON first and the old second.
                        _evaluacionEmpleado2BD.Seleccionar(_codEvaluacion, codEmpleado, secuencia);
                        string serializacionNueva = Motor.Auditoria.SerializarJson(_evaluacionEmpleado2BD.DataSource);
                        Motor.Auditoria.Pista(codEmpleado, "ED", "EvaluacionEmpleado2", "U", serializacionNueva, serializacionAntigua);

                        numeroModificados++;
                    }
                    catch (Exception)
                    {
                        // Rolls back only when the failure happened while the transaction was
                        // open.
                        if (Motor.TransaccionActiva)
                            Motor.RollbackTransaction();

                        numeroProcesados++;
                        // Only the employee code is kept; the exception is discarded.
                        errores.Append(string.Format("No fue posible actualizar el codempleado: {0}. ", codEmpleado));
                    }
                }

                _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Se han actualizado {0} de {1} empleados. Proceso Terminado. {2}", numeroModificados, totalEmpleados, errores.ToString()), porcentaje);
            }
            catch (Exception ex)
            {
                // Failures outside the loop end the process with "E"; nothing is thrown to the
                // caller.
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", ex.Message ?? "", 100);
            }
        }

        /// <summary>
        /// Public form of the enum-to-code lookup used in ActualizarDocenteAnual; a 0 from the
        /// query becomes an ApplicationException.
        /// </summary>
        public decimal ObtenerCodMotivoCambio(MotivoCambioOpciones motivoCambioOpciones)
        {
            decimal result = _evaluacionEmpleado2BD.ObtenerCodMotivoCambio((int)motivoCambioOpciones);
            if (result == 0)
                throw new ApplicationException("Error tratando de obtener el código de motivo");

            return result;
        }

        #endregion ActualizacionEvaluador

        /// <summary>
        /// Raw change rows as returned by the BD helper; this class reads their Detalle,
        /// DetalleAnterior and FechaCambio keys.
        /// </summary>
        public List<Dictionary<string, object>> ObtenerMotivoCambioDetalle(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            return _evaluacionEmpleado2BD.MotivoCambioDetalle(codEvaluacion, codEmpleado, secuencia);
        }

        /// <summary>
        /// Reads the evaluation's fechaini column through EvaluacionBD.
        /// </summary>
        public DateTime ObtenerFechaIniEvaluacion(decimal codEvaluacion)
        {
            return _evaluacionBD.ObtieneFechaEvaluacion(codEvaluacion, "fechaini");
        }

        #region Eliminar
        /// <summary>
        /// Only the evaluation code is passed, so the deletion is not limited to one employee or
        /// sequence.
        /// </summary>
        public void EliminarMotivoCambio(decimal codEvaluacion)
        {
            _evaluacionEmpleado2BD.EliminarMotivoCambio(codEvaluacion);
        }
        #endregion
    }
}
