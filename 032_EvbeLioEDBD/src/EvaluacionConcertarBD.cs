/*
 * Reads and writes performance-evaluation data: it filters manager evaluations, loads and edits
 * per-attribute rating rows and their activities, and answers several existence checks. Entity
 * queries and saves go through one context created in the constructor, and the raw SQL strings are
 * built with StringBuilder and run through that same context's Database.SqlQuery. Each insert,
 * update and delete first calls Motor.Seguridad.Permiso with a table name and an operation letter,
 * unless the instance was built with esHumanoEL true, and then saves at once. To make several
 * writes commit together, call BeginTransaction first and CommitTransaction or RollbackTransaction
 * afterwards, on the same instance and before it is disposed.
 */
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;
using System.Data.Entity;
using EvbeLio.ED.BD.Contexto;
using EvbeLio.ED.Modelo;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Each instance owns its own context and connection, so it must be disposed once the caller is
    /// done with it.
    /// </summary>
    public class EvaluacionConcertarBD : BaseBD
    {
        private IDbConnection _connection;
        private BDContextoEvaluacionDesempeno _contexto;
        /// <summary>
        /// Set only between BeginTransaction and CommitTransaction or RollbackTransaction and null
        /// otherwise, so committing or rolling back without an open transaction throws
        /// NullReferenceException.
        /// </summary>
        private DbContextTransaction _contextTransaction;
        /// <summary>
        /// When true, the write methods skip the permission check.
        /// </summary>
        private bool _esHumanoEL;

        public EvaluacionConcertarBD(Motor MotorBD, bool esHumanoEL = false) : base(MotorBD)
        {
            _connection = Motor.CrearConnection();
            _contexto = new BDContextoEvaluacionDesempeno(Motor);
            _esHumanoEL = esHumanoEL;
        }

        /// <summary>
        /// The connection and context are disposed only when disposing is true, but both references
        /// are cleared in every case, so no method may be called on the instance afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _connection.Dispose();
                _contexto.Dispose();
            }

            _connection = null;
            _contexto = null;

            base.Dispose(disposing);
        }

        public void BeginTransaction()
        {
            // The transaction belongs to the context's database, so each later SaveChanges on this
            // instance runs inside it until it is committed or rolled back.
            _contextTransaction = _contexto.Database.BeginTransaction();
        }
        public void CommitTransaction()
        {
            _contextTransaction.Commit();
            // Disposing and clearing the field lets a new BeginTransaction follow on the same
            // instance.
            _contextTransaction.Dispose();
            _contextTransaction = null;
        }
        public void RollbackTransaction()
        {
            _contextTransaction.Rollback();
            _contextTransaction.Dispose();
            _contextTransaction = null;
        }

        /// <summary>
        /// A null filter property adds no clause, so an empty filter returns every row that passes
        /// the fixed conditions. For example, CodEvaluacion 5 and nothing else gives "... WHERE
        /// eg.codevaluacionestado &lt;&gt; 9 AND e.estado = 'A' AND eg.codevaluacion = 5".
        /// </summary>
        public List<GerenteFiltroResultado> CargarGerentesFiltro(GerenteFiltro gerenteFiltro)
        {
            StringBuilder sqlSelect = new StringBuilder();
            StringBuilder sqlWhere = new StringBuilder();

            sqlSelect.Append("SELECT eg.codevaluacion, eg.codempleado, eg.secuencia, eg.codempleado, eg.empleado, eg.codevaluador, eg.evaluador, eg.evaluacionestado, eg.codevaluacionplanmejora");
            sqlSelect.Append(" , eer.codevaluacionrol");
            sqlSelect.Append(" FROM EvaluacionGerentes_VED eg");
            sqlSelect.Append(" INNER JOIN Evaluacion_TED e ON e.codevaluacion = eg.codevaluacion");
            sqlSelect.Append(" LEFT JOIN EvaluacionEmpleadoRol_TED eer");
            sqlSelect.Append(" ON eer.codevaluacion = eg.codevaluacion");
            sqlSelect.Append(" AND eer.codempleado = eg.codempleado");
            sqlSelect.Append(" AND eer.secuencia = eg.secuencia");
            sqlSelect.Append(" AND eer.activo = 1");
            // Without an evaluator, the codempleadorol = 0 test sits in the LEFT JOIN's ON clause,
            // so rows with no matching role still come back with a null codevaluacionrol. With an
            // evaluator, the test goes into WHERE and rows without a matching role are dropped.
            if (!gerenteFiltro.CodEvaluador.HasValue)
                sqlSelect.Append(" AND eer.codempleadorol = 0");
            sqlSelect.Append(" WHERE eg.codevaluacionestado <> 9");
            sqlSelect.Append(" AND e.estado = 'A'");

            if (gerenteFiltro.CodEvaluacion.HasValue)
                sqlWhere.Append(string.Format(" AND eg.codevaluacion = {0}", gerenteFiltro.CodEvaluacion));
            if (gerenteFiltro.CodEmpleado.HasValue)
                sqlWhere.Append(string.Format(" AND eg.codempleado = {0}", gerenteFiltro.CodEmpleado));
            if (gerenteFiltro.CodEvaluador.HasValue)
                sqlWhere.Append(string.Format(" AND eer.codempleadorol = {0}", gerenteFiltro.CodEvaluador));
            if (gerenteFiltro.CodEvaluacionEstado.HasValue)
                sqlWhere.Append(string.Format(" AND eg.codevaluacionestado = {0}", gerenteFiltro.CodEvaluacionEstado));

            // The selected columns are mapped onto GerenteFiltroResultado properties by name.
            List<GerenteFiltroResultado> lista = _contexto.Database.SqlQuery<GerenteFiltroResultado>(string.Concat(sqlSelect, sqlWhere)).ToList();
            return lista;
        }
        /// <summary>
        /// Returns null when no row matches all four key values; the returned entity is tracked by
        /// this context.
        /// </summary>
        public EvaCalAtributo_MED SeleccionarEvaCalAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo)
        {
            return _contexto.EvaCalAtributo_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion
                                                                    && x.CODEMPLEADO == codEmpleado
                                                                    && x.SECUENCIA == secuencia
                                                                    && x.CODATRIBUTO == codAtributo);
        }
        public bool ExisteEvaCalAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo)
        {
            return _contexto.EvaCalAtributo_MED.Any(x => x.CODEVALUACION == codEvaluacion
                                                         && x.CODEMPLEADO == codEmpleado
                                                         && x.SECUENCIA == secuencia
                                                         && x.CODATRIBUTO == codAtributo);
        }
        /// <summary>
        /// Returns every attribute row for the evaluation, employee and sequence, or an empty list
        /// when there are none.
        /// </summary>
        public List<EvaCalAtributo_MED> SeleccionarEvaCalAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            return _contexto.EvaCalAtributo_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                    && x.CODEMPLEADO == codEmpleado
                                                    && x.SECUENCIA == secuencia).ToList();
        }
        /// <summary>
        /// Looks the activity up by its single code and returns null when it is not found.
        /// </summary>
        public EvaCalAtributoActividad_MED SeleccionarEvaCalAtributoActividad(decimal codEvaCalAtributoActividad)
        {
            return _contexto.EvaCalAtributoActividad_MED.FirstOrDefault(x => x.CODEVACALATRIBUTOACTIVIDAD == codEvaCalAtributoActividad);
        }
        public List<EvaCalAtributoActividad_MED> SeleccionarEvaCalAtributoActividad(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo)
        {
            return _contexto.EvaCalAtributoActividad_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                       && x.CODEMPLEADO == codEmpleado
                                                       && x.SECUENCIA == secuencia
                                                       && x.CODATRIBUTO == codAtributo).ToList();
        }
        public void InsertarEvaCalAtributo(EvaCalAtributo_MED evaCalAtributo)
        {
            // The permission check runs before the entity is added, so the check comes before any
            // change is made.
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalAtributo_TED", "I");

            _contexto.EvaCalAtributo_MED.Add(evaCalAtributo);
            _contexto.SaveChanges();
        }
        public void InsertarEvaCalAtributoActividad(EvaCalAtributoActividad_MED evaCalAtributoActividad)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalAtributoActividad_TED", "I");

            _contexto.EvaCalAtributoActividad_MED.Add(evaCalAtributoActividad);
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Loads the tracked row by its four key values and copies only the listed fields, so key
        /// columns and any other columns keep their stored values. If no row matches, the first
        /// assignment throws NullReferenceException.
        /// </summary>
        public void ActualizarEvaCalAtributo(EvaCalAtributo_MED evaCalAtributo)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalAtributo_TED", "U");

            var evaCalAtributoDesdeDB = SeleccionarEvaCalAtributo(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, evaCalAtributo.CODATRIBUTO);
            evaCalAtributoDesdeDB.OBJETIVOS = evaCalAtributo.OBJETIVOS;
            evaCalAtributoDesdeDB.COMPROMISOS = evaCalAtributo.COMPROMISOS;
            evaCalAtributoDesdeDB.INDICADOR = evaCalAtributo.INDICADOR;
            evaCalAtributoDesdeDB.FECHAINI = evaCalAtributo.FECHAINI;
            evaCalAtributoDesdeDB.FECHAFIN = evaCalAtributo.FECHAFIN;
            evaCalAtributoDesdeDB.PESO = evaCalAtributo.PESO;
            evaCalAtributoDesdeDB.APLICA = evaCalAtributo.APLICA;
            evaCalAtributoDesdeDB.CALIFICACIONPROGRAMADA1 = evaCalAtributo.CALIFICACIONPROGRAMADA1;
            evaCalAtributoDesdeDB.CALIFICACIONPROGRAMADA2 = evaCalAtributo.CALIFICACIONPROGRAMADA2;
            evaCalAtributoDesdeDB.OBSERVACIONES = evaCalAtributo.OBSERVACIONES;
            evaCalAtributoDesdeDB.CALIFICACION1 = evaCalAtributo.CALIFICACION1;

            _contexto.SaveChanges();
        }
        public void ActualizarEvaCalAtributoActividad(EvaCalAtributoActividad_MED evaCalAtributoActividad)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalAtributoActividad_TED", "U");

            // Only ACTIVIDAD is copied onto the stored row; a missing code makes the assignment
            // throw NullReferenceException.
            var evaCalAtributoActividadDesdeDB = SeleccionarEvaCalAtributoActividad(evaCalAtributoActividad.CODEVACALATRIBUTOACTIVIDAD);
            evaCalAtributoActividadDesdeDB.ACTIVIDAD = evaCalAtributoActividad.ACTIVIDAD;

            _contexto.SaveChanges();
        }
        /// <summary>
        /// Entity Framework's Remove needs an entity this context already tracks, such as one
        /// returned by SeleccionarEvaCalAtributo on the same instance; a detached object makes it
        /// throw.
        /// </summary>
        public void EliminarEvaCalAtributo(EvaCalAtributo_MED evaCalAtributo)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalAtributo_TED", "D");

            _contexto.EvaCalAtributo_MED.Remove(evaCalAtributo);
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Same rule as EliminarEvaCalAtributo: the activity must be tracked by this instance's
        /// context.
        /// </summary>
        public void EliminarEvaCalAtributoActividad(EvaCalAtributoActividad_MED evaCalAtributoActividad)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalAtributoActividad_TED", "D");

            _contexto.EvaCalAtributoActividad_MED.Remove(evaCalAtributoActividad);
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Returns 0 when the attribute has no row or its codatributotipo is null.
        /// </summary>
        public decimal ObtenerCodAtributoTipo(decimal codAtributo)
        {
            StringBuilder strSelect = new StringBuilder();

            strSelect.Append("SELECT codatributotipo");
            strSelect.Append(" FROM Atributo_TEO");
            strSelect.Append(string.Format(" WHERE codatributo = {0}", codAtributo));

            decimal? codAtributoTipo = _contexto.Database.SqlQuery<decimal?>(strSelect.ToString()).FirstOrDefault();

            if (codAtributoTipo.HasValue)
                return codAtributoTipo.Value;

            return 0;
        }
        /// <summary>
        /// Returns the highest existing activity code, not the next one, and 0 when the table is
        /// empty.
        /// </summary>
        public decimal ObtenerCodEvaCalAtributoActividad()
        {
            StringBuilder strSelect = new StringBuilder();

            strSelect.Append("SELECT MAX(codevacalatributoactividad)");
            strSelect.Append(" FROM EvaCalAtributoActividad_TED");

            decimal? codEvaCalAtributoActividad = _contexto.Database.SqlQuery<decimal?>(strSelect.ToString()).FirstOrDefault();

            if (codEvaCalAtributoActividad.HasValue)
                return codEvaCalAtributoActividad.Value;

            return 0;
        }
        /// <summary>
        /// True when the current attribute's orden is exactly one above the highest orden among the
        /// employee's attribute rows with aplica = 1, not counting the attribute code returned by
        /// Configuracion_FRH(6209). If no such rows exist, the CASE treats the maximum as 0, so
        /// only orden 1 qualifies. Example: highest 3 and current 4 gives 4 - 3 = 1 and returns
        /// true, while a current orden of 5 returns false.
        /// </summary>
        public bool ExisteEvaCalAtributoAnterior(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoActual)
        {
            StringBuilder strSelect = new StringBuilder();
            
            strSelect.Append("SELECT 1");
            strSelect.Append(" FROM Atributo_TEO a");
            strSelect.Append(" LEFT JOIN (");
            strSelect.Append(" SELECT MAX(at.orden) orden");
            strSelect.Append(" FROM EvaCalAtributo_TED eca");
            strSelect.Append(" INNER JOIN Atributo_TEO at ON at.codatributo = eca.codatributo");
            strSelect.Append(string.Format(" WHERE eca.codevaluacion = {0}", codEvaluacion));
            strSelect.Append(string.Format(" AND eca.codempleado = {0}", codEmpleado));
            strSelect.Append(string.Format(" AND eca.secuencia = {0}", secuencia));
            strSelect.Append(" AND eca.codatributo <> " + Motor.Sql.Owner() + "Configuracion_FRH(6209)");
            strSelect.Append(" AND eca.aplica = 1");
            // The joined subquery is an aggregate that always yields exactly one row, and ON 1 = 1
            // attaches that row to the attribute so the comparison below can use it.
            strSelect.Append(" ) eca ON 1 = 1");
            strSelect.Append(string.Format(" WHERE a.codatributo = {0}", codAtributoActual));
            strSelect.Append(" AND a.orden IS NOT NULL");
            strSelect.Append(" AND a.orden - (CASE WHEN eca.orden IS NULL THEN 0 ELSE eca.orden END) = 1");
            
            int? existe = _contexto.Database.SqlQuery<int?>(strSelect.ToString()).FirstOrDefault();

            return existe.HasValue;
        }
        /// <summary>
        /// True when the lowest orden among the employee's attribute rows with aplica = 0 (the
        /// configured attribute excluded) is exactly one above the current attribute's orden. If no
        /// such rows exist, the configured attribute's own orden is used instead. Example: lowest 6
        /// and current 5 gives true. Because of the INNER JOIN, the result is false when the
        /// configured code has no Atributo_TEO row.
        /// </summary>
        public bool ExisteEvaCalAtributoPosterior(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoActual)
        {
            StringBuilder strSelect = new StringBuilder();

            strSelect.Append("SELECT 1");
            strSelect.Append(" FROM Atributo_TEO a");
            strSelect.Append(" INNER JOIN Atributo_TEO ana ON ana.codatributo = " + Motor.Sql.Owner() + "Configuracion_FRH(6209)");
            strSelect.Append(" LEFT JOIN (");
            strSelect.Append(" SELECT MIN(at.orden) orden");
            strSelect.Append(" FROM EvaCalAtributo_TED eca");
            strSelect.Append(" INNER JOIN Atributo_TEO at ON at.codatributo = eca.codatributo");
            strSelect.Append(string.Format(" WHERE eca.codevaluacion = {0}", codEvaluacion));
            strSelect.Append(string.Format(" AND eca.codempleado = {0}", codEmpleado));
            strSelect.Append(string.Format(" AND eca.secuencia = {0}", secuencia));
            strSelect.Append(" AND eca.codatributo <> " + Motor.Sql.Owner() + "Configuracion_FRH(6209)");
            strSelect.Append(" AND eca.aplica = 0");
            strSelect.Append(" ) eca ON 1 = 1");
            strSelect.Append(string.Format(" WHERE a.codatributo = {0}", codAtributoActual));
            strSelect.Append(" AND a.orden IS NOT NULL");
            strSelect.Append(" AND (CASE WHEN eca.orden IS NULL THEN ana.orden ELSE eca.orden END) - a.orden = 1");
            
            // FirstOrDefault gives null when no row is returned, which becomes false.
            int? existe = _contexto.Database.SqlQuery<int?>(strSelect.ToString()).FirstOrDefault();

            return existe.HasValue;
        }
        /// <summary>
        /// True when at least one rating row for the evaluation, employee, sequence and role, with
        /// the given activo value, has calificacion1 greater than 0.
        /// </summary>
        public bool ExisteCalificacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvaluacionRol, decimal activo)
        {
            StringBuilder strSelect = new StringBuilder();

            strSelect.Append("SELECT 1");
            strSelect.Append(" FROM EvaCalEmpleadoRol_TED ee");
            strSelect.Append(" INNER JOIN EvaluacionEmpleadoRol_TED eer ON eer.codevaluacionempleadorol = ee.codevaluacionempleadorol");
            strSelect.Append(string.Format(" WHERE eer.codevaluacion = {0}", codEvaluacion));
            strSelect.Append(string.Format(" AND eer.codempleado = {0}", codEmpleado));
            strSelect.Append(string.Format(" AND eer.secuencia = {0}", secuencia));
            strSelect.Append(string.Format(" AND eer.codevaluacionrol = {0}", codEvaluacionRol));
            strSelect.Append(string.Format(" AND eer.activo = {0}", activo));
            strSelect.Append(" AND ee.calificacion1 > 0");
            
            // A query with no rows yields null, so the method returns false.
            int? existe = _contexto.Database.SqlQuery<int?>(strSelect.ToString()).FirstOrDefault();

            return existe.HasValue;
        }
    }
}
