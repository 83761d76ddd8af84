/*
 * Reads and writes the legalisation row of one travel-allowance request and the files attached to
 * it. Each method opens its own connection and command from the shared Motor. Seleccionar caches
 * the single row that Existe, Fecha, Valor and ValorReintegro read, so it must run before those
 * properties. CargarDocumentos fills Documentos the same way for the grid. Insertar and Actualizar
 * share Guardar, which builds one statement from fixed placeholders. Documents are keyed by the
 * request code plus a per-request document code: InsertarDocumento draws it from SecuenciaCodigo,
 * and DecargarDocumento and EliminarDocumento need it back.
 */
using System;
using System.Data;
using System.IO;
using EVROLIN.HG.BD;

namespace EvbeLio.VT.Proceso
{
    /// <summary>
    /// Legalisation of a travel-allowance request: the amount spent and the amount to pay back (LEGALIZACIONVIATICO_TVT)
    /// and the supporting documents, kept as files in LEGALIZACIONDOCUMENTO_TVT.
    /// </summary>
    public class LegalizacionViaticoPrc
    {
        /// <summary>
        /// Shared engine that every method uses for connections, commands, parameters and
        /// execution; the class keeps no connection open between calls.
        /// </summary>
        private Motor _motor;
        /// <summary>
        /// Row cached by Seleccionar, or null when the request has no legalisation; Fecha, Valor
        /// and ValorReintegro index into it, so read them only when Existe is true.
        /// </summary>
        private DataRow _legalizacion;

        /// <summary>Set by the employee portal (EvbeLio.EL).</summary>
        public bool EsHumanoEL { get; set; }

        /// <summary>
        /// Null until CargarDocumentos runs. Its columns come in the order document code, document
        /// type, extension, name, sorted by document code.
        /// </summary>
        public DataTable Documentos { get; private set; }

        public LegalizacionViaticoPrc(Motor motor)
        {
            _motor = motor;
        }

