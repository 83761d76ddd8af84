/*
 * Reads and writes the data behind two kinds of employee evaluation, one for provisional staff and
 * one for temporary and provisional staff. It covers role checks, evaluee lists, qualifications by
 * group, type and attribute, activities, evidences with their stored files, and improvement plans.
 * Entity reads and writes go through one Entity Framework context kept for the object's life, and
 * every insert, update or delete saves at once. Filter and list queries are raw SQL with
 * placeholders from CrearParamEF, run through Database.SqlQuery; evidence-file rows go through one
 * reused IDbCommand. New evidence, file and plan codes come from reading the current maximum, and
 * the caller adds one before inserting.
 */
using EVROLIN.HG.BD;
using EvbeLio.ED.BD.Contexto;
using EvbeLio.ED.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Datos de la evaluación de provisionales (y de temporales y provisionales) desde Humano EL
    /// (EvaluacionAdmProvisionalELPrc): calificaciones EvaCal*_TED, actividades, evidencias y sus
    /// archivos, plan de mejora. Un solo contexto de Entity Framework para todos los métodos, como
    /// EvaluacionConcertarBD; los archivos de evidencia (EvaEvidenciaArchivo_TED, sin entidad en el
    /// contexto) y las consultas de filtro van por comando con parámetros. Sin Seguridad.Permiso:
    /// en EL quien entra es el empleado.
    /// </summary>
    public class EvaluacionAdmProvisionalELBD : BaseBD
    {
        /// <summary>
        /// Connection on which _command is created; it is disposed together with the command and
        /// the context.
        /// </summary>
        private IDbConnection _cnBD;
        /// <summary>
        /// One command reused by every evidence-file method. Each call clears Parameters and
        /// replaces CommandText before running, so two calls on the same object must never overlap,
        /// for example from two threads.
        /// </summary>
        private IDbCommand _command;
        /// <summary>
        /// Context shared by all methods. Rows it returns stay tracked, so each Actualizar method
        /// loads the stored row, copies chosen fields onto it and calls SaveChanges, rather than
        /// attaching the caller's object.
        /// </summary>
        private BDContextoEvaluacionDesempeno _contexto;

        // Clase y tipo de evaluación de provisionales (configuración 6196/6197) y de temporales y
        // provisionales (9440/9441).
        private decimal _codEvaluacionClase;
        private decimal _codEvaluacionTipo;
        /// <summary>
        /// The TyP pair is used by CargarFiltroTemporalesyProvisionales and the two TempProv role
        /// checks; the other pair by CargarFiltro and the two AdmProvisional checks.
        /// </summary>
        private decimal _codEvaluacionClaseTyP;
        private decimal _codEvaluacionTipoTyP;

        /// <summary>
        /// Builds the connection, a command bound to it and the context, then stores the four class
        /// and type codes. No setter exists, so the scope of every filter and role check is fixed
        /// for the object's life.
        /// </summary>
        public EvaluacionAdmProvisionalELBD(Motor MotorBD, decimal codEvaluacionClase, decimal codEvaluacionTipo,
                                            decimal codEvaluacionClaseTyP, decimal codEvaluacionTipoTyP) : base(MotorBD)
        {
            _cnBD = Motor.CrearConnection();
            _command = Motor.CrearCommand(_cnBD);
            _contexto = new BDContextoEvaluacionDesempeno(Motor);

            _codEvaluacionClase = codEvaluacionClase;
            _codEvaluacionTipo = codEvaluacionTipo;
            _codEvaluacionClaseTyP = codEvaluacionClaseTyP;
            _codEvaluacionTipoTyP = codEvaluacionTipoTyP;
        }

        /// <summary>
        /// Managed objects are disposed only when disposing is true, but the fields are set to null
        /// in both paths. Any method called after Dispose therefore fails with
        /// NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cnBD.Dispose();
                _command.Dispose();
                _contexto.Dispose();
            }

            _cnBD = null;
            _command = null;
            _contexto = null;

            base.Dispose(disposing);
        }

        #region Filtros y roles

        /// <summary>
        /// Lists the evaluees of one evaluator in one provisional evaluation, from the view,
        /// leaving out rows in state 9. Example: CodEvaluacionFiltro 15, CodEvaluador 100 and
        /// CodEmpleadoFiltro null return every evaluee of evaluator 100 in evaluation 15; with
        /// CodEmpleadoFiltro 7 only employee 7's rows. A null filter object throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public List<EvaluacionEmpleadoFiltroResultadoEL> CargarFiltro(EvaluacionEmpleadoFiltroEL evaluacionEmpleadoFiltroEL)
        {
            List<object> parametros = new List<object>();
            StringBuilder sqlQuery = new StringBuilder();

            sqlQuery.Append("SELECT codevaluacion, evaluacion, codempleado, empleado, evaluacionestado, secuencia");
            sqlQuery.Append(" FROM EvaluacionEmpleado3_VED");
            // CrearParamEF adds the value to parametros and returns the text placed in the query.
            // Each placeholder is created in the same statement that appends it, which keeps the
            // SQL and the parameter array in step.
            sqlQuery.Append(" WHERE codevaluacionclase = " + Motor.CrearParamEF(parametros, _codEvaluacionClase));
            sqlQuery.Append(" AND codevaluaciontipo = " + Motor.CrearParamEF(parametros, _codEvaluacionTipo));
            sqlQuery.Append(" AND codevaluacionestado <> 9");
            sqlQuery.Append(" AND codevaluacion = " + Motor.CrearParamEF(parametros, evaluacionEmpleadoFiltroEL.CodEvaluacionFiltro));
            sqlQuery.Append(" AND codevaluador = " + Motor.CrearParamEF(parametros, evaluacionEmpleadoFiltroEL.CodEvaluador));

            if (evaluacionEmpleadoFiltroEL.CodEmpleadoFiltro.HasValue)
                sqlQuery.Append(" AND codempleado = " + Motor.CrearParamEF(parametros, evaluacionEmpleadoFiltroEL.CodEmpleadoFiltro.Value));

            // SqlQuery fills the result type by matching column names to property names. Renaming
            // a selected column leaves the matching property at its default value without an
            // error.
            return _contexto.Database.SqlQuery<EvaluacionEmpleadoFiltroResultadoEL>(sqlQuery.ToString(), parametros.ToArray()).ToList();
        }

        /// <summary>
        /// Como evaluador lista sus evaluados; como evaluado, sus propias evaluaciones.
        /// TieneEventualidadValor es 1 cuando la evaluación del empleado registra algún motivo de
        /// cambio (EvaluacionMotivoCambio_TED).
        /// </summary>
        public List<EvaluacionEmpleadoFiltroResultadoTyPEL> CargarFiltroTemporalesyProvisionales(EvaluacionEmpleadoFiltroEL evaluacionEmpleadoFiltroEL, bool esEvaluador)
        {
            List<object> parametros = new List<object>();
            StringBuilder sqlQuery = new StringBuilder();

            // Same columns as CargarFiltro plus a computed flag. The EXISTS matches change-reason
            // rows on evaluation, employee and sequence. The CAST gives the flag a one-digit
            // decimal type whose value is only ever 0 or 1.
            sqlQuery.Append("SELECT ee.codevaluacion, ee.evaluacion, ee.codempleado, ee.empleado, ee.evaluacionestado, ee.secuencia,");
            sqlQuery.Append(" CAST(CASE WHEN EXISTS (SELECT 1 FROM EvaluacionMotivoCambio_TED mc WHERE mc.codevaluacion = ee.codevaluacion");
            sqlQuery.Append(" AND mc.codempleado = ee.codempleado AND mc.secuencia = ee.secuencia) THEN 1 ELSE 0 END AS DECIMAL(1)) tieneeventualidadvalor");
            sqlQuery.Append(" FROM EvaluacionEmpleado3_VED ee");
            sqlQuery.Append(" WHERE ee.codevaluacionclase = " + Motor.CrearParamEF(parametros, _codEvaluacionClaseTyP));
            sqlQuery.Append(" AND ee.codevaluaciontipo = " + Motor.CrearParamEF(parametros, _codEvaluacionTipoTyP));
            sqlQuery.Append(" AND ee.codevaluacionestado <> 9");
            sqlQuery.Append(" AND ee.codevaluacion = " + Motor.CrearParamEF(parametros, evaluacionEmpleadoFiltroEL.CodEvaluacionFiltro));

            // As evaluator, the filter is by evaluator, with an optional narrowing to one
            // employee. As evaluee, it is by the employee alone, whatever evaluator the rows have.
            if (esEvaluador)
            {
                sqlQuery.Append(" AND ee.codevaluador = " + Motor.CrearParamEF(parametros, evaluacionEmpleadoFiltroEL.CodEvaluador));

                if (evaluacionEmpleadoFiltroEL.CodEmpleadoFiltro.HasValue)
                    sqlQuery.Append(" AND ee.codempleado = " + Motor.CrearParamEF(parametros, evaluacionEmpleadoFiltroEL.CodEmpleadoFiltro.Value));
            }
            else
            {
                // With no employee given, -1 is bound instead of dropping the condition. An
                // evaluee call never widens to the whole evaluation; it only returns rows whose
                // codempleado is -1.
                sqlQuery.Append(" AND ee.codempleado = " + Motor.CrearParamEF(parametros, evaluacionEmpleadoFiltroEL.CodEmpleadoFiltro ?? -1));
            }

            return _contexto.Database.SqlQuery<EvaluacionEmpleadoFiltroResultadoTyPEL>(sqlQuery.ToString(), parametros.ToArray()).ToList();
        }

        /// <summary>
        /// True cuando el empleado figura (en la columna dada) en alguna evaluación activa de la
        /// clase y tipo dados, en un estado distinto de 9 (anulada).
        /// </summary>
        private bool ExisteEnEvaluacion(string columna, decimal codEmpleado, decimal codEvaluacionClase, decimal codEvaluacionTipo)
        {
            List<object> parametros = new List<object>();
            StringBuilder sqlQuery = new StringBuilder();

            // Unlike the filters, this reads the base tables. It also requires the evaluation
            // itself to have estado 'A', so an employee in an inactive evaluation gives false.
            sqlQuery.Append("SELECT 1 FROM EvaluacionEmpleado3_TED ee");
            sqlQuery.Append(" INNER JOIN Evaluacion_TED e ON e.codevaluacion = ee.codevaluacion");
            sqlQuery.Append(" WHERE e.codevaluacionclase = " + Motor.CrearParamEF(parametros, codEvaluacionClase));
            sqlQuery.Append(" AND e.codevaluaciontipo = " + Motor.CrearParamEF(parametros, codEvaluacionTipo));
            sqlQuery.Append(" AND e.estado = 'A'");
            sqlQuery.Append(" AND ee.codevaluacionestado <> 9");
            // columna is concatenated into the SQL text, not bound. The only values reaching it
            // are the two literal column names passed by the four role methods below.
            sqlQuery.Append(" AND ee." + columna + " = " + Motor.CrearParamEF(parametros, codEmpleado));

            // SELECT 1 is read as int?. FirstOrDefault gives null when no row matches, so HasValue
            // tells whether any row exists. Several matching rows still give true after one is
            // read.
            int? existe = _contexto.Database.SqlQuery<int?>(sqlQuery.ToString(), parametros.ToArray()).FirstOrDefault();

            return existe.HasValue;
        }

        /// <summary>
        /// The four role checks differ only in the column tested (evaluator or evaluee) and in
        /// which configured class and type pair they pass.
        /// </summary>
        public bool EsJefeAdmProvisional(decimal codEvaluador)
        {
            return ExisteEnEvaluacion("codevaluador", codEvaluador, _codEvaluacionClase, _codEvaluacionTipo);
        }

        public bool EsEvaluadoAdmProvisional(decimal codEmpleado)
        {
            return ExisteEnEvaluacion("codempleado", codEmpleado, _codEvaluacionClase, _codEvaluacionTipo);
        }

        /// <summary>
        /// Uses the temporary-and-provisional pair. The same employee can be true here and false in
        /// the provisional checks, or the reverse.
        /// </summary>
        public bool EsEvaluadorAdmTempProv(decimal codEmpleado)
        {
            return ExisteEnEvaluacion("codevaluador", codEmpleado, _codEvaluacionClaseTyP, _codEvaluacionTipoTyP);
        }

        public bool EsEvaluadoAdmTempProv(decimal codEmpleado)
        {
            return ExisteEnEvaluacion("codempleado", codEmpleado, _codEvaluacionClaseTyP, _codEvaluacionTipoTyP);
        }

        /// <summary>
        /// El registro del empleado en la evaluación que no esté anulado (estado 9), o null.
        /// </summary>
        public EvaluacionEmpleado3_MED EvaluadoAdmProvisional(decimal codEvaluacion, decimal codEmpleado)
        {
            // Does not filter by secuencia. If an employee has several non-annulled rows in the
            // evaluation, the one returned is whichever the database yields first.
            return _contexto.EvaluacionEmpleado3_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion
                                                                         && x.CODEMPLEADO == codEmpleado
                                                                         && x.CODEVALUACIONESTADO != 9);
        }

        /// <summary>
        /// Propósito principal del empleo, del cargo de la empresa; vacío si no tiene.
        /// </summary>
        public string ObtenerPropositoEmpleo(string codCargoEmpresa)
        {
            List<object> parametros = new List<object>();
            // A null cargo code is bound as an empty string. The query still runs and finds no
            // cargo, instead of passing a null parameter.
            string sqlQuery = "SELECT proposito FROM CargoEmpresa_TEO WHERE codcargoempresa = " + Motor.CrearParamEF(parametros, codCargoEmpresa ?? string.Empty);

            // Both "no row" and "row with null proposito" become an empty string, so callers never
            // get null.
            return _contexto.Database.SqlQuery<string>(sqlQuery, parametros.ToArray()).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Para temporales y provisionales el propósito viene del manual de funciones del cargo
        /// (AtributoCargoEmpresa_TEO une manual y cargo); si el manual no lo tiene, el del cargo.
        /// </summary>
        public string ObtenerPropositoEmpleoTemporalesProvisionales(string codCargoEmpresa)
        {
            List<object> parametros = new List<object>();
            // The EXISTS keeps manuals linked to the cargo through AtributoCargoEmpresa_TEO. With
            // several linked manuals, the purpose taken is the first one the database returns.
            string sqlQuery = "SELECT mc.proposito FROM ManualCargo_TEO mc" +
                              " WHERE EXISTS (SELECT 1 FROM AtributoCargoEmpresa_TEO ace WHERE ace.codmanualcargo = mc.codmanualcargo" +
                              " AND ace.codcargoempresa = " + Motor.CrearParamEF(parametros, codCargoEmpresa ?? string.Empty) + ")";

            string proposito = _contexto.Database.SqlQuery<string>(sqlQuery, parametros.ToArray()).FirstOrDefault();

            // A null, empty or whitespace-only manual purpose falls back to the cargo's own
            // purpose. That fallback returns empty rather than null, so the result here is never
            // null.
            return string.IsNullOrWhiteSpace(proposito) ? ObtenerPropositoEmpleo(codCargoEmpresa) : proposito;
        }

        #endregion Filtros y roles

        #region Calificación

        /// <summary>
        /// A qualification is keyed by evaluation, employee and sequence; null means it has not
        /// been created. ActualizarCalificacion and ActualizarCalificacionFechaSeguimiento use this
        /// lookup to load the tracked row they change.
        /// </summary>
        public EvaluacionCalificacion_MED SeleccionarCalificacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            return _contexto.EvaluacionCalificacion_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion
                                                                            && x.CODEMPLEADO == codEmpleado
                                                                            && x.SECUENCIA == secuencia);
        }

        /// <summary>
        /// Same query and result as SeleccionarCalificacion under another name.
        /// </summary>
        public EvaluacionCalificacion_MED SeleccionarEvaluacionCalificacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            return SeleccionarCalificacion(codEvaluacion, codEmpleado, secuencia);
        }

        /// <summary>
        /// La calificación del evaluado con sus grupos, tipos y atributos calificados.
        /// </summary>
        public EvaluacionCalificacion SeleccionarCalificacionConsolidado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Runs four separate queries with the same key. The header may be null while the lists
            // have rows, or the reverse, because nothing here links their existence. An empty list
            // means no rows, never null.
            return new EvaluacionCalificacion()
            {
                EvaluacionCalificacion_MED = SeleccionarCalificacion(codEvaluacion, codEmpleado, secuencia),
                CalificacionAtributoGrupoLista = _contexto.EvaCalAtributoGrupo_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                                                           && x.CODEMPLEADO == codEmpleado
                                                                                           && x.SECUENCIA == secuencia).ToList(),
                CalificacionAtributoTipoLista = _contexto.EvaCalAtributoTipo_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                                                         && x.CODEMPLEADO == codEmpleado
                                                                                         && x.SECUENCIA == secuencia).ToList(),
                CalificacionAtributoLista = _contexto.EvaCalAtributo_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                                                 && x.CODEMPLEADO == codEmpleado
                                                                                 && x.SECUENCIA == secuencia).ToList()
            };
        }

        /// <summary>
        /// A group row is keyed by evaluation, employee, sequence and group; null when missing.
        /// Both group update methods depend on this lookup.
        /// </summary>
        public EvaCalAtributoGrupo_MED SeleccionarCalificacionAtributoGrupo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo)
        {
            return _contexto.EvaCalAtributoGrupo_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion
                                                                         && x.CODEMPLEADO == codEmpleado
                                                                         && x.SECUENCIA == secuencia
                                                                         && x.CODATRIBUTOGRUPO == codAtributoGrupo);
        }

        /// <summary>
        /// The key is evaluation, employee, sequence and type. The group is not part of it, so the
        /// row is found whatever group it currently has, which is what lets
        /// ActualizarCalAtributoTipo move a type between groups.
        /// </summary>
        public EvaCalAtributoTipo_MED SeleccionarCalificacionAtributoTipo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            return _contexto.EvaCalAtributoTipo_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion
                                                                        && x.CODEMPLEADO == codEmpleado
                                                                        && x.SECUENCIA == secuencia
                                                                        && x.CODATRIBUTOTIPO == codAtributoTipo);
        }

        /// <summary>
        /// All types of one group for the evaluee; an empty list when the group has none.
        /// </summary>
        public List<EvaCalAtributoTipo_MED> SeleccionarCalificacionAtributosTipo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo)
        {
            return _contexto.EvaCalAtributoTipo_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                               && x.CODEMPLEADO == codEmpleado
                                                               && x.SECUENCIA == secuencia
                                                               && x.CODATRIBUTOGRUPO == codAtributoGrupo).ToList();
        }

        /// <summary>
        /// Los atributos calificados de los tipos que pertenecen al grupo.
        /// </summary>
        public List<EvaCalAtributo_MED> SeleccionarCalificacionAtributos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo)
        {
            // Attribute rows carry no group. The join to the type row with the same evaluation,
            // employee, sequence and type supplies the group for the filter. An attribute whose
            // type row is missing is left out.
            return (from a in _contexto.EvaCalAtributo_MED
                    join t in _contexto.EvaCalAtributoTipo_MED
                      on new { a.CODEVALUACION, a.CODEMPLEADO, a.SECUENCIA, a.CODATRIBUTOTIPO }
                      equals new { t.CODEVALUACION, t.CODEMPLEADO, t.SECUENCIA, t.CODATRIBUTOTIPO }
                    where a.CODEVALUACION == codEvaluacion
                       && a.CODEMPLEADO == codEmpleado
                       && a.SECUENCIA == secuencia
                       && t.CODATRIBUTOGRUPO == codAtributoGrupo
                    select a).ToList();
        }

        public List<EvaCalAtributoTipoActividad_MED> SeleccionarCalificacionActividades(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            // Delegates to SeleccionarActividades, so the result is ordered by CODACTIVIDAD.
            return SeleccionarActividades(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
        }

        public CalificacionConsolidada_MED SeleccionarCalificacionConsolidada(decimal codCalificacionConsolidada)
        {
            return _contexto.CalificacionConsolidada_MED.FirstOrDefault(x => x.CODCALIFICACIONCONSOLIDADA == codCalificacionConsolidada);
        }

        /// <summary>
        /// Returns the whole catalogue of consolidated qualifications, unfiltered and in the order
        /// the database returns.
        /// </summary>
        public List<CalificacionConsolidada_MED> SeleccionarCalificacionesConsolidadas()
        {
            return _contexto.CalificacionConsolidada_MED.ToList();
        }

        public void InsertarCalificacion(EvaluacionCalificacion_MED evaluacionCalificacion)
        {
            // Adds and saves in one call. The caller supplies the complete key, since nothing here
            // assigns it.
            _contexto.EvaluacionCalificacion_MED.Add(evaluacionCalificacion);
            _contexto.SaveChanges();
        }

        public void ActualizarCalificacion(EvaluacionCalificacion_MED evaluacionCalificacion)
        {
            // Copies only the two observation fields onto the stored row; other properties of the
            // argument are ignored. A missing row throws ApplicationException instead of being
            // inserted.
            EvaluacionCalificacion_MED registro = SeleccionarCalificacion(evaluacionCalificacion.CODEVALUACION, evaluacionCalificacion.CODEMPLEADO, evaluacionCalificacion.SECUENCIA);
            if (registro == null) throw new ApplicationException("No se encuentra la calificación de la evaluación");

            registro.OBSERVACIONES1 = evaluacionCalificacion.OBSERVACIONES1;
            registro.OBSERVACIONES2 = evaluacionCalificacion.OBSERVACIONES2;
            _contexto.SaveChanges();
        }

        public void ActualizarCalificacionFechaSeguimiento(EvaluacionCalificacion_MED evaluacionCalificacion)
        {
            // Same lookup and error as ActualizarCalificacion, but copies only the follow-up start
            // and end dates. Updating dates and observations separately never overwrites the other
            // pair.
            EvaluacionCalificacion_MED registro = SeleccionarCalificacion(evaluacionCalificacion.CODEVALUACION, evaluacionCalificacion.CODEMPLEADO, evaluacionCalificacion.SECUENCIA);
            if (registro == null) throw new ApplicationException("No se encuentra la calificación de la evaluación");

            registro.FECHASEGUIMIENTOINI = evaluacionCalificacion.FECHASEGUIMIENTOINI;
            registro.FECHASEGUIMIENTOFIN = evaluacionCalificacion.FECHASEGUIMIENTOFIN;
            _contexto.SaveChanges();
        }

        public void InsertarCalAtributoGrupo(EvaCalAtributoGrupo_MED evaCalAtributoGrupo)
        {
            _contexto.EvaCalAtributoGrupo_MED.Add(evaCalAtributoGrupo);
            _contexto.SaveChanges();
        }

        public void ActualizarCalAtributoGrupo(EvaCalAtributoGrupo_MED evaCalAtributoGrupo)
        {
            // Copies only the deliverable count; the improvement-plan observations are written by
            // ActualizarCalAtributoGrupoObservaciones. Either can be saved without touching the
            // other field.
            EvaCalAtributoGrupo_MED registro = SeleccionarCalificacionAtributoGrupo(evaCalAtributoGrupo.CODEVALUACION, evaCalAtributoGrupo.CODEMPLEADO, evaCalAtributoGrupo.SECUENCIA, evaCalAtributoGrupo.CODATRIBUTOGRUPO);
            if (registro == null) throw new ApplicationException("No se encuentra la calificación del componente");

            registro.CANTIDADENTREGABLES = evaCalAtributoGrupo.CANTIDADENTREGABLES;
            _contexto.SaveChanges();
        }

        public void ActualizarCalAtributoGrupoObservaciones(EvaCalAtributoGrupo_MED evaCalAtributoGrupo)
        {
            EvaCalAtributoGrupo_MED registro = SeleccionarCalificacionAtributoGrupo(evaCalAtributoGrupo.CODEVALUACION, evaCalAtributoGrupo.CODEMPLEADO, evaCalAtributoGrupo.SECUENCIA, evaCalAtributoGrupo.CODATRIBUTOGRUPO);
            if (registro == null) throw new ApplicationException("No se encuentra la calificación del componente");

            // Only OBSERVACIONESPLANMEJORA changes. A null in the argument replaces the stored
            // text with null.
            registro.OBSERVACIONESPLANMEJORA = evaCalAtributoGrupo.OBSERVACIONESPLANMEJORA;
            _contexto.SaveChanges();
        }

        public void InsertarCalAtributoTipo(EvaCalAtributoTipo_MED evaCalAtributoTipo)
        {
            _contexto.EvaCalAtributoTipo_MED.Add(evaCalAtributoTipo);
            _contexto.SaveChanges();
        }

        public void ActualizarCalAtributoTipo(EvaCalAtributoTipo_MED evaCalAtributoTipo)
        {
            // Finds the row without using the group, then copies the group, the deliverable and,
            // for each of the two periods, the consolidated qualification and the improvement-plan
            // flag. The key fields of the argument only locate the row.
            EvaCalAtributoTipo_MED registro = SeleccionarCalificacionAtributoTipo(evaCalAtributoTipo.CODEVALUACION, evaCalAtributoTipo.CODEMPLEADO, evaCalAtributoTipo.SECUENCIA, evaCalAtributoTipo.CODATRIBUTOTIPO);
            if (registro == null) throw new ApplicationException("No se ha creado el entregable");

            registro.CODATRIBUTOGRUPO = evaCalAtributoTipo.CODATRIBUTOGRUPO;
            registro.ENTREGABLE = evaCalAtributoTipo.ENTREGABLE;
            registro.CODCALIFICACIONCONSOLIDADA1 = evaCalAtributoTipo.CODCALIFICACIONCONSOLIDADA1;
            registro.APLICAPLANMEJORA1 = evaCalAtributoTipo.APLICAPLANMEJORA1;
            registro.CODCALIFICACIONCONSOLIDADA2 = evaCalAtributoTipo.CODCALIFICACIONCONSOLIDADA2;
            registro.APLICAPLANMEJORA2 = evaCalAtributoTipo.APLICAPLANMEJORA2;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// La refrendación cambia solo el entregable.
        /// </summary>
        public void ActualizarCalAtributoTipoXRefrendacion(EvaCalAtributoTipo_MED evaCalAtributoTipo)
        {
            // Unlike ActualizarCalAtributoTipo, the group, the qualifications and the plan flags
            // stay as stored.
            EvaCalAtributoTipo_MED registro = SeleccionarCalificacionAtributoTipo(evaCalAtributoTipo.CODEVALUACION, evaCalAtributoTipo.CODEMPLEADO, evaCalAtributoTipo.SECUENCIA, evaCalAtributoTipo.CODATRIBUTOTIPO);
            if (registro == null) throw new ApplicationException("No se ha creado el entregable");

            registro.ENTREGABLE = evaCalAtributoTipo.ENTREGABLE;
            _contexto.SaveChanges();
        }

        public void EliminarCalificacionAtributoTipo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            // A missing row is not an error: the method returns without saving. Only the type row
            // is removed here. Its attributes, activities, evidences and plans are removed by
            // EliminarAtributos, EliminarActividades, EliminarEvidencias and EliminarPlanMejora
            // when the caller invokes them.
            EvaCalAtributoTipo_MED registro = SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
            if (registro == null) return;

            _contexto.EvaCalAtributoTipo_MED.Remove(registro);
            _contexto.SaveChanges();
        }

        private EvaCalAtributo_MED SeleccionarCalificacionAtributo(EvaCalAtributo_MED evaCalAtributo)
        {
            // Looks up the stored row by the argument's evaluation, employee, sequence and
            // attribute. The argument's type is not used, so ActualizarCalAtributo can change it.
            return _contexto.EvaCalAtributo_MED.FirstOrDefault(x => x.CODEVALUACION == evaCalAtributo.CODEVALUACION
                                                                    && x.CODEMPLEADO == evaCalAtributo.CODEMPLEADO
                                                                    && x.SECUENCIA == evaCalAtributo.SECUENCIA
                                                                    && x.CODATRIBUTO == evaCalAtributo.CODATRIBUTO);
        }

        public void InsertarCalAtributo(EvaCalAtributo_MED evaCalAtributo)
        {
            _contexto.EvaCalAtributo_MED.Add(evaCalAtributo);
            _contexto.SaveChanges();
        }

        public void ActualizarCalAtributo(EvaCalAtributo_MED evaCalAtributo)
        {
            // Replaces the type and both period qualifications, including with null when the
            // argument's values are null.
            EvaCalAtributo_MED registro = SeleccionarCalificacionAtributo(evaCalAtributo);
            if (registro == null) throw new ApplicationException("No se encuentra la calificación del atributo");

            registro.CODATRIBUTOTIPO = evaCalAtributo.CODATRIBUTOTIPO;
            registro.CALIFICACIONCUALITATIVA1 = evaCalAtributo.CALIFICACIONCUALITATIVA1;
            registro.CALIFICACIONCUALITATIVA2 = evaCalAtributo.CALIFICACIONCUALITATIVA2;
            _contexto.SaveChanges();
        }

        public void EliminarAtributos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            // RemoveRange enumerates the query, loading the matching attributes of one type and
            // marking them deleted. With no matches, SaveChanges has nothing to write.
            _contexto.EvaCalAtributo_MED.RemoveRange(_contexto.EvaCalAtributo_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                                                        && x.CODEMPLEADO == codEmpleado
                                                                                        && x.SECUENCIA == secuencia
                                                                                        && x.CODATRIBUTOTIPO == codAtributoTipo));
            _contexto.SaveChanges();
        }

        #endregion Calificación

        #region Actividades

        public List<EvaCalAtributoTipoActividad_MED> SeleccionarActividades(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            // Activities of one type for the evaluee, in ascending CODACTIVIDAD order; an empty
            // list when none exist.
            return _contexto.EvaCalAtributoTipoActividad_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                                        && x.CODEMPLEADO == codEmpleado
                                                                        && x.SECUENCIA == secuencia
                                                                        && x.CODATRIBUTOTIPO == codAtributoTipo)
                                                            .OrderBy(x => x.CODACTIVIDAD).ToList();
        }

        public EvaCalAtributoTipoActividad_MED SeleccionarActividad(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo, decimal codActividad)
        {
            // One activity by its full five-part key; null when missing.
            return _contexto.EvaCalAtributoTipoActividad_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion
                                                                                 && x.CODEMPLEADO == codEmpleado
                                                                                 && x.SECUENCIA == secuencia
                                                                                 && x.CODATRIBUTOTIPO == codAtributoTipo
                                                                                 && x.CODACTIVIDAD == codActividad);
        }

        public void InsertarCalAtributoTipoActividad(EvaCalAtributoTipoActividad_MED evaCalAtributoTipoActividad)
        {
            _contexto.EvaCalAtributoTipoActividad_MED.Add(evaCalAtributoTipoActividad);
            _contexto.SaveChanges();
        }

        public void ActualizarCalAtributoTipoActividad(EvaCalAtributoTipoActividad_MED evaCalAtributoTipoActividad)
        {
            // Only the ACTIVIDAD text is copied. A missing activity throws ApplicationException.
            EvaCalAtributoTipoActividad_MED registro = SeleccionarActividad(evaCalAtributoTipoActividad.CODEVALUACION, evaCalAtributoTipoActividad.CODEMPLEADO,
                                                                            evaCalAtributoTipoActividad.SECUENCIA, evaCalAtributoTipoActividad.CODATRIBUTOTIPO,
                                                                            evaCalAtributoTipoActividad.CODACTIVIDAD);
            if (registro == null) throw new ApplicationException("No se encuentra la actividad");

            registro.ACTIVIDAD = evaCalAtributoTipoActividad.ACTIVIDAD;
            _contexto.SaveChanges();
        }

        public void EliminarActividad(EvaCalAtributoTipoActividad_MED evaCalAtributoTipoActividad)
        {
            // The argument must be an entity tracked by this context, for example one returned by
            // SeleccionarActividad or SeleccionarActividades. Entity Framework refuses to remove
            // an object it is not tracking.
            _contexto.EvaCalAtributoTipoActividad_MED.Remove(evaCalAtributoTipoActividad);
            _contexto.SaveChanges();
        }

        public void EliminarActividades(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            // Loads the type's activities and removes them all in a single save.
            _contexto.EvaCalAtributoTipoActividad_MED.RemoveRange(SeleccionarActividades(codEvaluacion, codEmpleado, secuencia, codAtributoTipo));
            _contexto.SaveChanges();
        }

        #endregion Actividades

        #region Evidencias

        public EvaluacionEvidencia_MED SeleccionarEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codAtributoTipo, decimal? codActividad = null)
        {
            // The two nullable codes are compared with ==, so a null argument looks for evidences
            // whose column is null. Example: codAtributoTipo 3 with codActividad null finds the
            // evidence of type 3 that has no activity, not one of type 3's activity evidences.
            return _contexto.EvaluacionEvidencia_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion
                                                                         && x.CODEMPLEADO == codEmpleado
                                                                         && x.SECUENCIA == secuencia
                                                                         && x.CODATRIBUTOTIPO == codAtributoTipo
                                                                         && x.CODACTIVIDAD == codActividad);
        }

        public EvaluacionEvidencia_MED SeleccionarEvidenciaPlanMejora(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codEvaluacionPlanMejora)
        {
            // Finds the evidence linked to a plan. Passing null matches an evidence with no plan
            // link, and whichever of several matches the database returns first is used.
            return _contexto.EvaluacionEvidencia_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion
                                                                         && x.CODEMPLEADO == codEmpleado
                                                                         && x.SECUENCIA == secuencia
                                                                         && x.CODEVALUACIONPLANMEJORA == codEvaluacionPlanMejora);
        }

        /// <summary>
        /// El último código de evidencia del evaluado (0 si no tiene); quien llama suma uno.
        /// </summary>
        public decimal ObtenerCodEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // The cast to decimal? makes Max return null over no rows instead of throwing, and ??
            // turns that into 0. Example: codes 1, 2 and 5 give 5, and the caller inserts 6.
            return _contexto.EvaluacionEvidencia_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                                && x.CODEMPLEADO == codEmpleado
                                                                && x.SECUENCIA == secuencia)
                                                    .Select(x => (decimal?)x.CODEVIDENCIA).Max() ?? 0;
        }

        public void InsertarEvidencia(EvaluacionEvidencia_MED evaluacionEvidencia)
        {
            // Adds and saves at once; CODEVIDENCIA must already be set, usually from
            // ObtenerCodEvidencia plus one.
            _contexto.EvaluacionEvidencia_MED.Add(evaluacionEvidencia);
            _contexto.SaveChanges();
        }

        public void ActualizarEvidencia(EvaluacionEvidencia_MED evaluacionEvidencia)
        {
            // The key is evaluation, employee, sequence and evidence code. All descriptive fields
            // and the type, activity and plan links are replaced. An evidence can be moved to
            // another deliverable, activity or plan, and a null in the argument clears a link.
            EvaluacionEvidencia_MED registro = _contexto.EvaluacionEvidencia_MED.FirstOrDefault(x => x.CODEVALUACION == evaluacionEvidencia.CODEVALUACION
                                                                                                   && x.CODEMPLEADO == evaluacionEvidencia.CODEMPLEADO
                                                                                                   && x.SECUENCIA == evaluacionEvidencia.SECUENCIA
                                                                                                   && x.CODEVIDENCIA == evaluacionEvidencia.CODEVIDENCIA);
            if (registro == null) throw new ApplicationException("No se encuentra la evidencia");

            registro.CODTIPOEVIDENCIA = evaluacionEvidencia.CODTIPOEVIDENCIA;
            registro.CODMOTIVOEVIDENCIA = evaluacionEvidencia.CODMOTIVOEVIDENCIA;
            registro.EVIDENCIA = evaluacionEvidencia.EVIDENCIA;
            registro.RESPONSABLE = evaluacionEvidencia.RESPONSABLE;
            registro.FECHA = evaluacionEvidencia.FECHA;
            registro.CODATRIBUTOTIPO = evaluacionEvidencia.CODATRIBUTOTIPO;
            registro.CODACTIVIDAD = evaluacionEvidencia.CODACTIVIDAD;
            registro.OBSERVACIONES = evaluacionEvidencia.OBSERVACIONES;
            registro.CODEVALUACIONPLANMEJORA = evaluacionEvidencia.CODEVALUACIONPLANMEJORA;
            registro.EVIDENCIA2 = evaluacionEvidencia.EVIDENCIA2;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Borra la evidencia; sus archivos se borran antes con EliminarEvidenciaArchivo.
        /// </summary>
        public void EliminarEvidencia(EvaluacionEvidencia_MED evaluacionEvidencia)
        {
            // The argument must be tracked by this context, for example one returned by
            // SeleccionarEvidencia or SeleccionarEvidenciaPlanMejora.
            _contexto.EvaluacionEvidencia_MED.Remove(evaluacionEvidencia);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Borra las evidencias del entregable con todos sus archivos.
        /// </summary>
        public void EliminarEvidencias(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            // Matches only evidences of the given deliverable. Evidences with a null type or
            // another type are kept.
            List<EvaluacionEvidencia_MED> evidencias = _contexto.EvaluacionEvidencia_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                                                                  && x.CODEMPLEADO == codEmpleado
                                                                                                  && x.SECUENCIA == secuencia
                                                                                                  && x.CODATRIBUTOTIPO == codAtributoTipo).ToList();
            // Each file delete runs at once through the shared command, outside the Entity
            // Framework save. If the later SaveChanges fails, the files are already gone while the
            // evidence rows remain.
            foreach (EvaluacionEvidencia_MED evidencia in evidencias)
                EliminarEvidenciaArchivo(evidencia);

            _contexto.EvaluacionEvidencia_MED.RemoveRange(evidencias);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Los archivos de las evidencias del evaluado, del entregable y actividad dados (sin
        /// entregable: todos), con los datos de la evidencia a la que pertenecen.
        /// </summary>
        public List<EvidenciaArchivoViewModel> ObtenerEvidenciaArchivos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codAtributoTipo, decimal? codActividad = null)
        {
            // The inner join leaves out evidences without files and repeats an evidence once per
            // file. Example: an evidence with three files gives three items with the same
            // CodEvidencia and different CodArchivo.
            List<EvidenciaArchivoViewModel> lista = new List<EvidenciaArchivoViewModel>();
            DataTable dt = new DataTable();

            // The command is shared, so parameters left from the previous call must be cleared
            // before new ones are added.
            _command.Parameters.Clear();

            _command.CommandText = "SELECT ev.codevidencia, ev.fecha, ev.codmotivoevidencia, ev.evidencia, ev.evidencia2, ev.observaciones, " +
                                          "ev.ubicacion, ev.responsable, ar.codarchivo, ar.nombre " +
                                     "FROM EvaluacionEvidencia_TED ev " +
                                    "INNER JOIN EvaEvidenciaArchivo_TED ar ON ar.codevaluacion = ev.codevaluacion AND ar.codempleado = ev.codempleado " +
                                          "AND ar.secuencia = ev.secuencia AND ar.codevidencia = ev.codevidencia " +
                                    "WHERE ev.codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                     " AND ev.codempleado = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                     " AND ev.secuencia = " + Motor.CrearParam(_command, "secuencia", secuencia);

            // A null codAtributoTipo or codActividad drops that condition and widens the result.
            // SeleccionarEvidencia does the opposite, where null matches only null columns.
            if (codAtributoTipo.HasValue)
                _command.CommandText += " AND ev.codatributotipo = " + Motor.CrearParam(_command, "codAtributoTipo", codAtributoTipo.Value);

            if (codActividad.HasValue)
                _command.CommandText += " AND ev.codactividad = " + Motor.CrearParam(_command, "codActividad", codActividad.Value);

            // Ordering by evidence and then file keeps each evidence's files together, in
            // file-code order.
            _command.CommandText += " ORDER BY ev.codevidencia, ar.codarchivo";

            // CargarDatos fills dt with the columns of the query, which the row mapping below
            // reads by name.
            Motor.CargarDatos(dt, _command);

            foreach (DataRow row in dt.Rows)
            {
                // A null fecha becomes an empty string; any other date is shown in the current
                // culture's short date format. Text columns use ToString, so DBNull becomes empty.
                // A null codevidencia or codarchivo would make Convert.ToDecimal throw
                // InvalidCastException.
                lista.Add(new EvidenciaArchivoViewModel()
                {
                    CodEvidencia = Convert.ToDecimal(row["codevidencia"]),
                    Fecha = row["fecha"] == DBNull.Value ? string.Empty : Convert.ToDateTime(row["fecha"]).ToShortDateString(),
                    CodMotivoEvidencia = row["codmotivoevidencia"].ToString(),
                    Evidencia = row["evidencia"].ToString(),
                    Evidencia2 = row["evidencia2"].ToString(),
                    Observaciones = row["observaciones"].ToString(),
                    Ubicacion = row["ubicacion"].ToString(),
                    Responsable = row["responsable"].ToString(),
                    CodArchivo = Convert.ToDecimal(row["codarchivo"]),
                    Nombre = row["nombre"].ToString()
                });
            }

            return lista;
        }

        /// <summary>
        /// Returns the file's name, content, size and format in a DataTable. When no file matches,
        /// the table has zero rows rather than being null.
        /// </summary>
        public DataTable SeleccionarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia, decimal codArchivo)
        {
            DataTable dt = new DataTable();

            _command.Parameters.Clear();

            _command.CommandText = "SELECT nombre, archivo, kbytes, formato " +
                                     "FROM EvaEvidenciaArchivo_TED " +
                                    "WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                     " AND codempleado = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                     " AND secuencia = " + Motor.CrearParam(_command, "secuencia", secuencia) +
                                     " AND codevidencia = " + Motor.CrearParam(_command, "codEvidencia", codEvidencia) +
                                     " AND codarchivo = " + Motor.CrearParam(_command, "codArchivo", codArchivo);

            Motor.CargarDatos(dt, _command);

            return dt;
        }

        /// <summary>
        /// El último código de archivo de la evidencia (0 si no tiene); quien llama suma uno.
        /// </summary>
        public decimal ObtenerCodArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia)
        {
            _command.Parameters.Clear();

            // MAX over no rows still returns one row holding NULL.
            _command.CommandText = "SELECT MAX(codarchivo) " +
                                     "FROM EvaEvidenciaArchivo_TED " +
                                    "WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                     " AND codempleado = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                     " AND secuencia = " + Motor.CrearParam(_command, "secuencia", secuencia) +
                                     " AND codevidencia = " + Motor.CrearParam(_command, "codEvidencia", codEvidencia);

            object codArchivo = Motor.LeerEscalar(_command, 0);

            // DBNull maps to 0; a plain null would also give 0, since Convert.ToDecimal(null) is
            // 0. Example: files 1 and 2 give 2, and the caller inserts 3.
            return codArchivo == DBNull.Value ? 0 : Convert.ToDecimal(codArchivo);
        }

        public void InsertarEvidenciaArchivo(EvaEvidenciaArchivo_MED evaEvidenciaArchivo)
        {
            _command.Parameters.Clear();

            // The insert runs at once through the command, independent of any pending context
            // changes. CODARCHIVO comes from the caller, usually ObtenerCodArchivo plus one.
            _command.CommandText = "INSERT INTO EvaEvidenciaArchivo_TED (codevaluacion, codempleado, secuencia, codevidencia, codarchivo, " +
                                                                        "nombre, archivo, kbytes, formato) " +
                                   "VALUES (" + Motor.CrearParam(_command, "codEvaluacion", evaEvidenciaArchivo.CODEVALUACION) + ", " +
                                                Motor.CrearParam(_command, "codEmpleado", evaEvidenciaArchivo.CODEMPLEADO) + ", " +
                                                Motor.CrearParam(_command, "secuencia", evaEvidenciaArchivo.SECUENCIA) + ", " +
                                                Motor.CrearParam(_command, "codEvidencia", evaEvidenciaArchivo.CODEVIDENCIA) + ", " +
                                                Motor.CrearParam(_command, "codArchivo", evaEvidenciaArchivo.CODARCHIVO) + ", " +
                                                Motor.CrearParam(_command, "nombre", evaEvidenciaArchivo.NOMBRE) + ", " +
                                                Motor.CrearParam(_command, "archivo", evaEvidenciaArchivo.ARCHIVO) + ", " +
                                                Motor.CrearParam(_command, "kbytes", evaEvidenciaArchivo.KBYTES) + ", " +
                                                Motor.CrearParam(_command, "formato", evaEvidenciaArchivo.FORMATO) + ")";

            Motor.EjecutarNoQuery(_command);
        }

        /// <summary>
        /// Borra todos los archivos de la evidencia.
        /// </summary>
        public void EliminarEvidenciaArchivo(EvaluacionEvidencia_MED evaluacionEvidencia)
        {
            _command.Parameters.Clear();

            // Removes every file of the evidence, keyed by evaluation, employee, sequence and
            // evidence code. No rows deleted is not an error.
            _command.CommandText = "DELETE FROM EvaEvidenciaArchivo_TED " +
                                    "WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", evaluacionEvidencia.CODEVALUACION) +
                                     " AND codempleado = " + Motor.CrearParam(_command, "codEmpleado", evaluacionEvidencia.CODEMPLEADO) +
                                     " AND secuencia = " + Motor.CrearParam(_command, "secuencia", evaluacionEvidencia.SECUENCIA) +
                                     " AND codevidencia = " + Motor.CrearParam(_command, "codEvidencia", evaluacionEvidencia.CODEVIDENCIA);

            Motor.EjecutarNoQuery(_command);
        }

        public void EliminarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia, decimal codArchivo)
        {
            _command.Parameters.Clear();

            // Removes one file by its full five-part key; a missing file deletes nothing and
            // raises nothing.
            _command.CommandText = "DELETE FROM EvaEvidenciaArchivo_TED " +
                                    "WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                     " AND codempleado = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                     " AND secuencia = " + Motor.CrearParam(_command, "secuencia", secuencia) +
                                     " AND codevidencia = " + Motor.CrearParam(_command, "codEvidencia", codEvidencia) +
                                     " AND codarchivo = " + Motor.CrearParam(_command, "codArchivo", codArchivo);

            Motor.EjecutarNoQuery(_command);
        }

        #endregion Evidencias

        #region Plan de mejora

        public EvaluacionPlanMejora_MED SeleccionarEvaluacionPlanMejoraXAccion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAccionMejora)
        {
            // Looks up a plan by its improvement action rather than its code. If several plans
            // share the action, the one returned is whichever the database yields first.
            return _contexto.EvaluacionPlanMejora_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion
                                                                          && x.CODEMPLEADO == codEmpleado
                                                                          && x.SECUENCIA == secuencia
                                                                          && x.CODACCIONMEJORA == codAccionMejora);
        }

        /// <summary>
        /// El último código de plan de mejora del evaluado (0 si no tiene); quien llama suma uno.
        /// </summary>
        public decimal ObtenerCodEvaluacionPlanMejora(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Same Max pattern as ObtenerCodEvidencia: no plans give 0, and the caller inserts the
            // maximum plus one.
            return _contexto.EvaluacionPlanMejora_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                                 && x.CODEMPLEADO == codEmpleado
                                                                 && x.SECUENCIA == secuencia)
                                                     .Select(x => (decimal?)x.CODEVALUACIONPLANMEJORA).Max() ?? 0;
        }

        public void InsertarEvaluacionPlanMejora(EvaluacionPlanMejora_MED evaluacionPlanMejora)
        {
            _contexto.EvaluacionPlanMejora_MED.Add(evaluacionPlanMejora);
            _contexto.SaveChanges();
        }

        public void ActualizarEvaluacionPlanMejora(EvaluacionPlanMejora_MED evaluacionPlanMejora)
        {
            // The plan is found by its code. Group, type, attribute, action and both follow-up
            // codes are replaced, so a plan can be moved to another attribute or action.
            EvaluacionPlanMejora_MED registro = _contexto.EvaluacionPlanMejora_MED.FirstOrDefault(x => x.CODEVALUACION == evaluacionPlanMejora.CODEVALUACION
                                                                                                     && x.CODEMPLEADO == evaluacionPlanMejora.CODEMPLEADO
                                                                                                     && x.SECUENCIA == evaluacionPlanMejora.SECUENCIA
                                                                                                     && x.CODEVALUACIONPLANMEJORA == evaluacionPlanMejora.CODEVALUACIONPLANMEJORA);
            if (registro == null) throw new ApplicationException("No se encuentra el plan de mejora");

            registro.CODATRIBUTOGRUPO = evaluacionPlanMejora.CODATRIBUTOGRUPO;
            registro.CODATRIBUTOTIPO = evaluacionPlanMejora.CODATRIBUTOTIPO;
            registro.CODATRIBUTO = evaluacionPlanMejora.CODATRIBUTO;
            registro.CODACCIONMEJORA = evaluacionPlanMejora.CODACCIONMEJORA;
            registro.CODSEGUIMIENTOINI = evaluacionPlanMejora.CODSEGUIMIENTOINI;
            registro.CODSEGUIMIENTOFIN = evaluacionPlanMejora.CODSEGUIMIENTOFIN;
            _contexto.SaveChanges();
        }

        public void EliminarPlanMejora(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo, decimal codAtributoTipo)
        {
            // Both group and type must match. Plans of the same group recorded under another type
            // are kept.
            _contexto.EvaluacionPlanMejora_MED.RemoveRange(_contexto.EvaluacionPlanMejora_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                                                                      && x.CODEMPLEADO == codEmpleado
                                                                                                      && x.SECUENCIA == secuencia
                                                                                                      && x.CODATRIBUTOGRUPO == codAtributoGrupo
                                                                                                      && x.CODATRIBUTOTIPO == codAtributoTipo));
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Los atributos del grupo calificados con "N" en algún semestre (los que piden plan de
        /// mejora cuando soloPlanMejora), o de un tipo si se da. Null cuando no hay ninguno.
        /// </summary>
        public List<TextoValor> CargarListaPlanMejoraAtributos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo, decimal? codAtributoTipo, bool soloPlanMejora)
        {
            List<object> parametros = new List<object>();
            StringBuilder sqlQuery = new StringBuilder();

            // Columns are named valor and texto so SqlQuery can fill TextoValor by name. The code
            // is cast to VARCHAR(20) so valor arrives as text.
            sqlQuery.Append("SELECT CAST(a.codatributo AS VARCHAR(20)) valor, a.atributo texto");
            sqlQuery.Append(" FROM EvaCalAtributo_TED ca");
            sqlQuery.Append(" INNER JOIN EvaCalAtributoTipo_TED ct ON ct.codevaluacion = ca.codevaluacion AND ct.codempleado = ca.codempleado");
            sqlQuery.Append(" AND ct.secuencia = ca.secuencia AND ct.codatributotipo = ca.codatributotipo");
            sqlQuery.Append(" INNER JOIN Atributo_TEO a ON a.codatributo = ca.codatributo");
            sqlQuery.Append(" WHERE ca.codevaluacion = " + Motor.CrearParamEF(parametros, codEvaluacion));
            sqlQuery.Append(" AND ca.codempleado = " + Motor.CrearParamEF(parametros, codEmpleado));
            sqlQuery.Append(" AND ca.secuencia = " + Motor.CrearParamEF(parametros, secuencia));
            // The group comes from the joined type row, because attribute rows carry no group.
            sqlQuery.Append(" AND ct.codatributogrupo = " + Motor.CrearParamEF(parametros, codAtributoGrupo));

            if (codAtributoTipo.HasValue)
                sqlQuery.Append(" AND ca.codatributotipo = " + Motor.CrearParamEF(parametros, codAtributoTipo.Value));

            // An 'N' in either period's column is enough to include the attribute.
            if (soloPlanMejora)
                sqlQuery.Append(" AND (ca.calificacioncualitativa1 = 'N' OR ca.calificacioncualitativa2 = 'N')");

            sqlQuery.Append(" ORDER BY a.atributo");

            List<TextoValor> lista = _contexto.Database.SqlQuery<TextoValor>(sqlQuery.ToString(), parametros.ToArray()).ToList();

            // An empty list is returned as null, so callers must test for null before using the
            // result.
            return lista.Count > 0 ? lista : null;
        }

        /// <summary>
        /// Los tipos (entregables) del grupo que aplican plan de mejora en algún semestre cuando
        /// soloPlanMejora, o el tipo dado. Null cuando no hay ninguno.
        /// </summary>
        public List<TextoValor> CargarListaPlanMejoraAtributoTipos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo, decimal? codAtributoTipo, bool soloPlanMejora)
        {
            List<object> parametros = new List<object>();
            StringBuilder sqlQuery = new StringBuilder();

            // Same valor and texto shape as the attribute list, with the type description as the
            // text.
            sqlQuery.Append("SELECT CAST(at.codatributotipo AS VARCHAR(20)) valor, at.descripcion texto");
            sqlQuery.Append(" FROM EvaCalAtributoTipo_TED ct");
            sqlQuery.Append(" INNER JOIN AtributoTipo_TEO at ON at.codatributotipo = ct.codatributotipo");
            sqlQuery.Append(" WHERE ct.codevaluacion = " + Motor.CrearParamEF(parametros, codEvaluacion));
            sqlQuery.Append(" AND ct.codempleado = " + Motor.CrearParamEF(parametros, codEmpleado));
            sqlQuery.Append(" AND ct.secuencia = " + Motor.CrearParamEF(parametros, secuencia));
            sqlQuery.Append(" AND ct.codatributogrupo = " + Motor.CrearParamEF(parametros, codAtributoGrupo));

            if (codAtributoTipo.HasValue)
                sqlQuery.Append(" AND ct.codatributotipo = " + Motor.CrearParamEF(parametros, codAtributoTipo.Value));

            // A flag of 1 in either period is enough to include the type.
            if (soloPlanMejora)
                sqlQuery.Append(" AND (ct.aplicaplanmejora1 = 1 OR ct.aplicaplanmejora2 = 1)");

            sqlQuery.Append(" ORDER BY at.descripcion");

            List<TextoValor> lista = _contexto.Database.SqlQuery<TextoValor>(sqlQuery.ToString(), parametros.ToArray()).ToList();

            // As with the attribute list, no matching types give null, not an empty list.
            return lista.Count > 0 ? lista : null;
        }

        #endregion Plan de mejora
    }
}
