/*
 * Keeps a log of adjustments to a concertación's formalization in
 * EVALUACIONCONCERTACIONFORMALIZACION_TED, where each row is active ('A') until it is moved to
 * history ('H'). All commands and adapters are built once in the constructor on one shared
 * connection, and only their parameter values change per call. The three Seleccionar methods fill
 * the same named table of the shared DataSet, which DataSource exposes. Insertar, Actualizar and
 * Historizar each run a single statement and then record an audit trail entry. For that entry,
 * Actualizar and Historizar first read the current row through ObtenerAjuste, before the statement
 * runs.
 */
using System;
using System.Data;
using System.Text;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// BD de la bitácora de ajuste de formalización de concertación.
    /// </summary>
    public class EvaluacionConcertacionAjusteBD : BaseBD
    {
        /// <summary>
        /// Typed DataSet whose EVALUACIONCONCERTACIONFORMALIZACION_TED table is loaded by the
        /// select methods and returned by DataSource.
        /// </summary>
        private EvaluacionConcertacionDS ds;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcHist;
        private IDbCommand dcSelPorConcertacion;
        private IDbCommand dcSelPorCodigo;
        private IDbCommand dcSelPorConcertacionH;
        /// <summary>
        /// Connection shared by every command of this instance, including the temporary one in
        /// ObtenerAjuste.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daSelPorConcertacion;
        private IDbDataAdapter daSelPorCodigo;
        private IDbDataAdapter daSelPorConcertacionH;

        /// <summary>
        /// Creates each command and adapter and sets its SQL once, so later calls only assign
        /// parameter values by the names registered here through CrearParam.
        /// </summary>
        public EvaluacionConcertacionAjusteBD(Motor MotorBD) : base(MotorBD)
        {
            ds = new EvaluacionConcertacionDS();
            cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcHist = Motor.CrearCommand(cnBD);
            dcSelPorConcertacion = Motor.CrearCommand(cnBD);
            dcSelPorCodigo = Motor.CrearCommand(cnBD);
            dcSelPorConcertacionH = Motor.CrearCommand(cnBD);

            daSelPorConcertacion = Motor.CrearDataAdapter(dcSelPorConcertacion);
            daSelPorCodigo = Motor.CrearDataAdapter(dcSelPorCodigo);
            daSelPorConcertacionH = Motor.CrearDataAdapter(dcSelPorConcertacionH);

            dcIns.CommandText = "INSERT INTO EVALUACIONCONCERTACIONFORMALIZACION_TED " +
                "(CODAJUSTE, CODCONCERTACION, CODMOTIVO, OBSERVACION, DETALLECAMBIOS, ESTADO, " +
                "FECHACREA, USUARIOCREA, FECHAMODIF, USUARIOMODIF) VALUES (" +
                Motor.CrearParam(dcIns, "CodAjuste") + "," +
                Motor.CrearParam(dcIns, "CodConcertacion") + "," +
                Motor.CrearParam(dcIns, "CodMotivo") + "," +
                Motor.CrearParam(dcIns, "Observacion") + "," +
                Motor.CrearParam(dcIns, "DetalleCambios") + "," +
                Motor.CrearParam(dcIns, "Estado") + "," +
                Motor.CrearParam(dcIns, "FechaCrea", DbType.Date, 0) + "," +
                Motor.CrearParam(dcIns, "UsuarioCrea") + "," +
                Motor.CrearParam(dcIns, "FechaModif", DbType.Date, 0) + "," +
                Motor.CrearParam(dcIns, "UsuarioModif") + ")";

            // Rewrites only the editable columns; CODCONCERTACION, ESTADO and the creation columns
            // are never changed, and the ESTADO='A' filter leaves historized rows untouched.
            dcUpd.CommandText = "UPDATE EVALUACIONCONCERTACIONFORMALIZACION_TED SET " +
                "CODMOTIVO=" + Motor.CrearParam(dcUpd, "CodMotivo") + "," +
                "OBSERVACION=" + Motor.CrearParam(dcUpd, "Observacion") + "," +
                "DETALLECAMBIOS=" + Motor.CrearParam(dcUpd, "DetalleCambios") + "," +
                "FECHAMODIF=" + Motor.CrearParam(dcUpd, "FechaModif", DbType.Date, 0) + "," +
                "USUARIOMODIF=" + Motor.CrearParam(dcUpd, "UsuarioModif") +
                " WHERE CODAJUSTE=" + Motor.CrearParam(dcUpd, "CodAjuste") +
                " AND ESTADO='A'";

            // Moves an active row to state H instead of deleting it, stamping who changed it and
            // when.
            dcHist.CommandText = "UPDATE EVALUACIONCONCERTACIONFORMALIZACION_TED SET " +
                "ESTADO='H',FECHAMODIF=" + Motor.CrearParam(dcHist, "FechaModif", DbType.Date, 0) + "," +
                "USUARIOMODIF=" + Motor.CrearParam(dcHist, "UsuarioModif") +
                " WHERE CODAJUSTE=" + Motor.CrearParam(dcHist, "CodAjuste") +
                " AND ESTADO='A'";

            // Returns only active adjustments, newest creation first; CODAJUSTE DESC orders rows
            // that share the same FECHACREA.
            dcSelPorConcertacion.CommandText = "SELECT CODAJUSTE, CODCONCERTACION, CODMOTIVO, OBSERVACION, DETALLECAMBIOS, ESTADO, FECHACREA, USUARIOCREA, FECHAMODIF, USUARIOMODIF " +
                "FROM EVALUACIONCONCERTACIONFORMALIZACION_TED WHERE CODCONCERTACION=" + Motor.CrearParam(dcSelPorConcertacion, "CodConcertacion") +
                " AND ESTADO='A' ORDER BY FECHACREA DESC, CODAJUSTE DESC";

            dcSelPorCodigo.CommandText = "SELECT CODAJUSTE, CODCONCERTACION, CODMOTIVO, OBSERVACION, DETALLECAMBIOS, ESTADO, FECHACREA, USUARIOCREA, FECHAMODIF, USUARIOMODIF " +
                "FROM EVALUACIONCONCERTACIONFORMALIZACION_TED WHERE CODAJUSTE=" + Motor.CrearParam(dcSelPorCodigo, "CodAjuste");

            // Same as the active query but without the estado filter, so rows in H are included as
            // well.
            dcSelPorConcertacionH.CommandText = "SELECT CODAJUSTE, CODCONCERTACION, CODMOTIVO, OBSERVACION, DETALLECAMBIOS, ESTADO, FECHACREA, USUARIOCREA, FECHAMODIF, USUARIOMODIF " +
                "FROM EVALUACIONCONCERTACIONFORMALIZACION_TED WHERE CODCONCERTACION=" + Motor.CrearParam(dcSelPorConcertacionH, "CodConcertacion") +
                " ORDER BY FECHACREA DESC, CODAJUSTE DESC";
        }

        /// <summary>
        /// Managed objects are released only when disposing is true, but the fields are set to null
        /// in both cases, so the instance must not be used afterwards.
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
                dcSelPorCodigo?.Dispose();
                dcSelPorConcertacionH?.Dispose();
            }

            cnBD = null;
            ds = null;
            dcIns = null;
            dcUpd = null;
            dcHist = null;
            dcSelPorConcertacion = null;
            dcSelPorCodigo = null;
            dcSelPorConcertacionH = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three select methods load into this same table name, so its content comes from
        /// whichever Seleccionar method last filled it.
        /// </summary>
        public DataTable DataSource
        {
            get { return ds.Tables["EVALUACIONCONCERTACIONFORMALIZACION_TED"]; }
        }

        public void SeleccionarPorConcertacion(decimal codConcertacion)
        {
            Motor.ValorParam(dcSelPorConcertacion, "CodConcertacion", codConcertacion);
            Motor.CargarDatos(ds, daSelPorConcertacion, "EVALUACIONCONCERTACIONFORMALIZACION_TED");
        }

        public void SeleccionarPorConcertacionHistorico(decimal codConcertacion)
        {
            Motor.ValorParam(dcSelPorConcertacionH, "CodConcertacion", codConcertacion);
            Motor.CargarDatos(ds, daSelPorConcertacionH, "EVALUACIONCONCERTACIONFORMALIZACION_TED");
        }

        public void SeleccionarPorCodigo(decimal codAjuste)
        {
            Motor.ValorParam(dcSelPorCodigo, "CodAjuste", codAjuste);
            Motor.CargarDatos(ds, daSelPorCodigo, "EVALUACIONCONCERTACIONFORMALIZACION_TED");
        }

        /// <summary>
        /// Takes the new key from Motor.SecuenciaCodigo, inserts the row as active with creation
        /// data only, and returns that key to the caller.
        /// </summary>
        public decimal Insertar(decimal codConcertacion, decimal codMotivo, string observacion, string detalleCambios, string usuarioCrea)
        {
            decimal codAjuste = Motor.SecuenciaCodigo("EVALUACIONCONCERTACIONFORMALIZACION_TED", "CODAJUSTE");
            // The audit text is built before the insert, passing null for both dates, so the
            // insert entry shows FechaCrea and FechaModif empty.
            string detalleAuditoria = FormatearDetalleNuevo(codAjuste, codConcertacion, codMotivo, observacion, detalleCambios, "A", usuarioCrea, null, null, null);

            Motor.ValorParam(dcIns, "CodAjuste", codAjuste);
            Motor.ValorParam(dcIns, "CodConcertacion", codConcertacion);
            Motor.ValorParam(dcIns, "CodMotivo", codMotivo);
            Motor.ValorParam(dcIns, "Observacion", observacion);
            // A null, empty or whitespace-only detail is stored as a database NULL rather than as
            // text.
            Motor.ValorParam(dcIns, "DetalleCambios", string.IsNullOrWhiteSpace(detalleCambios) ? (object)DBNull.Value : (object)detalleCambios);
            Motor.ValorParam(dcIns, "Estado", "A");
            Motor.ValorParam(dcIns, "FechaCrea", DateTime.Now);
            Motor.ValorParam(dcIns, "UsuarioCrea", usuarioCrea);
            Motor.ValorParam(dcIns, "FechaModif", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioModif", DBNull.Value);

            Motor.EjecutarNoQuery(dcIns);

            // The audit text is cut to 2000 characters before it is handed to the audit trail.
            detalleAuditoria = LimitarLongitud(detalleAuditoria, 2000);
            Motor.Auditoria.Pista(codAjuste, "ED", "EvaluacionConcertacionAjuste", "I", detalleAuditoria);

            return codAjuste;
        }

        /// <summary>
        /// Reads the stored row first so that the audit entry can show the values before and after
        /// the change.
        /// </summary>
        public void Actualizar(decimal codAjuste, decimal codMotivo, string observacion, string detalleCambios, string usuarioModif)
        {
            DataRow drAnterior = ObtenerAjuste(codAjuste);
            string detalleAnterior = drAnterior != null ? FormatearDetalleAnterior(drAnterior) : "No se encontró valor anterior para CodAjuste=" + codAjuste;
            // When the row exists, the after image keeps its CODCONCERTACION, ESTADO and creation
            // data and adds the new editable values with the current time. When it is missing,
            // only the key and the new fields are written.
            string detallePosterior = drAnterior != null
                ? FormatearDetalleNuevo(codAjuste, ConvertirDecimal(drAnterior["CODCONCERTACION"]), codMotivo, observacion, detalleCambios, ConvertirTexto(drAnterior["ESTADO"]), ConvertirTexto(drAnterior["USUARIOCREA"]), ConvertirFecha(drAnterior["FECHACREA"]), usuarioModif, DateTime.Now)
                : " CodAjuste=" + codAjuste + " CodMotivo=" + codMotivo + " Observacion=" + (observacion ?? "") + " DetalleCambios=" + (detalleCambios ?? "");

            Motor.ValorParam(dcUpd, "CodAjuste", codAjuste);
            Motor.ValorParam(dcUpd, "CodMotivo", codMotivo);
            Motor.ValorParam(dcUpd, "Observacion", observacion);
            Motor.ValorParam(dcUpd, "DetalleCambios", string.IsNullOrWhiteSpace(detalleCambios) ? (object)DBNull.Value : (object)detalleCambios);
            Motor.ValorParam(dcUpd, "FechaModif", DateTime.Now);
            Motor.ValorParam(dcUpd, "UsuarioModif", usuarioModif);

            Motor.EjecutarNoQuery(dcUpd);

            detallePosterior = LimitarLongitud(detallePosterior, 2000);
            detalleAnterior = LimitarLongitud(detalleAnterior, 2000);
            // Unlike the insert entry, the update entry passes both the after and the before image
            // to the audit trail.
            Motor.Auditoria.Pista(codAjuste, "ED", "EvaluacionConcertacionAjuste", "U", detallePosterior, detalleAnterior);
        }

        /// <summary>
        /// HISTORIZA un registro (Estado A -> H). NO elimina físicamente.
        /// </summary>
        public void Historizar(decimal codAjuste, string usuarioModif)
        {
            // The before image is read without an estado filter, so it is found even if the row is
            // already in H.
            DataRow drAnterior = ObtenerAjuste(codAjuste);
            string detalleAnterior = drAnterior != null ? FormatearDetalleAnterior(drAnterior) : "No se encontró valor anterior para CodAjuste=" + codAjuste;
            string detallePosterior = " CodAjuste=" + codAjuste + " Estado=H";

            Motor.ValorParam(dcHist, "CodAjuste", codAjuste);
            Motor.ValorParam(dcHist, "FechaModif", DateTime.Now);
            Motor.ValorParam(dcHist, "UsuarioModif", usuarioModif);

            Motor.EjecutarNoQuery(dcHist);

            detallePosterior = LimitarLongitud(detallePosterior, 2000);
            detalleAnterior = LimitarLongitud(detalleAnterior, 2000);
            // The audit trail records this state change with action code "D", even though the row
            // stays in the table.
            Motor.Auditoria.Pista(codAjuste, "ED", "EvaluacionConcertacionAjuste", "D", detallePosterior, detalleAnterior);
        }

        /// <summary>
        /// Loads one row by key into its own temporary DataSet and command, so the shared table
        /// behind DataSource is not touched. Returns null when the table is missing or has no rows.
        /// </summary>
        private DataRow ObtenerAjuste(decimal codAjuste)
        {
            using (EvaluacionConcertacionDS ds = new EvaluacionConcertacionDS())
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT CODAJUSTE, CODCONCERTACION, CODMOTIVO, OBSERVACION, DETALLECAMBIOS, ESTADO, FECHACREA, USUARIOCREA, FECHAMODIF, USUARIOMODIF " +
                    "FROM EVALUACIONCONCERTACIONFORMALIZACION_TED WHERE CODAJUSTE=" + Motor.CrearParam(dcSel, "CodAjuste");
                IDbDataAdapter daSel = Motor.CrearDataAdapter(dcSel);
                Motor.ValorParam(dcSel, "CodAjuste", codAjuste);
                Motor.CargarDatos(ds, daSel, "EVALUACIONCONCERTACIONFORMALIZACION_TED");
                return (ds.Tables["EVALUACIONCONCERTACIONFORMALIZACION_TED"] != null && ds.Tables["EVALUACIONCONCERTACIONFORMALIZACION_TED"].Rows.Count > 0)
                    ? ds.Tables["EVALUACIONCONCERTACIONFORMALIZACION_TED"].Rows[0]
                    : null;
            }
        }

        /// <summary>
        /// Converts each column of a stored row with the Convertir helpers, so database NULLs
        /// become empty text, 0 or no date, and passes them to the same formatter used for new
        /// values.
        /// </summary>
        private string FormatearDetalleAnterior(DataRow dr)
        {
            return FormatearDetalleNuevo(
                ConvertirDecimal(dr["CODAJUSTE"]),
                ConvertirDecimal(dr["CODCONCERTACION"]),
                ConvertirDecimal(dr["CODMOTIVO"]),
                ConvertirTexto(dr["OBSERVACION"]),
                ConvertirTexto(dr["DETALLECAMBIOS"]),
                ConvertirTexto(dr["ESTADO"]),
                ConvertirTexto(dr["USUARIOCREA"]),
                ConvertirFecha(dr["FECHACREA"]),
                ConvertirTexto(dr["USUARIOMODIF"]),
                ConvertirFecha(dr["FECHAMODIF"])
            );
        }

        /// <summary>
        /// Builds a single space-separated key=value line, with missing text and dates written as
        /// empty. For example, with CodAjuste 5, CodConcertacion 12, CodMotivo 3, Observacion "x",
        /// DetalleCambios null, Estado "A", UsuarioCrea "u1" and no dates, the result is "
        /// CodAjuste=5 CodConcertacion=12 CodMotivo=3 Observacion=x DetalleCambios= Estado=A
        /// FechaCrea= UsuarioCrea=u1 FechaModif= UsuarioModif=".
        /// </summary>
        private string FormatearDetalleNuevo(decimal codAjuste, decimal codConcertacion, decimal codMotivo, string observacion,
                                             string detalleCambios, string estado, string usuarioCrea, DateTime? fechaCrea,
                                             string usuarioModif, DateTime? fechaModif)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" CodAjuste=").Append(codAjuste);
            sb.Append(" CodConcertacion=").Append(codConcertacion);
            sb.Append(" CodMotivo=").Append(codMotivo);
            sb.Append(" Observacion=").Append(observacion ?? string.Empty);
            sb.Append(" DetalleCambios=").Append(detalleCambios ?? string.Empty);
            sb.Append(" Estado=").Append(estado ?? string.Empty);
            // Dates use the pattern dd/MM/yyyy HH:mm:ss, so both date and time appear in the audit
            // text.
            sb.Append(" FechaCrea=").Append(fechaCrea.HasValue ? fechaCrea.Value.ToString("dd/MM/yyyy HH:mm:ss") : string.Empty);
            sb.Append(" UsuarioCrea=").Append(usuarioCrea ?? string.Empty);
            sb.Append(" FechaModif=").Append(fechaModif.HasValue ? fechaModif.Value.ToString("dd/MM/yyyy HH:mm:ss") : string.Empty);
            sb.Append(" UsuarioModif=").Append(usuarioModif ?? string.Empty);
            return sb.ToString();
        }

        private string ConvertirTexto(object valor)
        {
            return valor == null || valor == DBNull.Value ? string.Empty : valor.ToString();
        }

        private decimal ConvertirDecimal(object valor)
        {
            // A NULL or missing value becomes 0, so a missing key shows up as 0 in the audit text.
            return valor == null || valor == DBNull.Value ? 0 : Convert.ToDecimal(valor);
        }

        private DateTime? ConvertirFecha(object valor)
        {
            // Returns null rather than DateTime.MinValue, which lets the formatter write the date
            // as empty.
            return valor == null || valor == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(valor);
        }

        /// <summary>
        /// Recorta el texto de auditoría a la longitud máxima indicada.
        /// </summary>
        private string LimitarLongitud(string texto, int max = 2000)
        {
            // Null or empty input is returned as it is, so a null stays null.
            if (string.IsNullOrEmpty(texto)) return texto;
            if (texto.Length <= max) return texto;
            // Keeps the first max characters; a 2500-character text with max 2000 loses its last
            // 500 characters, so the trailing fields are the ones dropped.
            return texto.Substring(0, max);
        }
    }
}