        public void Seleccionar(decimal codSolicitudViatico)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "SELECT FECHA, VALOR, VALORREINTEGRO FROM LEGALIZACIONVIATICO_TVT WHERE CODSOLICITUDVIATICO = "
                    + _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico);
                DataTable tabla = _motor.CargarDatos(dc);
                // Only the first row is kept. With no row the cache is set back to null, so values
                // from a request selected earlier do not linger.
                _legalizacion = tabla.Rows.Count > 0 ? tabla.Rows[0] : null;
            }
        }

        public bool Existe { get { return _legalizacion != null; } }
        public DateTime Fecha { get { return Convert.ToDateTime(_legalizacion["FECHA"]); } }
        public decimal Valor { get { return Convert.ToDecimal(_legalizacion["VALOR"]); } }
        public decimal ValorReintegro { get { return Convert.ToDecimal(_legalizacion["VALORREINTEGRO"]); } }

        private void Guardar(string sql, decimal codSolicitudViatico, DateTime fecha, decimal valor, decimal valorReintegro)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                // Placeholders are fixed by position: {0} request code, {1} date, {2} value, {3}
                // refund. This lets the UPDATE use {0} in its WHERE clause while the INSERT lists
                // all four in column order.
                dc.CommandText = string.Format(sql, _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico), _motor.CrearParam(dc, "fecha", fecha),
                    _motor.CrearParam(dc, "valor", valor), _motor.CrearParam(dc, "valorReintegro", valorReintegro));
                _motor.EjecutarNoQuery(dc);
            }
        }

        public void Insertar(decimal codSolicitudViatico, DateTime fecha, decimal valor, decimal valorReintegro)
        {
            Guardar("INSERT INTO LEGALIZACIONVIATICO_TVT (CODSOLICITUDVIATICO, FECHA, VALOR, VALORREINTEGRO) VALUES ({0}, {1}, {2}, {3})",
                codSolicitudViatico, fecha, valor, valorReintegro);
        }

        public void Actualizar(decimal codSolicitudViatico, DateTime fecha, decimal valor, decimal valorReintegro)
        {
            // Changes only this request's row; the request code itself is never rewritten.
            Guardar("UPDATE LEGALIZACIONVIATICO_TVT SET FECHA = {1}, VALOR = {2}, VALORREINTEGRO = {3} WHERE CODSOLICITUDVIATICO = {0}",
                codSolicitudViatico, fecha, valor, valorReintegro);
        }

        /// <summary>The request's documents: code, type, and the file's extension (the grid's cells 1 to 3).</summary>
        public void CargarDocumentos(decimal codSolicitudViatico)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "SELECT LD.CODLEGALIZACIONDOCUMENTO, D.DOCUMENTO, LD.EXTENSION, LD.NOMBRE FROM LEGALIZACIONDOCUMENTO_TVT LD"
                    + " INNER JOIN DOCUMENTO_TVT D ON D.CODDOCUMENTO = LD.CODDOCUMENTO WHERE LD.CODSOLICITUDVIATICO = "
                    + _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico) + " ORDER BY LD.CODLEGALIZACIONDOCUMENTO";
                Documentos = _motor.CargarDatos(dc);
            }
        }

        /// <summary>Keeps the file as a new document of the request; its extension (without the dot) names the type of file.</summary>
        public void InsertarDocumento(decimal codSolicitudViatico, decimal codDocumento, FileInfo archivo)
        {
            // The document code is drawn before the insert in a separate call, with
            // CODSOLICITUDVIATICO as the parent column.
            decimal codLegalizacionDocumento = _motor.SecuenciaCodigo("LEGALIZACIONDOCUMENTO_TVT", "CODSOLICITUDVIATICO", "CODLEGALIZACIONDOCUMENTO", codSolicitudViatico);
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                // NOMBRE keeps the file name without its folder. EXTENSION drops the leading dot,
                // so report.pdf stores pdf and a file with no extension stores an empty string.
                // ARCHIVO holds the whole file, read into memory at once; a missing file makes
                // File.ReadAllBytes throw before the statement runs.
                dc.CommandText = "INSERT INTO LEGALIZACIONDOCUMENTO_TVT (CODSOLICITUDVIATICO, CODLEGALIZACIONDOCUMENTO, CODDOCUMENTO, NOMBRE, EXTENSION, ARCHIVO) VALUES ("
                    + _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico) + ", " + _motor.CrearParam(dc, "codLegalizacionDocumento", codLegalizacionDocumento)
                    + ", " + _motor.CrearParam(dc, "codDocumento", codDocumento) + ", " + _motor.CrearParam(dc, "nombre", archivo.Name)
                    + ", " + _motor.CrearParam(dc, "extension", archivo.Extension.TrimStart('.')) + ", " + _motor.CrearParam(dc, "archivo", File.ReadAllBytes(archivo.FullName)) + ")";
                _motor.EjecutarNoQuery(dc);
            }
        }

        /// <summary>Writes the document's file to pathDestino.</summary>
        public void DecargarDocumento(decimal codSolicitudViatico, decimal codLegalizacionDocumento, string pathDestino)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "SELECT ARCHIVO FROM LEGALIZACIONDOCUMENTO_TVT WHERE CODSOLICITUDVIATICO = " + _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico)
                    + " AND CODLEGALIZACIONDOCUMENTO = " + _motor.CrearParam(dc, "codLegalizacionDocumento", codLegalizacionDocumento);
                // Both codes are needed to single out one file; the query is handed to
                // UtilHGBD.DescargarArchivo together with pathDestino.
                new UtilHGBD(_motor).DescargarArchivo(pathDestino, dc);
            }
        }

        public void EliminarDocumento(decimal codSolicitudViatico, decimal codLegalizacionDocumento)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                // Removes one document by request code plus document code; the legalisation row is
                // left untouched.
                dc.CommandText = "DELETE FROM LEGALIZACIONDOCUMENTO_TVT WHERE CODSOLICITUDVIATICO = " + _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico)
                    + " AND CODLEGALIZACIONDOCUMENTO = " + _motor.CrearParam(dc, "codLegalizacionDocumento", codLegalizacionDocumento);
                _motor.EjecutarNoQuery(dc);
            }
        }
    }
}
