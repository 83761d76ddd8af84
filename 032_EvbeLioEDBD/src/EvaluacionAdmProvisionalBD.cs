/*
 * Reads and writes the rows of EvaluacionEmpleado3_TED, each keyed by evaluation, employee and
 * sequence, and finds the job-detail records of employees whose assignments overlap an
 * evaluation's period. Raw SQL runs through commands created by Motor on one connection the
 * instance owns. The SQL write methods check permissions and send before and after snapshots of
 * the row to Motor.Auditoria. A second group of methods works on EvaluacionEmpleado3_MED through a
 * BDContextoEvaluacionDesempeno context that is created and disposed on every call. Each raw SQL
 * method clears and rewrites the shared _command, so one instance handles one statement at a time.
 */
using EvbeLio.ED.BD.Contexto;
using EvbeLio.ED.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Text;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Subclass of BaseBD whose Motor supplies connections, commands, parameters, security checks
    /// and the audit trail for every method below.
    /// </summary>
    public class EvaluacionAdmProvisionalBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Connection created once in the constructor and shared by both command fields and by the
        /// command that DiasAusenciasEmpleado creates.
        /// </summary>
        IDbConnection _cnBD;
        /// <summary>
        /// General-purpose command reused by every raw SQL method, which each replace its text and
        /// clear its parameters first.
        /// </summary>
        IDbCommand _command;
        /// <summary>
        /// Separate command used only by the audit overload of Seleccionar, so an audit snapshot
        /// can run between composing a statement on _command and executing it.
        /// </summary>
        IDbCommand _commandAuditoria;

        /// <summary>
        /// Creates the connection first, because both commands are bound to it.
        /// </summary>
        public EvaluacionAdmProvisionalBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            _cnBD = this.Motor.CrearConnection();
            _command = this.Motor.CrearCommand(_cnBD);
            _commandAuditoria = this.Motor.CrearCommand(_cnBD);
        }

        /// <summary>
        /// With disposing true, the connection and both commands are disposed. The fields are set
        /// to null in every case before the base class runs its own disposal.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                _cnBD.Dispose();
                _command.Dispose();
                _commandAuditoria.Dispose();
            }

            _cnBD = null;
            _command = null;
            _commandAuditoria = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Checks the "S" permission for EvaluacionEmpleado3, loads the row matching the three-part
        /// key into a new table, and logs the serialized result to the audit trail under "PP"
        /// before returning it. When no row matches, the returned table has no rows.
        /// </summary>
        public DataTable Seleccionar(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
        {
            DataTable dt = new DataTable();

            Motor.Seguridad.Permiso("EvaluacionEmpleado3", "S");

            // Removes parameters left on the shared command by an earlier call before CrearParam
            // adds new ones for this statement.
            _command.Parameters.Clear();

            // Each CrearParam call returns placeholder text that is spliced into the WHERE clause,
            // so the key values travel as parameters rather than as literals.
            _command.CommandText = "SELECT codevaluacion, codempleado, secuencia, numvinculacion, vinculaciondet, " +
                                             "codevaluacionmotivo, codevaluador, fechaini, fechafin, codevaluacionestado, " +
                                             "fechacreacion, fechamodificacion " +
                                    "FROM EvaluacionEmpleado3_TED " +
                                   "WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                     " AND codempleado  = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                     " AND secuencia    = " + Motor.CrearParam(_command, "secuencia", secuencia);

            Motor.CargarDatos(dt, _command);

            var jsonSerialized = Motor.Auditoria.SerializarJson(dt);
            // The same table the caller receives is the one serialized for the trail, so the log
            // matches what was read.
            Motor.Auditoria.Pista("PP", "EvaluacionEmpleado3", "S", jsonSerialized);

            return dt;
        }

        /// <summary>
        /// Snapshot reader used by Insertar, Actualizar, ActualizarEvaluador and Eliminar. It runs
        /// on _commandAuditoria so the INSERT, UPDATE or DELETE text and parameters already placed
        /// on _command stay intact. It performs no permission check and writes no trail entry
        /// itself.
        /// </summary>
        public DataTable Seleccionar(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Boolean auditoriaConsulta)
        {
            DataTable dt = new DataTable();

            // The query runs unless the provider is OleDb and a transaction is active. A non-OleDb
            // provider runs it, and so does OleDb with no transaction. OleDb inside a transaction
            // skips it and returns the empty table, so the calling write method then serializes an
            // empty table for the trail.
            if (Motor.Certificado.ProveedorBD != EVROLIN.HG.BD.EnumProveedorBD.Oledb ||
                (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.Oledb && !Motor.TransaccionActiva))
            {
                _commandAuditoria.Parameters.Clear();

                _commandAuditoria.CommandText = "SELECT codevaluacion, codempleado, secuencia, numvinculacion, vinculaciondet, " +
                                                             "codevaluacionmotivo, codevaluador, fechaini, fechafin, codevaluacionestado, " +
                                                             "fechacreacion, fechamodificacion " +
                                                    "FROM EvaluacionEmpleado3_TED " +
                                                   "WHERE codevaluacion = " + Motor.CrearParam(_commandAuditoria, "codEvaluacion", codEvaluacion) +
                                                     " AND codempleado  = " + Motor.CrearParam(_commandAuditoria, "codEmpleado", codEmpleado) +
                                                     " AND secuencia    = " + Motor.CrearParam(_commandAuditoria, "secuencia", secuencia);

                Motor.CargarDatos(dt, _commandAuditoria);
            }

            return dt;
        }

        /// <summary>
        /// Inserts one row and then logs its stored state. codEvaluacionMotivo and codEvaluador are
        /// typed Object, so the caller chooses the exact value passed to CrearParam for those
        /// columns. fechamodificacion is not part of the insert.
        /// </summary>
        public void Insertar(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal numVinculacion, Decimal vinculacionDet, 
                             Object codEvaluacionMotivo, Object codEvaluador, DateTime fechaIni, DateTime fechaFin, Decimal codEvaluacionEstado, 
                             DateTime fechaCreacion, Boolean validarPermisos = true)
        {
            // Passing validarPermisos false skips both the table permission "I" and the
            // employee-specific PermisoEmpleado check. Execution and auditing proceed as usual.
            if (validarPermisos)
            {
                Motor.Seguridad.Permiso("EvaluacionEmpleado3", "I");
                Motor.Seguridad.PermisoEmpleado(codEmpleado);
            }

            // Clears leftover parameters so the eleven created below are the only ones on the
            // command.
            _command.Parameters.Clear();

            _command.CommandText = "INSERT INTO EvaluacionEmpleado3_TED (codevaluacion, codempleado, secuencia, numvinculacion, vinculaciondet, " +
                                                                        "codevaluacionmotivo, codevaluador, fechaini, fechafin, codevaluacionestado, " +
                                                                        "fechacreacion) " +
                                   "VALUES (" +
                                            Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) + ", " +
                                            Motor.CrearParam(_command, "codEmpleado", codEmpleado) + ", " +
                                            Motor.CrearParam(_command, "secuencia", secuencia) + ", " +
                                            Motor.CrearParam(_command, "numVinculacion", numVinculacion) + ", " +
                                            Motor.CrearParam(_command, "vinculacionDet", vinculacionDet) + ", " +
                                            Motor.CrearParam(_command, "codEvaluacionMotivo", codEvaluacionMotivo) + ", " +
                                            Motor.CrearParam(_command, "codEvaluador", codEvaluador) + ", " +
                                            Motor.CrearParam(_command, "fechaIni", fechaIni) + ", " +
                                            Motor.CrearParam(_command, "fechaFin", fechaFin) + ", " +
                                            Motor.CrearParam(_command, "codEvaluacionEstado", codEvaluacionEstado) + ", " +
                                            Motor.CrearParam(_command, "fechaCreacion", fechaCreacion) +
                                            ")";

            // The statement runs before the snapshot below, so the trail records the row as the
            // database stored it.
            Motor.EjecutarNoQuery(_command);

            // Reads the new row back through the audit overload and logs it under "ED" with action
            // "I" and no old image.
            var newJsonSerialized = Motor.Auditoria.SerializarJson(Seleccionar(codEvaluacion, codEmpleado, secuencia, true));
            Motor.Auditoria.Pista("ED", "EvaluacionEmpleado3", "I", newJsonSerialized);
        }

        /// <summary>
        /// Updates every non-key column except fechacreacion. The three key values appear only in
        /// the WHERE clause, so this method never changes a row's key. If no row matches, the
        /// UPDATE changes nothing and both snapshots come from the same empty lookup.
        /// </summary>
        public void Actualizar(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal numVinculacion, Decimal vinculacionDet,
                               Object codEvaluacionMotivo, Object codEvaluador, DateTime fechaIni, DateTime fechaFin, Decimal codEvaluacionEstado, DateTime fechaModificacion)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleado3", "U");

            _command.Parameters.Clear();

            _command.CommandText = "UPDATE EvaluacionEmpleado3_TED SET " +
                                         "numvinculacion       = " + Motor.CrearParam(_command, "numVinculacion", numVinculacion) + ", " +
                                         "vinculaciondet       = " + Motor.CrearParam(_command, "vinculacionDet", vinculacionDet) + ", " +
                                         "codevaluacionmotivo  = " + Motor.CrearParam(_command, "codEvaluacionMotivo", codEvaluacionMotivo) + ", " +
                                         "codevaluador         = " + Motor.CrearParam(_command, "codEvaluador", codEvaluador) + ", " +
                                         "fechaini             = " + Motor.CrearParam(_command, "fechaIni", fechaIni) + ", " +
                                         "fechafin             = " + Motor.CrearParam(_command, "fechaFin", fechaFin) + ", " +
                                         "codevaluacionestado  = " + Motor.CrearParam(_command, "codEvaluacionEstado", codEvaluacionEstado) + ", " +
                                         "fechamodificacion    = " + Motor.CrearParam(_command, "fechaModificacion", fechaModificacion) +
                                    " WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                    " AND codempleado  = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                    " AND secuencia    = " + Motor.CrearParam(_command, "secuencia", secuencia);

            // The old image is taken after the UPDATE has been composed but before it runs. This
            // works only because the audit Seleccionar uses _commandAuditoria. Moving this line
            // after the execution would log the new values as the old ones.
            var oldJsonSerialized = Motor.Auditoria.SerializarJson(Seleccionar(codEvaluacion, codEmpleado, secuencia, true));

            Motor.EjecutarNoQuery(_command);

            var newJsonSerialized = Motor.Auditoria.SerializarJson(Seleccionar(codEvaluacion, codEmpleado, secuencia, true));
            // Pista receives the new image first and the old image second.
            Motor.Auditoria.Pista("ED", "EvaluacionEmpleado3", "U", newJsonSerialized, oldJsonSerialized);
        }

        /// <summary>
        /// Follows the same sequence as Actualizar: compose, snapshot, execute, snapshot, log. It
        /// changes only codevaluador and fechamodificacion of the keyed row.
        /// </summary>
        public void ActualizarEvaluador(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codEvaluador, DateTime fechaModificacion)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleado3", "U");

            _command.Parameters.Clear();

            _command.CommandText = "UPDATE EvaluacionEmpleado3_TED SET " +
                                         "codevaluador = " + Motor.CrearParam(_command, "codEvaluador", codEvaluador) + ", " +
                                         "fechamodificacion = " + Motor.CrearParam(_command, "fechaModificacion", fechaModificacion) +
                                    " WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                    " AND codempleado = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                    " AND secuencia = " + Motor.CrearParam(_command, "secuencia", secuencia);

            var oldJsonSerialized = Motor.Auditoria.SerializarJson(Seleccionar(codEvaluacion, codEmpleado, secuencia, true));

            Motor.EjecutarNoQuery(_command);

            var newJsonSerialized = Motor.Auditoria.SerializarJson(Seleccionar(codEvaluacion, codEmpleado, secuencia, true));
            Motor.Auditoria.Pista("ED", "EvaluacionEmpleado3", "U", newJsonSerialized, oldJsonSerialized);
        }

        /// <summary>
        /// Deletes the keyed row after checking the "D" permission.
        /// </summary>
        public void Eliminar(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleado3", "D");

            _command.Parameters.Clear();

            _command.CommandText = "DELETE FROM EvaluacionEmpleado3_TED " +
                                    "WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                    " AND codempleado = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                    " AND secuencia = " + Motor.CrearParam(_command, "secuencia", secuencia);

            // The snapshot must precede the DELETE, because afterwards the row no longer exists.
            // It is the only image passed to Pista.
            var oldJsonSerialized = Motor.Auditoria.SerializarJson(Seleccionar(codEvaluacion, codEmpleado, secuencia, true));

            Motor.EjecutarNoQuery(_command);

            Motor.Auditoria.Pista("ED", "EvaluacionEmpleado3", "D", oldJsonSerialized);
        }

        #region
        /// <summary>
        /// Lists the detail records of employees who fit an evaluation but whose vinculación has no
        /// row in EvaluacionEmpleado3_TED for that evaluation. The three list arguments are
        /// comma-separated codes that narrow by contract level, job type and scheme. A null or
        /// blank list drops that filter.
        /// </summary>
        public DataTable ObtenerEvaluadosNoAsignados(Decimal codEvaluacion, String nivelContratacionLista, String cargoTipoLista, String esquemaLista, Decimal codEmpleado = -1)
        {
            // Each list is checked against the allowed characters before it is spliced into an IN
            // clause. Invalid text throws ArgumentException before any SQL is built.
            nivelContratacionLista = ValidarLista(nivelContratacionLista);
            cargoTipoLista = ValidarLista(cargoTipoLista);
            esquemaLista = ValidarLista(esquemaLista);

            DataTable dt = new DataTable();
            _command.Parameters.Clear();

            // Encargo columns override the base cargo, grado and dependencia when present. Dates
            // are clipped to the evaluation: if the evaluation runs day 1 to day 365, the employee
            // joined the company on day 40, and the detail ends on day 200, the row shows fechaini
            // 40 and fechafin 200. A detail with null fechafin takes the evaluation's end. The
            // subquery keeps only each employee's detail with the latest fechaini among type 1 or
            // 2 records that pass the same filters and overlap the evaluation period. The LEFT
            // JOIN with the IS NULL test drops vinculaciones that are already assigned.
            _command.CommandText = "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, " +
                                    "CASE WHEN e.fechaini >= v.fechaingresoempresa THEN e.fechaini " +
                                        "ELSE v.fechaingresoempresa END fechaini, " +
                                    "CASE WHEN e.fechafin <= vd.fechafin OR vd.fechafin IS NULL THEN e.fechafin " +
                                        "ELSE vd.fechafin END fechafin, " +
                                    "CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo " +
                                        "ELSE vd.codcargoempresa END codcargoempresa, " +
                                    "CASE WHEN vd.gradoencargo IS NOT NULL THEN vd.gradoencargo " +
                                        "ELSE vd.grado END grado, " +
                                    "CASE WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo " +
                                        "ELSE vd.coddependencia END coddependencia " +
                                    "FROM VinculacionDet_TPP vd INNER JOIN Vinculacion_TPP v " +
                                        "ON v.numvinculacion = vd.numvinculacion " +
                                    String.Format(" INNER JOIN Evaluacion_TED e ON e.codevaluacion = {0} ", codEvaluacion) +
                                    " LEFT JOIN EVALUACIONEMPLEADO3_TED EE ON EE.CODEVALUACION = E.CODEVALUACION AND EE.NUMVINCULACION = V.NUMVINCULACION " +
                                    "INNER JOIN CargoEmpresa_TPP ce " +
                                        "ON ce.codcargoempresa = (CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo ELSE vd.codcargoempresa END) " +
                                    "INNER JOIN Cargo_TPP c " +
                                        "ON c.codcargo = ce.codcargo " +
                                    "WHERE vd.tiporeg IN (1, 2) " + //CC-TIPOREGISTRO
                                    (String.IsNullOrWhiteSpace(nivelContratacionLista) ? String.Empty : " AND vd.codnivelcontratacion IN (" + nivelContratacionLista + ")") + " " +
                                    (String.IsNullOrWhiteSpace(cargoTipoLista) ? String.Empty : " AND c.codcargotipo IN (" + cargoTipoLista + ")") + " " +
                                    (String.IsNullOrWhiteSpace(esquemaLista) ? String.Empty : " AND vd.codesquema IN (" + esquemaLista + ")") + " " +
                                    "AND vd.fechaini IS NOT NULL " +
                                    "AND vd.fechaini = ( " +
                                        "SELECT MAX(vd2.fechaini) " +
                                        "FROM VinculacionDet_TPP vd2 " +
                                        "INNER JOIN CargoEmpresa_TPP ce2 " +
                                        "ON ce2.codcargoempresa = " +
                                        "(CASE WHEN vd2.codencargo IS NOT NULL THEN vd2.codencargo ELSE vd2.codcargoempresa END) " +
                                        "INNER JOIN Cargo_TPP c2 ON c2.codcargo = ce2.codcargo " +
                                        "WHERE vd2.codempleado = vd.codempleado " +
                                        "AND vd2.tiporeg IN (1, 2) " + //CC-TIPOREGISTRO
                                        (String.IsNullOrWhiteSpace(nivelContratacionLista) ? String.Empty : " AND vd2.codnivelcontratacion IN (" + nivelContratacionLista + ")") + " " +
                                        (String.IsNullOrWhiteSpace(cargoTipoLista) ? String.Empty : " AND c2.codcargotipo IN (" + cargoTipoLista + ")") + " " +
                                        (String.IsNullOrWhiteSpace(esquemaLista) ? String.Empty : " AND vd2.codesquema IN (" + esquemaLista + ")") + " " +
                                        "AND vd2.fechaini IS NOT NULL " +
                                        "AND vd2.fechaini <= e.fechafin " +
                                        "AND (vd2.fechafin >= e.fechaini OR vd2.fechafin IS NULL) " +
                                        ") " +
                                        " AND EE.CODEMPLEADO IS NULL ";

            // -1 is the sentinel for all employees. Any other value appends a filter on the outer
            // detail row.
            if (codEmpleado != -1)
            {
                _command.CommandText += String.Format(" AND vd.codempleado = {0}", codEmpleado);
            }

            // ORDER BY is appended last, after any employee filter, so the WHERE clause stays
            // complete.
            _command.CommandText += " ORDER BY codempleado, fechaini";

            Motor.CargarDatos(dt, _command);
            return dt;
        }

        /// <summary>
        /// Builds the same SQL text as ObtenerEvaluadosNoAsignados, with the same filters, the same
        /// exclusion of assigned vinculaciones, the same -1 sentinel and the same ordering. The
        /// same arguments therefore return the same rows.
        /// </summary>
        public DataTable ObtenerEvaluadosNoAsignadosTemporalesyProvisionales(Decimal codEvaluacion, String nivelContratacionLista, String cargoTipoLista, String esquemaLista, Decimal codEmpleado = -1)
        {
            // Same check as in the other queries: only digits, whitespace, commas and dots reach
            // the IN clauses.
            nivelContratacionLista = ValidarLista(nivelContratacionLista);
            cargoTipoLista = ValidarLista(cargoTipoLista);
            esquemaLista = ValidarLista(esquemaLista);

            DataTable dt = new DataTable();
            _command.Parameters.Clear();

            _command.CommandText = "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, " +
                                    "CASE WHEN e.fechaini >= v.fechaingresoempresa THEN e.fechaini " +
                                        "ELSE v.fechaingresoempresa END fechaini, " +
                                    "CASE WHEN e.fechafin <= vd.fechafin OR vd.fechafin IS NULL THEN e.fechafin " +
                                        "ELSE vd.fechafin END fechafin, " +
                                    "CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo " +
                                        "ELSE vd.codcargoempresa END codcargoempresa, " +
                                    "CASE WHEN vd.gradoencargo IS NOT NULL THEN vd.gradoencargo " +
                                        "ELSE vd.grado END grado, " +
                                    "CASE WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo " +
                                        "ELSE vd.coddependencia END coddependencia " +
                                    "FROM VinculacionDet_TPP vd INNER JOIN Vinculacion_TPP v " +
                                        "ON v.numvinculacion = vd.numvinculacion " +
                                    String.Format(" INNER JOIN Evaluacion_TED e ON e.codevaluacion = {0} ", codEvaluacion) +
                                    " LEFT JOIN EVALUACIONEMPLEADO3_TED EE ON EE.CODEVALUACION = E.CODEVALUACION AND EE.NUMVINCULACION = V.NUMVINCULACION " +
                                    "INNER JOIN CargoEmpresa_TPP ce " +
                                        "ON ce.codcargoempresa = (CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo ELSE vd.codcargoempresa END) " +
                                    "INNER JOIN Cargo_TPP c " +
                                        "ON c.codcargo = ce.codcargo " +
                                    "WHERE vd.tiporeg IN (1, 2) " + //CC-TIPOREGISTRO
                                    (String.IsNullOrWhiteSpace(nivelContratacionLista) ? String.Empty : " AND vd.codnivelcontratacion IN (" + nivelContratacionLista + ")") + " " +
                                    (String.IsNullOrWhiteSpace(cargoTipoLista) ? String.Empty : " AND c.codcargotipo IN (" + cargoTipoLista + ")") + " " +
                                    (String.IsNullOrWhiteSpace(esquemaLista) ? String.Empty : " AND vd.codesquema IN (" + esquemaLista + ")") + " " +
                                    "AND vd.fechaini IS NOT NULL " +
                                    "AND vd.fechaini = ( " +
                                        "SELECT MAX(vd2.fechaini) " +
                                        "FROM VinculacionDet_TPP vd2 " +
                                        "INNER JOIN CargoEmpresa_TPP ce2 " +
                                        "ON ce2.codcargoempresa = " +
                                        "(CASE WHEN vd2.codencargo IS NOT NULL THEN vd2.codencargo ELSE vd2.codcargoempresa END) " +
                                        "INNER JOIN Cargo_TPP c2 ON c2.codcargo = ce2.codcargo " +
                                        "WHERE vd2.codempleado = vd.codempleado " +
                                        "AND vd2.tiporeg IN (1, 2) " + //CC-TIPOREGISTRO
                                        (String.IsNullOrWhiteSpace(nivelContratacionLista) ? String.Empty : " AND vd2.codnivelcontratacion IN (" + nivelContratacionLista + ")") + " " +
                                        (String.IsNullOrWhiteSpace(cargoTipoLista) ? String.Empty : " AND c2.codcargotipo IN (" + cargoTipoLista + ")") + " " +
                                        (String.IsNullOrWhiteSpace(esquemaLista) ? String.Empty : " AND vd2.codesquema IN (" + esquemaLista + ")") + " " +
                                        "AND vd2.fechaini IS NOT NULL " +
                                        "AND vd2.fechaini <= e.fechafin " +
                                        "AND (vd2.fechafin >= e.fechaini OR vd2.fechafin IS NULL) " +
                                        ") " +
                                        " AND EE.CODEMPLEADO IS NULL ";

            // The employee filter applies only when codEmpleado is not the -1 default.
            if (codEmpleado != -1)
            {
                _command.CommandText += String.Format(" AND vd.codempleado = {0}", codEmpleado);
            }

            _command.CommandText += " ORDER BY codempleado, fechaini";

            Motor.CargarDatos(dt, _command);
            return dt;
        }

        /// <summary>
        /// Returns the absence days that the database function CALDIASAUSENCIAEVALUACION_FRED
        /// computes for one employee between two dates.
        /// </summary>
        public Decimal DiasAusenciasEmpleado(Decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {
            Decimal dias = 0;

            // This local command shadows the _command field, so any statement pending on the
            // shared command is left untouched. The using block disposes the local command.
            using (IDbCommand _command = Motor.CrearCommand(_cnBD))
            {
                try
                {
                    // Motor.Sql.Owner supplies the owner prefix for the function name and
                    // Motor.Sql.Fecha formats each date as SQL text. The call is selected FROM
                    // DUAL to yield a single row.
                    _command.CommandText = String.Format("SELECT {0}", Motor.Sql.Owner()) +
                                           String.Format("CALDIASAUSENCIAEVALUACION_FRED({0},", codEmpleado) +
                                           String.Format("{0},", Motor.Sql.Fecha(fechaIni)) +
                                           String.Format("{0}) DIAS ", Motor.Sql.Fecha(fechaFin)) +
                                           "FROM DUAL";

                    // The scalar goes through ToString and Decimal.Parse, so text that is not a
                    // valid number raises a FormatException to the caller.
                    dias = Decimal.Parse((Motor.LeerEscalar(_command, "0")).ToString());
                }
                catch
                {
                    // The catch rethrows with the original stack; its only effect is to pair with
                    // the finally below.
                    throw;
                }
                finally
                {
                    // Closes the connection shared with both command fields, on success and on
                    // failure alike.
                    _cnBD.Close();
                }
            }

            return dias;
        }

        /// <summary>
        /// Returns the current assignment of one employee whose vinculación has
        /// codvinculacionestado 1. Only details with an open end date are considered, and the row
        /// with the latest start date among those open type 1 or 2 details is kept. Encargo values
        /// replace the base cargo, grado and dependencia when present.
        /// </summary>
        public DataTable ObtenerDatosEvaluador(Decimal codEmpleado)
        {
            DataTable dt = new DataTable();
            _command.Parameters.Clear();

            // The subquery also filters by codEmpleado, so the MAX is computed over this one
            // employee's open details only.
            _command.CommandText = "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, " +
                                    "CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo " +
                                        "ELSE vd.codcargoempresa END codcargoempresa, " +
                                    "CASE WHEN vd.gradoencargo IS NOT NULL THEN vd.gradoencargo " +
                                        "ELSE vd.grado END grado, " +
                                    "CASE WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo " +
                                        "ELSE vd.coddependencia END coddependencia " +
                                    "FROM VinculacionDet_TPP vd INNER JOIN Vinculacion_TPP v " +
                                        "ON v.numvinculacion = vd.numvinculacion " +
                                    "INNER JOIN CargoEmpresa_TPP ce " +
                                        "ON ce.codcargoempresa = (CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo ELSE vd.codcargoempresa END) " +
                                    "INNER JOIN Cargo_TPP c " +
                                        "ON c.codcargo = ce.codcargo " +
                                    "WHERE vd.tiporeg IN (1, 2) " + //TIPO REGISTRO
                                    "AND v.codvinculacionestado = 1 " + //VINCULACIÓN ESTADO = EMPLEADO ACTIVO
                                    "AND vd.fechaini IS NOT NULL " +
                                    "AND vd.fechafin IS NULL " +
                                    "AND vd.fechaini = ( " +
                                        "SELECT MAX(vd2.fechaini) " +
                                        "FROM VinculacionDet_TPP vd2 " +
                                        "INNER JOIN CargoEmpresa_TPP ce2 " +
                                            "ON ce2.codcargoempresa = " +
                                            "(CASE WHEN vd2.codencargo IS NOT NULL THEN vd2.codencargo ELSE vd2.codcargoempresa END) " +
                                        "INNER JOIN Cargo_TPP c2 " +
                                            "ON c2.codcargo = ce2.codcargo " +
                                        "WHERE vd2.codempleado = vd.codempleado " +
                                        "AND vd2.tiporeg IN (1, 2) " + //TIPO REGISTRO
                                        "AND vd2.fechaini IS NOT NULL " +
                                        "AND vd2.fechafin IS NULL" +
                                        String.Format(" AND vd2.codempleado = {0}", codEmpleado) +
                                        " )";

            // The outer filter restricts the result to the same employee as the subquery.
            _command.CommandText += String.Format(" AND vd.codempleado = {0}", codEmpleado);
            _command.CommandText += " ORDER BY fechaini";

            Motor.CargarDatos(dt, _command);
            return dt;
        }

        /// <summary>
        /// Same selection, computed columns and latest-detail rule as ObtenerEvaluadosNoAsignados,
        /// but without the join to EvaluacionEmpleado3_TED. Employees are returned whether or not
        /// they are already assigned to the evaluation.
        /// </summary>
        public DataTable ObtenerEvaluados(Decimal codEvaluacion, String nivelContratacionLista, String cargoTipoLista, String esquemaLista, Decimal codEmpleado = -1)
        {
            // The lists are checked the same way as in the other queries before being placed in IN
            // clauses.
            nivelContratacionLista = ValidarLista(nivelContratacionLista);
            cargoTipoLista = ValidarLista(cargoTipoLista);
            esquemaLista = ValidarLista(esquemaLista);

            DataTable dt = new DataTable();
            _command.Parameters.Clear();

            _command.CommandText = "SELECT vd.codempleado, vd.numvinculacion, vd.vinculaciondet, " +
                                    "CASE WHEN e.fechaini >= v.fechaingresoempresa THEN e.fechaini " +
                                        "ELSE v.fechaingresoempresa END fechaini, " +
                                    "CASE WHEN e.fechafin <= vd.fechafin OR vd.fechafin IS NULL THEN e.fechafin " +
                                        "ELSE vd.fechafin END fechafin, " +
                                    "CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo " +
                                        "ELSE vd.codcargoempresa END codcargoempresa, " +
                                    "CASE WHEN vd.gradoencargo IS NOT NULL THEN vd.gradoencargo " +
                                        "ELSE vd.grado END grado, " +
                                    "CASE WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo " +
                                        "ELSE vd.coddependencia END coddependencia " +
                                    "FROM VinculacionDet_TPP vd INNER JOIN Vinculacion_TPP v " +
                                        "ON v.numvinculacion = vd.numvinculacion " +
                                    String.Format(" INNER JOIN Evaluacion_TED e ON e.codevaluacion = {0} ", codEvaluacion) +
                                    "INNER JOIN CargoEmpresa_TPP ce " +
                                        "ON ce.codcargoempresa = (CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo ELSE vd.codcargoempresa END) " +
                                    "INNER JOIN Cargo_TPP c " +
                                        "ON c.codcargo = ce.codcargo " +
                                    "WHERE vd.tiporeg IN (1, 2) " + //CC-TIPOREGISTRO
                                    (String.IsNullOrWhiteSpace(nivelContratacionLista) ? String.Empty : " AND vd.codnivelcontratacion IN (" + nivelContratacionLista + ")") + " " +
                                    (String.IsNullOrWhiteSpace(cargoTipoLista) ? String.Empty : " AND c.codcargotipo IN (" + cargoTipoLista + ")") + " " +
                                    (String.IsNullOrWhiteSpace(esquemaLista) ? String.Empty : " AND vd.codesquema IN (" + esquemaLista + ")") + " " +
                                    "AND vd.fechaini IS NOT NULL " +
                                    "AND vd.fechaini = ( " +
                                        "SELECT MAX(vd2.fechaini) " +
                                        "FROM VinculacionDet_TPP vd2 " +
                                        "INNER JOIN CargoEmpresa_TPP ce2 " +
                                        "ON ce2.codcargoempresa = " +
                                        "(CASE WHEN vd2.codencargo IS NOT NULL THEN vd2.codencargo ELSE vd2.codcargoempresa END) " +
                                        "INNER JOIN Cargo_TPP c2 ON c2.codcargo = ce2.codcargo " +
                                        "WHERE vd2.codempleado = vd.codempleado " +
                                        "AND vd2.tiporeg IN (1, 2) " + //CC-TIPOREGISTRO
                                        (String.IsNullOrWhiteSpace(nivelContratacionLista) ? String.Empty : " AND vd2.codnivelcontratacion IN (" + nivelContratacionLista + ")") + " " +
                                        (String.IsNullOrWhiteSpace(cargoTipoLista) ? String.Empty : " AND c2.codcargotipo IN (" + cargoTipoLista + ")") + " " +
                                        (String.IsNullOrWhiteSpace(esquemaLista) ? String.Empty : " AND vd2.codesquema IN (" + esquemaLista + ")") + " " +
                                        "AND vd2.fechaini IS NOT NULL " +
                                        "AND vd2.fechaini <= e.fechafin " +
                                        "AND (vd2.fechafin >= e.fechaini OR vd2.fechafin IS NULL) " +
                                        ") ";

            // -1 means no employee filter. Any other code narrows the result to that employee's
            // latest overlapping detail.
            if (codEmpleado != -1){
                _command.CommandText += String.Format(" AND vd.codempleado = {0}", codEmpleado);
            }

            _command.CommandText += " ORDER BY codempleado, fechaini";

            Motor.CargarDatos(dt, _command);
            return dt;
        }

        /// <summary>
        /// Returns null, empty or whitespace input unchanged, which callers treat as no filter.
        /// Other input must consist only of digits, whitespace, commas and dots. For example, "1,
        /// 2,3" passes, while "1;2" or "a" throws ArgumentException.
        /// </summary>
        private static String ValidarLista(String lista)
        {
            if (String.IsNullOrWhiteSpace(lista)) return lista;

            if (!System.Text.RegularExpressions.Regex.IsMatch(lista, @"^[\d\s,.]+$"))
                throw new ArgumentException("Lista de códigos no válida");

            return lista;
        }
        #endregion

        #region NUEVOS MÉTODOS

        /// <summary>
        /// Reads the secuencia column for an evaluation and employee through the shared command,
        /// passing 0 to LeerEscalar, and converts the result with Convert.ToDecimal.
        /// </summary>
        public Decimal ObtenerSecuenciaActual(Decimal codEvaluacion, Decimal codEmpleado)
        {
            _command.Parameters.Clear();

            _command.CommandText = "SELECT secuencia " +
                "FROM EvaluacionEmpleado3_TED " +
                "WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                " AND codempleado = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado);

            return Convert.ToDecimal(Motor.LeerEscalar(_command, 0));
        }

        /// <summary>
        /// Queries the EvaluacionEmpleado3_VED view for the given class and type plus any optional
        /// filters, and materializes the rows into EvaluacionEmpleado3FiltroResultado by column
        /// name. Through sqlWhere it also hands back the condition string it built, without the
        /// base SELECT, so the caller can reuse the same filters.
        /// </summary>
        public List<EvaluacionEmpleado3FiltroResultado> CargarFiltro(EvaluacionEmpleado3Filtro evaluacionEmpleado3Filtro, 
                                                                     Decimal codEvaluacionClase, Decimal codEvaluacionTipo,
                                                                     out String sqlWhere)
        {
            StringBuilder sqlQuery = new StringBuilder();
            StringBuilder sqlWhereConditions = new StringBuilder();

            List<EvaluacionEmpleado3FiltroResultado> listaFiltroResultado;

            //Consulta de Datos
            sqlQuery.Append("SELECT codevaluacion, codempleado, secuencia, evaluacion, empleado, codevaluador, evaluador, evaluacionestado");

            sqlQuery.Append(" FROM EvaluacionEmpleado3_VED");

            // "1 = 1" lets every condition be appended with a leading AND, whether or not optional
            // filters follow.
            sqlQuery.Append(" WHERE 1 = 1");

            // Class and type are always applied. For example, class 1, type 2 and a filter with
            // only CodEvaluacion 5 give " AND codevaluacionclase = 1 AND codevaluaciontipo = 2 AND
            // codevaluacion = 5".
            sqlWhereConditions.Append(String.Format(" AND codevaluacionclase = {0} AND codevaluaciontipo = {1}", codEvaluacionClase, codEvaluacionTipo));

            // Each nullable filter property adds its condition only when it has a value. Unset
            // properties leave the result unrestricted on that column.
            if (evaluacionEmpleado3Filtro.CodEvaluacion.HasValue)
                sqlWhereConditions.Append(String.Format(" AND codevaluacion = {0}", evaluacionEmpleado3Filtro.CodEvaluacion));

            if (evaluacionEmpleado3Filtro.CodEmpleado.HasValue)
                sqlWhereConditions.Append(String.Format(" AND codempleado = {0}", evaluacionEmpleado3Filtro.CodEmpleado));

            if (evaluacionEmpleado3Filtro.CodEvaluador.HasValue)
                sqlWhereConditions.Append(String.Format(" AND codevaluador = {0}", evaluacionEmpleado3Filtro.CodEvaluador));

            // The out parameter is set before the query runs, so it is assigned even if the query
            // then throws.
            sqlWhere = sqlWhereConditions.ToString();

            using (BDContextoEvaluacionDesempeno db = new BDContextoEvaluacionDesempeno(Motor))
            {
                // ToList runs the query inside the using block, before the context is disposed, so
                // the returned list is fully loaded.
                listaFiltroResultado = (db.Database.SqlQuery<EvaluacionEmpleado3FiltroResultado>(sqlQuery.ToString() + sqlWhereConditions.ToString())).ToList();
            }

            return listaFiltroResultado;
        }

        /// <summary>
        /// Returns the entity with the full three-part key, or null when none exists. The context
        /// is disposed before returning, so later changes to the entity are saved only if it is
        /// passed back to a write method such as Actualizar.
        /// </summary>
        public EvaluacionEmpleado3_MED SeleccionarModelo(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3_MED = null;

            using (BDContextoEvaluacionDesempeno db = new BDContextoEvaluacionDesempeno(Motor))
            {
                evaluacionEmpleado3_MED = db.EvaluacionEmpleado3_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion && 
                                                                                        x.CODEMPLEADO == codEmpleado && 
                                                                                        x.SECUENCIA == secuencia);
            }

            return evaluacionEmpleado3_MED;
        }

        /// <summary>
        /// True when the employee has any row in the evaluation, with any sequence, whose state is
        /// not 9. Rows in state 9 are ignored as if absent.
        /// </summary>
        public Boolean Existe(Decimal codEvaluacion, Decimal codEmpleado)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3_MED;

            using (BDContextoEvaluacionDesempeno db = new BDContextoEvaluacionDesempeno(Motor))
            {
                evaluacionEmpleado3_MED = db.EvaluacionEmpleado3_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion && 
                                                                                        x.CODEMPLEADO == codEmpleado && 
                                                                                        x.CODEVALUACIONESTADO != 9);
            }

            return evaluacionEmpleado3_MED != null;
        }

        /// <summary>
        /// True when the evaluation has at least one row, for any employee, whose state is not 9.
        /// </summary>
        public Boolean ValidarEvaluacion(Decimal codEvaluacion)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3_MED;

            using (BDContextoEvaluacionDesempeno db = new BDContextoEvaluacionDesempeno(Motor))
            {
                evaluacionEmpleado3_MED = db.EvaluacionEmpleado3_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion && 
                                                                                            x.CODEVALUACIONESTADO != 9);
            }

            return evaluacionEmpleado3_MED != null;
        }

        /// <summary>
        /// Checks the "I" permission under the name "EvaluacionEmpleado3_TED", unlike the SQL
        /// methods, which use "EvaluacionEmpleado3". It adds the entity and saves in a context of
        /// its own. No audit trail entry is written.
        /// </summary>
        public void Insertar(EvaluacionEmpleado3_MED evaluacionEmpleado3_MED)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "I");

            using (BDContextoEvaluacionDesempeno db = new BDContextoEvaluacionDesempeno(Motor))
            {
                db.EvaluacionEmpleado3_MED.Add(evaluacionEmpleado3_MED);
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Copies only the evaluator fields and fechamodificacion from the given entity onto the
        /// stored row. Every other property of the argument is ignored. Only the argument's three
        /// key values are used to find the row.
        /// </summary>
        public void Actualizar(EvaluacionEmpleado3_MED evaluacionEmpleado3_MED)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "U");

            using (BDContextoEvaluacionDesempeno db = new BDContextoEvaluacionDesempeno(Motor))
            {
                var evempleado3 = db.EvaluacionEmpleado3_MED.FirstOrDefault(x => x.CODEVALUACION == evaluacionEmpleado3_MED.CODEVALUACION && 
                                                                                 x.CODEMPLEADO == evaluacionEmpleado3_MED.CODEMPLEADO && 
                                                                                 x.SECUENCIA == evaluacionEmpleado3_MED.SECUENCIA);

                // A missing row raises ApplicationException, so nothing is saved in that case.
                if (evempleado3 == null) throw new ApplicationException("No se encuentra el empleado");

                evempleado3.CODEVALUADOR = evaluacionEmpleado3_MED.CODEVALUADOR;
                evempleado3.CARGOEVALUADOR = evaluacionEmpleado3_MED.CARGOEVALUADOR;
                evempleado3.GRADOEVALUADOR = evaluacionEmpleado3_MED.GRADOEVALUADOR;
                evempleado3.CODDEPENDENCIAEVALUADOR = evaluacionEmpleado3_MED.CODDEPENDENCIAEVALUADOR;
                evempleado3.DEPENDENCIAEVALUADOR = evaluacionEmpleado3_MED.DEPENDENCIAEVALUADOR;
                evempleado3.FECHAMODIFICACION = evaluacionEmpleado3_MED.FECHAMODIFICACION;

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Changes only numvinculacion, vinculaciondet and fechamodificacion of the stored row with
        /// the same key, and throws ApplicationException when the row does not exist.
        /// </summary>
        public void ActualizarVinculacionDet(EvaluacionEmpleado3_MED evaluacionEmpleado3_MED)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "U");

            using (BDContextoEvaluacionDesempeno db = new BDContextoEvaluacionDesempeno(Motor))
            {
                var evempleado3 = db.EvaluacionEmpleado3_MED.FirstOrDefault(x => x.CODEVALUACION == evaluacionEmpleado3_MED.CODEVALUACION && 
                                                                                 x.CODEMPLEADO == evaluacionEmpleado3_MED.CODEMPLEADO && 
                                                                                 x.SECUENCIA == evaluacionEmpleado3_MED.SECUENCIA);

                if (evempleado3 == null) throw new ApplicationException("No se encuentra el empleado");

                evempleado3.NUMVINCULACION = evaluacionEmpleado3_MED.NUMVINCULACION;
                evempleado3.VINCULACIONDET = evaluacionEmpleado3_MED.VINCULACIONDET;
                evempleado3.FECHAMODIFICACION = evaluacionEmpleado3_MED.FECHAMODIFICACION;

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Finds the keyed row and removes it, throwing ApplicationException when it does not
        /// exist. No audit trail entry is written.
        /// </summary>
        public void EliminarModelo(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "D");

            using (BDContextoEvaluacionDesempeno db = new BDContextoEvaluacionDesempeno(Motor))
            {
                var evempleado3 = db.EvaluacionEmpleado3_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion && 
                                                                                 x.CODEMPLEADO == codEmpleado && 
                                                                                 x.SECUENCIA == secuencia);

                if (evempleado3 == null) throw new ApplicationException("No se encuentra el empleado");

                db.EvaluacionEmpleado3_MED.Remove(evempleado3);
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Sets the state code and fechamodificacion of the keyed row. Unlike the other write
        /// methods, it calls no Motor.Seguridad.Permiso before changing data. A state of 9 makes
        /// Existe and ValidarEvaluacion disregard the row.
        /// </summary>
        public void CambiarEstado(Decimal codEvaluacion, Decimal codEmpleado, Decimal secuencia, Decimal codEvaluacionEstado, DateTime fechaModificacion)
        {
            using (BDContextoEvaluacionDesempeno db = new BDContextoEvaluacionDesempeno(Motor))
            {
                var evempleado3 = db.EvaluacionEmpleado3_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion && 
                                                                                 x.CODEMPLEADO == codEmpleado && 
                                                                                 x.SECUENCIA == secuencia);

                if (evempleado3 == null) throw new ApplicationException("No se encuentra el empleado");

                evempleado3.CODEVALUACIONESTADO = codEvaluacionEstado;
                evempleado3.FECHAMODIFICACION = fechaModificacion;

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the effective cargo, grado and dependencia of one detail row, with the encargo
        /// values taking precedence when they are not null. The returned table is empty when no
        /// detail matches the pair.
        /// </summary>
        public DataTable ObtenerVinculacionDet(Decimal numVinculacion, Decimal vinculacionDet)
        {
            DataTable dt = new DataTable();
            // Clears leftover parameters from earlier statements; this query itself adds none.
            _command.Parameters.Clear();

            _command.CommandText = "SELECT CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo ELSE vd.codcargoempresa END codcargoempresa, " +
                                           "CASE WHEN vd.gradoencargo IS NOT NULL THEN vd.gradoencargo ELSE vd.grado END grado, " +
                                           "CASE WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo ELSE vd.coddependencia END coddependencia " +
                                   "FROM VinculacionDet_TPP vd" +
                                   String.Format(" WHERE vd.numvinculacion = {0}", numVinculacion) +
                                   String.Format(" AND vd.vinculaciondet = {0}", vinculacionDet);

            Motor.CargarDatos(dt, _command);
            return dt;
        }
        #endregion

    }
}
