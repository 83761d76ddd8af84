/*
 * Stores one evidence record per attribute of an evaluated employee, and the files attached to
 * each evidence. Every record is keyed by evaluation, employee and sequence. Evidence rows go
 * through the Entity Framework context. File rows go through a single reusable command, and each
 * file method clears its parameters before rebuilding the SQL. New codes come from a two-step
 * pattern: ObtenerCodEvidencia or ObtenerCodArchivo returns the current maximum, or 0 when there
 * is none, and the caller adds one before calling the matching insert method.
 */
using EVROLIN.HG.BD;
using EvbeLio.ED.BD.Contexto;
using EvbeLio.ED.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Evidencias de los compromisos (atributos) de la evaluación de gerentes (EvaluacionEvidenciaPrc): una evidencia
    /// por atributo en EvaluacionEvidencia_TED (Entity Framework) y sus archivos en EvaEvidenciaArchivo_TED (comando con
    /// parámetros; la tabla no tiene entidad en el contexto).
    /// </summary>
    public class EvaluacionEvidenciaBD : BaseBD
    {
        /// <summary>
        /// Connection opened from Motor in the constructor; it exists only to host _command and is
        /// disposed together with it.
        /// </summary>
        private IDbConnection _cnBD;
        /// <summary>
        /// Shared by every file method, each of which clears Parameters and replaces CommandText,
        /// so calls on one instance must not overlap.
        /// </summary>
        private IDbCommand _command;
        /// <summary>
        /// Entity Framework context for the evidence rows; ActualizarEvidencia relies on its change
        /// tracking to write only the edited fields.
        /// </summary>
        private BDContextoEvaluacionDesempeno _contexto;

        public EvaluacionEvidenciaBD(Motor MotorBD) : base(MotorBD)
        {
            // The connection must exist before the command, because the command is created on it.
            _cnBD = Motor.CrearConnection();
            _command = Motor.CrearCommand(_cnBD);
            _contexto = new BDContextoEvaluacionDesempeno(Motor);
        }

        /// <summary>
        /// The fields are set to null whether or not disposing is true, so any method called after
        /// Dispose fails with a NullReferenceException.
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

        public EvaluacionEvidencia_MED SeleccionarEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codAtributo)
        {
            // Returns null when no row matches. The query has no ordering, so if two evidences
            // share the attribute, it does not fix which one is returned.
            return _contexto.EvaluacionEvidencia_MED.FirstOrDefault(x => x.CODEVALUACION == codEvaluacion
                                                                         && x.CODEMPLEADO == codEmpleado
                                                                         && x.SECUENCIA == secuencia
                                                                         && x.CODATRIBUTO == codAtributo);
        }

        /// <summary>
        /// El código de la evidencia del atributo, o 0 si aún no tiene.
        /// </summary>
        public decimal EvidenciasPorEmpleado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo)
        {
            // The non-nullable attribute code is widened to decimal? to reuse the nullable lookup.
            EvaluacionEvidencia_MED evidencia = SeleccionarEvidencia(codEvaluacion, codEmpleado, secuencia, codAtributo);

            // 0 means "no evidence yet" and cannot collide with a real code, because new codes
            // start at 1: with no rows ObtenerCodEvidencia returns 0, and the caller adds one.
            return evidencia == null ? 0 : evidencia.CODEVIDENCIA;
        }

        /// <summary>
        /// El último código de evidencia del evaluado (0 si no tiene); quien llama suma uno.
        /// </summary>
        public decimal ObtenerCodEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // The cast to decimal? makes Max over an empty set return null instead of throwing; ??
            // turns that into 0. The maximum spans all attributes of the evaluated employee, so
            // codes 1, 2 and 5 give 5 and the next evidence gets 6.
            return _contexto.EvaluacionEvidencia_MED.Where(x => x.CODEVALUACION == codEvaluacion
                                                                && x.CODEMPLEADO == codEmpleado
                                                                && x.SECUENCIA == secuencia)
                                                    .Select(x => (decimal?)x.CODEVIDENCIA).Max() ?? 0;
        }

        public void InsertarEvidencia(EvaluacionEvidencia_MED evaluacionEvidencia)
        {
            // Saved immediately; CODEVIDENCIA and the other key fields must already be set by the
            // caller.
            _contexto.EvaluacionEvidencia_MED.Add(evaluacionEvidencia);
            _contexto.SaveChanges();
        }

        public void ActualizarEvidencia(EvaluacionEvidencia_MED evaluacionEvidencia)
        {
            // The match is on the evidence code rather than on the attribute, so the attribute
            // itself can be changed below.
            EvaluacionEvidencia_MED registro = _contexto.EvaluacionEvidencia_MED.FirstOrDefault(x => x.CODEVALUACION == evaluacionEvidencia.CODEVALUACION
                                                                                                   && x.CODEMPLEADO == evaluacionEvidencia.CODEMPLEADO
                                                                                                   && x.SECUENCIA == evaluacionEvidencia.SECUENCIA
                                                                                                   && x.CODEVIDENCIA == evaluacionEvidencia.CODEVIDENCIA);
            // Nothing is saved when the evidence is missing.
            if (registro == null) throw new ApplicationException("No se encuentra la evidencia");

            // Only these five fields are copied; the key fields of the stored row are left as they
            // were.
            registro.EVIDENCIA = evaluacionEvidencia.EVIDENCIA;
            registro.RESPONSABLE = evaluacionEvidencia.RESPONSABLE;
            registro.FECHA = evaluacionEvidencia.FECHA;
            // Reassigning CODATRIBUTO moves the evidence to another attribute of the same
            // evaluation.
            registro.CODATRIBUTO = evaluacionEvidencia.CODATRIBUTO;
            registro.UBICACION = evaluacionEvidencia.UBICACION;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// El último código de archivo de la evidencia (0 si no tiene); quien llama suma uno.
        /// </summary>
        public decimal ObtenerCodArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia)
        {
            // Clears the parameters left by the previous call on the shared command.
            _command.Parameters.Clear();

            // MAX returns one row even when there are no files, with NULL as its value.
            _command.CommandText = "SELECT MAX(codarchivo) " +
                                     "FROM EvaEvidenciaArchivo_TED " +
                                    "WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                     " AND codempleado = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                     " AND secuencia = " + Motor.CrearParam(_command, "secuencia", secuencia) +
                                     " AND codevidencia = " + Motor.CrearParam(_command, "codEvidencia", codEvidencia);

            object codArchivo = Motor.LeerEscalar(_command, 0);

            // NULL becomes 0; for example, files 1 and 3 give 3, and the caller inserts file 4.
            return codArchivo == DBNull.Value ? 0 : Convert.ToDecimal(codArchivo);
        }

        public void InsertarEvidenciaArchivo(EvaEvidenciaArchivo_MED evaEvidenciaArchivo)
        {
            // Clears the parameters left by the previous call on the shared command.
            _command.Parameters.Clear();

            // The column list and the parameter list must stay in the same order. A null
            // RESPONSABLE is sent as DBNull.Value, because an ADO.NET parameter whose Value is
            // null is treated as not supplied rather than as SQL NULL.
            _command.CommandText = "INSERT INTO EvaEvidenciaArchivo_TED (codevaluacion, codempleado, secuencia, codevidencia, codarchivo, " +
                                                                        "nombre, archivo, kbytes, formato, responsable) " +
                                   "VALUES (" + Motor.CrearParam(_command, "codEvaluacion", evaEvidenciaArchivo.CODEVALUACION) + ", " +
                                                Motor.CrearParam(_command, "codEmpleado", evaEvidenciaArchivo.CODEMPLEADO) + ", " +
                                                Motor.CrearParam(_command, "secuencia", evaEvidenciaArchivo.SECUENCIA) + ", " +
                                                Motor.CrearParam(_command, "codEvidencia", evaEvidenciaArchivo.CODEVIDENCIA) + ", " +
                                                Motor.CrearParam(_command, "codArchivo", evaEvidenciaArchivo.CODARCHIVO) + ", " +
                                                Motor.CrearParam(_command, "nombre", evaEvidenciaArchivo.NOMBRE) + ", " +
                                                Motor.CrearParam(_command, "archivo", evaEvidenciaArchivo.ARCHIVO) + ", " +
                                                Motor.CrearParam(_command, "kbytes", evaEvidenciaArchivo.KBYTES) + ", " +
                                                Motor.CrearParam(_command, "formato", evaEvidenciaArchivo.FORMATO) + ", " +
                                                Motor.CrearParam(_command, "responsable", (object)evaEvidenciaArchivo.RESPONSABLE ?? DBNull.Value) + ")";

            // The affected row count is not checked.
            Motor.EjecutarNoQuery(_command);
        }

        public void EliminarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia, decimal codArchivo)
        {
            _command.Parameters.Clear();

            // All five codes must match, so the other files of the same evidence are left
            // untouched.
            _command.CommandText = "DELETE FROM EvaEvidenciaArchivo_TED " +
                                    "WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                     " AND codempleado = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                     " AND secuencia = " + Motor.CrearParam(_command, "secuencia", secuencia) +
                                     " AND codevidencia = " + Motor.CrearParam(_command, "codEvidencia", codEvidencia) +
                                     " AND codarchivo = " + Motor.CrearParam(_command, "codArchivo", codArchivo);

            Motor.EjecutarNoQuery(_command);
        }

        /// <summary>
        /// Los archivos de una evidencia (codArchivo dado: solo ese), con su contenido.
        /// </summary>
        private DataTable CargarArchivos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia, decimal? codArchivo)
        {
            // Shared by both SeleccionarEvidenciaArchivo overloads; unlike
            // ObtenerEvidenciaArchivosPorCompromiso, it also returns the file content column.
            DataTable dt = new DataTable();

            _command.Parameters.Clear();

            _command.CommandText = "SELECT codevaluacion, codempleado, secuencia, codevidencia, codarchivo, nombre, archivo, kbytes, formato, responsable " +
                                     "FROM EvaEvidenciaArchivo_TED " +
                                    "WHERE codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                     " AND codempleado = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                     " AND secuencia = " + Motor.CrearParam(_command, "secuencia", secuencia) +
                                     " AND codevidencia = " + Motor.CrearParam(_command, "codEvidencia", codEvidencia);

            // The optional file filter is appended before ORDER BY, because ORDER BY has to end
            // the statement.
            if (codArchivo.HasValue)
                _command.CommandText += " AND codarchivo = " + Motor.CrearParam(_command, "codArchivo", codArchivo.Value);

            // Rows come back in ascending file code, the same order in which codes are assigned.
            _command.CommandText += " ORDER BY codarchivo";

            Motor.CargarDatos(dt, _command);

            return dt;
        }

        public DataTable SeleccionarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia, decimal codArchivo)
        {
            // Returns at most the rows of this one file code; the table is empty when nothing
            // matches.
            return CargarArchivos(codEvaluacion, codEmpleado, secuencia, codEvidencia, codArchivo);
        }

        public DataTable SeleccionarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia)
        {
            // Passing null skips the file filter, so every file of the evidence is returned.
            return CargarArchivos(codEvaluacion, codEmpleado, secuencia, codEvidencia, null);
        }

        /// <summary>
        /// Los archivos de la evidencia de un compromiso, con los datos de la evidencia.
        /// </summary>
        public List<EvidenciaArchivoViewModel> ObtenerEvidenciaArchivosPorCompromiso(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia)
        {
            List<EvidenciaArchivoViewModel> lista = new List<EvidenciaArchivoViewModel>();
            DataTable dt = new DataTable();

            _command.Parameters.Clear();

            // The inner join returns no rows for an evidence that has no files, giving an empty
            // list. The evidence columns repeat on every file row, and the file content is not
            // selected.
            _command.CommandText = "SELECT ev.codevidencia, ev.fecha, ev.evidencia, ev.ubicacion, ar.responsable, ar.codarchivo, ar.nombre " +
                                     "FROM EvaluacionEvidencia_TED ev " +
                                    "INNER JOIN EvaEvidenciaArchivo_TED ar ON ar.codevaluacion = ev.codevaluacion AND ar.codempleado = ev.codempleado " +
                                          "AND ar.secuencia = ev.secuencia AND ar.codevidencia = ev.codevidencia " +
                                    "WHERE ev.codevaluacion = " + Motor.CrearParam(_command, "codEvaluacion", codEvaluacion) +
                                     " AND ev.codempleado = " + Motor.CrearParam(_command, "codEmpleado", codEmpleado) +
                                     " AND ev.secuencia = " + Motor.CrearParam(_command, "secuencia", secuencia) +
                                     " AND ev.codevidencia = " + Motor.CrearParam(_command, "codEvidencia", codEvidencia) +
                                    " ORDER BY ar.codarchivo";

            Motor.CargarDatos(dt, _command);

            // Produces one view model per file, each carrying its evidence's data.
            foreach (DataRow row in dt.Rows)
            {
                lista.Add(new EvidenciaArchivoViewModel()
                {
                    CodEvidencia = Convert.ToDecimal(row["codevidencia"]),
                    Fecha = row["fecha"] == DBNull.Value ? string.Empty : Convert.ToDateTime(row["fecha"]).ToShortDateString(),
                    Evidencia = row["evidencia"].ToString(),
                    Ubicacion = row["ubicacion"].ToString(),
                    Responsable = row["responsable"].ToString(),
                    CodArchivo = Convert.ToDecimal(row["codarchivo"]),
                    Nombre = row["nombre"].ToString()
                });
            }

            // Returns the list in ascending file order, empty when the evidence has no files.
            return lista;
        }
    }
}
