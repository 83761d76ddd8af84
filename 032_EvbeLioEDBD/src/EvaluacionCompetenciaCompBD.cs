/*
 * Reads and writes rows of table EvaluacionCompetenciaComp_TED through one connection and a set of
 * commands whose SQL is built once in the constructor. Insertar, Actualizar and Historizar set
 * parameter values on their command, run it through Motor, then build a text snapshot of the row
 * and pass it to Motor.Auditoria.Pista with action code I, U or D. Actualizar and Historizar first
 * re-read the row by key, so the audit can carry the values from before the change. The two query
 * methods fill the shared DataSet under one table name, which DataSource exposes to callers.
 */
using System;
using System.Data;
using System.Text;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Acceso a datos para EvaluacionCompetenciaComp_TED (competencias complementarias).
    /// </summary>
    public class EvaluacionCompetenciaCompBD : BaseBD
    {
        /// <summary>
        /// Shared DataSet that both query methods fill. DataSource reads from it.
        /// </summary>
        private EvaluacionConcertacionDS ds;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcHist;
        private IDbCommand dcSelPorConcertacion;
        /// <summary>
        /// One connection shared by every command, including the temporary one created in
        /// ObtenerCompetencia.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Adapter that runs dcSelPorConcertacion. Set its parameter values before each load.
        /// </summary>
        private IDbDataAdapter daDatos;

        /// <summary>
        /// Constructor de la clase EvaluacionCompetenciaCompBD.
        /// </summary>
        public EvaluacionCompetenciaCompBD(Motor MotorBD) : base(MotorBD)
        {
            ds = new EvaluacionConcertacionDS();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcHist = Motor.CrearCommand(cnBD);
            dcSelPorConcertacion = Motor.CrearCommand(cnBD);
            // dcSelParaEvidencia and daParaEvidencia are declared in the evidence region but are
            // created here with the other commands.
            dcSelParaEvidencia = Motor.CrearCommand(cnBD);
            // Each adapter wraps its select command, so the values set on that command with
            // ValorParam are the ones used when CargarDatos runs it.
            daDatos = Motor.CrearDataAdapter(dcSelPorConcertacion);
            daParaEvidencia = Motor.CrearDataAdapter(dcSelParaEvidencia);

            // The return value of each CrearParam call is spliced into the SQL as that column's
            // placeholder. The three date parameters are typed DbType.Date and the rest keep the
            // default type.
            dcIns.CommandText =
                "INSERT INTO EvaluacionCompetenciaComp_TED " +
                "(CodCompetencia, CodConcertacion, CodAtributo, Orden, Observacion, Estado, FechaCrea, UsuarioCrea, FechaModif, UsuarioModif, FechaElimina, UsuarioElimina) " +
                "VALUES (" +
                Motor.CrearParam(dcIns, "CodCompetencia") + "," +
                Motor.CrearParam(dcIns, "CodConcertacion") + "," +
                Motor.CrearParam(dcIns, "CodAtributo") + "," +
                Motor.CrearParam(dcIns, "Orden") + "," +
                Motor.CrearParam(dcIns, "Observacion") + "," +
                Motor.CrearParam(dcIns, "Estado") + "," +
                Motor.CrearParam(dcIns, "FechaCrea", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioCrea") + "," +
                Motor.CrearParam(dcIns, "FechaModif", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioModif") + "," +
                Motor.CrearParam(dcIns, "FechaElimina", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioElimina") + ")";

            // Changes only the attribute, order, observation and modification stamp.
            // CodConcertacion, Estado and the creation fields are never touched. The Estado='A'
            // filter means a historized row is left unchanged.
            dcUpd.CommandText =
                "UPDATE EvaluacionCompetenciaComp_TED SET " +
                "CodAtributo=" + Motor.CrearParam(dcUpd, "CodAtributo") + "," +
                "Orden=" + Motor.CrearParam(dcUpd, "Orden") + "," +
                "Observacion=" + Motor.CrearParam(dcUpd, "Observacion") + "," +
                "FechaModif=" + Motor.CrearParam(dcUpd, "FechaModif", DbType.Date) + "," +
                "UsuarioModif=" + Motor.CrearParam(dcUpd, "UsuarioModif") +
                " WHERE CodCompetencia=" + Motor.CrearParam(dcUpd, "CodCompetencia") + " AND Estado='A'";

            // Soft delete: marks the row with Estado 'H' and stamps the deletion fields instead of
            // removing it. Because of the Estado='A' filter, a second call on the same key changes
            // nothing in the table.
            dcHist.CommandText =
                "UPDATE EvaluacionCompetenciaComp_TED SET " +
                "Estado='H'," +
                "FechaElimina=" + Motor.CrearParam(dcHist, "FechaElimina", DbType.Date) + "," +
                "UsuarioElimina=" + Motor.CrearParam(dcHist, "UsuarioElimina") +
                " WHERE CodCompetencia=" + Motor.CrearParam(dcHist, "CodCompetencia") + " AND Estado='A'";

            // A null Orden sorts as 99, and ties break by CodCompetencia. Example: Orden values 2,
            // null and 5 come back as 2, 5, null.
            dcSelPorConcertacion.CommandText =
                "SELECT CodCompetencia, CodConcertacion, CodAtributo, Orden, Observacion, Estado, " +
                "FechaCrea, UsuarioCrea, FechaModif, UsuarioModif, FechaElimina, UsuarioElimina " +
                "FROM EvaluacionCompetenciaComp_TED " +
                "WHERE CodConcertacion=" + Motor.CrearParam(dcSelPorConcertacion, "CodConcertacion") + " AND Estado='A' " +
                "ORDER BY (CASE WHEN ORDEN IS NULL THEN 99 ELSE ORDEN END), CodCompetencia";

            // Joins the concertation header (a) to its complementary competencies (b) and to
            // ATRIBUTO_TEO (c) to add the attribute text. Both a and b must be active. A row whose
            // CodAtributo has no match in ATRIBUTO_TEO is dropped by the inner join. A null ORDEN
            // sorts as 999999, which puts it after every smaller order.
            dcSelParaEvidencia.CommandText =
                "SELECT b.CODCOMPETENCIA, b.CODCONCERTACION, b.CODATRIBUTO, c.ATRIBUTO, b.ORDEN " +
                "FROM EVALUACIONCONCERTACION_TED a " +
                "INNER JOIN EVALUACIONCOMPETENCIACOMP_TED b ON b.CODCONCERTACION = a.CODCONCERTACION " +
                "INNER JOIN ATRIBUTO_TEO c ON b.CODATRIBUTO = c.CODATRIBUTO " +
                "WHERE a.CODEVALUACION = " + Motor.CrearParam(dcSelParaEvidencia, "CodEvaluacion") +
                " AND a.CODEMPLEADO = " + Motor.CrearParam(dcSelParaEvidencia, "CodEmpleado") +
                " AND a.SECUENCIA = " + Motor.CrearParam(dcSelParaEvidencia, "Secuencia") +
                " AND a.ESTADO = 'A' " +
                " AND b.ESTADO = 'A'" +
                " ORDER BY COALESCE(b.ORDEN, 999999), b.CODCOMPETENCIA";
        }

        /// <summary>
        /// Dispose de la clase EvaluacionCompetenciaCompBD.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            // Commands, the connection and the DataSet are disposed only on the explicit-dispose
            // path. The fields are cleared in both paths before the base class runs.
            if (disposing)
            {
                if (cnBD != null) cnBD.Dispose();
                if (ds != null) ds.Dispose();
                if (dcIns != null) dcIns.Dispose();
                if (dcUpd != null) dcUpd.Dispose();
                if (dcHist != null) dcHist.Dispose();
                if (dcSelPorConcertacion != null) dcSelPorConcertacion.Dispose();
                if (dcSelParaEvidencia != null) dcSelParaEvidencia.Dispose();
            }

            cnBD = null;
            ds = null;
            dcIns = null;
            dcUpd = null;
            dcHist = null;
            dcSelPorConcertacion = null;
            dcSelParaEvidencia = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Obtiene el DataTable de competencias complementarias cargadas.
        /// </summary>
        public DataTable DataSource
        {
            // Returns the table loaded by whichever query method ran last.
            get { return ds.Tables["EvaluacionCompetenciaComp_TED"]; }
        }

        /// <summary>
        /// Consulta las competencias complementarias activas de una concertacion.
        /// </summary>
        public void SeleccionarPorConcertacion(decimal codConcertacion)
        {
            // The value must be set before CargarDatos, because the adapter executes
            // dcSelPorConcertacion as it stands.
            Motor.ValorParam(dcSelPorConcertacion, "CodConcertacion", codConcertacion);
            Motor.CargarDatos(ds, daDatos, "EvaluacionCompetenciaComp_TED");
        }

        /// <summary>
        /// Inserta una nueva competencia complementaria.
        /// </summary>
        public decimal Insertar(
            decimal codConcertacion,
            decimal codAtributo,
            object orden,
            object observacion,
            string usuarioCrea)
        {
            // The new key comes from Motor.SecuenciaCodigo before the insert and is returned to
            // the caller. The single timestamp ahora is written to both the row and the audit
            // text.
            decimal codCompetencia = Motor.SecuenciaCodigo("EVALUACIONCOMPETENCIACOMP_TED", "CODCOMPETENCIA");
            DateTime ahora = DateTime.Now;

            Motor.ValorParam(dcIns, "CodCompetencia", codCompetencia);
            Motor.ValorParam(dcIns, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcIns, "CodAtributo", codAtributo);
            // orden and observacion are object so that a caller can pass either a value or null. A
            // null is sent as DBNull and stored as NULL.
            Motor.ValorParam(dcIns, "Orden", orden ?? DBNull.Value);
            Motor.ValorParam(dcIns, "Observacion", observacion ?? DBNull.Value);
            // New rows start active with Estado 'A', which makes them visible to every query here
            // that filters on Estado='A'. The modification and deletion stamps start as NULL.
            Motor.ValorParam(dcIns, "Estado", "A");
            Motor.ValorParam(dcIns, "FechaCrea", ahora);
            Motor.ValorParam(dcIns, "UsuarioCrea", usuarioCrea);
            Motor.ValorParam(dcIns, "FechaModif", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioModif", DBNull.Value);
            Motor.ValorParam(dcIns, "FechaElimina", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioElimina", DBNull.Value);

            // The audit entry below is written only after this call returns.
            Motor.EjecutarNoQuery(dcIns);

            // The audit text is built from the arguments, not re-read from the database. The null
            // modification and deletion fields render as empty values.
            string detalleNuevo = FormatearDetalleNuevo(
                codCompetencia,
                codConcertacion,
                codAtributo,
                orden,
                observacion,
                "A",
                ahora,
                usuarioCrea,
                null,
                null,
                null,
                null);

            // Audit text is capped at 2000 characters. For example, a 2300-character detail keeps
            // its first 2000.
            detalleNuevo = LimitarLongitud(detalleNuevo, 2000);

            Motor.Auditoria.Pista(
                codCompetencia,
                "ED",
                "EvaluacionCompetenciaComp",
                "I",
                detalleNuevo);

            return codCompetencia;
        }

        /// <summary>
        /// Actualiza una competencia complementaria existente.
        /// </summary>
        public void Actualizar(
            decimal codCompetencia,
            decimal codAtributo,
            object orden,
            object observacion,
            string usuarioModif)
        {
            // Read before the update, so the snapshot holds the values from before the change. The
            // result is null when no row has this key.
            DataRow drAnterior = ObtenerCompetencia(codCompetencia);
            DateTime ahora = DateTime.Now;

            Motor.ValorParam(dcUpd, "CodCompetencia", codCompetencia);
            Motor.ValorParam(dcUpd, "CodAtributo", codAtributo);
            Motor.ValorParam(dcUpd, "Orden", orden ?? DBNull.Value);
            Motor.ValorParam(dcUpd, "Observacion", observacion ?? DBNull.Value);
            Motor.ValorParam(dcUpd, "FechaModif", ahora);
            Motor.ValorParam(dcUpd, "UsuarioModif", usuarioModif);

            Motor.EjecutarNoQuery(dcUpd);

            string detalleNuevo;
            // With a prior row, the new snapshot combines stored columns the update does not
            // change (concertation, state, creation and deletion stamps) with the new values.
            // Without one, the unknown fields fall back to 0 or empty, for example
            // "CodConcertacion=0 Estado=".
            if (drAnterior != null)
            {
                detalleNuevo = FormatearDetalleNuevo(
                    ConvertirDecimal(drAnterior, "CODCOMPETENCIA"),
                    ConvertirDecimal(drAnterior, "CODCONCERTACION"),
                    codAtributo,
                    orden,
                    observacion,
                    ConvertirTexto(drAnterior, "ESTADO"),
                    ConvertirFecha(drAnterior, "FECHACREA"),
                    ConvertirTexto(drAnterior, "USUARIOCREA"),
                    ahora,
                    usuarioModif,
                    ConvertirFecha(drAnterior, "FECHAELIMINA"),
                    ConvertirTexto(drAnterior, "USUARIOELIMINA"));
            }
            else
            {
                detalleNuevo = FormatearDetalleNuevo(
                    codCompetencia,
                    decimal.Zero,
                    codAtributo,
                    orden,
                    observacion,
                    string.Empty,
                    null,
                    string.Empty,
                    ahora,
                    usuarioModif,
                    null,
                    string.Empty);
            }

            // When the key was not found, the "before" audit text is an explanatory message
            // instead of a field list.
            string detalleAnterior = drAnterior != null
                ? FormatearDetalleAnterior(drAnterior)
                : "No se encontró valor anterior para CodCompetencia=" + codCompetencia.ToString();

            detalleNuevo = LimitarLongitud(detalleNuevo, 2000);
            detalleAnterior = LimitarLongitud(detalleAnterior, 2000);

            // Update entries carry both the new and the previous detail, unlike inserts.
            Motor.Auditoria.Pista(
                codCompetencia,
                "ED",
                "EvaluacionCompetenciaComp",
                "U",
                detalleNuevo,
                detalleAnterior);
        }

        /// <summary>
        /// Historiza (soft delete) una competencia complementaria.
        /// </summary>
        public void Historizar(decimal codCompetencia, string usuarioElimina)
        {
            // As in Actualizar, the row is read before the change so the previous values can be
            // audited.
            DataRow drAnterior = ObtenerCompetencia(codCompetencia);
            DateTime ahora = DateTime.Now;

            Motor.ValorParam(dcHist, "CodCompetencia", codCompetencia);
            Motor.ValorParam(dcHist, "FechaElimina", ahora);
            Motor.ValorParam(dcHist, "UsuarioElimina", usuarioElimina);

            Motor.EjecutarNoQuery(dcHist);

            // The new snapshot is the stored row shown with Estado H and FechaElimina set to
            // ahora. If the row was missing, it records only the key and state.
            string detalleNuevo = drAnterior != null
                ? FormatearDetalleNuevo(
                    ConvertirDecimal(drAnterior, "CODCOMPETENCIA"),
                    ConvertirDecimal(drAnterior, "CODCONCERTACION"),
                    ConvertirDecimal(drAnterior, "CODATRIBUTO"),
                    ConvertirValorOrden(drAnterior["ORDEN"]),
                    ConvertirValorObservacion(drAnterior["OBSERVACION"]),
                    "H",
                    ConvertirFecha(drAnterior, "FECHACREA"),
                    ConvertirTexto(drAnterior, "USUARIOCREA"),
                    ConvertirFecha(drAnterior, "FECHAMODIF"),
                    ConvertirTexto(drAnterior, "USUARIOMODIF"),
                    ahora,
                    usuarioElimina)
                : " CodCompetencia=" + codCompetencia.ToString() + " Estado=H";
            string detalleAnterior = drAnterior != null
                ? FormatearDetalleAnterior(drAnterior)
                : "No se encontró valor anterior para CodCompetencia=" + codCompetencia.ToString();

            detalleNuevo = LimitarLongitud(detalleNuevo, 2000);
            detalleAnterior = LimitarLongitud(detalleAnterior, 2000);

            // Soft deletes are audited with action code "D", even though the row stays in the
            // table.
            Motor.Auditoria.Pista(
                codCompetencia,
                "ED",
                "EvaluacionCompetenciaComp",
                "D",
                detalleNuevo,
                detalleAnterior);
        }

        #region Consulta para Evidencia
        private IDbCommand dcSelParaEvidencia;
        private IDbDataAdapter daParaEvidencia;

        /// <summary>
        /// Carga en el DataSet local las competencias complementarias activas de una evaluacion, empleado y secuencia.
        /// </summary>
        public void SeleccionarParaEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // All three keys must be set. Together they select one concertation header through the
            // join on table a.
            Motor.ValorParam(dcSelParaEvidencia, "CodEvaluacion", codEvaluacion);
            Motor.ValorParam(dcSelParaEvidencia, "CodEmpleado", codEmpleado);
            Motor.ValorParam(dcSelParaEvidencia, "Secuencia", secuencia);
            // The rows are placed under the same table name that SeleccionarPorConcertacion uses.
            // After this call, the columns come from the evidence query: ATRIBUTO is included and
            // the audit stamps are absent.
            Motor.CargarDatos(ds, daParaEvidencia, "EvaluacionCompetenciaComp_TED");
        }
        #endregion

        #region Metodos Privados de Auditoria

        private DataRow ObtenerCompetencia(decimal codCompetencia)
        {
            // Uses its own DataSet and command rather than the shared ds, so an audit lookup does
            // not replace what DataSource shows to callers.
            DataSet dsTemp = new DataSet();
            IDbCommand dcSelTemp = null;
            IDbDataAdapter daTemp = null;

            try
            {
                dcSelTemp = Motor.CrearCommand(cnBD);
                // There is no Estado filter, so both active and historized rows are found.
                dcSelTemp.CommandText =
                    "SELECT CodCompetencia, CodConcertacion, CodAtributo, Orden, Observacion, Estado, " +
                    "FechaCrea, UsuarioCrea, FechaModif, UsuarioModif, FechaElimina, UsuarioElimina " +
                    "FROM EvaluacionCompetenciaComp_TED " +
                    "WHERE CodCompetencia=" + Motor.CrearParam(dcSelTemp, "CodCompetencia");

                daTemp = Motor.CrearDataAdapter(dcSelTemp);

                Motor.ValorParam(dcSelTemp, "CodCompetencia", codCompetencia);
                Motor.CargarDatos(dsTemp, daTemp, "EvaluacionCompetenciaComp_TED");

                // Returns the first row, because CodCompetencia is expected to identify a single
                // row. A missing table or zero rows gives null.
                if (dsTemp.Tables["EvaluacionCompetenciaComp_TED"] != null &&
                    dsTemp.Tables["EvaluacionCompetenciaComp_TED"].Rows.Count > 0)
                {
                    return dsTemp.Tables["EvaluacionCompetenciaComp_TED"].Rows[0];
                }

                return null;
            }
            finally
            {
                // Runs on both the return path and the exception path. The adapter is not disposed
                // here.
                if (dcSelTemp != null) dcSelTemp.Dispose();
                if (dsTemp != null) dsTemp.Dispose();
            }
        }

        private string FormatearDetalleAnterior(DataRow dr)
        {
            // Reuses the same layout as the new snapshot, so the before and after audit texts line
            // up field by field.
            return FormatearDetalleNuevo(
                ConvertirDecimal(dr, "CODCOMPETENCIA"),
                ConvertirDecimal(dr, "CODCONCERTACION"),
                ConvertirDecimal(dr, "CODATRIBUTO"),
                ConvertirValorOrden(dr["ORDEN"]),
                ConvertirValorObservacion(dr["OBSERVACION"]),
                ConvertirTexto(dr, "ESTADO"),
                ConvertirFecha(dr, "FECHACREA"),
                ConvertirTexto(dr, "USUARIOCREA"),
                ConvertirFecha(dr, "FECHAMODIF"),
                ConvertirTexto(dr, "USUARIOMODIF"),
                ConvertirFecha(dr, "FECHAELIMINA"),
                ConvertirTexto(dr, "USUARIOELIMINA"));
        }

        /// <summary>
        /// Produces space-separated Name=value pairs in a fixed order, with a leading space. Null
        /// or DBNull values become empty. Example: keys 15, 3 and 7, orden null, observacion "x"
        /// and estado "A" give " CodCompetencia=15 CodConcertacion=3 CodAtributo=7 Orden=
        /// Observacion=x Estado=A", followed by the stamp fields.
        /// </summary>
        private string FormatearDetalleNuevo(
            decimal codCompetencia,
            decimal codConcertacion,
            decimal codAtributo,
            object orden,
            object observacion,
            string estado,
            DateTime? fechaCrea,
            string usuarioCrea,
            DateTime? fechaModif,
            string usuarioModif,
            DateTime? fechaElimina,
            string usuarioElimina)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" CodCompetencia=").Append(codCompetencia);
            sb.Append(" CodConcertacion=").Append(codConcertacion);
            sb.Append(" CodAtributo=").Append(codAtributo);
            // DBNull.Value is a single shared instance, so the reference comparison detects
            // database nulls.
            sb.Append(" Orden=").Append(orden != null && orden != DBNull.Value ? orden.ToString() : string.Empty);
            sb.Append(" Observacion=").Append(observacion != null && observacion != DBNull.Value ? observacion.ToString() : string.Empty);
            sb.Append(" Estado=").Append(estado ?? string.Empty);
            sb.Append(" FechaCrea=").Append(FormatearFecha(fechaCrea));
            sb.Append(" UsuarioCrea=").Append(usuarioCrea ?? string.Empty);
            sb.Append(" FechaModif=").Append(FormatearFecha(fechaModif));
            sb.Append(" UsuarioModif=").Append(usuarioModif ?? string.Empty);
            sb.Append(" FechaElimina=").Append(FormatearFecha(fechaElimina));
            sb.Append(" UsuarioElimina=").Append(usuarioElimina ?? string.Empty);
            return sb.ToString();
        }

        private string LimitarLongitud(string texto, int max = 2000)
        {
            // Null and empty strings are returned unchanged, as is any text at or under max.
            if (string.IsNullOrEmpty(texto)) return texto;
            if (texto.Length <= max) return texto;
            return texto.Substring(0, max);
        }

        private string ConvertirTexto(DataRow dr, string columna)
        {
            // DataRow column lookup falls back to a case-insensitive match, so these upper-case
            // names also find mixed-case columns. An absent value gives an empty string.
            return dr != null && dr[columna] != null && dr[columna] != DBNull.Value ? dr[columna].ToString() : string.Empty;
        }

        private decimal ConvertirDecimal(DataRow dr, string columna)
        {
            // A NULL column gives 0, and any other value goes through Convert.ToDecimal.
            return dr != null && dr[columna] != null && dr[columna] != DBNull.Value ? Convert.ToDecimal(dr[columna]) : decimal.Zero;
        }

        private DateTime? ConvertirFecha(DataRow dr, string columna)
        {
            // A NULL column gives a null DateTime?, which FormatearFecha renders as empty.
            return dr != null && dr[columna] != null && dr[columna] != DBNull.Value ? (DateTime?)Convert.ToDateTime(dr[columna]) : null;
        }

        private object ConvertirValorOrden(object valor)
        {
            // Maps a database null to a plain null so the value can be passed as orden to
            // FormatearDetalleNuevo.
            return valor != null && valor != DBNull.Value ? valor : null;
        }

        private object ConvertirValorObservacion(object valor)
        {
            return valor != null && valor != DBNull.Value ? valor : null;
        }

        private string FormatearFecha(DateTime? fecha)
        {
            // Formats as day/month/year with 24-hour time and seconds. In a custom format string,
            // "/" and ":" take the current culture's separators.
            return fecha.HasValue ? fecha.Value.ToString("dd/MM/yyyy HH:mm:ss") : string.Empty;
        }
        #endregion
    }

}
