/*
 * Links employees to evaluations, picks their evaluators and keeps each link's data current with
 * the employee's present post. The constructor reads two configured pairs of evaluation class and
 * type codes, and most operations use them to pick candidate employees or to validate an
 * evaluation. Bulk assignment reads the criteria for one pair, inserts a record per candidate with
 * a sequence one above the current one for that evaluation and employee, and reports progress
 * through ProcesoEstadoPrc. Evaluator assignments arrive from a form or from import lines handled
 * one at a time by Procesar. Evaluator and post changes are logged as DetalleCambio pairs through
 * EvaluacionEmpleado2Prc, and ObtenerHistorialEvaluadores reads those pairs back into a readable
 * history.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using ConfiguracionLocal = EvbeLio.ED.Proceso.EvaluacionAdmProvisionalConfig;
using EnumEvaluacionEstado = EvbeLio.ED.Proceso.EvaluacionEstado;

namespace EvbeLio.ED.Proceso
{
    /// <summary>
    /// Through IArchivoImportacion, Procesar receives one import line per call. The rest of the
    /// public methods serve bulk assignment and a detail form for a single evaluation record.
    /// </summary>
    public class EvaluacionAdmProvisionalPrc : BasePrc, IArchivoImportacion
    {
        #region Constructores

        /// <summary>
        /// Data-access and process helpers built in the constructor on the same Motor. Dispose
        /// releases and clears _evaluacionAdmProvisionalBD, _evaluacionBD, _procesoEstadoPrc and
        /// _evaluacionEmpleado2Prc.
        /// </summary>
        private EvaluacionAdmProvisionalBD _evaluacionAdmProvisionalBD;
        private EvaluacionBD _evaluacionBD;
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private Validar _validar;
        /// <summary>
        /// Set only by Procesar from the current import line and replaced on every call, so it
        /// holds the most recently parsed line.
        /// </summary>
        private RegistroEvaluador _registroEvaluador;
        private ClasesGeneralesPrc _clasesGeneralesPrc;
        private EvaluacionEmpleado2Prc _evaluacionEmpleado2Prc;

        /// <summary>
        /// Two class/type pairs. The first pair drives ObtenerEvaluados and
        /// CargarInformacionEvaluados, and the second drives the temporales y provisionales
        /// variants. ValidarEvaluacionProvisionales and CargarFiltro receive both pairs.
        /// </summary>
        private decimal _codClaseEvaluacionProvisionales;
        private decimal _codTipoEvaluacionProvisionales;
        private decimal _codClaseEvaluacionTemporalesProvisionales;
        private decimal _codTipoEvaluacionTemporalesProvisionales;

        /// <summary>
        /// Parametro que indica si el empleado existe o no
        /// </summary>
        public bool ExisteEmpleado { get; set; }

        /// <summary>
        /// Prepara todos los componentes necesarios
        /// </summary>
        /// <param name="MotorPrc">Motor de persistencia y seguridad a utilizar</param>
        public EvaluacionAdmProvisionalPrc(Motor MotorPrc) : base(MotorPrc)
        {
            _evaluacionAdmProvisionalBD = new EvaluacionAdmProvisionalBD(Motor);
            _evaluacionBD = new EvaluacionBD(Motor);
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _validar = new Validar();
            _clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
            _evaluacionEmpleado2Prc = new EvaluacionEmpleado2Prc(Motor);

            // Each configured value goes through Convert.ToDecimal, so a value that cannot be read
            // as a number makes the constructor throw before the object can be used.
            _codClaseEvaluacionProvisionales = Convert.ToDecimal(Motor.LeerConfiguracion((int)ConfiguracionLocal.CodClaseEvaluacionProvisionales, "1"));
            _codTipoEvaluacionProvisionales = Convert.ToDecimal(Motor.LeerConfiguracion((int)ConfiguracionLocal.CodTipoEvaluacionProvisionales, "8"));
            _codClaseEvaluacionTemporalesProvisionales = Convert.ToDecimal(Motor.LeerConfiguracion((int)ConfiguracionLocal.CodClaseEvaluacionTemporalesProvisionales, "1"));
            _codTipoEvaluacionTemporalesProvisionales = Convert.ToDecimal(Motor.LeerConfiguracion((int)ConfiguracionLocal.CodTipoEvaluacionTemporalesProvisionales, "36"));
        }

        /// <summary>
        /// Liberar memoria de componentes del core
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing is true the helpers are disposed. Their references are cleared in
            // both cases before the base class runs its own cleanup.
            if (disposing)
            {
                _evaluacionAdmProvisionalBD.Dispose();
                _evaluacionBD.Dispose();
                _procesoEstadoPrc.Dispose();
                _evaluacionEmpleado2Prc.Dispose();
            }
            _evaluacionAdmProvisionalBD = null;
            _evaluacionBD = null;
            _procesoEstadoPrc = null;
            _evaluacionEmpleado2Prc = null;
            base.Dispose(disposing);
        }
        #endregion

        #region Métodos públicos

        /// <summary>
        /// Returns null unless the query yields exactly one row, so both a missing record and
        /// duplicate rows give null. Required columns are cast directly, and a DBNull in one of
        /// them would throw InvalidCastException. CodEvaluacionEstado is set to Parametrizado here
        /// and is not read from the row.
        /// </summary>
        public EvaluacionEmpleado_MED Seleccionar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionEmpleado_MED evaluacionEmpleado = null;
            DataTable dt = _evaluacionAdmProvisionalBD.Seleccionar(codEvaluacion, codEmpleado, secuencia);
            if (dt.Rows.Count == 1)
            {
                DataRow dr = dt.Rows[0];
                evaluacionEmpleado = new EvaluacionEmpleado_MED
                {
                    CodEvaluacion = codEvaluacion,
                    CodEmpleado = codEmpleado,
                    Secuencia = secuencia,
                    NumVinculacion = (decimal)dr["numvinculacion"],
                    VinculacionDet = (decimal)dr["vinculaciondet"],
                    FechaIni = (DateTime)dr["fechaini"],
                    FechaFin = (DateTime)dr["fechafin"],
                    CodEvaluacionEstado = Convert.ToDecimal(EnumEvaluacionEstado.Parametrizado),
                    FechaCreacion = (DateTime)dr["fechacreacion"],
                };
                // Optional columns are copied only when the row holds a value, so CodEvaluador
                // stays unset when no evaluator is stored. ValidarDatosAsignarEvaluador and
                // ValidarDatosActualizarEvaluador rely on that to tell the two cases apart.
                if (!dr.IsNull("codevaluacionmotivo"))
                    evaluacionEmpleado.CodEvaluacionMotivo = (decimal)dr["codevaluacionmotivo"];
                if (!dr.IsNull("codevaluador"))
                    evaluacionEmpleado.CodEvaluador = (decimal)dr["codevaluador"];
                if (!dr.IsNull("fechamodificacion"))
                    evaluacionEmpleado.FechaModificacion = (DateTime)dr["fechamodificacion"];
            }
            return evaluacionEmpleado;
        }

        /// <summary>
        /// All checks run before any Convert.ToDecimal or Fecha.ParseFecha call below. The record
        /// starts in state Parametrizado, stamped with the current time, and Secuencia is left for
        /// the caller to fill in.
        /// </summary>
        private EvaluacionEmpleado_MED ValidarDatosInsertar(string codEvaluacion, string codEmpleado, string numVinculacion, string vinculacionDet, string codEvaluacionMotivo, string codEvaluador, string fechaIni, string fechaFin)
        {
            _clasesGeneralesPrc.ValidarEvaluacionProvisionales(codEvaluacion, _codClaseEvaluacionProvisionales, _codTipoEvaluacionProvisionales, _codClaseEvaluacionTemporalesProvisionales, _codTipoEvaluacionTemporalesProvisionales, true);
            _clasesGeneralesPrc.ValidarEmpleadoXEvaluacion3(codEmpleado, codEvaluacion, true);
            _clasesGeneralesPrc.ValidarVinculacionDet(numVinculacion, vinculacionDet, true);
            _clasesGeneralesPrc.ValidarEvaluacionMotivo(codEvaluacionMotivo, true);
            _clasesGeneralesPrc.ValidarEmpleado(codEvaluador, true);
            // Invalid dates are rejected here with a message naming which date failed, before
            // parsing.
            if (!Validar.EsFecha(fechaIni)) throw new ApplicationException("La fecha inicial no es válida");
            if (!Validar.EsFecha(fechaFin)) throw new ApplicationException("La fecha final no es válida");
            EvaluacionEmpleado_MED evaluacionEmpleado = new EvaluacionEmpleado_MED
            {
                CodEvaluacion = Convert.ToDecimal(codEvaluacion),
                CodEmpleado = Convert.ToDecimal(codEmpleado),
                NumVinculacion = Convert.ToDecimal(numVinculacion),
                VinculacionDet = Convert.ToDecimal(vinculacionDet),
                CodEvaluacionMotivo = Convert.ToDecimal(codEvaluacionMotivo),
                CodEvaluador = Convert.ToDecimal(codEvaluador),
                FechaIni = Fecha.ParseFecha(fechaIni),
                FechaFin = Fecha.ParseFecha(fechaFin),
                CodEvaluacionEstado = Convert.ToDecimal(EnumEvaluacionEstado.Parametrizado),
                FechaCreacion = DateTime.Now
            };
            return evaluacionEmpleado;
        }

        /// <summary>
        /// Insertar los evaluados de acuerdo a los criterios de la evaluación 
        /// </summary>
        public void Insertar(string codEvaluacion, string codEmpleado, string numVinculacion, string vinculacionDet, string codEvaluacionMotivo, string codEvaluador, string fechaIni, string fechaFin)
        {
            EvaluacionEmpleado_MED evaluacionEmpleado = ValidarDatosInsertar(codEvaluacion, codEmpleado, numVinculacion, vinculacionDet, codEvaluacionMotivo, codEvaluador, fechaIni, fechaFin);
            // The new sequence is one above the current one for this evaluation and employee. If
            // ObtenerSecuenciaActual returns 2, the row is inserted with sequence 3.
            evaluacionEmpleado.Secuencia = _evaluacionAdmProvisionalBD.ObtenerSecuenciaActual(evaluacionEmpleado.CodEvaluacion, evaluacionEmpleado.CodEmpleado) + 1;
            _evaluacionAdmProvisionalBD.Insertar(evaluacionEmpleado.CodEvaluacion, evaluacionEmpleado.CodEmpleado, evaluacionEmpleado.Secuencia, evaluacionEmpleado.NumVinculacion, evaluacionEmpleado.VinculacionDet, evaluacionEmpleado.CodEvaluacionMotivo, evaluacionEmpleado.CodEvaluador, evaluacionEmpleado.FechaIni, evaluacionEmpleado.FechaFin, evaluacionEmpleado.CodEvaluacionEstado, evaluacionEmpleado.FechaCreacion, true);
        }

        /// <summary>
        /// Precondition for a first assignment: the record must exist and must not have an
        /// evaluator yet.
        /// </summary>
        private EvaluacionEmpleado_MED ValidarDatosAsignarEvaluador(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string codEvaluador)
        {
            EvaluacionEmpleado_MED evaluacionEmpleado = Seleccionar(codEvaluacion, codEmpleado, secuencia);
            if (evaluacionEmpleado == null) throw new ApplicationException(string.Format("No existe el registro de evaluación {0}, codempleado {1} y secuencia {2}", codEvaluacion, codEmpleado, secuencia));
            if (evaluacionEmpleado.CodEvaluador != null) throw new ApplicationException(string.Format("El empleado {0} de la evaluación {1} ya tiene un evaluador asignado", codEmpleado, codEvaluacion));
            _clasesGeneralesPrc.ValidarEmpleado(codEvaluador, true);
            return evaluacionEmpleado;
        }

        /// <summary>
        /// Procedimiento para asignar el empleado evaluador al empleado evaluado
        /// </summary>
        /// <param name="codEvaluacion">Código de la evaluación</param>
        /// <param name="codEmpleado">Código del empleado evaluado</param>
        /// <param name="secuencia">Secuencia de la tabla</param>
        /// <param name="codEvaluador">Código del empleado evaluador</param>
        public void AsignarEvaluador(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string codEvaluador)
        {
            EvaluacionEmpleado_MED evaluacionEmpleado = ValidarDatosAsignarEvaluador(codEvaluacion, codEmpleado, secuencia, codEvaluador);
            // Writes only the evaluator code and a modification timestamp. No change-history entry
            // is written on this path, unlike ActualizarEvaluadorXImportacion.
            _evaluacionAdmProvisionalBD.ActualizarEvaluador(codEvaluacion, codEmpleado, secuencia, Convert.ToDecimal(codEvaluador), DateTime.Now);
        }

        /// <summary>
        /// Mirror of the assignment check: here the record must already have an evaluator, because
        /// this path replaces one rather than setting the first.
        /// </summary>
        private EvaluacionEmpleado_MED ValidarDatosActualizarEvaluador(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string codEvaluador)
        {
            EvaluacionEmpleado_MED evaluacionEmpleado = Seleccionar(codEvaluacion, codEmpleado, secuencia);
            if (evaluacionEmpleado == null) throw new ApplicationException(string.Format("No existe el registro de evaluación {0}, codempleado {1} y secuencia {2}", codEvaluacion, codEmpleado, secuencia));
            if (evaluacionEmpleado.CodEvaluador == null) throw new ApplicationException(string.Format("El empleado {0} de la evaluación {1} no tiene un evaluador asignado que se pueda actualizar", codEmpleado, codEvaluacion));
            _clasesGeneralesPrc.ValidarEmpleado(codEvaluador, true);
            return evaluacionEmpleado;
        }

        /// <summary>
        /// Procedimiento para actualizar el empleado evaluador al empleado evaluado
        /// </summary>
        /// <param name="codEvaluacion">Código de la evaluación</param>
        /// <param name="codEmpleado">Código del empleado evaluado</param>
        /// <param name="secuencia">Secuencia de la tabla</param>
        /// <param name="codEvaluador">Código del empleado evaluador</param>
        public void ActualizarEvaluadorXImportacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string codEvaluador)
        {
            EvaluacionEmpleado_MED evaluacionEmpleado = ValidarDatosActualizarEvaluador(codEvaluacion, codEmpleado, secuencia, codEvaluador);

            // Old and new evaluator codes are carried as DetalleCambio objects.
            // ObtenerHistorialEvaluadores later reads change details back as DetalleCambio JSON
            // and compares their CodEvaluador values.
            DetalleCambio detalleAnterior = new DetalleCambio
            {
                CodEvaluador = evaluacionEmpleado.CodEvaluador.ToString()
            };
            DetalleCambio detalleActual = new DetalleCambio
            {
                CodEvaluador = codEvaluador
            };
            // The motive code is looked up before the transaction starts, so a failed lookup
            // leaves no transaction open.
            decimal codMotivoCambio = _evaluacionEmpleado2Prc.ObtenerCodMotivoCambio(MotivoCambioOpciones.CambioEvaluadorMasivo);
            // The history entry and the evaluator update run in one transaction. Any exception
            // rolls both back and is rethrown, so neither write can persist alone.
            Motor.BeginTransaction();
            try
            {
                _evaluacionEmpleado2Prc.InsertarMotivoCambio(codEvaluacion, codEmpleado, secuencia, codMotivoCambio, DateTime.Now, detalleActual, detalleAnterior);
                _evaluacionAdmProvisionalBD.ActualizarEvaluador(codEvaluacion, codEmpleado, secuencia, Convert.ToDecimal(codEvaluador), DateTime.Now);
                Motor.CommitTransaction();
            }
            catch
            {
                Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Inserta los evaluados de acuerdo a los criterios de la evaluación seleccionada
        /// </summary>
        /// <param name="codProcesoEstado">Número del proceso actual</param>
        /// <param name="codEvaluacion">Evaluación a asignar</param>
        public void AsignarEvaluados(long codProcesoEstado, decimal codEvaluacion)
        {
            // Errors anywhere in the run are caught by the outer catch and reported as status "E"
            // with progress 100. They are not rethrown, so the caller learns the outcome only
            // through the process status.
            try
            {
                var totalRegistrosNoInsertados = 0;
                var totalRegistrosInsertados = 0;
                // ObtenerCriterios fills this motive code through the ref parameter. A value of 0
                // means no motive is applied to the new records.
                var codEvaluacionMotivo = 0;
                decimal indicador = 0;

                // Status "P" at 0 percent is published before the candidate query, which may take
                // a while.
                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "P", (" CodEvaluacion = " + codEvaluacion.ToString() + " Procesando Datos."), indicador,false);

                DataTable dtBaseDatos = ObtenerEvaluados(codEvaluacion, ref codEvaluacionMotivo);
                // Execution continues after this terminal status. The next line sets "P" again,
                // the loop does not run, and the final status reports 0 of 0 with progress 0.
                if (dtBaseDatos.Rows.Count == 0) _procesoEstadoPrc.EstadoSet(codProcesoEstado, "T", "No hay empleados para asignar a la evaluación " + codEvaluacion.ToString() + ". Proceso Terminado.", 100,false);

                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "P", (" CodEvaluacion = " + codEvaluacion.ToString() + " Procesando Datos."), indicador,false);

                #region Transacción

                 StringBuilder mensajeError = new StringBuilder();
                // The insert permission on "EvaluacionEmpleado3" is checked once before the loop.
                // If it throws, the outer catch records "E" and no row is inserted.
                this.Motor.Seguridad.Permiso("EvaluacionEmpleado3", "I");
                for (int i = 0; i < dtBaseDatos.Rows.Count; i++)
                {
                    DataRow dr = dtBaseDatos.Rows[i];
                    EvaluacionEmpleado_MED evaluacionEmpleado = new EvaluacionEmpleado_MED
                    {
                        CodEvaluacion = codEvaluacion,
                        CodEmpleado = (decimal)dr["codempleado"],
                        NumVinculacion = (decimal)dr["numvinculacion"],
                        VinculacionDet = (decimal)dr["vinculaciondet"],
                        FechaIni = (DateTime)dr["fechaini"],
                        FechaFin = (DateTime)dr["fechafin"],
                        CodEvaluacionEstado = Convert.ToDecimal(EnumEvaluacionEstado.Parametrizado),
                        FechaCreacion = DateTime.Now,
                    };
                    // The sequence is computed per candidate just before its insert, using the
                    // same current-plus-one rule as the single-record Insertar.
                    evaluacionEmpleado.Secuencia = _evaluacionAdmProvisionalBD.ObtenerSecuenciaActual(evaluacionEmpleado.CodEvaluacion, evaluacionEmpleado.CodEmpleado) + 1;
                    if (codEvaluacionMotivo != 0) evaluacionEmpleado.CodEvaluacionMotivo = Convert.ToDecimal(codEvaluacionMotivo);
                    // Integer arithmetic, truncated before being stored as decimal. With 3 rows
                    // the values are 33, 66 and 100.
                    indicador = (i + 1) * 100 / dtBaseDatos.Rows.Count;
                    // Status writes are throttled to the first row, every tenth row and the last
                    // row. With 25 rows they happen at rows 1, 10, 20 and 25.
                    if (i == 0 || (i + 1) % 10 == 0 || i + 1 == dtBaseDatos.Rows.Count) _procesoEstadoPrc.EstadoSet(codProcesoEstado, "P", " CodEvaluacion = " + codEvaluacion.ToString() + " Asignando CodEmpleado = " + evaluacionEmpleado.CodEmpleado.ToString(), indicador,false);

                    #region Insertar

                    // Each insert has its own try. A failure is counted and its message appended,
                    // and the loop moves on. Rows already inserted stay, since no transaction
                    // spans the loop.
                    try
                    {
                        // ValidarNulo sends DBNull for a null motive or evaluator, and otherwise a
                        // value converted from its text.
                        _evaluacionAdmProvisionalBD.Insertar(evaluacionEmpleado.CodEvaluacion, evaluacionEmpleado.CodEmpleado, evaluacionEmpleado.Secuencia, evaluacionEmpleado.NumVinculacion, evaluacionEmpleado.VinculacionDet, ValidarNulo(evaluacionEmpleado.CodEvaluacionMotivo), ValidarNulo(evaluacionEmpleado.CodEvaluador), evaluacionEmpleado.FechaIni, evaluacionEmpleado.FechaFin, evaluacionEmpleado.CodEvaluacionEstado, evaluacionEmpleado.FechaCreacion,false);
                        totalRegistrosInsertados = totalRegistrosInsertados + 1;
                    }
                    catch (Exception ex)
                    {
                        totalRegistrosNoInsertados = totalRegistrosNoInsertados + 1;
                        mensajeError.Append(string.Format("\n No fue posible agregar el codempleado: {0} ({1}). ", evaluacionEmpleado.CodEmpleado, ex.Message));
                    }

                    #endregion
                }

                // The summary compares inserted rows with candidates and appends one line per
                // failed employee. indicador keeps the last value computed in the loop.
                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "T", string.Format(" Se han asignado ({0} de {1}) empleados que cumplen los criterios. Proceso Terminado. {2}", totalRegistrosInsertados, dtBaseDatos.Rows.Count, mensajeError.ToString()), indicador,false);
                #endregion
            }
            catch (Exception ex)
            {
                // The ?? "" keeps the status message non-null for the status store.
                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "E", ex.Message ?? "", 100,false);
            }
        }

        /// <summary>
        /// Inserta los evaluados de acuerdo a los criterios de la evaluación seleccionada
        /// </summary>
        /// <param name="codProcesoEstado">Número del proceso actual</param>
        /// <param name="codEvaluacion">Evaluación a asignar</param>
        public void AsignarEvaluadosTemporalesYProvisionales(long codProcesoEstado, decimal codEvaluacion)
        {
            // Same flow as AsignarEvaluados, but for the second class/type pair. Its candidates
            // are filtered by net evaluable days in ObtenerEvaluadosTemporalesYProvisionales.
            try
            {
                var totalRegistrosNoInsertados = 0;
                var totalRegistrosInsertados = 0;
                var codEvaluacionMotivo = 0;
                decimal indicador = 0;

                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "P", (" CodEvaluacion = " + codEvaluacion.ToString() + " Procesando Datos."), indicador, false);

                DataTable dtBaseDatos = ObtenerEvaluadosTemporalesYProvisionales(codEvaluacion, ref codEvaluacionMotivo);
                // Unlike AsignarEvaluados, an empty candidate set ends the method right after the
                // terminal status, so it is not overwritten by "P".
                if (dtBaseDatos.Rows.Count == 0)
                {
                    _procesoEstadoPrc.EstadoSet(codProcesoEstado, "T", "No hay empleados...", 100, false);
                    return;
                }

                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "P", (" CodEvaluacion = " + codEvaluacion.ToString() + " Procesando Datos."), indicador, false);

                #region Transacción

                StringBuilder mensajeError = new StringBuilder();
                this.Motor.Seguridad.Permiso("EvaluacionEmpleado3", "I");
                for (int i = 0; i < dtBaseDatos.Rows.Count; i++)
                {
                    DataRow dr = dtBaseDatos.Rows[i];
                    EvaluacionEmpleado_MED evaluacionEmpleado = new EvaluacionEmpleado_MED
                    {
                        CodEvaluacion = codEvaluacion,
                        CodEmpleado = (decimal)dr["codempleado"],
                        NumVinculacion = (decimal)dr["numvinculacion"],
                        VinculacionDet = (decimal)dr["vinculaciondet"],
                        FechaIni = (DateTime)dr["fechaini"],
                        FechaFin = (DateTime)dr["fechafin"],
                        CodEvaluacionEstado = Convert.ToDecimal(EnumEvaluacionEstado.Parametrizado),
                        FechaCreacion = DateTime.Now,
                    };
                    // Per-candidate sequence, computed the same way as in AsignarEvaluados.
                    evaluacionEmpleado.Secuencia = _evaluacionAdmProvisionalBD.ObtenerSecuenciaActual(evaluacionEmpleado.CodEvaluacion, evaluacionEmpleado.CodEmpleado) + 1;
                    if (codEvaluacionMotivo != 0) evaluacionEmpleado.CodEvaluacionMotivo = Convert.ToDecimal(codEvaluacionMotivo);
                    // Truncated integer percentage. With 4 rows the values are 25, 50, 75 and 100.
                    indicador = (i + 1) * 100 / dtBaseDatos.Rows.Count;
                    if (i == 0 || (i + 1) % 10 == 0 || i + 1 == dtBaseDatos.Rows.Count) _procesoEstadoPrc.EstadoSet(codProcesoEstado, "P", " CodEvaluacion = " + codEvaluacion.ToString() + " Asignando CodEmpleado = " + evaluacionEmpleado.CodEmpleado.ToString(), indicador, false);

                    #region Insertar

                    try
                    {
                        // A failed insert is recorded in mensajeError and does not stop the
                        // remaining candidates.
                        _evaluacionAdmProvisionalBD.Insertar(evaluacionEmpleado.CodEvaluacion, evaluacionEmpleado.CodEmpleado, evaluacionEmpleado.Secuencia, evaluacionEmpleado.NumVinculacion, evaluacionEmpleado.VinculacionDet, ValidarNulo(evaluacionEmpleado.CodEvaluacionMotivo), ValidarNulo(evaluacionEmpleado.CodEvaluador), evaluacionEmpleado.FechaIni, evaluacionEmpleado.FechaFin, evaluacionEmpleado.CodEvaluacionEstado, evaluacionEmpleado.FechaCreacion, false);
                        totalRegistrosInsertados = totalRegistrosInsertados + 1;
                    }
                    catch (Exception ex)
                    {
                        totalRegistrosNoInsertados = totalRegistrosNoInsertados + 1;
                        mensajeError.Append(string.Format("\n No fue posible agregar el codempleado: {0} ({1}). ", evaluacionEmpleado.CodEmpleado, ex.Message));
                    }

                    #endregion
                }

                // Final status counts successful inserts against the filtered candidate total.
                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "T", string.Format(" Se han asignado ({0} de {1}) empleados que cumplen los criterios. Proceso Terminado. {2}", totalRegistrosInsertados, dtBaseDatos.Rows.Count, mensajeError.ToString()), indicador, false);
                #endregion
            }
            catch (Exception ex)
            {
                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "E", ex.Message ?? "", 100, false);
            }
        }

        /// <summary>
        /// Calcula los días de evaluación para un empleado determinado descontando incapacidades y licencias no remuneradas
        /// </summary>
        public decimal DiasEvaluacionEmpleado(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {
            // Calendar days from Fecha.DiferenciaDias minus the absence days that the data layer
            // counts in the same range. With 200 days and 30 absence days the result is 170.
            decimal dias = Convert.ToDecimal(Fecha.DiferenciaDias(fechaIni, fechaFin));
            dias -= _evaluacionAdmProvisionalBD.DiasAusenciasEmpleado(codEmpleado, fechaIni, fechaFin);
            return dias;
        }

        #endregion

        #region Métodos privados

        /// <summary>
        /// diasMinimos starts at 180 and may be overwritten by ObtenerCriterios. Unlike
        /// ObtenerEvaluadosTemporalesYProvisionales, no day filter is applied to the returned rows
        /// here. The candidate query receives the cargo, grado and empresarios-grado codes and the
        /// employee code, which defaults to -1.
        /// </summary>
        private DataTable ObtenerEvaluados(decimal codEvaluacion, ref int codEvaluacionMotivo, decimal codEmpleado = -1)
        {
            decimal codClaseEvaluacion = this._codClaseEvaluacionProvisionales;
            decimal codTipoEvaluacion = this._codTipoEvaluacionProvisionales;
            decimal diasMinimos = 180;
            string codCargosEmpresa = string.Empty;
            string codGrados = string.Empty;
            string codCargosEmpresarios = string.Empty;
            string codGradosEmpresarios = string.Empty;
            
            // Criteria for the configured class/type come back through the ref arguments as code
            // lists, a minimum day count and a motive code.
            _evaluacionBD.ObtenerCriterios(codClaseEvaluacion, codTipoEvaluacion, ref codCargosEmpresa, ref codGrados, ref diasMinimos, ref codCargosEmpresarios, ref codEvaluacionMotivo, ref codGradosEmpresarios);
            DataTable dtEvaluados = _evaluacionAdmProvisionalBD.ObtenerEvaluadosNoAsignados(codEvaluacion, codCargosEmpresa, codGrados, codGradosEmpresarios, codEmpleado);
            return dtEvaluados;
        }

        /// <summary>
        /// Reads the criteria of the second class/type pair and keeps only candidates whose net
        /// days reach diasMinimos. diasMinimos starts at 0, so if the criteria leave it unchanged,
        /// every row with non-negative net days passes.
        /// </summary>
        private DataTable ObtenerEvaluadosTemporalesYProvisionales(decimal codEvaluacion, ref int codEvaluacionMotivo, decimal codEmpleado = -1)
        {
            decimal codClaseEvaluacion = this._codClaseEvaluacionTemporalesProvisionales;
            decimal codTipoEvaluacion = this._codTipoEvaluacionTemporalesProvisionales;
            decimal diasMinimos = 0;
            string codCargosEmpresa = string.Empty;
            string codGrados = string.Empty;
            string codCargosEmpresarios = string.Empty;
            string codGradosEmpresarios = string.Empty;

            _evaluacionBD.ObtenerCriterios(codClaseEvaluacion, codTipoEvaluacion, ref codCargosEmpresa, ref codGrados, ref diasMinimos, ref codCargosEmpresarios, ref codEvaluacionMotivo, ref codGradosEmpresarios);
            DataTable dtBaseDatos = _evaluacionAdmProvisionalBD.ObtenerEvaluadosNoAsignados(codEvaluacion, codCargosEmpresa, codGrados, codGradosEmpresarios, codEmpleado);

            // Clone copies only the schema. Rows that pass are copied in with ImportRow, leaving
            // the source table unchanged.
            DataTable dtEvaluados = dtBaseDatos.Clone();
            foreach (DataRow dr in dtBaseDatos.Rows)
            {
                decimal codEmpleadoActual = (decimal)dr["codempleado"];
                // One absence query per candidate. For example, with diasMinimos 90, a period of
                // 120 days with 40 absence days nets 80, and the row is dropped.
                decimal dias = DiasEvaluacionEmpleado(codEmpleadoActual, (DateTime)dr["fechaini"], (DateTime)dr["fechafin"]);
                if (dias >= diasMinimos)
                    dtEvaluados.ImportRow(dr);
            }
            return dtEvaluados;
        }

        /// <summary>
        /// Reads the first pair's criteria and calls ObtenerEvaluados rather than
        /// ObtenerEvaluadosNoAsignados, with no day filter. CargarInformacionLaboral and Recrear
        /// use it to look up a single employee.
        /// </summary>
        private DataTable CargarInformacionEvaluados(decimal codEvaluacion, ref int codEvaluacionMotivo, decimal codEmpleado = -1)
        {
            decimal codClaseEvaluacion = this._codClaseEvaluacionProvisionales;
            decimal codTipoEvaluacion = this._codTipoEvaluacionProvisionales;
            decimal diasMinimos = 0;
            string codCargosEmpresa = string.Empty;
            string codGrados = string.Empty;
            string codCargosEmpresarios = string.Empty;
            string codGradosEmpresarios = string.Empty;

            _evaluacionBD.ObtenerCriterios(codClaseEvaluacion, codTipoEvaluacion, ref codCargosEmpresa, ref codGrados, ref diasMinimos, ref codCargosEmpresarios, ref codEvaluacionMotivo, ref codGradosEmpresarios);
            DataTable dtEvaluados = _evaluacionAdmProvisionalBD.ObtenerEvaluados(codEvaluacion, codCargosEmpresa, codGrados, codGradosEmpresarios, codEmpleado);
            return dtEvaluados;
        }

        /// <summary>
        /// Same lookup as CargarInformacionEvaluados but for the second class/type pair. No day
        /// filter is applied here either, unlike ObtenerEvaluadosTemporalesYProvisionales.
        /// </summary>
        private DataTable CargarInformacionEvaluadosTemporalesyProvisionales(decimal codEvaluacion, ref int codEvaluacionMotivo, decimal codEmpleado = -1)
        {
            decimal codClaseEvaluacion = this._codClaseEvaluacionTemporalesProvisionales;
            decimal codTipoEvaluacion = this._codTipoEvaluacionTemporalesProvisionales;
            decimal diasMinimos = 0;
            string codCargosEmpresa = string.Empty;
            string codGrados = string.Empty;
            string codCargosEmpresarios = string.Empty;
            string codGradosEmpresarios = string.Empty;

            _evaluacionBD.ObtenerCriterios(codClaseEvaluacion, codTipoEvaluacion, ref codCargosEmpresa, ref codGrados, ref diasMinimos, ref codCargosEmpresarios, ref codEvaluacionMotivo, ref codGradosEmpresarios);
            DataTable dtEvaluados = _evaluacionAdmProvisionalBD.ObtenerEvaluados(codEvaluacion, codCargosEmpresa, codGrados, codGradosEmpresarios, codEmpleado);
            return dtEvaluados;
        }
        #endregion

        #region Métodos para entregar valores a los campos

        /// <summary>
        /// Procedimiento que devuelve dbnull si el campo es null y el valor convertido en caso contrario
        /// </summary>
        private object ValidarNulo(object valor)
        {
            // Checks run in order: null becomes DBNull, numeric text becomes decimal, date text
            // becomes a parsed date, and anything else stays a string. Text that passes both
            // checks becomes a decimal, because the number test comes first.
            if (valor == null)
                return DBNull.Value;
            else if (Validar.EsNumero(valor.ToString()))
                return Convert.ToDecimal(valor.ToString());
            else if (Validar.EsFecha(valor.ToString()))
                return Fecha.ParseFecha(valor.ToString());
            else
                return valor.ToString();
        }

        #endregion

        #region IArchivoImportacion Members

        /// <summary>
        /// Handles one import line: it deserializes the ParamProcesar envelope, splits the record
        /// on its separator and checks the field count against the Columna nodes. For action "I" it
        /// converts each field and then assigns or replaces the evaluator.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            int indiceDato = 0, AuxiliarCicloFor;
            object[] ClsConstDato;

            // A record whose only content is the &#x0; character reference is rejected as an empty
            // line. A trailing one is stripped before deserializing.
            if (PamamXML.Contains("<Registro>&#x0;</Registro>")) throw new ApplicationException("Línea vacía no se tiene en cuenta");
            if (PamamXML.Contains("&#x0;</Registro>")) PamamXML = PamamXML.Replace("&#x0;</Registro>", "</Registro>");

            ParamProcesar PmgParamProcesar = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            // Separador must be exactly one character, because char.Parse throws for any other
            // length.
            string[] PmgDatosRegistro = PmgParamProcesar.Registro.Split(char.Parse(PmgParamProcesar.Separador));

            AuxiliarCicloFor = PmgDatosRegistro.GetUpperBound(0);

            // An upper bound of 0 means the split produced a single field. For example,
            // "I;5;10;1;20" split on "," gives one element, so the line is rejected.
            if (AuxiliarCicloFor == 0) throw new ApplicationException("La estructura no es correcta o el separador no corresponde al utilizado en el archivo");

            System.Xml.XmlDocument XmlDoc = new System.Xml.XmlDocument();
            XmlDoc.LoadXml(PmgParamProcesar.EstructuraXML);

            // The structure XML must contain an Estructura element. Its Columna children define
            // how many fields every line must have.
            System.Xml.XmlNode XmlNodoEstruc = XmlDoc.GetElementsByTagName("Estructura")[0];
            var XmlNodosColumna = XmlNodoEstruc.SelectNodes("Columna");

            if (PmgDatosRegistro.Length != XmlNodosColumna.Count)
                throw new ApplicationException(string.Format("Número de campos requeridos: '{0}'. Número de campos del registro: '{1}'", XmlNodosColumna.Count, PmgDatosRegistro.Length));

            // Only action "I" is handled. Any other action passes the checks above and then does
            // nothing.
            switch (PmgParamProcesar.Accion)
            {
                #region Importar

                case "I":
                    indiceDato = 0;
                    ClsConstDato = new object[PmgDatosRegistro.Length];
                    // Each field is validated and converted by position against the structure XML,
                    // so column order in the structure must match field order in the line.
                    for (; indiceDato < PmgDatosRegistro.Length; indiceDato++)
                        ClsConstDato[indiceDato] = _validar.ValidarxEstrucXML(PmgParamProcesar.EstructuraXML, indiceDato, PmgDatosRegistro[indiceDato].ToString());

                    // Fields are read by fixed position: mode, evaluation, employee, sequence and
                    // evaluator. Unboxing to decimal requires ValidarxEstrucXML to return a boxed
                    // decimal for positions 1 to 4, otherwise an InvalidCastException is thrown.
                    _registroEvaluador = new RegistroEvaluador { Modo = ClsConstDato[0].ToString(), CodEvaluacion = (decimal)ClsConstDato[1], CodEmpleado = (decimal)ClsConstDato[2], Secuencia = (decimal)ClsConstDato[3], CodEvaluador = (decimal)ClsConstDato[4] };

                    // Mode "I" sets a first evaluator, and AsignarEvaluador requires none to exist
                    // yet. Mode "U" replaces an existing one with history through
                    // ActualizarEvaluadorXImportacion.
                    if (_registroEvaluador.Modo != "I" && _registroEvaluador.Modo != "U") throw new ApplicationException("Modo desconocido");
                    if (_registroEvaluador.CodEmpleado == _registroEvaluador.CodEvaluador) throw new ApplicationException(string.Format("El evaluador no puede ser la misma persona evaluada (Empleado: {0}).", _registroEvaluador.CodEmpleado));

                    // An import line that points to no existing record fails with a message naming
                    // its evaluation, employee and sequence.
                    EvaluacionEmpleado_MED evaluacionEmpleado = Seleccionar(_registroEvaluador.CodEvaluacion, _registroEvaluador.CodEmpleado, _registroEvaluador.Secuencia);
                    if (evaluacionEmpleado == null) throw new ApplicationException(string.Format("No existe el registro de evaluación {0}, codempleado {1} y secuencia {2}", _registroEvaluador.CodEvaluacion, _registroEvaluador.CodEmpleado, _registroEvaluador.Secuencia));
                                        
                    // The evaluator code goes back to text because both targets check it with
                    // ValidarEmpleado on a string.
                    if (_registroEvaluador.Modo == "I") AsignarEvaluador(_registroEvaluador.CodEvaluacion, _registroEvaluador.CodEmpleado, _registroEvaluador.Secuencia, _registroEvaluador.CodEvaluador.ToString());
                    else ActualizarEvaluadorXImportacion(_registroEvaluador.CodEvaluacion, _registroEvaluador.CodEmpleado, _registroEvaluador.Secuencia, _registroEvaluador.CodEvaluador.ToString());
                    break;
                #endregion
            }
        }

        #endregion

        # region Actualizar evaluacionEmpleado3Form

        /// <summary>
        /// Builds a newline-joined list of "Desde el &lt;date&gt;: &lt;name&gt; (&lt;code&gt;)"
        /// lines. If the entries arrive newest first, for example B→C then A→B, the lines read C
        /// since the second date, B since the first, and A since the evaluation start.
        /// </summary>
        public string ObtenerHistorialEvaluadores(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            List<string> historialEvaluadores = new List<string>();
            List<Dictionary<string, object>> motivosCambio = _evaluacionEmpleado2Prc.ObtenerMotivoCambioDetalle(codEvaluacion, codEmpleado, secuencia);
            DateTime fechaIniEvaluacion = _evaluacionEmpleado2Prc.ObtenerFechaIniEvaluacion(codEvaluacion);
            string evaluador = string.Empty;

            // Only change entries whose current detail has a non-blank evaluator different from
            // the previous one produce a line. Entries written by Recrear carry only cargo, grado
            // or dependencia, so they are skipped.
            if (motivosCambio.Count > 0)
            {
                DetalleCambio detalleActual, detalleAnterior;
                DetalleCambio ultimoDetalleAnterior = null;
                foreach (Dictionary<string, object> motivoCambio in motivosCambio)
                {
                    detalleActual = JsonConvert.DeserializeObject<DetalleCambio>((string)motivoCambio["Detalle"]);
                    detalleAnterior = JsonConvert.DeserializeObject<DetalleCambio>((string)motivoCambio["DetalleAnterior"]);
                    if (!string.IsNullOrWhiteSpace(detalleActual.CodEvaluador) && detalleActual.CodEvaluador != detalleAnterior.CodEvaluador)
                    {
                        // ValidarEmpleado with false is used here only to get the employee's
                        // display text for the history line.
                        evaluador = _clasesGeneralesPrc.ValidarEmpleado(detalleActual.CodEvaluador, false);
                        historialEvaluadores.Add("Desde el " + ((DateTime)motivoCambio["FechaCambio"]).ToShortDateString() + ": " + evaluador + " (" + detalleActual.CodEvaluador + ")");
                        ultimoDetalleAnterior = detalleAnterior;
                    }
                }

                // The previous evaluator of the last qualifying entry gets a line dated at the
                // evaluation's start date.
                if (ultimoDetalleAnterior != null && !string.IsNullOrWhiteSpace(ultimoDetalleAnterior.CodEvaluador))
                {
                    evaluador = _clasesGeneralesPrc.ValidarEmpleado(ultimoDetalleAnterior.CodEvaluador, false);
                    historialEvaluadores.Add("Desde el " + fechaIniEvaluacion.ToShortDateString() + ": " + evaluador + " (" + ultimoDetalleAnterior.CodEvaluador + ")");
                }
            }

            // With no usable history, the current evaluator of the stored record is shown from the
            // evaluation start. With no evaluator, the result is an empty string.
            if (historialEvaluadores.Count == 0)
            {
                EvaluacionEmpleado3_MED evaluacionEmpleado3_MED = SeleccionarModelo(codEvaluacion, codEmpleado, secuencia);
                if (evaluacionEmpleado3_MED == null) throw new ApplicationException("No se encuentra el empleado");
                if (evaluacionEmpleado3_MED.CODEVALUADOR != null)
                {
                    evaluador = _clasesGeneralesPrc.ValidarEmpleado(evaluacionEmpleado3_MED.CODEVALUADOR.ToString(), false);
                    historialEvaluadores.Add(string.Format("Desde el {0}: {1} ({2})", fechaIniEvaluacion.ToShortDateString(), evaluador, evaluacionEmpleado3_MED.CODEVALUADOR));
                }
            }

            return string.Join(Environment.NewLine, historialEvaluadores);
        }

        public EvaluacionEmpleado3_MED SeleccionarModelo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Thin pass-through used by the form and by ObtenerHistorialEvaluadores.
            return _evaluacionAdmProvisionalBD.SeleccionarModelo(codEvaluacion, codEmpleado, secuencia);
        }

        public List<EvaluacionEmpleado3FiltroResultado> CargarFiltro(EvaluacionEmpleado3Filtro evaluacionEmpleado3Filtro, out string sqlWhere)
        {
            // Results for both class/type pairs are concatenated. The second call writes sqlWhere
            // last, so the caller receives the filter text of the second query.
            var listado = _evaluacionAdmProvisionalBD.CargarFiltro(evaluacionEmpleado3Filtro, _codClaseEvaluacionProvisionales, _codTipoEvaluacionProvisionales, out sqlWhere);
            listado.AddRange(_evaluacionAdmProvisionalBD.CargarFiltro(evaluacionEmpleado3Filtro, _codClaseEvaluacionTemporalesProvisionales, _codTipoEvaluacionTemporalesProvisionales, out sqlWhere));
            return listado;
        }

        /// <summary>
        /// Valido reports the outcome. It is 0 when ValidarEmpleado throws for any reason, 2 when
        /// the evaluator has no linkage row, and 1 with the first linkage row's data otherwise.
        /// </summary>
        public EmpleadoInformacionLaboral CargarInformacionLaboralEvaluador(decimal codEmpleado)
        {
            var empleadoInformacionLaboral = new EmpleadoInformacionLaboral();
            try
            {
                var empleado = _clasesGeneralesPrc.ValidarEmpleado(codEmpleado.ToString(), true);
                empleadoInformacionLaboral.Empleado = empleado;
                empleadoInformacionLaboral.FechaIni = "";
                empleadoInformacionLaboral.FechaFin = "";
            }
            catch (Exception)
            {
                empleadoInformacionLaboral.Valido = 0;
                empleadoInformacionLaboral.Mensaje = "El número de documento no se encuentra registrado en el sistema.";
                return empleadoInformacionLaboral;
            }

            // When several linkage rows come back, only the first is used.
            DataTable dtVinculacionDet = _evaluacionAdmProvisionalBD.ObtenerDatosEvaluador(codEmpleado);
            if (dtVinculacionDet.Rows.Count == 0)
            {
                empleadoInformacionLaboral.Valido = 2;
                empleadoInformacionLaboral.Mensaje = "El empleado evaluador no se encuentra vinculado. Debe diligenciar manualmente cargo, grado y dependencia.";
                return empleadoInformacionLaboral;
            }

            DataRow dr = dtVinculacionDet.Rows[0];
            empleadoInformacionLaboral.NumVinculacion = (decimal)dr["numvinculacion"];
            empleadoInformacionLaboral.VinculacionDet = (decimal)dr["vinculaciondet"];
            empleadoInformacionLaboral.CargoEmpresa = _clasesGeneralesPrc.ValidarCargoEmpresa(dr["codcargoempresa"].ToString(), true);
            empleadoInformacionLaboral.Grado = dr["grado"].ToString();
            empleadoInformacionLaboral.Dependencia = _clasesGeneralesPrc.ValidarDependenciaExt(dr["coddependencia"].ToString(), true);
            empleadoInformacionLaboral.Valido = 1;
            empleadoInformacionLaboral.Mensaje = "Ok";
            return empleadoInformacionLaboral;
        }

        public EmpleadoInformacionLaboral CargarInformacionLaboral(decimal codEvaluacion, decimal codEmpleado)
        {
            var codEvaluacionMotivo = 0;
            var codEvaluacionMotivoSecundario = 0;
            // Each criteria read returns its own motive, and the motive of the set that supplies
            // the first row is kept.
            var dtPrincipal = CargarInformacionEvaluados(codEvaluacion, ref codEvaluacionMotivo, codEmpleado);
            var dtSecundario = CargarInformacionEvaluadosTemporalesyProvisionales(codEvaluacion, ref codEvaluacionMotivoSecundario, codEmpleado);
            if (dtPrincipal.Rows.Count == 0) codEvaluacionMotivo = codEvaluacionMotivoSecundario;
            // Rows of dtSecundario are added after those of dtPrincipal, so Rows[0] below comes
            // from the first set whenever that set had rows.
            dtPrincipal.Merge(dtSecundario);
            // The employee must match the criteria of at least one of the two pairs.
            if (dtPrincipal.Rows.Count == 0) throw new ApplicationException("El empleado no cumple con los criterios de la evaluación");
            DataRow dr = dtPrincipal.Rows[0];

            var empleadoInformacionLaboral = new EmpleadoInformacionLaboral();
            empleadoInformacionLaboral.Empleado = _clasesGeneralesPrc.ValidarEmpleado(codEmpleado.ToString(), true);
            empleadoInformacionLaboral.NumVinculacion = (decimal)dr["numvinculacion"];
            empleadoInformacionLaboral.VinculacionDet = (decimal)dr["vinculaciondet"];
            empleadoInformacionLaboral.CargoEmpresa = _clasesGeneralesPrc.ValidarCargoEmpresa(dr["codcargoempresa"].ToString(), true);
            empleadoInformacionLaboral.Grado = dr["grado"].ToString();
            empleadoInformacionLaboral.Dependencia = _clasesGeneralesPrc.ValidarDependenciaExt(dr["coddependencia"].ToString(), true);
            empleadoInformacionLaboral.FechaIni = ((DateTime)dr["fechaini"]).ToShortDateString();
            empleadoInformacionLaboral.FechaFin = ((DateTime)dr["fechafin"]).ToShortDateString();
            // The motive is filled only when the chosen criteria set defines one.
            if (codEvaluacionMotivo != 0)
            {
                empleadoInformacionLaboral.CodEvaluacionMotivo = codEvaluacionMotivo;
                empleadoInformacionLaboral.EvaluacionMotivo = _clasesGeneralesPrc.ValidarEvaluacionMotivo(codEvaluacionMotivo.ToString(), true);
            }
            return empleadoInformacionLaboral;
        }

        /// <summary>
        /// Combines the stored record with its current linkage row and display texts from
        /// ClasesGeneralesPrc. Evaluator cargo, grado and dependencia come from values stored on
        /// the record, not from a fresh lookup.
        /// </summary>
        public EvaluacionEmpleado3ViewModel CargarDatos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3_MED = _evaluacionAdmProvisionalBD.SeleccionarModelo(codEvaluacion, codEmpleado, secuencia);
            if (evaluacionEmpleado3_MED == null) throw new ApplicationException("No se encuentra el empleado");
            // The linkage row is looked up by the record's NUMVINCULACION and VINCULACIONDET. A
            // record whose linkage no longer exists cannot be loaded.
            DataTable dtVinculacionDet = _evaluacionAdmProvisionalBD.ObtenerVinculacionDet(evaluacionEmpleado3_MED.NUMVINCULACION, evaluacionEmpleado3_MED.VINCULACIONDET);
            if (dtVinculacionDet.Rows.Count == 0) throw new ApplicationException("El empleado no tiene un registro de vinculación detalle válido");
            DataRow dr = dtVinculacionDet.Rows[0];
            var evaluacionEmpleado3ViewModel = new EvaluacionEmpleado3ViewModel();
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED = evaluacionEmpleado3_MED;
            evaluacionEmpleado3ViewModel.CodEvaluadorActual = evaluacionEmpleado3_MED.CODEVALUADOR;
            evaluacionEmpleado3ViewModel.Evaluacion = _clasesGeneralesPrc.ValidarEvaluacion(evaluacionEmpleado3_MED.CODEVALUACION.ToString(), true);
            evaluacionEmpleado3ViewModel.Empleado = _clasesGeneralesPrc.ValidarEmpleado(evaluacionEmpleado3_MED.CODEMPLEADO.ToString(), true);
            evaluacionEmpleado3ViewModel.CargoEmpresa = _clasesGeneralesPrc.ValidarCargoEmpresa(dr["codcargoempresa"].ToString(), true);
            evaluacionEmpleado3ViewModel.Grado = dr["grado"].ToString();
            evaluacionEmpleado3ViewModel.CodDependencia = dr["coddependencia"].ToString();
            evaluacionEmpleado3ViewModel.Dependencia = _clasesGeneralesPrc.ValidarDependenciaExt(dr["coddependencia"].ToString(), true);
            evaluacionEmpleado3ViewModel.EvaluacionMotivo = _clasesGeneralesPrc.ValidarEvaluacionMotivo(evaluacionEmpleado3_MED.CODEVALUACIONMOTIVO.ToString(), true);
            // Evaluator details are filled only when the record has an evaluator. Otherwise those
            // view-model fields keep their defaults.
            if (evaluacionEmpleado3_MED.CODEVALUADOR != null)
            {
                evaluacionEmpleado3ViewModel.Evaluador = _clasesGeneralesPrc.ValidarEmpleado(evaluacionEmpleado3_MED.CODEVALUADOR.ToString(), true);
                evaluacionEmpleado3ViewModel.CargoEmpresaEvaluador = evaluacionEmpleado3_MED.CARGOEVALUADOR;
                evaluacionEmpleado3ViewModel.GradoEvaluador = evaluacionEmpleado3_MED.GRADOEVALUADOR;
                evaluacionEmpleado3ViewModel.CodDependenciaEvaluador = evaluacionEmpleado3_MED.CODDEPENDENCIAEVALUADOR;
                evaluacionEmpleado3ViewModel.DependenciaEvaluador = evaluacionEmpleado3_MED.DEPENDENCIAEVALUADOR;
            }
            evaluacionEmpleado3ViewModel.CodEvaluacionEstado = evaluacionEmpleado3_MED.CODEVALUACIONESTADO;
            evaluacionEmpleado3ViewModel.EvaluacionEstado = _clasesGeneralesPrc.ValidarEvaluacionEstado(evaluacionEmpleado3_MED.CODEVALUACIONESTADO.ToString(), true);
            // Short-lived helpers in using blocks, separate from the _evaluacionEmpleado2Prc
            // field, are disposed as soon as each value is read.
            using (var prc = new EvaluacionEmpleado2Prc(Motor)) { evaluacionEmpleado3ViewModel.HistorialCambios = prc.MotivoCambioDetalle(codEvaluacion, codEmpleado, secuencia); }
            using (var prc = new EvaluacionAdmProvisionalELPrc(Motor))
            {
                // Both type codes are read from configuration on every call. The four consolidated
                // groups are requested for group numbers 1 and 2 of each type.
                decimal codTipoEvaluacionLaboral = Convert.ToDecimal(Motor.LeerConfiguracion((int)ConfiguracionLocal.CodTipoEvaluacionLaboral, "0"));
                decimal codTipoEvaluacionComportamental = Convert.ToDecimal(Motor.LeerConfiguracion((int)ConfiguracionLocal.CodTipoEvaluacionComportamental, "0"));
                evaluacionEmpleado3ViewModel.ConsolidadoLaboral1 = prc.ObtenerConsolidadoGrupo(codEvaluacion, codEmpleado, secuencia, codTipoEvaluacionLaboral, 1);
                evaluacionEmpleado3ViewModel.ConsolidadoLaboral2 = prc.ObtenerConsolidadoGrupo(codEvaluacion, codEmpleado, secuencia, codTipoEvaluacionLaboral, 2);
                evaluacionEmpleado3ViewModel.ConsolidadoComportamental1 = prc.ObtenerConsolidadoGrupo(codEvaluacion, codEmpleado, secuencia, codTipoEvaluacionComportamental, 1);
                evaluacionEmpleado3ViewModel.ConsolidadoComportamental2 = prc.ObtenerConsolidadoGrupo(codEvaluacion, codEmpleado, secuencia, codTipoEvaluacionComportamental, 2);
            }
            return evaluacionEmpleado3ViewModel;
        }

        /// <summary>
        /// Existe is queried by evaluation and employee only, so any existing record for that pair
        /// blocks the insert, whatever its sequence. The evaluator is checked like the evaluated
        /// employee.
        /// </summary>
        private void ValidarDatosInsertar(EvaluacionEmpleado3ViewModel evaluacionEmpleado3ViewModel)
        {
            _clasesGeneralesPrc.ValidarEvaluacionProvisionales(evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEVALUACION.ToString(), _codClaseEvaluacionProvisionales, _codTipoEvaluacionProvisionales, _codClaseEvaluacionTemporalesProvisionales, _codTipoEvaluacionTemporalesProvisionales, true);
            _clasesGeneralesPrc.ValidarEmpleado(evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEMPLEADO.ToString(), true);
            _clasesGeneralesPrc.ValidarEmpleado(evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEVALUADOR.ToString(), true);
            _clasesGeneralesPrc.ValidarVinculacionDet(evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.NUMVINCULACION.ToString(), evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.VINCULACIONDET.ToString(), true);
            bool existe = _evaluacionAdmProvisionalBD.Existe(evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEVALUACION, evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEMPLEADO);
            if (existe) throw new ApplicationException("El empleado ya fue asignado a esta evaluación");
        }

        public bool ValidarEvaluacion(decimal codEvaluacion)
        {
            // The "R" starting value is replaced by whatever ObtieneEstadoEvaluacion returns. An
            // evaluation in state "A" is accepted without the second query.
            string codEstadoEvaluacion = "R";
            using (EvaluacionBD prc = new EvaluacionBD(Motor)) { codEstadoEvaluacion = prc.ObtieneEstadoEvaluacion(codEvaluacion); }
            if (codEstadoEvaluacion == "A") return true;

            return _evaluacionAdmProvisionalBD.ValidarEvaluacion(codEvaluacion);

        }

        public bool ValidarEvaluacionEmpleado(decimal codEvaluacion)
        {
            // Same data-layer check as ValidarEvaluacion, but without the evaluation state
            // shortcut.
            return _evaluacionAdmProvisionalBD.ValidarEvaluacion(codEvaluacion);
        }

        public void Insertar(EvaluacionEmpleado3ViewModel evaluacionEmpleado3ViewModel)
        {
            ValidarDatosInsertar(evaluacionEmpleado3ViewModel);
            // Sequence, state and creation time are set by this method, overriding whatever the
            // form sent.
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.SECUENCIA = _evaluacionAdmProvisionalBD.ObtenerSecuenciaActual(evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEVALUACION, evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEMPLEADO) + 1;
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEVALUACIONESTADO = Convert.ToDecimal(EnumEvaluacionEstado.Parametrizado);
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.FECHACREACION = DateTime.Now;

            // The evaluator's cargo, grado and dependencia are stored on the record as entered in
            // the form, as a snapshot that CargarDatos later shows.
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CARGOEVALUADOR = evaluacionEmpleado3ViewModel.CargoEmpresaEvaluador;
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.GRADOEVALUADOR = evaluacionEmpleado3ViewModel.GradoEvaluador;
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODDEPENDENCIAEVALUADOR = evaluacionEmpleado3ViewModel.CodDependenciaEvaluador;
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.DEPENDENCIAEVALUADOR = evaluacionEmpleado3ViewModel.DependenciaEvaluador;
            _evaluacionAdmProvisionalBD.Insertar(evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED);
        }

        /// <summary>
        /// Rules for changing an evaluator: the new evaluator must exist and differ from
        /// CodEvaluadorActual, the motive must be valid, and FechaCambio must not fall after the
        /// evaluation's closing date.
        /// </summary>
        private void ValidarDatosActualizar(EvaluacionEmpleado3ViewModel evaluacionEmpleado3ViewModel)
        {
            _clasesGeneralesPrc.ValidarEmpleado(evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEVALUADOR.ToString(), true);
            if (evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEVALUADOR == evaluacionEmpleado3ViewModel.CodEvaluadorActual) throw new ApplicationException("No ha cambiado al evaluador");
            _clasesGeneralesPrc.ValidarMotivoCambio(evaluacionEmpleado3ViewModel.CodMotivoCambio.ToString(), true);
            // FechaCambio is already a DateTime. It is rendered as short-date text and checked
            // with EsFecha before the closing-date comparison.
            if (!Validar.EsFecha(evaluacionEmpleado3ViewModel.FechaCambio.ToShortDateString())) throw new ApplicationException("La fecha de cambio no es válida");
            using (var prc = new EvaluacionPrc(Motor)) { 
                prc.Seleccionar(evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEVALUACION);
                // Only dates are compared. A change made at any hour on the closing day is
                // accepted, and one on the following day is rejected.
                if (evaluacionEmpleado3ViewModel.FechaCambio.Date > prc.FechaCierre.Date) throw new ApplicationException("La fecha de cambio no puede ser mayor a la fecha de cierre de la evaluación");
            }
        }

        public void Actualizar(EvaluacionEmpleado3ViewModel evaluacionEmpleado3ViewModel)
        {
            // The record is updated first. The change history is then written with the user's
            // motive and FechaCambio instead of the current time.
            ValidarDatosActualizar(evaluacionEmpleado3ViewModel);
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CARGOEVALUADOR = evaluacionEmpleado3ViewModel.CargoEmpresaEvaluador;
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.GRADOEVALUADOR = evaluacionEmpleado3ViewModel.GradoEvaluador;
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODDEPENDENCIAEVALUADOR = evaluacionEmpleado3ViewModel.CodDependenciaEvaluador;
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.DEPENDENCIAEVALUADOR = evaluacionEmpleado3ViewModel.DependenciaEvaluador;
            evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.FECHAMODIFICACION = DateTime.Now;
            _evaluacionAdmProvisionalBD.Actualizar(evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED);

            // The previous detail holds CodEvaluadorActual, which ObtenerHistorialEvaluadores
            // compares with the new code to decide whether the entry is an evaluator change.
            DetalleCambio detalleAnterior = new DetalleCambio
            {
                CodEvaluador = evaluacionEmpleado3ViewModel.CodEvaluadorActual.ToString()
            };
            DetalleCambio detalleActual = new DetalleCambio
            {
                CodEvaluador = evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEVALUADOR.ToString()
            };

            _evaluacionEmpleado2Prc.InsertarMotivoCambio(evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEVALUACION, evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.CODEMPLEADO, evaluacionEmpleado3ViewModel.EvaluacionEmpleado3_MED.SECUENCIA, evaluacionEmpleado3ViewModel.CodMotivoCambio, evaluacionEmpleado3ViewModel.FechaCambio, detalleActual, detalleAnterior);
        }

        private void ValidarEliminar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3_MED = _evaluacionAdmProvisionalBD.SeleccionarModelo(codEvaluacion, codEmpleado, secuencia);
            if (evaluacionEmpleado3_MED == null) throw new ApplicationException("No se encuentra el empleado");
            // Deletion is allowed only while the record is still Parametrizado. Any other state
            // blocks it.
            if (evaluacionEmpleado3_MED.CODEVALUACIONESTADO != Convert.ToDecimal(EnumEvaluacionEstado.Parametrizado)) throw new ApplicationException("No es posible eliminar un registro que ya inicio el proceso de evaluación");
        }

        public void Eliminar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            ValidarEliminar(codEvaluacion, codEmpleado, secuencia);
            _evaluacionAdmProvisionalBD.EliminarModelo(codEvaluacion, codEmpleado, secuencia);
        }

        private void ValidarAnular(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Annulment only requires the record to exist. Any state, including one already
            // annulled, is moved to Anulado.
            EvaluacionEmpleado3_MED evaluacionEmpleado3_MED = _evaluacionAdmProvisionalBD.SeleccionarModelo(codEvaluacion, codEmpleado, secuencia);
            if (evaluacionEmpleado3_MED == null) throw new ApplicationException("No se encuentra el empleado");
        }

        public void Anular(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            ValidarAnular(codEvaluacion, codEmpleado, secuencia);
            // The state changes to Anulado with the current time, and the record stays in place.
            _evaluacionAdmProvisionalBD.CambiarEstado(codEvaluacion, codEmpleado, secuencia, Convert.ToDecimal(EnumEvaluacionEstado.Anulado), DateTime.Now);
        }

        /// <summary>
        /// Compares the cargo, grado and dependencia on the record's stored linkage with the
        /// employee's current criteria row. When any differ, it repoints the record to the current
        /// linkage, logs the differences and returns a sentence describing them. If none differ, it
        /// throws.
        /// </summary>
        public string Recrear(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3_MED = _evaluacionAdmProvisionalBD.SeleccionarModelo(codEvaluacion, codEmpleado, secuencia);
            if (evaluacionEmpleado3_MED == null) throw new ApplicationException("No se encuentra el empleado");
            DataTable dtVinculacionDet = _evaluacionAdmProvisionalBD.ObtenerVinculacionDet(evaluacionEmpleado3_MED.NUMVINCULACION, evaluacionEmpleado3_MED.VINCULACIONDET);
            if (dtVinculacionDet.Rows.Count == 0) throw new ApplicationException("El empleado no tiene un registro de vinculación detalle válido");
            var codEvaluacionMotivo = 0;
            // The first pair's criteria are tried first, and the second pair only when the first
            // gives no row. codEvaluacionMotivo is shared by both calls.
            var dt = CargarInformacionEvaluados(codEvaluacion, ref codEvaluacionMotivo, codEmpleado);
            if (dt.Rows.Count == 0)
            {
                dt = CargarInformacionEvaluadosTemporalesyProvisionales(codEvaluacion, ref codEvaluacionMotivo, codEmpleado);
                if (dt.Rows.Count == 0)
                {
                    throw new ApplicationException("El empleado no tiene las condiciones para estar en este proceso de evaluación");
                }
            }

            DataRow drVinculacionDet = dtVinculacionDet.Rows[0];
            DataRow dr = dt.Rows[0];

            var historialCambiosDeVinculacionDet = new StringBuilder();
            var huboCambios = false;
            DetalleCambio detalleAnterior = new DetalleCambio();
            DetalleCambio detalleActual = new DetalleCambio();

            // Values are compared as text through ToString, so a DBNull and an empty string count
            // as equal.
            if (drVinculacionDet["codcargoempresa"].ToString() != dr["codcargoempresa"].ToString())
            {
                historialCambiosDeVinculacionDet.Append("Se actualiza el registro a razón de que cambio el cargo");
                detalleAnterior.CodCargoEmpresa = drVinculacionDet["codcargoempresa"].ToString();
                detalleActual.CodCargoEmpresa = dr["codcargoempresa"].ToString();
                huboCambios = true;
            }

            if (drVinculacionDet["grado"].ToString() != dr["grado"].ToString())
            {
                // The message grows with each difference found. For example, cargo and grado give
                // "…cambio el cargo y el grado".
                if (huboCambios) historialCambiosDeVinculacionDet.Append(" y el grado");
                else historialCambiosDeVinculacionDet.Append("Se actualiza el registro a razón de que cambio el grado");
                detalleAnterior.Grado = drVinculacionDet["grado"].ToString();
                detalleActual.Grado = dr["grado"].ToString();
                huboCambios = true;
            }

            if (drVinculacionDet["coddependencia"].ToString() != dr["coddependencia"].ToString())
            {
                // When all three differ, " y el grado" becomes ", el grado" before " y la
                // dependencia" is appended, giving "…cambio el cargo, el grado y la dependencia".
                // With grado and dependencia only, the replace finds nothing, and the result is
                // "…cambio el grado y la dependencia".
                if (huboCambios) historialCambiosDeVinculacionDet.Replace(" y el grado", ", el grado").Append(" y la dependencia");
                else historialCambiosDeVinculacionDet.Append("Se actualiza el registro a razón de que cambio la dependencia");
                detalleAnterior.CodDependencia = drVinculacionDet["coddependencia"].ToString();
                detalleActual.CodDependencia = dr["coddependencia"].ToString();
                huboCambios = true;
            }

            if (huboCambios)
            {
                decimal codMotivoCambio = _evaluacionEmpleado2Prc.ObtenerCodMotivoCambio(MotivoCambioOpciones.CambioPorActualizacion);
                // The record takes the linkage keys of the current criteria row. The DetalleCambio
                // pair keeps only the fields that differed.
                evaluacionEmpleado3_MED.NUMVINCULACION = (decimal)dr["numvinculacion"];
                evaluacionEmpleado3_MED.VINCULACIONDET = (decimal)dr["vinculaciondet"];
                evaluacionEmpleado3_MED.FECHAMODIFICACION = DateTime.Now;
                _evaluacionAdmProvisionalBD.ActualizarVinculacionDet(evaluacionEmpleado3_MED);
                _evaluacionEmpleado2Prc.InsertarMotivoCambio(codEvaluacion, codEmpleado, secuencia, codMotivoCambio, DateTime.Now, detalleActual, detalleAnterior);
                historialCambiosDeVinculacionDet.Append(" del empleado");
                return historialCambiosDeVinculacionDet.ToString();
            }
            // Reached only when all three values match, so an unchanged record is reported as an
            // error.
            throw new ApplicationException("El empleado no presenta cambios en planta que impliquen una actualización del registro");
        }

        public string ObtenerCodCargoEmpresa(decimal numVinculacion, decimal vinculacionDet)
        {
            // Returns the cargo code of the first linkage row, or an empty string when the linkage
            // does not exist.
            DataTable dtVinculacionDet = _evaluacionAdmProvisionalBD.ObtenerVinculacionDet(numVinculacion, vinculacionDet);
            if (dtVinculacionDet.Rows.Count > 0)
                return dtVinculacionDet.Rows[0]["codcargoempresa"].ToString();
            return string.Empty;
        }

        #endregion
    }
}
