/*
 * Stores and reads labour commitments tied to an evaluation agreement in table
 * EvaluacionCompromisoLab_TED, using commands whose SQL is built once in the constructor over one
 * shared connection. Reads fill a single named table in the shared dataset, which DataSource
 * exposes. Writes insert a row, change it, or mark it as history ('H'), and then send an audit
 * trail through Motor.Auditoria.Pista. Update and historize first read the current row with
 * ObtenerCompromisoLab, so the audit can hold before and after text built by FormatearDetalleNuevo
 * and cut to 2000 characters by LimitarLongitud. Listing, updating and historizing act only on
 * rows in state 'A'.
 */
using System;
using System.Data;
using System.Text;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    public class EvaluacionCompromisoLabBD : BaseBD
    {
        /// <summary>
        /// Shared dataset that both selection methods load into, under the table name
        /// "EvaluacionCompromisoLab_TED".
        /// </summary>
        private EvaluacionConcertacionDS ds;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcHist;
        private IDbCommand dcSelPorConcertacion;
        /// <summary>
        /// One connection shared by every command of the instance, including the temporary one made
        /// in ObtenerCompromisoLab.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Command and adapter for the evidence query; it returns only six columns, so rows loaded
        /// through it lack the state and audit columns.
        /// </summary>
        private IDbCommand dcSelParaEvidencia;
        private IDbDataAdapter daParaEvidencia;

        /// <summary>
        /// The commands are built once and reused, so each public method must set every parameter
        /// its command uses before running it; otherwise values left from an earlier call would be
        /// sent.
        /// </summary>
        public EvaluacionCompromisoLabBD(Motor MotorBD) : base(MotorBD)
        {
            ds = new EvaluacionConcertacionDS();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcHist = Motor.CrearCommand(cnBD);
            dcSelPorConcertacion = Motor.CrearCommand(cnBD);
            dcSelParaEvidencia = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSelPorConcertacion);
            daParaEvidencia = Motor.CrearDataAdapter(dcSelParaEvidencia);

            // The SQL holds whatever placeholder Motor.CrearParam returns for each name; the
            // values are bound later with Motor.ValorParam under the same names.
            dcIns.CommandText = "INSERT INTO EvaluacionCompromisoLab_TED " +
                "(CodCompromisoLab, CodConcertacion, CodMeta, Compromiso, Peso, Orden, Estado, " +
                "FechaCrea, UsuarioCrea, FechaModif, UsuarioModif, FechaElimina, UsuarioElimina) VALUES (" +
                Motor.CrearParam(dcIns, "CodCompromisoLab") + "," +
                Motor.CrearParam(dcIns, "CodConcertacion") + "," +
                Motor.CrearParam(dcIns, "CodMeta") + "," +
                Motor.CrearParam(dcIns, "Compromiso") + "," +
                Motor.CrearParam(dcIns, "Peso") + "," +
                Motor.CrearParam(dcIns, "Orden") + "," +
                Motor.CrearParam(dcIns, "Estado") + "," +
                Motor.CrearParam(dcIns, "FechaCrea", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioCrea") + "," +
                Motor.CrearParam(dcIns, "FechaModif", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioModif") + "," +
                Motor.CrearParam(dcIns, "FechaElimina", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "UsuarioElimina") + ")";

            // The state filter means a row already historized ('H') is never changed by
            // Actualizar, and no error is raised here when nothing matches.
            dcUpd.CommandText = "UPDATE EvaluacionCompromisoLab_TED SET " +
                "CodMeta=" + Motor.CrearParam(dcUpd, "CodMeta") + "," +
                "Compromiso=" + Motor.CrearParam(dcUpd, "Compromiso") + "," +
                "Peso=" + Motor.CrearParam(dcUpd, "Peso") + "," +
                "Orden=" + Motor.CrearParam(dcUpd, "Orden") + "," +
                "FechaModif=" + Motor.CrearParam(dcUpd, "FechaModif", DbType.Date) + "," +
                "UsuarioModif=" + Motor.CrearParam(dcUpd, "UsuarioModif") +
                " WHERE CodCompromisoLab=" + Motor.CrearParam(dcUpd, "CodCompromisoLab") +
                " AND Estado='A'";

            // Historizing is a soft delete: the row stays in the table with state 'H' plus the
            // deletion date and user, and it drops out of both selection queries.
            dcHist.CommandText = "UPDATE EvaluacionCompromisoLab_TED SET " +
                "Estado='H'," +
                "FechaElimina=" + Motor.CrearParam(dcHist, "FechaElimina", DbType.Date) + "," +
                "UsuarioElimina=" + Motor.CrearParam(dcHist, "UsuarioElimina") +
                " WHERE CodCompromisoLab=" + Motor.CrearParam(dcHist, "CodCompromisoLab") +
                " AND Estado='A'";

            // Rows with no Orden sort as 99, so Orden values 1, null, 150 come out as 1, null,
            // 150; ties are broken by CodCompromisoLab.
            dcSelPorConcertacion.CommandText = "SELECT CodCompromisoLab, CodConcertacion, CodMeta, Compromiso, Peso, Orden, Estado, FechaCrea, UsuarioCrea, FechaModif, UsuarioModif, FechaElimina, UsuarioElimina FROM EvaluacionCompromisoLab_TED WHERE CodConcertacion=" +
                Motor.CrearParam(dcSelPorConcertacion, "CodConcertacion") + " AND Estado='A' ORDER BY (CASE WHEN ORDEN IS NULL THEN 99 ELSE ORDEN END), CodCompromisoLab";

            // Finds the commitments through the agreement row for an evaluation, employee and
            // sequence, and both rows must be in state 'A'. Here a missing Orden sorts as 999999,
            // so Orden values 1, null, 150 come out as 1, 150, null, which differs from the query
            // above.
            dcSelParaEvidencia.CommandText = "SELECT b.CODCOMPROMISOLAB, b.CODCONCERTACION, b.CODMETA, b.COMPROMISO, b.PESO, b.ORDEN " +
                "FROM EVALUACIONCONCERTACION_TED a " +
                "INNER JOIN EVALUACIONCOMPROMISOLAB_TED b ON b.CODCONCERTACION = a.CODCONCERTACION " +
                "WHERE a.CODEVALUACION = " + Motor.CrearParam(dcSelParaEvidencia, "CodEvaluacion") +
                " AND a.CODEMPLEADO = " + Motor.CrearParam(dcSelParaEvidencia, "CodEmpleado") +
                " AND a.SECUENCIA = " + Motor.CrearParam(dcSelParaEvidencia, "Secuencia") +
                " AND a.ESTADO = 'A' " +
                " AND b.ESTADO = 'A' " +
                "ORDER BY COALESCE(b.ORDEN, 999999), b.CODCOMPROMISOLAB";
        }

        /// <summary>
        /// Disposes the connection, dataset and commands only when called with disposing true, but
        /// clears the fields in both cases before passing control to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD?.Dispose();
                ds?.Dispose();
                dcIns?.Dispose();
                dcUpd?.Dispose();
                dcHist?.Dispose();
                dcSelPorConcertacion?.Dispose();
                dcSelParaEvidencia?.Dispose();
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
        /// Returns whichever rows the last selection loaded into the shared table. Its columns
        /// depend on the query used: all thirteen columns from SeleccionarPorConcertacion, six from
        /// SeleccionarParaEvidencia.
        /// </summary>
        public DataTable DataSource
        {
            get { return ds.Tables["EvaluacionCompromisoLab_TED"]; }
        }

        /// <summary>
        /// Binds the agreement code and loads its active commitments into the shared table through
        /// daDatos.
        /// </summary>
        public void SeleccionarPorConcertacion(decimal codConcertacion)
        {
            Motor.ValorParam(dcSelPorConcertacion, "CodConcertacion", codConcertacion);
            Motor.CargarDatos(ds, daDatos, "EvaluacionCompromisoLab_TED");
        }

        /// <summary>
        /// Creates an active commitment and returns its new code, which is taken from
        /// Motor.SecuenciaCodigo before the insert. A null orden is stored as database NULL.
        /// Modification and deletion columns start as NULL.
        /// </summary>
        public decimal Insertar(decimal codConcertacion, decimal codMeta, string compromiso, decimal peso, object orden, string usuarioCrea)
        {
            decimal CodCompromisoLab = Motor.SecuenciaCodigo("EVALUACIONCOMPROMISOLAB_TED", "CODCOMPROMISOLAB");
            // One timestamp is taken so the stored FechaCrea and the audit text match exactly.
            DateTime fLog = DateTime.Now;

            Motor.ValorParam(dcIns, "CodCompromisoLab", CodCompromisoLab);
            Motor.ValorParam(dcIns, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcIns, "CodMeta", codMeta);
            Motor.ValorParam(dcIns, "Compromiso", compromiso);
            Motor.ValorParam(dcIns, "Peso", peso);
            Motor.ValorParam(dcIns, "Orden", orden ?? DBNull.Value);
            Motor.ValorParam(dcIns, "Estado", "A");
            Motor.ValorParam(dcIns, "FechaCrea", fLog);
            Motor.ValorParam(dcIns, "UsuarioCrea", usuarioCrea);
            Motor.ValorParam(dcIns, "FechaModif", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioModif", DBNull.Value);
            Motor.ValorParam(dcIns, "FechaElimina", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioElimina", DBNull.Value);

            // The audit is written only after the insert runs; if EjecutarNoQuery throws, no audit
            // entry is made.
            Motor.EjecutarNoQuery(dcIns);

            // The audit text mirrors the inserted values. A null orden prints as an empty
            // "Orden=", and the unset modification and deletion fields print empty.
            string detalleNuevo = FormatearDetalleNuevo(
                CodCompromisoLab,
                codConcertacion,
                codMeta,
                compromiso,
                peso,
                orden,
                "A",
                fLog,
                usuarioCrea,
                null,
                null,
                null,
                null);
            detalleNuevo = LimitarLongitud(detalleNuevo);

            Motor.Auditoria.Pista(
                CodCompromisoLab,
                "ED",
                "EvaluacionCompromisoLab",
                "I",
                detalleNuevo);

            return CodCompromisoLab;
        }

        /// <summary>
        /// Changes goal, text, weight and order of an active commitment and records the change with
        /// audit operation "U", holding both the new and the previous text.
        /// </summary>
        public void Actualizar(decimal codCompromisoLab, decimal codMeta, string compromiso, decimal peso, object orden, string usuarioModif)
        {
            // The current row must be read before the update runs; read afterwards, the "previous"
            // audit text would show the new values.
            DataRow drAnterior = ObtenerCompromisoLab(codCompromisoLab);
            DateTime fLog = DateTime.Now;

            Motor.ValorParam(dcUpd, "CodCompromisoLab", codCompromisoLab);
            Motor.ValorParam(dcUpd, "CodMeta", codMeta);
            Motor.ValorParam(dcUpd, "Compromiso", compromiso);
            Motor.ValorParam(dcUpd, "Peso", peso);
            Motor.ValorParam(dcUpd, "Orden", orden ?? DBNull.Value);
            Motor.ValorParam(dcUpd, "FechaModif", fLog);
            Motor.ValorParam(dcUpd, "UsuarioModif", usuarioModif);

            Motor.EjecutarNoQuery(dcUpd);

            // Fields the update does not touch (agreement, state, creation and deletion data) are
            // copied from the row read earlier. If no row was found, the agreement code is written
            // as 0 and those text fields are left empty.
            string detalleNuevo = drAnterior != null
                ? FormatearDetalleNuevo(
                    ConvertirDecimal(drAnterior, "CODCOMPROMISOLAB"),
                    ConvertirDecimal(drAnterior, "CODCONCERTACION"),
                    codMeta,
                    compromiso,
                    peso,
                    orden,
                    ConvertirTexto(drAnterior, "ESTADO"),
                    ConvertirFecha(drAnterior, "FECHACREA"),
                    ConvertirTexto(drAnterior, "USUARIOCREA"),
                    fLog,
                    usuarioModif,
                    ConvertirFecha(drAnterior, "FECHAELIMINA"),
                    ConvertirTexto(drAnterior, "USUARIOELIMINA"))
                : FormatearDetalleNuevo(
                    codCompromisoLab,
                    0,
                    codMeta,
                    compromiso,
                    peso,
                    orden,
                    string.Empty,
                    null,
                    string.Empty,
                    fLog,
                    usuarioModif,
                    null,
                    string.Empty);

            // When the code does not exist, the previous-value text is a fixed message naming the
            // code instead of a field list.
            string detalleAnterior = drAnterior != null
                ? FormatearDetalleAnterior(drAnterior)
                : string.Format("No se encontró valor anterior para CodCompromisoLab={0}", codCompromisoLab);

            detalleNuevo = LimitarLongitud(detalleNuevo);
            detalleAnterior = LimitarLongitud(detalleAnterior);

            Motor.Auditoria.Pista(
                codCompromisoLab,
                "ED",
                "EvaluacionCompromisoLab",
                "U",
                detalleNuevo,
                detalleAnterior);
        }

        /// <summary>
        /// Marks an active commitment as history and audits it with operation "D". The previous row
        /// is read first so both texts can be built.
        /// </summary>
        public void Historizar(decimal codCompromisoLab, string usuarioElimina)
        {
            DataRow drAnterior = ObtenerCompromisoLab(codCompromisoLab);
            DateTime fLog = DateTime.Now;

            Motor.ValorParam(dcHist, "CodCompromisoLab", codCompromisoLab);
            Motor.ValorParam(dcHist, "FechaElimina", fLog);
            Motor.ValorParam(dcHist, "UsuarioElimina", usuarioElimina);

            Motor.EjecutarNoQuery(dcHist);

            // The new text repeats every stored field but forces Estado=H and puts the current
            // time and user as deletion data. If no row was found it falls back to just the code
            // and state.
            string detalleNuevo = drAnterior != null
                ? FormatearDetalleNuevo(
                    ConvertirDecimal(drAnterior, "CODCOMPROMISOLAB"),
                    ConvertirDecimal(drAnterior, "CODCONCERTACION"),
                    ConvertirDecimal(drAnterior, "CODMETA"),
                    ConvertirTexto(drAnterior, "COMPROMISO"),
                    ConvertirDecimal(drAnterior, "PESO"),
                    ConvertirValorOrden(drAnterior["ORDEN"]),
                    "H",
                    ConvertirFecha(drAnterior, "FECHACREA"),
                    ConvertirTexto(drAnterior, "USUARIOCREA"),
                    ConvertirFecha(drAnterior, "FECHAMODIF"),
                    ConvertirTexto(drAnterior, "USUARIOMODIF"),
                    fLog,
                    usuarioElimina)
                : string.Format(
                    " CodCompromisoLab={0} Estado=H",
                    codCompromisoLab);

            string detalleAnterior = drAnterior != null
                ? FormatearDetalleAnterior(drAnterior)
                : string.Format("No se encontró valor anterior para CodCompromisoLab={0}", codCompromisoLab);

            detalleNuevo = LimitarLongitud(detalleNuevo);
            detalleAnterior = LimitarLongitud(detalleAnterior);

            Motor.Auditoria.Pista(
                codCompromisoLab,
                "ED",
                "EvaluacionCompromisoLab",
                "D",
                detalleNuevo,
                detalleAnterior);
        }

        /// <summary>
        /// Loads the active commitments of one evaluation, employee and sequence into the same
        /// shared table used by SeleccionarPorConcertacion.
        /// </summary>
        public void SeleccionarParaEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            Motor.ValorParam(dcSelParaEvidencia, "CodEvaluacion", codEvaluacion);
            Motor.ValorParam(dcSelParaEvidencia, "CodEmpleado", codEmpleado);
            Motor.ValorParam(dcSelParaEvidencia, "Secuencia", secuencia);
            Motor.CargarDatos(ds, daParaEvidencia, "EvaluacionCompromisoLab_TED");
        }

        /// <summary>
        /// Reads a row by code alone, with no state filter, so a row already in state 'H' is
        /// returned as well. It returns null when the table is missing or has no rows.
        /// </summary>
        private DataRow ObtenerCompromisoLab(decimal codCompromisoLab)
        {
            // This local dataset hides the field of the same name, so the lookup never alters the
            // rows exposed by DataSource.
            DataSet ds = new DataSet();
            IDbCommand dcLocal = null;
            IDbDataAdapter daLocal = null;

            try
            {
                dcLocal = Motor.CrearCommand(cnBD);
                dcLocal.CommandText =
                    "SELECT CodCompromisoLab, CodConcertacion, CodMeta, Compromiso, Peso, Orden, Estado," +
                    " FechaCrea, UsuarioCrea, FechaModif, UsuarioModif, FechaElimina, UsuarioElimina" +
                    " FROM EvaluacionCompromisoLab_TED WHERE CodCompromisoLab=" +
                    Motor.CrearParam(dcLocal, "CodCompromisoLab");

                daLocal = Motor.CrearDataAdapter(dcLocal);
                Motor.ValorParam(dcLocal, "CodCompromisoLab", codCompromisoLab);
                Motor.CargarDatos(ds, daLocal, "EvaluacionCompromisoLab_TED");

                return ds.Tables["EvaluacionCompromisoLab_TED"] != null &&
                       ds.Tables["EvaluacionCompromisoLab_TED"].Rows.Count > 0
                    ? ds.Tables["EvaluacionCompromisoLab_TED"].Rows[0]
                    : null;
            }
            finally
            {
                if (dcLocal != null) dcLocal.Dispose();
                if (ds != null) ds.Dispose();
            }
        }

        /// <summary>
        /// Builds the previous-value audit text from a stored row, in the same field order and
        /// format as the new-value text so the two can be compared side by side.
        /// </summary>
        private string FormatearDetalleAnterior(DataRow dr)
        {
            return FormatearDetalleNuevo(
                ConvertirDecimal(dr, "CODCOMPROMISOLAB"),
                ConvertirDecimal(dr, "CODCONCERTACION"),
                ConvertirDecimal(dr, "CODMETA"),
                ConvertirTexto(dr, "COMPROMISO"),
                ConvertirDecimal(dr, "PESO"),
                ConvertirValorOrden(dr["ORDEN"]),
                ConvertirTexto(dr, "ESTADO"),
                ConvertirFecha(dr, "FECHACREA"),
                ConvertirTexto(dr, "USUARIOCREA"),
                ConvertirFecha(dr, "FECHAMODIF"),
                ConvertirTexto(dr, "USUARIOMODIF"),
                ConvertirFecha(dr, "FECHAELIMINA"),
                ConvertirTexto(dr, "USUARIOELIMINA"));
        }

        /// <summary>
        /// Produces one line of "Name=value" pairs, each preceded by a space, for example "
        /// CodCompromisoLab=5 CodConcertacion=12 CodMeta=3 ...". Null texts, a null or DBNull orden
        /// and missing dates all print as empty values, so every field name is always present.
        /// </summary>
        private string FormatearDetalleNuevo(
            decimal codCompromisoLab,
            decimal codConcertacion,
            decimal codMeta,
            string compromiso,
            decimal peso,
            object orden,
            string estado,
            DateTime? fechaCrea,
            string usuarioCrea,
            DateTime? fechaModif,
            string usuarioModif,
            DateTime? fechaElimina,
            string usuarioElimina)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" CodCompromisoLab=").Append(codCompromisoLab);
            sb.Append(" CodConcertacion=").Append(codConcertacion);
            sb.Append(" CodMeta=").Append(codMeta);
            sb.Append(" Compromiso=").Append(compromiso ?? string.Empty);
            sb.Append(" Peso=").Append(peso);
            sb.Append(" Orden=").Append(orden == null || orden == DBNull.Value ? string.Empty : orden.ToString());
            sb.Append(" Estado=").Append(estado ?? string.Empty);
            sb.Append(" FechaCrea=").Append(FormatearFecha(fechaCrea));
            sb.Append(" UsuarioCrea=").Append(usuarioCrea ?? string.Empty);
            sb.Append(" FechaModif=").Append(FormatearFecha(fechaModif));
            sb.Append(" UsuarioModif=").Append(usuarioModif ?? string.Empty);
            sb.Append(" FechaElimina=").Append(FormatearFecha(fechaElimina));
            sb.Append(" UsuarioElimina=").Append(usuarioElimina ?? string.Empty);
            return sb.ToString();
        }

        /// <summary>
        /// Cuts audit text to max characters (2000 by default): a 2500-character detail keeps its
        /// first 2000. Null or empty input is returned as it is.
        /// </summary>
        private string LimitarLongitud(string texto, int max = 2000)
        {
            if (string.IsNullOrEmpty(texto)) return texto;
            return texto.Length <= max ? texto : texto.Substring(0, max);
        }

        /// <summary>
        /// Gives an empty string when the row is null or the column holds NULL.
        /// </summary>
        private string ConvertirTexto(DataRow dr, string columna)
        {
            return dr != null && dr[columna] != null && dr[columna] != DBNull.Value ? dr[columna].ToString() : string.Empty;
        }

        /// <summary>
        /// Gives 0 for a null row or a NULL column, so a missing agreement code appears as 0 in
        /// audit text.
        /// </summary>
        private decimal ConvertirDecimal(DataRow dr, string columna)
        {
            return dr != null && dr[columna] != null && dr[columna] != DBNull.Value
                ? Convert.ToDecimal(dr[columna])
                : 0;
        }

        /// <summary>
        /// Gives null for a null row or a NULL column, which FormatearFecha later prints as an
        /// empty value.
        /// </summary>
        private DateTime? ConvertirFecha(DataRow dr, string columna)
        {
            return dr != null && dr[columna] != null && dr[columna] != DBNull.Value
                ? Convert.ToDateTime(dr[columna])
                : (DateTime?)null;
        }

        /// <summary>
        /// Turns DBNull into null so that Orden is handled the same way whether it comes from a
        /// caller or from a stored row.
        /// </summary>
        private object ConvertirValorOrden(object valor)
        {
            return valor == null || valor == DBNull.Value ? null : valor;
        }

        private string FormatearFecha(DateTime? fecha)
        {
            // Uses day/month/year with 24-hour time, for example 07/03/2024 14:05:09; a missing
            // date gives an empty string.
            return fecha.HasValue ? fecha.Value.ToString("dd/MM/yyyy HH:mm:ss") : string.Empty;
        }
    }
}
