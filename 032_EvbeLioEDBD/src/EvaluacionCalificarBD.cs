/*
 * Reads and writes rating records: per-attribute ratings for an evaluation-role record and
 * per-behavior ratings under each of them. Single rows and lists are read through the entity
 * context. Joined views, earlier ratings, the largest stored keys and a consolidated score come
 * from raw SQL built with StringBuilder and mapped by column name through Database.SqlQuery.
 * Unless the instance was built with esHumanoEL true, each insert, update and delete first calls
 * Motor.Seguridad.Permiso with the table name and an operation letter, then saves at once. The
 * update methods load the tracked row through the matching selector and copy fields onto it.
 */
using EVROLIN.HG.BD;
using EvbeLio.ED.BD.Contexto;
using EvbeLio.ED.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Holds one entity context per instance, so rows read by its selectors are tracked by the same
    /// context that the update and delete methods save. Dispose the instance when done.
    /// </summary>
    public class EvaluacionCalificarBD : BaseBD
    {
        /// <summary>
        /// Created from Motor in the constructor and released in Dispose together with the context.
        /// </summary>
        private IDbConnection _connection;
        private BDContextoEvaluacionDesempeno _contexto;
        /// <summary>
        /// When true, every insert, update and delete skips the Motor.Seguridad.Permiso call. The
        /// default is false.
        /// </summary>
        private bool _esHumanoEL;

        public EvaluacionCalificarBD(Motor MotorBD, bool esHumanoEL = false) : base(MotorBD)
        {
            _connection = Motor.CrearConnection();
            _contexto = new BDContextoEvaluacionDesempeno(Motor);
            _esHumanoEL = esHumanoEL;
        }

        /// <summary>
        /// Managed objects are disposed only when disposing is true. Both fields are set to null in
        /// either case, so any later call on this instance throws NullReferenceException.
        /// base.Dispose runs last.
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

        /// <summary>
        /// Looks up a row by its own key and returns null when none exists. The update method for
        /// this table relies on it.
        /// </summary>
        public EvaCalEmpleadoRol_MED SeleccionarEvaCalEmpleadoRol(decimal codEvaCalEmpleadoRol)
        {
            EvaCalEmpleadoRol_MED modelo = _contexto.EvaCalEmpleadoRol_MED
                .FirstOrDefault(x =>
                    x.CODEVACALEMPLEADOROL == codEvaCalEmpleadoRol);

            return modelo;
        }

        /// <summary>
        /// Returns every rating row of one evaluation-role record, or an empty list when there are
        /// none.
        /// </summary>
        public List<EvaCalEmpleadoRol_MED> SeleccionarEvaCalEmpleadoRolLista(decimal codEvaluacionEmpleadoRol)
        {
            List<EvaCalEmpleadoRol_MED> listResultado = _contexto.EvaCalEmpleadoRol_MED
                .Where(x => x.CODEVALUACIONEMPLEADOROL == codEvaluacionEmpleadoRol)
                .ToList();

            return listResultado;
        }

        /// <summary>
        /// Matches on the evaluation-role record and the attribute together. If several rows match,
        /// the first one the query yields is returned; if none match, null.
        /// </summary>
        public EvaCalEmpleadoRol_MED SeleccionarEvaCalEmpleadoRol(
            decimal codEvaluacionEmpleadoRol, decimal codAtributo)
        {
            EvaCalEmpleadoRol_MED modelo = _contexto.EvaCalEmpleadoRol_MED
                .FirstOrDefault(x =>
                    x.CODEVALUACIONEMPLEADOROL == codEvaluacionEmpleadoRol
                    && x.CODATRIBUTO == codAtributo);

            return modelo;
        }

        /// <summary>
        /// The decimals are formatted straight into the SQL text. For example, 5, 100 and 2 with
        /// the default activo 1 give "WHERE eer.codevaluacion = 5 AND eer.codempleado = 100 AND
        /// eer.secuencia = 2 AND eer.activo = 1", so by default only active role rows are joined.
        /// The selected column names must match the model's properties for SqlQuery to fill them.
        /// </summary>
        public List<EvaCalEmpleadoRol_MED> SeleccionarEvaCalEmpleadoRol(
            decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal activo = 1)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ecer.codevacalempleadorol, ecer.codevaluacionempleadorol, ecer.codatributo, ecer.calificacion1, ecer.calificacion2, ecer.calificacion3");
            sb.Append(" FROM EvaCalEmpleadoRol_TED ecer");
            sb.Append(" INNER JOIN EvaluacionEmpleadoRol_TED eer ON eer.codevaluacionempleadorol = ecer.codevaluacionempleadorol");
            sb.Append(string.Format(" WHERE eer.codevaluacion = {0}", codEvaluacion));
            sb.Append(string.Format(" AND eer.codempleado = {0}", codEmpleado));
            sb.Append(string.Format(" AND eer.secuencia = {0}", secuencia));
            sb.Append(string.Format(" AND eer.activo = {0}", activo));

            List<EvaCalEmpleadoRol_MED> lisModelo = _contexto.Database.SqlQuery<EvaCalEmpleadoRol_MED>(
                sb.ToString()).ToList();

            return lisModelo;
        }

        /// <summary>
        /// Same query as the overload above, narrowed further to one evaluation role.
        /// </summary>
        public List<EvaCalEmpleadoRol_MED> SeleccionarEvaCalEmpleadoRol(
            decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvaluacionRol, decimal activo = 1)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ecer.codevacalempleadorol, ecer.codevaluacionempleadorol, ecer.codatributo, ecer.calificacion1, ecer.calificacion2, ecer.calificacion3");
            sb.Append(" FROM EvaCalEmpleadoRol_TED ecer");
            sb.Append(" INNER JOIN EvaluacionEmpleadoRol_TED eer ON eer.codevaluacionempleadorol = ecer.codevaluacionempleadorol");
            sb.Append(string.Format(" WHERE eer.codevaluacion = {0}", codEvaluacion));
            sb.Append(string.Format(" AND eer.codempleado = {0}", codEmpleado));
            sb.Append(string.Format(" AND eer.secuencia = {0}", secuencia));
            sb.Append(string.Format(" AND eer.codevaluacionrol = {0}", codEvaluacionRol));
            sb.Append(string.Format(" AND eer.activo = {0}", activo));

            List<EvaCalEmpleadoRol_MED> lisModelo = _contexto.Database.SqlQuery<EvaCalEmpleadoRol_MED>(
                sb.ToString()).ToList();

            return lisModelo;
        }

        /// <summary>
        /// Looks up a behavior rating by its own key and returns null when absent.
        /// ActualizarEvaCalEmpRolConducta depends on it.
        /// </summary>
        public EvaCalEmpRolConducta_MED SeleccionarEvaCalEmpRolConducta(decimal codEvaCalEmpRolConducta)
        {
            EvaCalEmpRolConducta_MED modelo = _contexto.EvaCalEmpRolConducta_MED
                .FirstOrDefault(x =>
                    x.CODEVACALEMPROLCONDUCTA == codEvaCalEmpRolConducta);

            return modelo;
        }

        /// <summary>
        /// Returns all behavior ratings under one attribute-rating row, or an empty list.
        /// </summary>
        public List<EvaCalEmpRolConducta_MED> SeleccionarEvaCalEmpRolConductaLista(decimal codEvaCalEmpleadoRol)
        {
            List<EvaCalEmpRolConducta_MED> listResultado = _contexto.EvaCalEmpRolConducta_MED
                .Where(x => x.CODEVACALEMPLEADOROL == codEvaCalEmpleadoRol)
                .ToList();

            return listResultado;
        }

        /// <summary>
        /// The permission check runs before the entity is added, so an exception from it leaves the
        /// context unchanged. SaveChanges writes the row immediately.
        /// </summary>
        public void InsertarEvaCalEmpleadoRol(EvaCalEmpleadoRol_MED evaCalEmpleadoRol)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalEmpleadoRol_TED", "I");

            _contexto.EvaCalEmpleadoRol_MED.Add(evaCalEmpleadoRol);
            _contexto.SaveChanges();
        }

        public void InsertarEvaCalEmpRolConducta(EvaCalEmpRolConducta_MED evaCalEmpRolConducta)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalEmpRolConducta_TED", "I");

            _contexto.EvaCalEmpRolConducta_MED.Add(evaCalEmpRolConducta);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Only the three rating fields are copied from the argument; its other fields are ignored.
        /// If no row has the argument's key, the lookup returns null and the first assignment
        /// throws NullReferenceException.
        /// </summary>
        public void ActualizarEvaCalEmpleadoRol(EvaCalEmpleadoRol_MED evaCalEmpleadoRol)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalEmpleadoRol_TED", "U");

            // The row is fetched through this context so the copied values land on a tracked
            // entity that SaveChanges will write, whether or not the argument is attached.
            EvaCalEmpleadoRol_MED modelo = SeleccionarEvaCalEmpleadoRol(evaCalEmpleadoRol.CODEVACALEMPLEADOROL);

            modelo.CALIFICACION1 = evaCalEmpleadoRol.CALIFICACION1;
            modelo.CALIFICACION2 = evaCalEmpleadoRol.CALIFICACION2;
            modelo.CALIFICACION3 = evaCalEmpleadoRol.CALIFICACION3;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Copies the parent key, the behavior code and the rating onto the tracked row. As with
        /// the attribute update, a missing key makes modelo2 null and the assignment throws.
        /// </summary>
        public void ActualizarEvaCalEmpRolConducta(EvaCalEmpRolConducta_MED modelo)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalEmpRolConducta_TED", "U");

            EvaCalEmpRolConducta_MED modelo2 = SeleccionarEvaCalEmpRolConducta(modelo.CODEVACALEMPROLCONDUCTA);

            modelo2.CODEVACALEMPLEADOROL = modelo.CODEVACALEMPLEADOROL;
            modelo2.CODCONDUCTA = modelo.CODCONDUCTA;
            modelo2.CALIFICACION1 = modelo.CALIFICACION1;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// The entity should be one obtained from this instance's context, since Entity Framework's
        /// Remove works on entities the context tracks.
        /// </summary>
        public void EliminarEvaCalEmpleadoRol(EvaCalEmpleadoRol_MED evaCalEmpleadoRol)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalEmpleadoRol_TED", "D");

            _contexto.EvaCalEmpleadoRol_MED.Remove(evaCalEmpleadoRol);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Permission is checked once for the whole list, even an empty one, and all removals are
        /// written in a single SaveChanges.
        /// </summary>
        public void EliminarEvaCalEmpRolConducta(List<EvaCalEmpRolConducta_MED> evaCalEmpRolConductaLista)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("EvaCalEmpRolConducta_TED", "D");

            _contexto.EvaCalEmpRolConducta_MED.RemoveRange(evaCalEmpRolConductaLista);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Reads the joined attribute view for one employee's evaluation and sequence.
        /// codEvaluacionRol and codEmpleadoRol left at 0 add no filter, so 0 cannot be used to
        /// match a real code of 0.
        /// </summary>
        public List<EvaluacionGerenteAtributo> CargarEvaluacionGerenteAtributo(
            decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codEvaluacionRol = 0, decimal codEmpleadoRol = 0, decimal activo = 1)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ega.codevaluacion, ega.codempleado, ega.secuencia, ega.codevaluacionestado");
            sb.Append(" , ega.codevaluacionempleadorol, ega.codempleadorol, ega.codevaluacionrol, ega.activo");
            sb.Append(" , ega.codatributo, ega.codatributogrupo, ega.codatributotipo, ega.atributo, ega.orden");
            // calificacion1 is selected here under the alias calificacionatributo1 and again on
            // the next line under its own name, so the model receives the same column in two
            // properties.
            sb.Append(" , ega.objetivos, ega.compromisos, ega.indicador, ega.fechaini, ega.fechafin, ega.peso, ega.aplica, ega.calificacionprogramada1, ega.calificacionprogramada2, ega.observaciones, ega.calificacion1 calificacionatributo1");
            sb.Append(" , ega.codevacalempleadorol, ega.calificacion1, ega.calificacion2, ega.calificacion3");
            sb.Append(" FROM EvaluacionGerenteAtributo_VED ega");
            sb.Append(string.Format(" WHERE ega.codevaluacion = {0}", codEvaluacion));
            sb.Append(string.Format(" AND ega.codempleado = {0}", codEmpleado));
            sb.Append(string.Format(" AND ega.secuencia = {0}", secuencia));
            sb.Append(string.Format(" AND ega.activo = {0}", activo));

            // Optional filters are appended only for nonzero values. Passing codEvaluacionRol 3
            // adds " AND ega.codevaluacionrol = 3".
            if (codEvaluacionRol != 0)
                sb.Append(string.Format(" AND ega.codevaluacionrol = {0}", codEvaluacionRol));

            if (codEmpleadoRol != 0)
                sb.Append(string.Format(" AND ega.codempleadorol = {0}", codEmpleadoRol));

            List<EvaluacionGerenteAtributo> lisModelo = _contexto.Database.SqlQuery<EvaluacionGerenteAtributo>(
                sb.ToString()).ToList();

            return lisModelo;
        }

        /// <summary>
        /// Returns the largest stored key, or 0 when the table is empty, because MAX then yields
        /// NULL.
        /// </summary>
        public decimal ObtenerCodEvaCalEmpleadoRol()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT MAX(codevacalempleadorol)");
            sb.Append(" FROM EvaCalEmpleadoRol_TED");

            decimal? codEvaCalEmpleadoRol = _contexto.Database.SqlQuery<decimal?>(
                sb.ToString()).FirstOrDefault();

            if (codEvaCalEmpleadoRol.HasValue)
                return codEvaCalEmpleadoRol.Value;
            else
                return 0;
        }

        /// <summary>
        /// The behavior table is joined only on the given attribute, so each behavior of that
        /// attribute is paired with each matching evaluation-role row. The two LEFT JOINs keep
        /// behaviors that have no rating yet; their ecerc columns come back null.
        /// </summary>
        public List<EvaCalEmpRolConducta> CargarEvaCalEmpRolConducta(
            decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo,
            decimal codEvaluacionRol, decimal codEmpleadoRol)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT c.codconducta, c.conducta, ecerc.codevacalemprolconducta, ecerc.codevacalempleadorol, ecerc.calificacion1");
            sb.Append(" FROM EvaluacionEmpleadoRol_TED eer");
            sb.Append(" INNER JOIN Conducta_TED c");
            sb.Append(string.Format(" ON c.codatributo = {0}", codAtributo));
            sb.Append(" LEFT JOIN EvaCalEmpleadoRol_TED ecer");
            sb.Append(" ON ecer.codevaluacionempleadorol = eer.codevaluacionempleadorol");
            sb.Append(" AND ecer.codatributo = c.codatributo");
            sb.Append(" LEFT JOIN EvaCalEmpRolConducta_TED ecerc");
            sb.Append(" ON ecerc.codevacalempleadorol = ecer.codevacalempleadorol");
            sb.Append(" AND ecerc.codconducta = c.codconducta");
            sb.Append(string.Format(" WHERE eer.codevaluacion = {0}", codEvaluacion));
            sb.Append(string.Format(" AND eer.codempleado = {0}", codEmpleado));
            sb.Append(string.Format(" AND eer.secuencia = {0}", secuencia));
            sb.Append(string.Format(" AND eer.codevaluacionrol = {0}", codEvaluacionRol));
            sb.Append(string.Format(" AND eer.codempleadorol = {0}", codEmpleadoRol));

            List<EvaCalEmpRolConducta> lisModelo = _contexto.Database.SqlQuery<EvaCalEmpRolConducta>(
                sb.ToString()).ToList();

            return lisModelo;
        }

        /// <summary>
        /// Finds this employee's rating for the attribute in another evaluation whose start date is
        /// earlier than the start date of the given evaluation. Rows where aplica is 1 qualify and
        /// rows in state 9 are left out.
        /// </summary>
        public decimal? ObtenerCalificacionAnterior(decimal codEvaluacion, decimal codEmpleado,
            decimal codAtributo, string campo = "calificacionatributo1")
        {
            // campo is concatenated into the SELECT list instead of being formatted as a value, so
            // it is first limited to a single identifier. Anything else throws ArgumentException
            // before any SQL is built.
            ValidarCampo(campo);

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ega." + campo);
            sb.Append(" FROM EvaluacionGerenteAtributo_VED ega");
            sb.Append(string.Format(" INNER JOIN Evaluacion_TED e ON e.codevaluacion = {0}", codEvaluacion));
            sb.Append(" WHERE ega.codevaluacionestado <> 9");
            sb.Append(" AND ega.aplica = 1");
            sb.Append(string.Format(" AND ega.codevaluacion <> {0}", codEvaluacion));
            sb.Append(string.Format(" AND ega.codempleado = {0}", codEmpleado));
            sb.Append(string.Format(" AND ega.codatributo = {0}", codAtributo));
            sb.Append(" AND ega.fechaini < e.fechaini");
            // The latest fechaini comes first, and within that date the highest secuencia, so
            // FirstOrDefault returns the most recent earlier rating. It returns null when no earlier
            // row exists or the column is null.
            sb.Append(" ORDER BY ega.fechaini DESC, ega.secuencia DESC");

            decimal? calificacion = _contexto.Database.SqlQuery<decimal?>(
                sb.ToString()).FirstOrDefault();


            return calificacion;
        }

        //Se obtiene la calificacion anterior del evaluador que registro en la secuencia anterior
        public decimal? ObtenerCalificacionEvaluadorAnterior(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codAtributo, string campo = "calificacionatributo1")
        {
            // Uses the same column check as ObtenerCalificacionAnterior. The query has no ORDER
            // BY, so if several rows match, FirstOrDefault takes whichever row the database
            // returns first. It returns null when nothing matches.
            ValidarCampo(campo);

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ega." + campo);
            sb.Append(" FROM EvaluacionGerenteAtributo_VED ega");
            sb.Append(string.Format(" WHERE ega.codevaluacion = {0}", codEvaluacion));
            sb.Append(string.Format(" AND ega.codempleado = {0}", codEmpleado));
            sb.Append(string.Format(" AND ega.secuencia = {0}", secuencia));
            sb.Append(string.Format(" AND ega.codatributo = {0}", codAtributo));
            // The role code 1 and activo 0 are fixed in the query, so only inactive rows of that
            // role are read.
            sb.Append(" AND ega.codevaluacionrol = 1");
            sb.Append(" AND ega.aplica = 1");
            sb.Append(" AND ega.activo = 0");

            decimal? calificacion = _contexto.Database.SqlQuery<decimal?>(
                sb.ToString()).FirstOrDefault();

            return calificacion;
        }

        //Se obtiene la calificacion anterior del evaluador en la conducta que registro en la secuencia anterior
        public decimal? ObtenerCalificacionConductaEvaluadorAnterior(decimal codEvaluacion, decimal codEmpleado,
            decimal secuencia, decimal codAtributo, decimal codConducta)
        {
            // The behavior rating is reached through the view's CODEVACALEMPLEADOROL, so a result
            // exists only if an attribute-rating row was saved for that sequence and a behavior
            // row under it. Otherwise the result is null.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ecerc.calificacion1");
            sb.Append(" FROM EvaluacionGerenteAtributo_VED ega");
            sb.Append(" INNER JOIN EvaCalEmpRolConducta_TED ecerc ON ecerc.CODEVACALEMPLEADOROL = ega.CODEVACALEMPLEADOROL");
            sb.Append(string.Format(" WHERE ega.codevaluacion = {0}", codEvaluacion));
            sb.Append(string.Format(" AND ega.codempleado = {0}", codEmpleado));
            sb.Append(string.Format(" AND ega.secuencia = {0}", secuencia));
            sb.Append(string.Format(" AND ega.codatributo = {0}", codAtributo));
            sb.Append(string.Format(" AND ecerc.codconducta = {0}", codConducta));
            sb.Append(" AND ega.codevaluacionrol = 1");
            sb.Append(" AND ega.aplica = 1");
            sb.Append(" AND ega.activo = 0");

            decimal? calificacion = _contexto.Database.SqlQuery<decimal?>(
                sb.ToString()).FirstOrDefault();

            return calificacion;
        }

        /// <summary>
        /// Same pattern as ObtenerCodEvaCalEmpleadoRol: the largest behavior-rating key, or 0 on an
        /// empty table.
        /// </summary>
        public decimal ObtenerCodEvaCalEmpRolConducta()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT MAX(codevacalemprolconducta)");
            sb.Append(" FROM EvaCalEmpRolConducta_TED");

            decimal? cod = _contexto.Database.SqlQuery<decimal?>(
                sb.ToString()).FirstOrDefault();

            if (cod.HasValue)
                return cod.Value;
            else
                return 0;
        }

        /// <summary>
        /// The inner query uses the employee's highest sequence not in state 9. For each competency
        /// attribute it sums the role ratings and the additional rating and carries that
        /// attribute's own rating. The outer query sets CalificacionConsolidada1 to calificacion1 *
        /// 80 / 100 and Calificacion2 to the average attribute rating rounded to one decimal, then
        /// calificacionconsolidada2 to Calificacion2 * 20 / 5. For example, calificacion1 90 and
        /// attribute ratings 4, 3 and 5 give 72, then 4.0 and 16. The result is null when no row
        /// matches.
        /// </summary>
        public CalificacionEvaluacion Calificacion(decimal codevaluacion, decimal codempleado)
        {
            // Each code is read from configuration with "0" as the default and parsed with
            // decimal.Parse, which throws FormatException if the stored text is not a number.
            decimal CODATRIBUTODESEMPENOLABOR = decimal.Parse(Motor.LeerConfiguracion(6209, "0"));
            decimal CODEVALUACIONCLASECONDUCTA = decimal.Parse(Motor.LeerConfiguracion(6206, "0"));
            decimal CODEVALUACIONTIPOUPS = decimal.Parse(Motor.LeerConfiguracion(6207, "0"));
            decimal CODATRIBUTOTIPOCOMPETENCIA = decimal.Parse(Motor.LeerConfiguracion(6214, "0"));

            StringBuilder sb = new StringBuilder();
            sb.Append(@"
                        SELECT " + Motor.Sql.ConvNumber("Porcentaje1") + @" Porcentaje1, " + Motor.Sql.ConvNumber("Porcentaje2") + @" Porcentaje2, " + Motor.Sql.ConvNumber("PorcentajeAdicional") + @" PorcentajeAdicional ,
                                    t.calificacion1 Calificacion1,                                    
                                    t.calificacionadicional CalificacionAdicional,
                                    (t.calificacion1 * porcentaje1 / 100) CalificacionConsolidada1, 
                                    (ROUND(SUM(T.CALIFICACIONatributo) / COUNT(T.CODATRIBUTO),1) * porcentaje2 / 5) calificacionconsolidada2,
                                    ROUND(SUM(T.CALIFICACIONatributo) / COUNT(T.CODATRIBUTO),1) Calificacion2
                FROM (
                        SELECT
                        ee.codempleado
                        , 80 porcentaje1, 20 porcentaje2, 5 porcentajeadicional
                        , SUM(eer.calificacion1) calificacion1                        
                        , SUM(ecer.calificacion2) calificacionadicional
                        ,eca.CODATRIBUTO
                        ,eca.CALIFICACION1 CALIFICACIONATRIBUTO
                        FROM EvaluacionEmpleado3_TED ee
                        INNER JOIN Evaluacion_TED e ON e.codevaluacion = ee.codevaluacion
                        INNER JOIN EvaluacionEmpleadoRol_TED eer
                         ON eer.codevaluacion = ee.codevaluacion
                         AND eer.codempleado = ee.codempleado
                         AND eer.secuencia = ee.secuencia
                         AND eer.activo = 1
                        LEFT JOIN EvaCalEmpleadoRol_TED ecer
                         ON ecer.codevaluacionempleadorol = eer.codevaluacionempleadorol
                         AND ecer.codatributo = " + CODATRIBUTODESEMPENOLABOR + @"
                        INNER JOIN EvaCalAtributo_TED eca ON ee.codevaluacion = eca.codevaluacion AND ee.codempleado = eca.codempleado
                        WHERE ee.codevaluacion = " + codevaluacion + @"
                        AND ee.codempleado = " + codempleado + @"
                        AND ee.secuencia = (SELECT MAX(ee2.secuencia) FROM EvaluacionEmpleado3_TED ee2 WHERE ee2.codevaluacion = ee.codevaluacion AND ee2.codempleado = ee.codempleado AND ee2.codevaluacionestado <> 9)
                        AND ee.codevaluacionestado <> 9
                        AND eer.activo = 1
                        AND e.codevaluacionclase = " + CODEVALUACIONCLASECONDUCTA + @"
                        AND e.codevaluaciontipo = " + CODEVALUACIONTIPOUPS + @"
                        AND eca.aplica = 1
                        AND eca.codatributotipo = " + CODATRIBUTOTIPOCOMPETENCIA + @"
                        GROUP BY ee.codempleado ,eca.CODATRIBUTO,eca.CALIFICACION1
                        ) t 
                            GROUP BY                             
                            T.porcentaje1,
                            T.porcentaje2,
                            T.porcentajeadicional,
                            T.calificacion1,                            
                            T.calificacionadicional");

            // The outer GROUP BY includes calificacion1 and calificacionadicional, so differing
            // sums across attributes would yield several rows. Only the first one is returned.
            CalificacionEvaluacion modelo = _contexto.Database.SqlQuery<CalificacionEvaluacion>(
                sb.ToString()).FirstOrDefault();

            return modelo;
        }

        /// <summary>
        /// Accepts a letter or underscore followed by letters, digits or underscores. For example,
        /// "calificacionatributo1" passes, while "ega.x", "a b" or an empty string throws. Null
        /// also throws.
        /// </summary>
        private static void ValidarCampo(string campo)
        {
            if (campo == null || !Regex.IsMatch(campo, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Nombre de campo no valido.", "campo");
        }
    }
}
