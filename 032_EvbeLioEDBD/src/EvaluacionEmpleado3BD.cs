/*
 * Reads and writes employee evaluation records (EvaluacionEmpleado3_MED), their role rows
 * (EvaluacionEmpleadoRol_MED) and change-reason rows through one Entity Framework context, plus
 * raw SQL text for view listings, candidate selection and lookups. The constructor builds the
 * context from the Motor engine, and each write method first runs a Motor.Seguridad.Permiso check,
 * then loads the tracked entity with Seleccionar or a LINQ query, changes it and calls SaveChanges
 * at once. ObtenerGerentes and ObtenerEvaluadosRamaJudicial return new, unsaved candidate rows
 * that exclude employees already holding a row with a state other than 9 in the same evaluation.
 * The instance cannot be used after Dispose, because the context is set to null there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EvbeLio.ED.BD.Contexto;
using EvbeLio.ED.Modelo;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Representa la clase para manejar
    /// la informacion de EvaluacionEmpleado3.
    /// </summary>
    public class EvaluacionEmpleado3BD : BaseBD
    {
        #region "Variables"

        /// <summary>
        /// Created from the engine in both constructors; within this class it is only disposed.
        /// </summary>
        private IDbConnection _connection;
        /// <summary>
        /// Context shared by every query and write; each write method calls SaveChanges on it, so
        /// changes already pending in it are saved by the next write as well.
        /// </summary>
        private BDContextoEvaluacionDesempeno _contexto;
        /// <summary>
        /// When true, InsertarEmpleadoRol, ActualizarEstado, ActualizarEmpleadoRol and
        /// ActualizarObservacionesEmpleadoRol skip their permission check; every other write method
        /// checks regardless.
        /// </summary>
        private bool _esHumanoEL;
        #endregion

        #region "Constructores"

        /// <summary>
        /// Constructor por defecto.
        /// </summary>
        /// <param name="MotorBD"> -representa el motor de base de datos </param>
        public EvaluacionEmpleado3BD(Motor MotorBD)
            : base(MotorBD)
        {
            _connection = Motor.CrearConnection();
            _contexto = new BDContextoEvaluacionDesempeno(Motor);
            this._esHumanoEL = false;
        }
        /// <summary>
        /// Same setup as the default constructor, but lets the caller set the flag that skips the
        /// permission check in the methods that read it.
        /// </summary>
        public EvaluacionEmpleado3BD(Motor MotorBD,bool esHumanoEL)
            : base(MotorBD)
        {
            _connection = Motor.CrearConnection();
            _contexto = new BDContextoEvaluacionDesempeno(Motor);
            this._esHumanoEL = esHumanoEL;
        }
        #endregion

        #region "Destructores"

        /// <summary>
        /// Destruye la instancia de la clase.
        /// </summary>
        /// <param name="disposing"> -indica si destruye recursos No administrados </param>
        protected override void Dispose(bool disposing)
        {
            // Connection and context are disposed only on an explicit Dispose, yet both fields are
            // set to null in every case, so any later call on this instance fails when it touches
            // _contexto.
            if (disposing)
            {
                _connection.Dispose();
                _contexto.Dispose();
            }
            _connection = null;
            _contexto = null;
            base.Dispose(disposing);
        }

        #endregion

        #region "Consultas"

        /// <summary>
        /// Carga los filtros de la lista.
        /// </summary>
        /// <param name="evaluacionEmpleado3Filtro"> -representa un objeto filtro </param>
        /// <param name="sqlWhere"> -representa el where en formato sql </param>
        /// <returns> lista de EvaluacionEmpleado3FiltroResultado </returns>
        public List<EvaluacionEmpleado3FiltroResultado> CargarFiltroGerentes(EvaluacionEmpleado3Filtro evaluacionEmpleado3Filtro, out string sqlWhere)
        {
            //Observaciones
            //No se puede buscar dentro de esta query el estado 'Nueva'
            //porque esa instancia se muestra en la lista, aun sin registrar
            StringBuilder query = new StringBuilder();
            StringBuilder where = new StringBuilder();
            query.Append("SELECT codevaluacion, codempleado, secuencia, evaluacion, empleado, codevaluador, evaluador, codevaluacionestado, evaluacionestado");
            query.Append(" FROM EvaluacionGerentes_VED");
            // The always-true condition lets every optional filter below start with " AND" whether
            // or not an earlier one was added.
            query.Append(" WHERE 1 = 1");
            if (evaluacionEmpleado3Filtro.CodEvaluacion.HasValue) where.Append(string.Format(" AND codevaluacion = {0}", evaluacionEmpleado3Filtro.CodEvaluacion));
            if (evaluacionEmpleado3Filtro.CodEmpleado.HasValue) where.Append(string.Format(" AND codempleado = {0}", evaluacionEmpleado3Filtro.CodEmpleado));
            if (evaluacionEmpleado3Filtro.CodEvaluador.HasValue) where.Append(string.Format(" AND codevaluador = {0}", evaluacionEmpleado3Filtro.CodEvaluador));
            if (evaluacionEmpleado3Filtro.CodEvaluacionEstado.HasValue) where.Append(string.Format(" AND codevaluacionestado = {0}", evaluacionEmpleado3Filtro.CodEvaluacionEstado));
            // The out value holds only the appended " AND ..." conditions, without "WHERE 1 = 1",
            // so a caller can reuse it against the same view; it is empty when no filter field has
            // a value.
            sqlWhere = where.ToString();           
            // The rows are read straight from the view and are not tracked by the context, so
            // changing them and calling SaveChanges stores nothing.
            List<EvaluacionEmpleado3FiltroResultado> resultado = _contexto.Database.SqlQuery<EvaluacionEmpleado3FiltroResultado>(query.ToString() + where.ToString()).ToList();
            return resultado;
        }
        /// <summary>
        /// Carga los filtros de la lista.
        /// </summary>
        /// <param name="evaluacionEmpleado3Filtro"> -representa un objeto filtro </param>
        /// <param name="sqlWhere"> -representa el where en formato sql </param>
        /// <returns> lista de EvaluacionEmpleado3FiltroResultado </returns>
        public List<EvaluacionEmpleado3FiltroResultado> CargarFiltroEvaluadoRamaJudicial(EvaluacionEmpleado3Filtro evaluacionEmpleado3Filtro, out string sqlWhere)
        {            
            StringBuilder query = new StringBuilder();
            StringBuilder where = new StringBuilder();
            // Same filter scheme as CargarFiltroGerentes, against a different view and with two
            // extra columns, codevaluacionclase and codevaluaciontipo.
            query.Append("SELECT codevaluacion, codempleado, secuencia, evaluacion, empleado, codevaluador, evaluador, codevaluacionestado, evaluacionestado, codevaluacionclase, codevaluaciontipo");
            query.Append(" FROM EvaluadosRamaJudicial_VED");
            query.Append(" WHERE 1 = 1");
            if (evaluacionEmpleado3Filtro.CodEvaluacion.HasValue) where.Append(string.Format(" AND codevaluacion = {0}", evaluacionEmpleado3Filtro.CodEvaluacion));
            if (evaluacionEmpleado3Filtro.CodEmpleado.HasValue) where.Append(string.Format(" AND codempleado = {0}", evaluacionEmpleado3Filtro.CodEmpleado));
            if (evaluacionEmpleado3Filtro.CodEvaluador.HasValue) where.Append(string.Format(" AND codevaluador = {0}", evaluacionEmpleado3Filtro.CodEvaluador));
            if (evaluacionEmpleado3Filtro.CodEvaluacionEstado.HasValue) where.Append(string.Format(" AND codevaluacionestado = {0}", evaluacionEmpleado3Filtro.CodEvaluacionEstado));
            sqlWhere = where.ToString();
            List<EvaluacionEmpleado3FiltroResultado> resultado = _contexto.Database.SqlQuery<EvaluacionEmpleado3FiltroResultado>(query.ToString() + where.ToString()).ToList();
            return resultado;
        }

        /// <summary>
        /// Seleccion del EvaluacionEmpleado3.
        /// </summary>
        /// <param name="codEvaluacion"> -representa la columnasel CODEVALUACION </param>
        /// <param name="codEmpleado"> -representa la columnasel CODEMPLEADO </param>
        /// <param name="secuencia"> -representa la columnasel SECUENCIA </param>
        public EvaluacionEmpleado3_MED Seleccionar(decimal codEvaluacion,decimal codEmpleado,decimal secuencia)
        {

            // Looks up the three-part key and returns null when no row matches; Existe relies on
            // that null, while Actualizar, ActualizarEstado, ActualizarEvaluadosRamaJudicial and
            // Eliminar dereference the result and so need the row to exist.
            EvaluacionEmpleado3_MED resultado = _contexto.EvaluacionEmpleado3_MED
                .FirstOrDefault(x=>x.CODEVALUACION == codEvaluacion && x.CODEMPLEADO == codEmpleado && x.SECUENCIA == secuencia);
            return resultado;
        }

        /// <summary>
        /// Returns every row of one evaluation, across all employees and sequences; the list is
        /// empty when there are none.
        /// </summary>
        public List<EvaluacionEmpleado3_MED> SeleccionarLista(decimal codEvaluacion)
        {
            List<EvaluacionEmpleado3_MED> resultado = _contexto.EvaluacionEmpleado3_MED
                .Where(x => x.CODEVALUACION == codEvaluacion)
                .ToList();
            return resultado;
        }

        /// <summary>
        /// By default only rows with ACTIVO = 1 are returned; passing another value returns only
        /// rows with that flag.
        /// </summary>
        public List<EvaluacionEmpleadoRol_MED> SeleccionarEmpleadoRol(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal activo = 1)
        {
            List<EvaluacionEmpleadoRol_MED> resultado = _contexto.EvaluacionEmpleadoRol_MED
                .Where(x => x.CODEVALUACION == codEvaluacion && x.CODEMPLEADO == codEmpleado && x.SECUENCIA == secuencia && x.ACTIVO == activo)
                .ToList();
            return resultado;
        }

        public List<EvaluacionMotivoCambio_MED> SeleccionarMotivoCambio(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            List<EvaluacionMotivoCambio_MED> resultado = _contexto.EvaluacionMotivoCambio_MED
                .Where(x => x.CODEVALUACION == codEvaluacion && x.CODEMPLEADO == codEmpleado && x.SECUENCIA == secuencia)
                .ToList();
            return resultado;
        }

        /// <summary>
        /// True when Seleccionar finds the exact evaluation/employee/sequence key.
        /// </summary>
        public bool Existe(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3_MED = Seleccionar(codEvaluacion, codEmpleado, secuencia);
            return evaluacionEmpleado3_MED != null;
        }

        /// <summary>
        /// Ignores the sequence: true when the employee has any row in the evaluation whose state
        /// is not 9. The same state exclusion appears in the NOT EXISTS clauses of the candidate
        /// queries.
        /// </summary>
        public bool ExisteActivo(decimal codEvaluacion, decimal codEmpleado)
        {
            bool existe = _contexto.EvaluacionEmpleado3_MED
                .Any(x => x.CODEVALUACION == codEvaluacion && x.CODEMPLEADO == codEmpleado && x.CODEVALUACIONESTADO != 9);
            return existe;
        }

        #endregion

        #region "Transacciones"

        /// <summary>
        /// Insertar el EvaluacionEmpleado3.
        /// </summary>
        /// <param name="EvaluacionEmpleado3"> -representa un objeto EvaluacionEmpleado3 </param>
        public void Insertar(EvaluacionEmpleado3_MED evaluacionEmpleado3, bool validarSeguridad = true)
        {
            // The permission check runs before the entity is modified or added; passing false
            // skips it.
            if (validarSeguridad) Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "I");

            // Whatever evaluator and creation time the caller set are overwritten: the evaluator
            // is always stored as null and the creation time as the local server time.
            evaluacionEmpleado3.CODEVALUADOR = null;
            evaluacionEmpleado3.FECHACREACION = DateTime.Now;

            _contexto.EvaluacionEmpleado3_MED.Add(evaluacionEmpleado3);
            // The insert is saved immediately, so a failure here leaves the entity added to the
            // context.
            _contexto.SaveChanges();
        }

        public void InsertarEmpleadoRol(EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol, bool validarSeguridad = true)
        {
            // The check is skipped when validarSeguridad is false or when the instance was built
            // with esHumanoEL true.
            if (validarSeguridad && !this._esHumanoEL) Motor.Seguridad.Permiso("EvaluacionEmpleadoRol_TED", "I");

            _contexto.EvaluacionEmpleadoRol_MED.Add(evaluacionEmpleadoRol);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Actualizar el EvaluacionEmpleado3.
        /// </summary>
        /// <param name="EvaluacionEmpleado3"> -representa un objeto EvaluacionEmpleado3 </param>
        public void Actualizar(EvaluacionEmpleado3_MED evaluacionEmpleado3)
        {
            // This update always checks permission, unlike ActualizarEstado, which skips the check
            // under esHumanoEL.
            Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "U");

            // The stored row is loaded by the incoming object's key and only the fields below are
            // copied, so any other field changed on the argument is ignored.
            EvaluacionEmpleado3_MED eDB = Seleccionar(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO, evaluacionEmpleado3.SECUENCIA);


            // The evaluator is cleared on every update, as on insert.
            eDB.CODEVALUADOR = null;
            eDB.OBSERVACIONES = evaluacionEmpleado3.OBSERVACIONES;
            eDB.CODMOTIVOANULACION = evaluacionEmpleado3.CODMOTIVOANULACION;
            eDB.OBSERVACIONESANULACION = evaluacionEmpleado3.OBSERVACIONESANULACION;
            eDB.FECHAMODIFICACION = DateTime.Now;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Sets only the state and modification time of one row; the row must exist, or the
        /// assignment below throws.
        /// </summary>
        public void ActualizarEstado(decimal codEvaluacion,decimal codEmpleado,decimal secuencia , decimal codEvaluacionEstado)
        {
            if (!this._esHumanoEL)Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "U");

            EvaluacionEmpleado3_MED eDB = Seleccionar(codEvaluacion, codEmpleado, secuencia);
            eDB.CODEVALUACIONESTADO = codEvaluacionEstado;
            eDB.FECHAMODIFICACION = DateTime.Now;
            _contexto.SaveChanges();
        }

        public void ActualizarEmpleadoRol(EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol)
        {
            if (!this._esHumanoEL) Motor.Seguridad.Permiso("EvaluacionEmpleadoRol_TED", "U");

            // Finds the role row by its own identifier only; the evaluation, employee and sequence
            // on the argument are not used, and a missing identifier makes the following
            // assignment throw.
            EvaluacionEmpleadoRol_MED eDB = _contexto.EvaluacionEmpleadoRol_MED
                .FirstOrDefault(x => x.CODEVALUACIONEMPLEADOROL == evaluacionEmpleadoRol.CODEVALUACIONEMPLEADOROL);
            eDB.CODEMPLEADOROL = evaluacionEmpleadoRol.CODEMPLEADOROL;
            eDB.CALIFICACION1 = evaluacionEmpleadoRol.CALIFICACION1;
            eDB.CALIFICACION2 = evaluacionEmpleadoRol.CALIFICACION2;            
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Changes only OBSERVACIONES, leaving the role code and both grades as stored.
        /// </summary>
        public void ActualizarObservacionesEmpleadoRol(EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol)
        {
            if (!this._esHumanoEL) Motor.Seguridad.Permiso("EvaluacionEmpleadoRol_TED", "U");

            EvaluacionEmpleadoRol_MED eDB = _contexto.EvaluacionEmpleadoRol_MED
                .FirstOrDefault(x => x.CODEVALUACIONEMPLEADOROL == evaluacionEmpleadoRol.CODEVALUACIONEMPLEADOROL);
            eDB.OBSERVACIONES = evaluacionEmpleadoRol.OBSERVACIONES;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Sets ACTIVO on every role row of the key that has the given CODEVALUACIONROL, whatever
        /// its current value; when none match, SaveChanges has nothing to write.
        /// </summary>
        public void ActualizarEstadoEmpleadoRol(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvaluacionRol,decimal activo)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleadoRol_TED", "U");

            List<EvaluacionEmpleadoRol_MED> listEmpleadoRol = _contexto.EvaluacionEmpleadoRol_MED
                .Where(x => x.CODEVALUACION == codEvaluacion && x.CODEMPLEADO == codEmpleado && x.SECUENCIA == secuencia && x.CODEVALUACIONROL == codEvaluacionRol)
                .ToList();

            // The entities are tracked, so setting the property in memory is enough for
            // SaveChanges to emit the updates.
            listEmpleadoRol.ForEach(x => x.ACTIVO = activo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Eliminar el EvaluacionEmpleado3.
        /// </summary>
        /// <param name="codEvaluacion"> -representa la columnasel CODEVALUACION </param>
        /// <param name="codEmpleado"> -representa la columnasel CODEMPLEADO </param>
        /// <param name="secuencia"> -representa la columnasel SECUENCIA </param>
        public void Eliminar(decimal codEvaluacion,decimal codEmpleado,decimal secuencia)
        {
            // Needs the row to exist: Seleccionar returns null otherwise and Remove is called with
            // that null.
            Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "D");
            EvaluacionEmpleado3_MED eDB = Seleccionar(codEvaluacion, codEmpleado, secuencia);
            _contexto.EvaluacionEmpleado3_MED.Remove(eDB);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Removes every row of the evaluation, all employees and sequences. RemoveRange enumerates
        /// the query, so the rows are loaded before their deletes are sent.
        /// </summary>
        public void Eliminar(decimal codEvaluacion)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "D");
            IQueryable<EvaluacionEmpleado3_MED> lista = _contexto.EvaluacionEmpleado3_MED
                .Where(x => x.CODEVALUACION == codEvaluacion);
            _contexto.EvaluacionEmpleado3_MED.RemoveRange(lista);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Deletes only the active rows (ACTIVO = 1) of this key, because it reuses
        /// SeleccionarEmpleadoRol with 1; inactive rows stay.
        /// </summary>
        public void EliminarEmpleadoRol(decimal codEvaluacion, decimal codEmpleado, decimal secuencia) 
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleadoRol_TED", "D");
            List<EvaluacionEmpleadoRol_MED> lista = SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia, 1);
            _contexto.EvaluacionEmpleadoRol_MED.RemoveRange(lista);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Unlike the keyed overload, this one deletes role rows of the evaluation regardless of
        /// ACTIVO.
        /// </summary>
        public void EliminarEmpleadoRol(decimal codEvaluacion)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleadoRol_TED", "D");
            IQueryable<EvaluacionEmpleadoRol_MED> lista = _contexto.EvaluacionEmpleadoRol_MED
                .Where(x => x.CODEVALUACION == codEvaluacion);
            _contexto.EvaluacionEmpleadoRol_MED.RemoveRange(lista);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Deletes all change-reason rows of the key; with none, nothing is removed.
        /// </summary>
        public void EliminarMotivoCambio(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            Motor.Seguridad.Permiso("EvaluacionMotivoCambio_TED", "D");
            List<EvaluacionMotivoCambio_MED> lista = SeleccionarMotivoCambio(codEvaluacion, codEmpleado, secuencia);
            _contexto.EvaluacionMotivoCambio_MED.RemoveRange(lista);
            _contexto.SaveChanges();
        }

        #endregion
        #region "Evaluacion Gerentes"

        /// <summary>
        /// Builds candidate manager rows that are not stored: one per employee whose links overlap
        /// [fechaIni, fechaFin] and match the scheme, contract level and post level lists, whose
        /// clipped service length passes the tiempoServicio test, and who has no row with a state
        /// other than 9 in this evaluation. codEmpleado 0 means every employee.
        /// </summary>
        public List<EvaluacionEmpleado3_MED> ObtenerGerentes(decimal codEvaluacion,decimal codEvaluacionEstado,DateTime fechaIni,DateTime fechaFin,decimal codEvaluacionMotivo,
                                                            string codEsquemaLista, string codNivelContratacionLista,decimal tiempoServicio,string codCargoNivelLista,decimal codEmpleado = 0)
        {
            StringBuilder query = new StringBuilder();
            // Evaluation, sequence 0, motive, state and creation time are emitted as constants, so
            // every row carries the caller's values and the shape that SqlQuery maps onto
            // EvaluacionEmpleado3_MED.
            query.Append("SELECT " + Motor.Sql.ConvNumber(codEvaluacion.ToString()) + " codevaluacion, t.codempleado, " + Motor.Sql.ConvNumber("0") + " secuencia, vd.numvinculacion, vd.vinculaciondet, " + Motor.Sql.ConvNumber(codEvaluacionMotivo.ToString()) + " codevaluacionmotivo, null codevaluador");
            query.Append(", t.fechaini, t.fechafin, " + Motor.Sql.ConvNumber(codEvaluacionEstado.ToString()) + " codevaluacionestado, " + Motor.Sql.Fecha(DateTime.Now) + " fechacreacion, null fechamodificacion, null observaciones");
            query.Append(", NULL codmotivoanulacion, NULL observacionesanulacion");
            query.Append(" FROM (");
            query.Append(" SELECT");
            query.Append(" vd.codempleado");
            // Per employee, the earliest start after clipping each link to the window. Example
            // with window days 10 to 300 and links starting on days 5 and 120: the clipped starts
            // are 10 and 120, so fechaini is 10.
            query.Append(" , MIN(CASE WHEN vd.fechaini > " + Motor.Sql.Fecha(fechaIni) + " THEN vd.fechaini ELSE " + Motor.Sql.Fecha(fechaIni) + " END) fechaini");
            // A link with no end counts as ending at fechaFin, and later ends are cut to fechaFin.
            // Example: links ending on day 100 and open-ended give 100 and 300, so fechafin is
            // 300.
            query.Append(" , MAX(CASE WHEN vd.fechafin IS NULL THEN " + Motor.Sql.Fecha(fechaFin) + " WHEN vd.fechafin < " + Motor.Sql.Fecha(fechaFin) + " THEN vd.fechafin ELSE " + Motor.Sql.Fecha(fechaFin) + " END) fechafin");
            // The latest start among the employee's matching links; the outer join uses it to pick
            // the link whose numvinculacion and vinculaciondet are returned.
            query.Append(" , MAX(vd.fechaini) fechainiref");
            query.Append("  FROM VinculacionDet_TPP vd");
            // The post is taken from codencargo when it is set and from codcargoempresa otherwise,
            // so the level filter applies to the post held in charge.
            query.Append(" INNER JOIN CargoEmpresa_TPP ce ON ce.codcargoempresa = CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo ELSE vd.codcargoempresa END");
            query.Append(" INNER JOIN Cargo_TPP c ON c.codcargo = ce.codcargo");
            query.Append(" WHERE vd.codesquema IN (" + ListaSql(codEsquemaLista) + ")");
            query.Append(" AND vd.codnivelcontratacion IN (" + ListaSql(codNivelContratacionLista) + ")");
            query.Append(" AND c.codcargonivel IN (" + ListaSql(codCargoNivelLista) + ")");
            query.Append(" AND vd.fechaini IS NOT NULL");
            query.Append(" AND vd.tiporeg IN (1, 2)");
            query.Append(" AND vd.fechaini <= " + Motor.Sql.Fecha(fechaFin));
            query.Append(" AND (vd.fechafin >= " + Motor.Sql.Fecha(fechaIni) + " OR vd.fechafin IS NULL)");            
            if (codEmpleado != 0) query.Append(string.Format(" AND vd.codempleado = {0}",codEmpleado));
            // Excludes employees already holding a row for this evaluation in any state other than
            // 9, so running it again does not propose them twice.
            query.Append(string.Format(" AND NOT EXISTS (SELECT 1 FROM EvaluacionEmpleado3_TED ee WHERE ee.codevaluacion = {0} AND ee.codempleado = vd.codempleado AND ee.codevaluacionestado <> 9)"
                            ,codEvaluacion));
            query.Append(" GROUP BY vd.codempleado");
            query.Append(" ) t");
            // Joins back to every VinculacionDet_TPP row of the employee; if several start on the
            // same latest date, each of them yields a row.
            query.Append(" INNER JOIN VinculacionDet_TPP vd ON vd.codempleado = t.codempleado");
            query.Append(" WHERE vd.fechaini = t.fechainiref");
            // The day count between the clipped dates comes from a database function, prefixed
            // with the engine's owner, and must exceed tiempoServicio.
            query.Append(string.Format(" AND {0}DIFERENCIADIAS_FRCL(t.fechaini, t.fechafin, 5) > {1}",Motor.Sql.Owner(),tiempoServicio));
            List<EvaluacionEmpleado3_MED> resultado = _contexto.Database.SqlQuery<EvaluacionEmpleado3_MED>(query.ToString()).ToList();
            return resultado;
        }
        #endregion
        #region "Evaluacio Evaluados Rama Judicial"
        /// <summary>
        /// Unlike ObtenerGerentes, this does not group: each matching link becomes its own
        /// candidate, so an employee can appear more than once, and no service-time minimum is
        /// applied. Each list filter is added only when its string is not empty.
        /// </summary>
        public List<EvaluacionEmpleado3_MED> ObtenerEvaluadosRamaJudicial(decimal codEvaluacion, decimal codEvaluacionEstado, DateTime fechaIni, DateTime fechaFin, decimal codEvaluacionMotivo,
        string codEsquemaLista, string codNombramientoLista, string codCargoTipoLista,string codCargoempresaLista, string codNaturalezaLista, decimal codEmpleado = 0)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT " + Motor.Sql.ConvNumber(codEvaluacion.ToString()) + " codevaluacion, vd.codempleado, " + Motor.Sql.ConvNumber("0") + " secuencia,vd.numvinculacion, vd.vinculaciondet, " + Motor.Sql.ConvNumber(codEvaluacionMotivo.ToString()) + " codevaluacionmotivo,null codevaluador");
            // Clips the start to the window. Example with window days 10 to 300: a link starting
            // on day 5 gives 10 and one starting on day 40 keeps 40.
            query.Append(", CASE WHEN vd.fechaini <= " + Motor.Sql.Fecha(fechaIni) + " THEN " + Motor.Sql.Fecha(fechaIni) + " ELSE vd.fechaini END fechaini");
            // An open or later end becomes fechaFin. Example: an end on day 350 or no end gives
            // 300, and an end on day 200 stays 200.
            query.Append(", CASE WHEN vd.fechafin IS NULL THEN " + Motor.Sql.Fecha(fechaFin) + " WHEN vd.fechafin >= " + Motor.Sql.Fecha(fechaFin) + " THEN  " + Motor.Sql.Fecha(fechaFin) + " ELSE vd.fechafin END fechafin");
            query.Append(", " + Motor.Sql.ConvNumber(codEvaluacionEstado.ToString()) + " codevaluacionestado, " + Motor.Sql.Fecha(DateTime.Now) + " fechacreacion, null fechamodificacion, null observaciones");
            query.Append(", NULL codmotivoanulacion, NULL observacionesanulacion");
            query.Append(" FROM VinculacionDet_TPP vd");
            query.Append(" INNER JOIN CargoEmpresa_TPP ce ON ce.codcargoempresa = CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo ELSE vd.codcargoempresa END");
            query.Append(" INNER JOIN Cargo_TPP c ON c.codcargo = ce.codcargo");
            query.Append(" WHERE 1 = 1");
            query.Append(" AND vd.tiporeg IN (1, 2)");
            query.Append(" AND vd.fechaini IS NOT NULL");      
            if (codEmpleado != 0) query.Append(string.Format(" AND vd.codempleado = {0}", codEmpleado));
            // Each filter is skipped only for an empty string; the lists are turned into SQL
            // values by ListaSql.
            if (codEsquemaLista != string.Empty) query.Append(" AND vd.codesquema IN (" + ListaSql(codEsquemaLista) + ")");
            if (codCargoempresaLista != string.Empty) query.Append(" AND ce.codcargoempresa IN (" + ListaSql(codCargoempresaLista) + ")");
            if (codCargoTipoLista != string.Empty) query.Append(" AND c.codcargotipo IN (" + ListaSql(codCargoTipoLista) + ")");
            if (codNaturalezaLista != string.Empty) query.Append(" AND vd.codsituacionlaboral IN (" + ListaSql(codNaturalezaLista) + ")");
            if (codNombramientoLista != string.Empty) query.Append(" AND vd.codnivelcontratacion IN (" + ListaSql(codNombramientoLista) + ")");
            query.Append(string.Format(" AND NOT EXISTS (SELECT 1 FROM EvaluacionEmpleado3_TED ee WHERE ee.codevaluacion = {0} AND ee.codempleado = vd.codempleado AND ee.codevaluacionestado <> 9)"
                            , codEvaluacion));
            query.Append(" AND vd.fechaini <= " + Motor.Sql.Fecha(fechaFin));
            query.Append(" AND (vd.fechafin >= " + Motor.Sql.Fecha(fechaIni) + " OR vd.fechafin IS NULL)");
            // Ordered by link start, so an employee with several links appears in date order.
            query.Append(" ORDER BY vd.fechaini");
            List<EvaluacionEmpleado3_MED> resultado = _contexto.Database.SqlQuery<EvaluacionEmpleado3_MED>(query.ToString()).ToList();
            return resultado;
        }

        /// <summary>
        /// Same as Actualizar except that OBSERVACIONESANULACION is not copied, so its stored value
        /// is kept.
        /// </summary>
        public void ActualizarEvaluadosRamaJudicial(EvaluacionEmpleado3_MED evaluacionEmpleado3)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "U");

            EvaluacionEmpleado3_MED eDB = Seleccionar(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO, evaluacionEmpleado3.SECUENCIA);


            eDB.CODEVALUADOR = null;
            eDB.OBSERVACIONES = evaluacionEmpleado3.OBSERVACIONES;
            eDB.CODMOTIVOANULACION = evaluacionEmpleado3.CODMOTIVOANULACION;
            eDB.FECHAMODIFICACION = DateTime.Now;

            _contexto.SaveChanges();
        }
        #endregion
        #region "Consultas Evaluciones - Humano MS"
        /// <summary>
        /// Finds the employee's link with the latest start on or before fechaFin among links whose
        /// labour situation and contract level are in the given lists, and returns its link
        /// numbers, or null if none qualifies.
        /// </summary>
        public VinculacionEvaluado ObtenerRegistroUnicoEvaluado(decimal codEmpleado, DateTime fechaFin, string codNombramientoBase, string codNaturalezaBase)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT vd2.numvinculacion, vd2.vinculaciondet");
            query.Append(" FROM (");
	        // The subquery yields at most one row, the employee's latest qualifying start date.
	        query.Append(" SELECT vd.codempleado, MAX(vd.fechaini) fechaini");
	        query.Append(" FROM VinculacionDet_TPP vd");
	        query.Append(" WHERE 1 = 1");
            query.Append(string.Format(" AND vd.codempleado = {0}",codEmpleado));
            query.Append(" AND vd.tiporeg IN (1, 2)");
            query.Append(" AND vd.fechaini IS NOT NULL");
            query.Append(" AND vd.codsituacionlaboral IN (" + ListaSql(codNaturalezaBase) + ")");
            query.Append(" AND vd.codnivelcontratacion IN (" + ListaSql(codNombramientoBase) + ")");
            query.Append(" AND vd.fechaini <= " + Motor.Sql.Fecha(fechaFin));
            query.Append(" GROUP BY vd.codempleado) vd");
            // The join back matches only on employee and start date, without the list filters, so
            // any link starting that day can be returned.
            query.Append(" INNER JOIN VinculacionDet_TPP vd2 ON vd2.codempleado = vd.codempleado AND vd2.fechaini = vd.fechaini");                  
            List<VinculacionEvaluado> listVinculacion = _contexto.Database.SqlQuery<VinculacionEvaluado>(query.ToString()).ToList();
            // Without an ORDER BY, when several links share that start date the one taken here is
            // whichever the database returns first.
            VinculacionEvaluado resultado = listVinculacion.FirstOrDefault();
            return resultado;
        }

        #endregion

        #region "Comunes"
        /// <summary>
        /// Turns a comma-separated list into SQL values. Example: " 7, 'A''B', 2.50" becomes "7,
        /// 'A''B', 2.50". A null or empty list gives an empty string, and any item that is neither
        /// quoted nor a number throws ArgumentException.
        /// </summary>
        private static string ListaSql(string lista)
        {
            if (string.IsNullOrEmpty(lista)) return string.Empty;
            List<string> valores = new List<string>();
            foreach (string item in lista.Split(','))
            {
                string valor = item.Trim();
                decimal numero;
                // Quoted items lose their outer quotes, doubled quotes are collapsed and then
                // every quote is doubled again, so 'A''B' and a bare inner quote both come out as
                // 'A''B'. Other items must parse as invariant-culture decimals and are written
                // back in invariant form.
                if (valor.Length >= 2 && valor.StartsWith("'") && valor.EndsWith("'"))
                    valores.Add("'" + valor.Substring(1, valor.Length - 2).Replace("''", "'").Replace("'", "''") + "'");
                else if (decimal.TryParse(valor, NumberStyles.Number, CultureInfo.InvariantCulture, out numero))
                    valores.Add(numero.ToString(CultureInfo.InvariantCulture));
                else
                    throw new ArgumentException("Valor de lista no valido: " + valor, "lista");
            }
            // Items are joined with ", ", ready to be placed inside an IN (...) clause.
            return string.Join(", ", valores);
        }

        /// <summary>
        /// Highest sequence stored for the evaluation and employee, or 0 when the employee has no
        /// row yet, since MAX over no rows returns NULL.
        /// </summary>
        public decimal ObtenerSecuenciaActual(decimal codEvaluacion, decimal codEmpleado)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT MAX(secuencia)");
            query.Append(" FROM EvaluacionEmpleado3_TED");
            query.Append(string.Format(" WHERE codevaluacion = {0}", codEvaluacion));
            query.Append(string.Format(" AND codempleado = {0}", codEmpleado));
            decimal? resultado = _contexto.Database.SqlQuery<decimal?>(query.ToString()).FirstOrDefault();
            if (resultado.HasValue) return resultado.Value;
            return 0;
        }

        /// <summary>
        /// Highest role-row identifier in the whole table, or 0 when the table is empty.
        /// </summary>
        public decimal ObtenerCodEvaluacionEmpleadoRolActual()
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT MAX(codevaluacionempleadorol)");
            query.Append(" FROM EvaluacionEmpleadoRol_TED");            
            decimal? resultado = _contexto.Database.SqlQuery<decimal?>(query.ToString()).FirstOrDefault();
            if (resultado.HasValue) return resultado.Value;
            return 0;
        }

        /// <summary>
        /// Joins one link to the employee, post and dependency; returns null when the link numbers
        /// match nothing.
        /// </summary>
        public EmpleadoInfoLaboral ObtenerInformacionLaboral(decimal numVinculacion, decimal vinculacionDet)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT e.codempleado, e.empleado, vd.numvinculacion, vd.vinculaciondet");
            query.Append(", ce.codcargoempresa, ce.cargoempresa");
            // The grade, post and dependency each prefer their "encargo" column when it is set, so
            // the result reflects the position held in charge.
            query.Append(", CASE WHEN vd.gradoencargo IS NOT NULL THEN vd.gradoencargo ELSE vd.grado END grado");
            query.Append(", d.coddependencia, d.dependenciaext dependencia");
            query.Append(" FROM VinculacionDet_TPP vd");
            query.Append(" INNER JOIN Empleado_VIPP e ON e.codempleado = vd.codempleado");
            query.Append(" INNER JOIN CargoEmpresa_TPP ce ON ce.codcargoempresa = CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo ELSE vd.codcargoempresa END");
            query.Append(" INNER JOIN Dependencia_VIEO d ON d.coddependencia = CASE WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo ELSE vd.coddependencia END");
            query.Append(string.Format(" WHERE vd.numvinculacion = {0}",numVinculacion));
            query.Append(string.Format(" AND vd.vinculaciondet = {0}", vinculacionDet));
            EmpleadoInfoLaboral resultado = _contexto.Database.SqlQuery<EmpleadoInfoLaboral>(query.ToString()).FirstOrDefault();
            return resultado;
        }

        /// <summary>
        /// Looks up the employee's active ('A') team entry; codempleadopadre is read as the
        /// evaluator, and the result is null when no active entry exists.
        /// </summary>
        public EquipoTrabajo ObtenerEvaluador(decimal codEmpleado)
        {
            StringBuilder query = new StringBuilder();
            // The employee code is echoed as a constant column so the result maps onto
            // EquipoTrabajo.
            query.Append("SELECT " + Motor.Sql.ConvNumber(codEmpleado.ToString()) + " codempleado, codempleadopadre");
            query.Append(" FROM EquipoTrabajo_TEO");
            query.Append(" WHERE estado = 'A'");
            query.Append(string.Format(" AND codempleado = {0}",codEmpleado));
            EquipoTrabajo resultado = _contexto.Database.SqlQuery<EquipoTrabajo>(query.ToString()).FirstOrDefault();
            return resultado;
        }

        /// <summary>
        /// Reverse of ObtenerEvaluador: every active team entry whose parent is this employee.
        /// </summary>
        public List<EquipoTrabajo> ObtenerSubAlternos(decimal codEmpleado)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT codempleado, " + Motor.Sql.ConvNumber(codEmpleado.ToString()) + " codempleadopadre");
            query.Append(" FROM EquipoTrabajo_TEO");
            query.Append(" WHERE estado = 'A'");
            query.Append(string.Format(" AND codempleadopadre = {0}", codEmpleado));
            List<EquipoTrabajo> resultado = _contexto.Database.SqlQuery<EquipoTrabajo>(query.ToString()).ToList();
            return resultado;
        }

        /// <summary>
        /// True when the employee appears in the managers view in a state other than 9 within an
        /// evaluation whose estado is 'A'.
        /// </summary>
        public bool EsEDGerenteEmpleado(decimal codEmpleado)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT 1");
            query.Append(" FROM EvaluacionGerentes_VED eg");
            query.Append(" INNER JOIN Evaluacion_TED e ON e.codevaluacion = eg.codevaluacion");
            query.Append(string.Format(" WHERE eg.codempleado = {0}", codEmpleado));
            query.Append(" AND eg.codevaluacionestado <> 9");
            query.Append(" AND e.estado = 'A'");
            int? resultado = _contexto.Database.SqlQuery<int?>(query.ToString()).FirstOrDefault();
            return resultado.HasValue;
        }

        /// <summary>
        /// True when the employee holds an active role row (activo = 1) in a managers-view
        /// evaluation with estado 'A'.
        /// </summary>
        public bool EsEDGerenteEvaluador(decimal codEmpleado)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT 1");
            query.Append(" FROM EvaluacionGerentes_VED eg");
            query.Append(" INNER JOIN Evaluacion_TED e ON e.codevaluacion = eg.codevaluacion");
            // Every condition sits in the ON clauses and the query has no WHERE, so the employee
            // and active-flag tests filter the join itself.
            query.Append(" INNER JOIN EvaluacionEmpleadoRol_TED eer");
            query.Append(" ON eer.codevaluacion = eg.codevaluacion");
            query.Append(" AND eer.codempleado = eg.codempleado");
            query.Append(" AND eer.secuencia = eg.secuencia");
            query.Append(string.Format(" AND eer.codempleadorol = {0}", codEmpleado));
            query.Append(" AND eer.activo = 1");
            query.Append(" AND e.estado = 'A'");
            int? resultado = _contexto.Database.SqlQuery<int?>(query.ToString()).FirstOrDefault();
            return resultado.HasValue;
        }

        /// <summary>
        /// Returns the full stored rows, through ee.*, for the employees the view assigns to this
        /// evaluator in the evaluation, leaving out state 9.
        /// </summary>
        public List<EvaluacionEmpleado3_MED> ObtenerGerentesXEvaluador(decimal codEvaluacion, decimal codEvaluador)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT ee.*");
            query.Append(" FROM EvaluacionGerentes_VED eg");
            query.Append(" INNER JOIN EvaluacionEmpleado3_TED ee");
            query.Append(" ON ee.codevaluacion = eg.codevaluacion");
            query.Append(" AND ee.codempleado = eg.codempleado");
            query.Append(" AND ee.secuencia = eg.secuencia");
            query.Append(" WHERE eg.codevaluacionestado <> 9");
            query.Append(string.Format(" AND eg.codevaluacion = {0}", codEvaluacion));
            query.Append(string.Format(" AND eg.codevaluador = {0}", codEvaluador));
            List<EvaluacionEmpleado3_MED> resultado = _contexto.Database.SqlQuery<EvaluacionEmpleado3_MED>(query.ToString()).ToList();
            return resultado;
        }

        /// <summary>
        /// True when an active team entry links codEmpleado to codEmpleadoPadre as parent.
        /// </summary>
        public bool EsEvaluador(decimal codEmpleado, decimal codEmpleadoPadre)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT 1");
            query.Append(" FROM EquipoTrabajo_TEO");
            query.Append(" WHERE estado = 'A'");
            query.Append(string.Format(" AND codempleado = {0}", codEmpleado));
            query.Append(string.Format(" AND codempleadopadre = {0}", codEmpleadoPadre));
            int? resultado = _contexto.Database.SqlQuery<int?>(query.ToString()).FirstOrDefault();
            return resultado.HasValue;
        }

        /// <summary>
        /// Returns the scale description whose range contains valor for the class and type, or null
        /// when no range matches.
        /// </summary>
        public string ObtenerEscala(decimal codEvaluacionClase,decimal codEvaluacionTipo,decimal valor)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT descripcion");
            query.Append(" FROM EvaluacionEscala_TED");
            query.Append(string.Format(" WHERE codevaluacionclase = {0}",codEvaluacionClase));
            query.Append(string.Format(" AND codevaluaciontipo = {0}",codEvaluacionTipo));
            // BETWEEN includes both limits: with ranges 0 to 60 and 60 to 80, a value of 60 falls
            // in both, and FirstOrDefault takes whichever row comes first.
            query.Append(" AND " + Motor.Sql.ConvNumber(valor.ToString()) + " BETWEEN valorinicial AND valorfinal");
            string resultado = _contexto.Database.SqlQuery<string>(query.ToString()).FirstOrDefault();
            return resultado;
        }
        #endregion
    }
}
