/*
 * Reads and writes rows of EVALUACIONEVIDENCIA2_TED through parameterized commands that the
 * constructor builds once on one shared connection, and that each public method fills with values
 * before running. Listing queries load into a shared DataSet exposed by DataSource, while
 * existence checks and prior-state lookups use local DataSets. Insert writes first and then builds
 * its audit text from its arguments. Every other write first reads the current row with
 * ObtenerEvidencia, then runs its update, then formats old and new values into text of at most
 * 2000 characters for Motor.Auditoria.Pista, using action code 'I', 'U' or 'D'. Rows get ESTADO
 * 'A' on insert and 'H' on Historizar, and SeleccionarActivas and the related-evidence check only
 * match 'A' rows.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Text;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Gets Motor from BaseBD through the constructor; SQL text, parameters and execution all go
    /// through Motor helpers rather than ADO.NET calls made directly here.
    /// </summary>
    public class EvaluacionEvidencia2BD : BaseBD
    {
        /// <summary>
        /// Holds the table named EvaluacionEvidencia2_TED that DataSource returns;
        /// SeleccionarActivas and SeleccionarPorCodigo both load under that same table name.
        /// </summary>
        private EvaluacionEvidencia2DS dsEvaluacionEvidencia2;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcHist;
        private IDbCommand dcSelActiva;
        private IDbCommand dcSelPorCodigo;
        private IDbCommand dcUpdArchivo;
        private IDbCommand dcClrArchivo;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daPorCodigo;
        private IDbCommand dcExisteRelacionada;
        private IDbDataAdapter daExisteRelacionada;
        /// <summary>
        /// Single connection created once and handed to every command here, including the temporary
        /// ones built per call in ExisteEvidencia and ObtenerEvidencia.
        /// </summary>
        private IDbConnection cnBD;

        public EvaluacionEvidencia2BD(Motor MotorBD) : base(MotorBD)
        {
            dsEvaluacionEvidencia2 = new EvaluacionEvidencia2DS();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcHist = Motor.CrearCommand(cnBD);
            dcSelActiva = Motor.CrearCommand(cnBD);
            dcSelPorCodigo = Motor.CrearCommand(cnBD);
            dcUpdArchivo = Motor.CrearCommand(cnBD);
            dcClrArchivo = Motor.CrearCommand(cnBD);
            dcExisteRelacionada = Motor.CrearCommand(cnBD);
            // The adapters wrap the select commands, so the parameter values set on dcSelActiva or
            // dcSelPorCodigo decide which rows daDatos and daPorCodigo fetch.
            daDatos = Motor.CrearDataAdapter(dcSelActiva);
            daPorCodigo = Motor.CrearDataAdapter(dcSelPorCodigo);
            daExisteRelacionada = Motor.CrearDataAdapter(dcExisteRelacionada);

            // Motor.CrearParam registers a named parameter on the command and returns the
            // placeholder text spliced into the SQL, so the column list and the value list must
            // stay in the same order; the two date columns are declared with DbType.Date.
            dcIns.CommandText = "INSERT INTO EVALUACIONEVIDENCIA2_TED (CODEVIDENCIA, CODEVALUACION, CODEMPLEADO, SECUENCIA, TIPOREGISTRO, CODCOMPROMISOLAB, CODCOMPETENCIA, CODEVIDENCIATIPO, UBICACION, EVIDENCIA, NOMBREARCHIVO, ARCHIVO, CONTENTTYPE, FECHACREACION, USUARIOCREACION, FECHAMODIFICACION, USUARIOMODIFICACION, ESTADO) VALUES (" + Motor.CrearParam(dcIns, "CodEvidencia") + "," + Motor.CrearParam(dcIns, "CodEvaluacion") + "," + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "Secuencia") + "," + Motor.CrearParam(dcIns, "TipoRegistro") + "," + Motor.CrearParam(dcIns, "CodCompromisoLab") + "," + Motor.CrearParam(dcIns, "CodCompetencia") + "," + Motor.CrearParam(dcIns, "CodEvidenciaTipo") + "," + Motor.CrearParam(dcIns, "Ubicacion") + "," + Motor.CrearParam(dcIns, "Evidencia") + "," + Motor.CrearParam(dcIns, "NombreArchivo") + "," + Motor.CrearParam(dcIns, "Archivo") + "," + Motor.CrearParam(dcIns, "ContentType") + "," + Motor.CrearParam(dcIns, "FechaCreacion", DbType.Date) + "," + Motor.CrearParam(dcIns, "UsuarioCreacion") + "," + Motor.CrearParam(dcIns, "FechaModificacion", DbType.Date) + "," + Motor.CrearParam(dcIns, "UsuarioModificacion") + "," + Motor.CrearParam(dcIns, "Estado") + ")";
            // The key columns CODEVALUACION, CODEMPLEADO and SECUENCIA and the file columns are
            // not touched here; file changes go through dcUpdArchivo and dcClrArchivo, and ESTADO
            // through dcHist.
            dcUpd.CommandText = "UPDATE EVALUACIONEVIDENCIA2_TED SET TIPOREGISTRO=" + Motor.CrearParam(dcUpd, "TipoRegistro") + ",CODCOMPROMISOLAB=" + Motor.CrearParam(dcUpd, "CodCompromisoLab") + ",CODCOMPETENCIA=" + Motor.CrearParam(dcUpd, "CodCompetencia") + ",CODEVIDENCIATIPO=" + Motor.CrearParam(dcUpd, "CodEvidenciaTipo") + ",UBICACION=" + Motor.CrearParam(dcUpd, "Ubicacion") + ",EVIDENCIA=" + Motor.CrearParam(dcUpd, "Evidencia") + ",FECHAMODIFICACION=" + Motor.CrearParam(dcUpd, "FechaModificacion", DbType.Date) + ",USUARIOMODIFICACION=" + Motor.CrearParam(dcUpd, "UsuarioModificacion") + " WHERE CODEVIDENCIA=" + Motor.CrearParam(dcUpd, "CodEvidencia");
            // Same statement text as dcClrArchivo; the two differ only in the values their callers
            // set: a real file in GuardarArchivo, and DBNull for all three file columns in
            // LimpiarArchivo.
            dcUpdArchivo.CommandText = "UPDATE EVALUACIONEVIDENCIA2_TED SET NOMBREARCHIVO=" + Motor.CrearParam(dcUpdArchivo, "NombreArchivo") + ",ARCHIVO=" + Motor.CrearParam(dcUpdArchivo, "Archivo") + ",CONTENTTYPE=" + Motor.CrearParam(dcUpdArchivo, "ContentType") + ",FECHAMODIFICACION=" + Motor.CrearParam(dcUpdArchivo, "FechaModificacion", DbType.Date) + ",USUARIOMODIFICACION=" + Motor.CrearParam(dcUpdArchivo, "UsuarioModificacion") + " WHERE CODEVIDENCIA=" + Motor.CrearParam(dcUpdArchivo, "CodEvidencia");
            dcClrArchivo.CommandText = "UPDATE EVALUACIONEVIDENCIA2_TED SET NOMBREARCHIVO=" + Motor.CrearParam(dcClrArchivo, "NombreArchivo") + ",ARCHIVO=" + Motor.CrearParam(dcClrArchivo, "Archivo") + ",CONTENTTYPE=" + Motor.CrearParam(dcClrArchivo, "ContentType") + ",FECHAMODIFICACION=" + Motor.CrearParam(dcClrArchivo, "FechaModificacion", DbType.Date) + ",USUARIOMODIFICACION=" + Motor.CrearParam(dcClrArchivo, "UsuarioModificacion") + " WHERE CODEVIDENCIA=" + Motor.CrearParam(dcClrArchivo, "CodEvidencia");
            // ESTADO is written as the literal 'H' in the SQL rather than as a parameter; the row
            // stays in the table and only drops out of the 'A' filters.
            dcHist.CommandText = "UPDATE EVALUACIONEVIDENCIA2_TED SET ESTADO='H',FECHAMODIFICACION=" + Motor.CrearParam(dcHist, "FechaModificacion", DbType.Date) + ",USUARIOMODIFICACION=" + Motor.CrearParam(dcHist, "UsuarioModificacion") + " WHERE CODEVIDENCIA=" + Motor.CrearParam(dcHist, "CodEvidencia");
            // Leaves out the ARCHIVO column, so rows listed here carry no file content;
            // SeleccionarPorCodigo, whose query includes ARCHIVO, fetches the bytes. Results are
            // ordered by CODEVIDENCIA.
            dcSelActiva.CommandText = "SELECT CODEVIDENCIA, CODEVALUACION, CODEMPLEADO, SECUENCIA, TIPOREGISTRO, CODCOMPROMISOLAB, CODCOMPETENCIA, CODEVIDENCIATIPO, UBICACION, EVIDENCIA, NOMBREARCHIVO, CONTENTTYPE, FECHACREACION, USUARIOCREACION, FECHAMODIFICACION, USUARIOMODIFICACION, ESTADO FROM EVALUACIONEVIDENCIA2_TED WHERE CODEVALUACION=" + Motor.CrearParam(dcSelActiva, "CodEvaluacion") + " AND CODEMPLEADO=" + Motor.CrearParam(dcSelActiva, "CodEmpleado") + " AND SECUENCIA=" + Motor.CrearParam(dcSelActiva, "Secuencia") + " AND ESTADO='A' ORDER BY CODEVIDENCIA";
            dcSelPorCodigo.CommandText = "SELECT CODEVIDENCIA, CODEVALUACION, CODEMPLEADO, SECUENCIA, TIPOREGISTRO, CODCOMPROMISOLAB, CODCOMPETENCIA, CODEVIDENCIATIPO, UBICACION, EVIDENCIA, NOMBREARCHIVO, ARCHIVO, CONTENTTYPE, FECHACREACION, USUARIOCREACION, FECHAMODIFICACION, USUARIOMODIFICACION, ESTADO FROM EVALUACIONEVIDENCIA2_TED WHERE CODEVIDENCIA=" + Motor.CrearParam(dcSelPorCodigo, "CodEvidencia");
            // NVL maps NULL link codes to 0, so the check can compare against 0 for the section
            // that does not apply; ExistenEvidenciasRelacionadas fills the two codes accordingly.
            dcExisteRelacionada.CommandText = "SELECT CODEVIDENCIA FROM EVALUACIONEVIDENCIA2_TED WHERE CODEVALUACION=" + Motor.CrearParam(dcExisteRelacionada, "CodEvaluacion") + " AND CODEMPLEADO=" + Motor.CrearParam(dcExisteRelacionada, "CodEmpleado") + " AND SECUENCIA=" + Motor.CrearParam(dcExisteRelacionada, "Secuencia") + " AND ESTADO='A'  AND TIPOREGISTRO=" + Motor.CrearParam(dcExisteRelacionada, "TipoRegistro") + " AND NVL(CODCOMPROMISOLAB,0)=" + Motor.CrearParam(dcExisteRelacionada, "CodCompromisoLab") + " AND NVL(CODCOMPETENCIA,0)=" + Motor.CrearParam(dcExisteRelacionada, "CodCompetencia");
        }

        /// <summary>
        /// With disposing true, releases the connection, the shared DataSet and the prebuilt
        /// commands; the fields are set to null in either case before BaseBD runs its own Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD?.Dispose();
                dsEvaluacionEvidencia2?.Dispose();
                dcIns?.Dispose();
                dcUpd?.Dispose();
                dcHist?.Dispose();
                dcSelActiva?.Dispose();
                dcSelPorCodigo?.Dispose();
                dcUpdArchivo?.Dispose();
                dcClrArchivo?.Dispose();
                dcExisteRelacionada?.Dispose();
            }
            cnBD = null;
            dsEvaluacionEvidencia2 = null;
            dcIns = null;
            dcUpd = null;
            dcHist = null;
            dcSelActiva = null;
            dcSelPorCodigo = null;
            dcUpdArchivo = null;
            dcClrArchivo = null;
            dcExisteRelacionada = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Looks the table up by name in the shared DataSet; after Dispose that field is null and
        /// this access throws a NullReferenceException.
        /// </summary>
        public DataTable DataSource => dsEvaluacionEvidencia2.Tables["EvaluacionEvidencia2_TED"];

        /// <summary>
        /// Filters by the three-part key of evaluation, employee and sequence and keeps only ESTADO
        /// 'A'. Values must be set on dcSelActiva before CargarDatos, because daDatos runs that
        /// same command object.
        /// </summary>
        public void SeleccionarActivas(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            Motor.ValorParam(dcSelActiva, "CodEvaluacion", codEvaluacion);
            Motor.ValorParam(dcSelActiva, "CodEmpleado", codEmpleado);
            Motor.ValorParam(dcSelActiva, "Secuencia", secuencia);
            Motor.CargarDatos(dsEvaluacionEvidencia2, daDatos, "EvaluacionEvidencia2_TED");
        }

        /// <summary>
        /// Loads the row with that CODEVIDENCIA, file bytes included, into the same shared table
        /// that SeleccionarActivas uses.
        /// </summary>
        public void SeleccionarPorCodigo(decimal codEvidencia)
        {
            Motor.ValorParam(dcSelPorCodigo, "CodEvidencia", codEvidencia);
            Motor.CargarDatos(dsEvaluacionEvidencia2, daPorCodigo, "EvaluacionEvidencia2_TED");
        }

        /// <summary>
        /// Inserts a row with ESTADO 'A', the current local time as creation date and both
        /// modification fields null, then writes an 'I' audit record and returns the new key. Null
        /// link codes and null file fields are sent as DBNull, and the audit text is built from the
        /// arguments, not read back from the table.
        /// </summary>
        public decimal InsertarNueva(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string tipoRegistro, object codCompromisoLab, object codCompetencia, decimal codEvidenciaTipo, string ubicacion, string evidencia, string usuarioCreacion, object nombreArchivo, object archivo, object contentType)
        {
            // The key comes from Motor.SecuenciaCodigo for this table and column before the
            // insert, so the same value is returned and used as the audit record's key.
            decimal codEvidencia = Motor.SecuenciaCodigo("EVALUACIONEVIDENCIA2_TED", "CODEVIDENCIA");
            DateTime fechaCreacion = DateTime.Now;
            Motor.ValorParam(dcIns, "CodEvidencia", codEvidencia);
            Motor.ValorParam(dcIns, "CodEvaluacion", codEvaluacion);
            Motor.ValorParam(dcIns, "CodEmpleado", codEmpleado);
            Motor.ValorParam(dcIns, "Secuencia", secuencia);
            Motor.ValorParam(dcIns, "TipoRegistro", tipoRegistro);
            Motor.ValorParam(dcIns, "CodCompromisoLab", codCompromisoLab ?? DBNull.Value);
            Motor.ValorParam(dcIns, "CodCompetencia", codCompetencia ?? DBNull.Value);
            Motor.ValorParam(dcIns, "CodEvidenciaTipo", codEvidenciaTipo);
            Motor.ValorParam(dcIns, "Ubicacion", ubicacion);
            Motor.ValorParam(dcIns, "Evidencia", evidencia);
            Motor.ValorParam(dcIns, "NombreArchivo", nombreArchivo ?? DBNull.Value);
            Motor.ValorParam(dcIns, "Archivo", archivo ?? DBNull.Value);
            Motor.ValorParam(dcIns, "ContentType", contentType ?? DBNull.Value);
            Motor.ValorParam(dcIns, "FechaCreacion", fechaCreacion);
            Motor.ValorParam(dcIns, "UsuarioCreacion", usuarioCreacion);
            Motor.ValorParam(dcIns, "FechaModificacion", DBNull.Value);
            Motor.ValorParam(dcIns, "UsuarioModificacion", DBNull.Value);
            Motor.ValorParam(dcIns, "Estado", "A");
            Motor.EjecutarNoQuery(dcIns);

            // Passing null for the modification date and user renders both as empty in the audit
            // text, matching the DBNull values just inserted.
            string sDescPista = FormatearDetalleNuevo(codEvidencia, codEvaluacion, codEmpleado, secuencia, tipoRegistro, codCompromisoLab, codCompetencia, codEvidenciaTipo, ubicacion, evidencia, nombreArchivo, contentType, fechaCreacion, usuarioCreacion, null, null, "A");
            // Example: a 2300-character description is cut to its first 2000 characters.
            sDescPista = LimitarLongitud(sDescPista, 2000);
            Motor.Auditoria.Pista(codEvidencia, "ED", "EvaluacionEvidencia2", "I", sDescPista);

            return codEvidencia;
        }

        /// <summary>
        /// Updates the classification and text fields of one row and records a 'U' audit entry
        /// holding the new values and the row as it stood before.
        /// </summary>
        public void Actualizar(decimal codEvidencia, string tipoRegistro, object codCompromisoLab, object codCompetencia, decimal codEvidenciaTipo, string ubicacion, string evidencia, string usuarioModificacion)
        {
            // The prior row must be read before dcUpd runs; reading it afterwards would put the
            // new values into the 'before' side of the audit record.
            DataRow drAnterior = ObtenerEvidencia(codEvidencia);
            DateTime fechaModificacion = DateTime.Now;
            Motor.ValorParam(dcUpd, "CodEvidencia", codEvidencia);
            Motor.ValorParam(dcUpd, "TipoRegistro", tipoRegistro);
            Motor.ValorParam(dcUpd, "CodCompromisoLab", codCompromisoLab ?? DBNull.Value);
            Motor.ValorParam(dcUpd, "CodCompetencia", codCompetencia ?? DBNull.Value);
            Motor.ValorParam(dcUpd, "CodEvidenciaTipo", codEvidenciaTipo);
            Motor.ValorParam(dcUpd, "Ubicacion", ubicacion);
            Motor.ValorParam(dcUpd, "Evidencia", evidencia);
            Motor.ValorParam(dcUpd, "FechaModificacion", fechaModificacion);
            Motor.ValorParam(dcUpd, "UsuarioModificacion", usuarioModificacion);
            Motor.EjecutarNoQuery(dcUpd);

            // The new-state text combines the prior row's key, file and creation fields, which
            // this update leaves unchanged, with the new argument values. When no prior row was
            // found, the key parts print as 0, e.g. ' CodEvidencia=15 CodEvaluacion=0
            // CodEmpleado=0 Secuencia=0 ...'.
            string sDescPista = drAnterior != null ? FormatearDetalleNuevo(ConvertirDecimal(drAnterior, "CODEVIDENCIA"), ConvertirDecimal(drAnterior, "CODEVALUACION"), ConvertirDecimal(drAnterior, "CODEMPLEADO"), ConvertirDecimal(drAnterior, "SECUENCIA"), tipoRegistro, codCompromisoLab, codCompetencia, codEvidenciaTipo, ubicacion, evidencia, drAnterior["NOMBREARCHIVO"], drAnterior["CONTENTTYPE"], ConvertirFecha(drAnterior, "FECHACREACION"), ConvertirTexto(drAnterior, "USUARIOCREACION"), fechaModificacion, usuarioModificacion, ConvertirTexto(drAnterior, "ESTADO")) : FormatearDetalleNuevo(codEvidencia, 0, 0, 0, tipoRegistro, codCompromisoLab, codCompetencia, codEvidenciaTipo, ubicacion, evidencia, null, null, null, string.Empty, fechaModificacion, usuarioModificacion, string.Empty);
            RegistrarPistaUpdate(codEvidencia, drAnterior, sDescPista);
        }

        /// <summary>
        /// Replaces the file name, bytes and content type of one row. A blank or whitespace-only
        /// name or content type, and a null byte array, are each stored as DBNull.
        /// </summary>
        public void GuardarArchivo(decimal codEvidencia, string nombreArchivo, byte[] archivo, string contentType, string usuarioModificacion)
        {
            DataRow drAnterior = ObtenerEvidencia(codEvidencia);
            DateTime fechaModificacion = DateTime.Now;
            Motor.ValorParam(dcUpdArchivo, "CodEvidencia", codEvidencia);
            Motor.ValorParam(dcUpdArchivo, "NombreArchivo", string.IsNullOrWhiteSpace(nombreArchivo) ? (object)DBNull.Value : nombreArchivo);
            Motor.ValorParam(dcUpdArchivo, "Archivo", archivo ?? (object)DBNull.Value);
            Motor.ValorParam(dcUpdArchivo, "ContentType", string.IsNullOrWhiteSpace(contentType) ? (object)DBNull.Value : contentType);
            Motor.ValorParam(dcUpdArchivo, "FechaModificacion", fechaModificacion);
            Motor.ValorParam(dcUpdArchivo, "UsuarioModificacion", usuarioModificacion);
            Motor.EjecutarNoQuery(dcUpdArchivo);

            // The audit text records nombreArchivo and contentType exactly as passed, so a
            // whitespace-only name shows as that text even though DBNull was stored; the other
            // fields come from the prior row.
            string sDescPista = drAnterior != null ? FormatearDetalleNuevo(ConvertirDecimal(drAnterior, "CODEVIDENCIA"), ConvertirDecimal(drAnterior, "CODEVALUACION"), ConvertirDecimal(drAnterior, "CODEMPLEADO"), ConvertirDecimal(drAnterior, "SECUENCIA"), ConvertirTexto(drAnterior, "TIPOREGISTRO"), drAnterior["CODCOMPROMISOLAB"], drAnterior["CODCOMPETENCIA"], ConvertirDecimal(drAnterior, "CODEVIDENCIATIPO"), ConvertirTexto(drAnterior, "UBICACION"), ConvertirTexto(drAnterior, "EVIDENCIA"), nombreArchivo, contentType, ConvertirFecha(drAnterior, "FECHACREACION"), ConvertirTexto(drAnterior, "USUARIOCREACION"), fechaModificacion, usuarioModificacion, ConvertirTexto(drAnterior, "ESTADO")) : FormatearDetalleNuevo(codEvidencia, 0, 0, 0, string.Empty, null, null, 0, string.Empty, string.Empty, nombreArchivo, contentType, null, string.Empty, fechaModificacion, usuarioModificacion, string.Empty);
            RegistrarPistaUpdate(codEvidencia, drAnterior, sDescPista);
        }

        /// <summary>
        /// Sets all three file columns to DBNull and stamps the modification date and user; the
        /// new-state audit text shows the file fields as empty.
        /// </summary>
        public void LimpiarArchivo(decimal codEvidencia, string usuarioModificacion)
        {
            DataRow drAnterior = ObtenerEvidencia(codEvidencia);
            DateTime fechaModificacion = DateTime.Now;
            Motor.ValorParam(dcClrArchivo, "CodEvidencia", codEvidencia);
            Motor.ValorParam(dcClrArchivo, "NombreArchivo", DBNull.Value);
            Motor.ValorParam(dcClrArchivo, "Archivo", DBNull.Value);
            Motor.ValorParam(dcClrArchivo, "ContentType", DBNull.Value);
            Motor.ValorParam(dcClrArchivo, "FechaModificacion", fechaModificacion);
            Motor.ValorParam(dcClrArchivo, "UsuarioModificacion", usuarioModificacion);
            Motor.EjecutarNoQuery(dcClrArchivo);

            string sDescPista = drAnterior != null ? FormatearDetalleNuevo(ConvertirDecimal(drAnterior, "CODEVIDENCIA"), ConvertirDecimal(drAnterior, "CODEVALUACION"), ConvertirDecimal(drAnterior, "CODEMPLEADO"), ConvertirDecimal(drAnterior, "SECUENCIA"), ConvertirTexto(drAnterior, "TIPOREGISTRO"), drAnterior["CODCOMPROMISOLAB"], drAnterior["CODCOMPETENCIA"], ConvertirDecimal(drAnterior, "CODEVIDENCIATIPO"), ConvertirTexto(drAnterior, "UBICACION"), ConvertirTexto(drAnterior, "EVIDENCIA"), null, null, ConvertirFecha(drAnterior, "FECHACREACION"), ConvertirTexto(drAnterior, "USUARIOCREACION"), fechaModificacion, usuarioModificacion, ConvertirTexto(drAnterior, "ESTADO")) : FormatearDetalleNuevo(codEvidencia, 0, 0, 0, string.Empty, null, null, 0, string.Empty, string.Empty, null, null, null, string.Empty, fechaModificacion, usuarioModificacion, string.Empty);
            RegistrarPistaUpdate(codEvidencia, drAnterior, sDescPista);
        }

        /// <summary>
        /// Moves a row to ESTADO 'H' instead of deleting it, but logs the change with action code
        /// 'D'. Unlike the update paths, it truncates both texts with an explicit 2000 limit.
        /// Without a prior row, it uses the short text ' CodEvidencia=n Estado=H' as the new state.
        /// </summary>
        public void Historizar(decimal codEvidencia, string usuarioModificacion)
        {
            DataRow drAnterior = ObtenerEvidencia(codEvidencia);
            DateTime fechaModificacion = DateTime.Now;
            Motor.ValorParam(dcHist, "CodEvidencia", codEvidencia);
            Motor.ValorParam(dcHist, "FechaModificacion", fechaModificacion);
            Motor.ValorParam(dcHist, "UsuarioModificacion", usuarioModificacion);
            Motor.EjecutarNoQuery(dcHist);

            string sDescPista = drAnterior != null ? FormatearDetalleNuevo(ConvertirDecimal(drAnterior, "CODEVIDENCIA"), ConvertirDecimal(drAnterior, "CODEVALUACION"), ConvertirDecimal(drAnterior, "CODEMPLEADO"), ConvertirDecimal(drAnterior, "SECUENCIA"), ConvertirTexto(drAnterior, "TIPOREGISTRO"), drAnterior["CODCOMPROMISOLAB"], drAnterior["CODCOMPETENCIA"], ConvertirDecimal(drAnterior, "CODEVIDENCIATIPO"), ConvertirTexto(drAnterior, "UBICACION"), ConvertirTexto(drAnterior, "EVIDENCIA"), drAnterior["NOMBREARCHIVO"], drAnterior["CONTENTTYPE"], ConvertirFecha(drAnterior, "FECHACREACION"), ConvertirTexto(drAnterior, "USUARIOCREACION"), fechaModificacion, usuarioModificacion, "H") : " CodEvidencia=" + codEvidencia.ToString() + " Estado=H";
            string sAnterior = drAnterior != null ? FormatearDetalleAnterior(drAnterior) : "No se encontró valor anterior para CodEvidencia=" + codEvidencia.ToString();
            sDescPista = LimitarLongitud(sDescPista, 2000);
            sAnterior = LimitarLongitud(sAnterior, 2000);
            Motor.Auditoria.Pista(codEvidencia, "ED", "EvaluacionEvidencia2", "D", sDescPista, sAnterior);
        }

        /// <summary>
        /// Returns true only when a row with that key exists and its first column text is neither
        /// empty nor "0". Any exception is written to Debug output and reported as false, so a
        /// failed query looks the same as a missing row.
        /// </summary>
        public bool ExisteEvidencia(decimal codEvidencia)
        {
            // Builds its own command on each call, on the shared connection; codEvidencia is
            // handed to CrearParam directly, and no separate ValorParam call follows.
            IDbCommand dc = Motor.CrearCommand(cnBD);
            IDbDataAdapter da;
            DataSet ds = new DataSet();
            bool existe = false;
            try
            {
                string sSql = "SELECT CODEVIDENCIA FROM EVALUACIONEVIDENCIA2_TED WHERE CODEVIDENCIA=" + Motor.CrearParam(dc, "CodEvidencia", codEvidencia);
                dc.CommandText = sSql;
                da = Motor.CrearDataAdapter(dc);
                Motor.CargarDatos(ds, da, "Codigo");
                // Example: a returned CODEVIDENCIA that reads "15" gives true, and one that reads
                // "0" gives false.
                if (ds.Tables[0].Rows.Count != 0)
                {
                    if (ds.Tables[0].Rows[0][0].ToString() == "" || ds.Tables[0].Rows[0][0].ToString() == "0")
                    {
                        existe = false;
                    }
                    else
                    {
                        existe = true;
                    }
                }
                else
                {
                    existe = false;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                existe = false;
            }
            return existe;
        }

        /// <summary>
        /// Checks whether any 'A' row for the evaluation, employee and sequence is linked to the
        /// given code in section 'L' or 'C'. Unlike ExisteEvidencia, it does not swallow failures:
        /// any exception, including the invalid-section one, is rethrown wrapped in a new
        /// ApplicationException with the original as inner exception.
        /// </summary>
        public bool ExistenEvidenciasRelacionadas(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string tipoRegistro, decimal codigo)
        {
            IDbDataAdapter da = null;
            DataSet ds = new DataSet();
            bool existe;
            try
            {
                // Normalizes the input so " l " and "L" are treated alike; null becomes empty and
                // then fails the section check.
                tipoRegistro = (tipoRegistro ?? "").Trim().ToUpperInvariant();
                decimal codCompromisoLab = 0;
                decimal codCompetencia = 0;

                // Only the chosen section's code is set, and the other stays 0. Example:
                // tipoRegistro "c" with codigo 42 gives codCompetencia 42 and codCompromisoLab 0,
                // so the query matches rows with NVL(CODCOMPETENCIA,0)=42 and a CODCOMPROMISOLAB
                // that is null or 0.
                if (tipoRegistro == "L")
                {
                    codCompromisoLab = codigo;
                }
                else if (tipoRegistro == "C")
                {
                    codCompetencia = codigo;
                }
                else
                {
                    throw new ApplicationException("Sección inválida para validar evidencias. Use 'L' o 'C'.");
                }

                // dcExisteRelacionada is shared across calls, so all six of its parameters are set
                // again here.
                Motor.ValorParam(dcExisteRelacionada, "CodEvaluacion", codEvaluacion);
                Motor.ValorParam(dcExisteRelacionada, "CodEmpleado", codEmpleado);
                Motor.ValorParam(dcExisteRelacionada, "Secuencia", secuencia);
                Motor.ValorParam(dcExisteRelacionada, "TipoRegistro", tipoRegistro);
                Motor.ValorParam(dcExisteRelacionada, "CodCompromisoLab", codCompromisoLab);
                Motor.ValorParam(dcExisteRelacionada, "CodCompetencia", codCompetencia);

                // A new adapter is created over the prebuilt command; the result depends only on
                // whether any row came back, not on the code returned.
                da = Motor.CrearDataAdapter(dcExisteRelacionada);
                Motor.CargarDatos(ds, da, "ExisteRelacion");

                existe = ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                throw new ApplicationException("Ocurrió un error al validar las evidencias relacionadas.", ex);
            }
            finally
            {
                // The local DataSet is disposed after existe has been computed, on success or
                // failure.
                ds?.Dispose();
            }
            return existe;
        }

        /// <summary>
        /// Reads the current row by key into a local DataSet, leaving the shared table behind
        /// DataSource untouched, and returns the first row or null when none matches. The four
        /// update paths call it before writing, to capture the 'before' state for auditing.
        /// </summary>
        private DataRow ObtenerEvidencia(decimal codEvidencia)
        {
            DataSet ds = new DataSet();
            IDbCommand dc = null;
            IDbDataAdapter da = null;
            try
            {
                dc = Motor.CrearCommand(cnBD);
                dc.CommandText = "SELECT CODEVIDENCIA, CODEVALUACION, CODEMPLEADO, SECUENCIA, TIPOREGISTRO, CODCOMPROMISOLAB, CODCOMPETENCIA, CODEVIDENCIATIPO, UBICACION, EVIDENCIA, NOMBREARCHIVO, ARCHIVO, CONTENTTYPE, FECHACREACION, USUARIOCREACION, FECHAMODIFICACION, USUARIOMODIFICACION, ESTADO FROM EVALUACIONEVIDENCIA2_TED WHERE CODEVIDENCIA=" + Motor.CrearParam(dc, "CodEvidencia");
                da = Motor.CrearDataAdapter(dc);
                Motor.ValorParam(dc, "CodEvidencia", codEvidencia);
                Motor.CargarDatos(ds, da, "EVALUACIONEVIDENCIA2_TED");
                if (ds.Tables["EVALUACIONEVIDENCIA2_TED"] != null && ds.Tables["EVALUACIONEVIDENCIA2_TED"].Rows.Count > 0)
                {
                    return ds.Tables["EVALUACIONEVIDENCIA2_TED"].Rows[0];
                }
                return null;
            }
            finally
            {
                // Only the temporary command and DataSet are disposed; the shared cnBD is left
                // alone because every other command depends on it.
                dc?.Dispose();
                ds.Dispose();
            }
        }

        /// <summary>
        /// Registra una pista de auditoría para una operación de actualización sobre los campos identificados por <paramref name="codEvidencia"/>.
        /// </summary>
        /// <remarks>Si existe la fila de referencia en <paramref name="drAnterior"/>, la bitácora incluye su detalle; en caso contrario, se carga una descripción alternativa indicando la ausencia de referencia.</remarks>
        /// <param name="codEvidencia">Identificador de la evidencia que los campos actualizados describen.</param>
        /// <param name="drAnterior">La fila de referencia anterior en la base de datos que se utilizará para la creación del registro de auditoría. Puede ser<see cref="DataRow"/> la que representa el estado anterior de la evidencia o null si no se cuenta con ese estado.
        /// </param>
        /// <param name="sDescPista">La descripción detallada del nuevo valor actualizado.</param>
        private void RegistrarPistaUpdate(decimal codEvidencia, DataRow drAnterior, string sDescPista)
        {
            string sAnterior = drAnterior != null ? FormatearDetalleAnterior(drAnterior) : "No se encontró valor anterior para CodEvidencia=" + codEvidencia.ToString();
            // Both texts go through LimitarLongitud's default limit of 2000 characters.
            sDescPista = LimitarLongitud(sDescPista);
            sAnterior = LimitarLongitud(sAnterior);
            Motor.Auditoria.Pista(codEvidencia, "ED", "EvaluacionEvidencia2", "U", sDescPista, sAnterior);
        }

        /// <summary>
        /// Renders a stored row in the same ' Name=value' layout as the new-state text, taking the
        /// modification date and user from the row itself, so before and after records line up
        /// field by field.
        /// </summary>
        private string FormatearDetalleAnterior(DataRow dr)
        {
            return FormatearDetalleNuevo(ConvertirDecimal(dr, "CODEVIDENCIA"), ConvertirDecimal(dr, "CODEVALUACION"), ConvertirDecimal(dr, "CODEMPLEADO"), ConvertirDecimal(dr, "SECUENCIA"), ConvertirTexto(dr, "TIPOREGISTRO"), dr["CODCOMPROMISOLAB"], dr["CODCOMPETENCIA"], ConvertirDecimal(dr, "CODEVIDENCIATIPO"), ConvertirTexto(dr, "UBICACION"), ConvertirTexto(dr, "EVIDENCIA"), dr["NOMBREARCHIVO"], dr["CONTENTTYPE"], ConvertirFecha(dr, "FECHACREACION"), ConvertirTexto(dr, "USUARIOCREACION"), ConvertirFecha(dr, "FECHAMODIFICACION"), ConvertirTexto(dr, "USUARIOMODIFICACION"), ConvertirTexto(dr, "ESTADO"));
        }

        /// <summary>
        /// Appends each field as a space followed by Name=value, so the result always starts with a
        /// space; null strings, null or DBNull objects and missing dates print as empty. Example:
        /// codEvidencia 15 starts the text with ' CodEvidencia=15 CodEvaluacion=...'. The ARCHIVO
        /// bytes are never included.
        /// </summary>
        private string FormatearDetalleNuevo(decimal codEvidencia, decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string tipoRegistro, object codCompromisoLab, object codCompetencia, decimal codEvidenciaTipo, string ubicacion, string evidencia, object nombreArchivo, object contentType, DateTime? fechaCreacion, string usuarioCreacion, DateTime? fechaModificacion, string usuarioModificacion, string estado)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" CodEvidencia=").Append(codEvidencia);
            sb.Append(" CodEvaluacion=").Append(codEvaluacion);
            sb.Append(" CodEmpleado=").Append(codEmpleado);
            sb.Append(" Secuencia=").Append(secuencia);
            sb.Append(" TipoRegistro=").Append(tipoRegistro ?? string.Empty);
            sb.Append(" CodCompromisoLab=").Append(ValorTexto(codCompromisoLab));
            sb.Append(" CodCompetencia=").Append(ValorTexto(codCompetencia));
            sb.Append(" CodEvidenciaTipo=").Append(codEvidenciaTipo);
            sb.Append(" Ubicacion=").Append(ubicacion ?? string.Empty);
            sb.Append(" Evidencia=").Append(evidencia ?? string.Empty);
            sb.Append(" NombreArchivo=").Append(ValorTexto(nombreArchivo));
            sb.Append(" ContentType=").Append(ValorTexto(contentType));
            sb.Append(" FechaCreacion=").Append(FormatearFecha(fechaCreacion));
            sb.Append(" UsuarioCreacion=").Append(usuarioCreacion ?? string.Empty);
            sb.Append(" FechaModificacion=").Append(FormatearFecha(fechaModificacion));
            sb.Append(" UsuarioModificacion=").Append(usuarioModificacion ?? string.Empty);
            sb.Append(" Estado=").Append(estado ?? string.Empty);
            return sb.ToString();
        }

        /// <summary>
        /// Returns null or empty input unchanged, and otherwise keeps at most the first max
        /// characters; with max 2000, a 2001-character text loses its last character.
        /// </summary>
        private string LimitarLongitud(string texto, int max = 2000)
        {
            if (string.IsNullOrEmpty(texto)) return texto;
            if (texto.Length > max) return texto.Substring(0, max);
            return texto;
        }

        /// <summary>
        /// Returns an empty string for a null row or a DBNull cell, and otherwise the cell's
        /// ToString text.
        /// </summary>
        private string ConvertirTexto(DataRow dr, string columna)
        {
            return dr != null && dr[columna] != null && dr[columna] != DBNull.Value ? dr[columna].ToString() : string.Empty;
        }

        /// <summary>
        /// Returns 0 for a null row or a DBNull cell, so a missing key prints as 0 in the audit
        /// text; other values go through Convert.ToDecimal.
        /// </summary>
        private decimal ConvertirDecimal(DataRow dr, string columna)
        {
            return dr != null && dr[columna] != null && dr[columna] != DBNull.Value ? Convert.ToDecimal(dr[columna]) : 0;
        }

        /// <summary>
        /// Returns null for a null row or a DBNull cell, which FormatearFecha then prints as empty.
        /// </summary>
        private DateTime? ConvertirFecha(DataRow dr, string columna)
        {
            return dr != null && dr[columna] != null && dr[columna] != DBNull.Value ? Convert.ToDateTime(dr[columna]) : (DateTime?)null;
        }

        /// <summary>
        /// Used for the object-typed arguments that may hold either null or DBNull.Value; both
        /// print as empty.
        /// </summary>
        private string ValorTexto(object valor)
        {
            return valor != null && valor != DBNull.Value ? valor.ToString() : string.Empty;
        }

        private string FormatearFecha(DateTime? fecha)
        {
            // Day first, then a 24-hour clock with seconds; in a custom format the '/' is replaced
            // by the current culture's date separator.
            return fecha.HasValue ? fecha.Value.ToString("dd/MM/yyyy HH:mm:ss") : string.Empty;
        }
    }
}
