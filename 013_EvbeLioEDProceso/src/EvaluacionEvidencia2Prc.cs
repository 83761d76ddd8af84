/*
 * Manages evidence records for one evaluation, employee and sequence. Reads go through
 * EvaluacionEvidencia2BD and are turned into EvaluacionEvidencia2Item objects by Map. Every write
 * first calls ValidarPuedeGestionarEvidencias, which needs a row from the concertación query, and
 * then validates fields or file data before anything reaches the database. Updates, file saves,
 * file clears and historization reload the stored record by its code and reject it unless its
 * evaluation, employee and sequence match the arguments. Guardar sends an item to insert or update
 * depending on whether its code is positive, and each write records the current user from
 * Motor.Certificado.
 */
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;

namespace EvbeLio.ED.Proceso
{
    public class EvaluacionEvidencia2Prc : BasePrc
    {
        /// <summary>
        /// Evidence data-access object. Each read method takes DataSource right after the query
        /// call that fills it.
        /// </summary>
        private EvaluacionEvidencia2BD _bd; 
        /// <summary>
        /// Used only by ValidarPuedeGestionarEvidencias to look up the concertación row before any
        /// write.
        /// </summary>
        private EvaluacionConcertacionBD _bdConcertacion;

        public EvaluacionEvidencia2Prc(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            _bd = new EvaluacionEvidencia2BD(Motor);
            _bdConcertacion = new EvaluacionConcertacionBD(Motor);
        }

        /// <summary>
        /// The data objects are disposed only when disposing is true, but both fields are cleared
        /// either way. Because of the null-conditional calls, a later Dispose(true) finds null
        /// fields and skips them instead of failing.
        /// </summary>
        protected override void
          Dispose( bool disposing)
        {
             if (disposing)
             {
                 _bd?.Dispose();
                 _bdConcertacion?.Dispose();
             }
             _bd = null;
             _bdConcertacion = null;
        
             base.Dispose(disposing);
        }

        /// <summary>
        /// Returns an empty list, never null, when the query gives no table or no rows, so callers
        /// can iterate without checking. Each row is converted by Map.
        /// </summary>
        public List<EvaluacionEvidencia2Item> SeleccionarActivas(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            var lista = new List<EvaluacionEvidencia2Item>();

            _bd.SeleccionarActivas(codEvaluacion, codEmpleado, secuencia);
            var dt = _bd.DataSource;

            if (dt == null || dt.Rows.Count == 0)
                return lista;

            foreach (DataRow row in dt.Rows)
                lista.Add(Map(row));

            return lista;
        }

        /// <summary>
        /// Returns null when nothing matches. When several rows come back, only the first is
        /// mapped. Actualizar, GuardarArchivo, EliminarArchivo and Historizar use this null to
        /// raise their not-found error.
        /// </summary>
        public EvaluacionEvidencia2Item SeleccionarPorCodigo(decimal codEvidencia)
        {
            _bd.SeleccionarPorCodigo(codEvidencia);
            var dt = _bd.DataSource;

            if (dt == null || dt.Rows.Count == 0)
                return null;

            return Map(dt.Rows[0]);
        }

        /// <summary>
        /// The checks run in order: concertación first, then fields, then file. Any failure throws
        /// before InsertarNueva, so nothing is inserted. Text is trimmed before it is stored. The
        /// returned value is whatever InsertarNueva gives back, and Guardar writes it into the
        /// item's CodEvidencia.
        /// </summary>
        public decimal GuardarNueva(
            decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string tipoRegistro, decimal? codCompromisoLab, decimal? codCompetencia, decimal codEvidenciaTipo, string ubicacion, string evidencia,
            string nombreArchivo = null, byte[] archivo = null, string contentType = null)
        {
            ValidarPuedeGestionarEvidencias(codEvaluacion, codEmpleado, secuencia);
            ValidarCampos(tipoRegistro, codCompromisoLab, codCompetencia, codEvidenciaTipo, ubicacion, evidencia);
            ValidarArchivo(nombreArchivo, archivo, contentType);

            // Null compromiso or competencia codes, a blank file name or content type, and a null
            // file array become DBNull. A non-null array is passed as it is. ValidarArchivo counts
            // a zero-length array as no file, so an empty array with no name and no type gets past
            // validation and reaches the insert as an empty value rather than DBNull.
            return _bd.InsertarNueva(codEvaluacion, codEmpleado, secuencia, tipoRegistro, codCompromisoLab.HasValue ? (object)codCompromisoLab.Value : DBNull.Value, codCompetencia.HasValue ? (object)codCompetencia.Value : DBNull.Value, codEvidenciaTipo, ubicacion?.Trim(), evidencia?.Trim(), Motor.Certificado.Usuario, string.IsNullOrWhiteSpace(nombreArchivo) ? (object)DBNull.Value : nombreArchivo.Trim(), archivo ?? (object)DBNull.Value, string.IsNullOrWhiteSpace(contentType) ? (object)DBNull.Value : contentType.Trim());
        }

        /// <summary>
        /// File columns are not sent here; they change only through GuardarArchivo or
        /// EliminarArchivo. The ownership comparison means an evidence code that exists under a
        /// different evaluation, employee or sequence is rejected instead of overwritten.
        /// </summary>
        public void Actualizar(decimal codEvidencia, decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string tipoRegistro, decimal? codCompromisoLab, decimal? codCompetencia, decimal codEvidenciaTipo, string ubicacion, string evidencia)
        {
            ValidarPuedeGestionarEvidencias(codEvaluacion, codEmpleado, secuencia);
            ValidarCampos(tipoRegistro, codCompromisoLab, codCompetencia, codEvidenciaTipo, ubicacion, evidencia);

            var item = SeleccionarPorCodigo(codEvidencia);
            if (item == null)
                throw new ApplicationException("No se encontró la evidencia.");

            if (item.CodEvaluacion != codEvaluacion || item.CodEmpleado != codEmpleado || item.Secuencia != secuencia)
                throw new ApplicationException("La evidencia no pertenece a la evaluación indicada.");

            _bd.Actualizar( codEvidencia, tipoRegistro, codCompromisoLab.HasValue ? (object)codCompromisoLab.Value : DBNull.Value, codCompetencia.HasValue ? (object)codCompetencia.Value : DBNull.Value, codEvidenciaTipo, ubicacion?.Trim(), evidencia?.Trim(), Motor.Certificado.Usuario);
        }

        /// <summary>
        /// A CodEvidencia of zero or less means a new record, and the code from the insert is
        /// stored back into the item. Otherwise the fields are updated first. A file is saved
        /// afterwards only when the array is non-empty, and any stored file is left unchanged when
        /// no bytes are sent. Because the update runs first, an exception from GuardarArchivo is
        /// raised after the field changes were already sent. For example, code 0 with no file
        /// inserts with DBNull file columns, while code 15 with a 2-byte array updates record 15
        /// and then validates and saves the file.
        /// </summary>
        public void Guardar(EvaluacionEvidencia2Item item)
        {
            if (item == null)
                throw new ApplicationException("No se recibió información de la evidencia.");

            if (item.CodEvidencia <= 0)
            {
                item.CodEvidencia = GuardarNueva(item.CodEvaluacion, item.CodEmpleado, item.Secuencia, item.TipoRegistro, item.CodCompromisoLab, item.CodCompetencia, item.CodEvidenciaTipo, item.Ubicacion, item.Evidencia, item.NombreArchivo, item.Archivo, item.ContentType);
            }
            else
            {
                Actualizar(item.CodEvidencia, item.CodEvaluacion, item.CodEmpleado, item.Secuencia, item.TipoRegistro, item.CodCompromisoLab, item.CodCompetencia, item.CodEvidenciaTipo, item.Ubicacion, item.Evidencia);

                if (item.Archivo != null && item.Archivo.Length > 0)
                {
                    GuardarArchivo(item.CodEvidencia, item.CodEvaluacion, item.CodEmpleado, item.Secuencia, item.NombreArchivo, item.Archivo, item.ContentType);
                }
            }
        }

        /// <summary>
        /// Guardar calls this only with a non-empty array, so ValidarArchivo then also requires a
        /// file name and a content type. Name and type are trimmed here rather than turned into
        /// DBNull as in the insert path.
        /// </summary>
        public void GuardarArchivo(decimal codEvidencia, decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string nombreArchivo, byte[] archivo, string contentType)
        {
            ValidarPuedeGestionarEvidencias(codEvaluacion, codEmpleado, secuencia);
            ValidarArchivo(nombreArchivo, archivo, contentType);

            var item = SeleccionarPorCodigo(codEvidencia);
            if (item == null)
                throw new ApplicationException("No se encontró la evidencia.");

            if (item.CodEvaluacion != codEvaluacion || item.CodEmpleado != codEmpleado || item.Secuencia != secuencia)
                throw new ApplicationException("La evidencia no pertenece a la evaluación indicada.");

            _bd.GuardarArchivo(codEvidencia, nombreArchivo?.Trim(), archivo, contentType?.Trim(), Motor.Certificado.Usuario);
        }

        /// <summary>
        /// Uses the same concertación and ownership checks as Actualizar, then calls LimpiarArchivo
        /// with the evidence code and the current user.
        /// </summary>
        public void EliminarArchivo(decimal codEvidencia, decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            ValidarPuedeGestionarEvidencias(codEvaluacion, codEmpleado, secuencia);

            var item = SeleccionarPorCodigo(codEvidencia);
            if (item == null)
                throw new ApplicationException("No se encontró la evidencia.");

            if (item.CodEvaluacion != codEvaluacion || item.CodEmpleado != codEmpleado || item.Secuencia != secuencia)
                throw new ApplicationException("La evidencia no pertenece a la evaluación indicada.");

            _bd.LimpiarArchivo(codEvidencia, Motor.Certificado.Usuario);
        }

        /// <summary>
        /// Uses the same concertación and ownership checks as the other writes, then passes the
        /// evidence code and the current user to Historizar in the data layer.
        /// </summary>
        public void Historizar(decimal codEvidencia, decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            ValidarPuedeGestionarEvidencias(codEvaluacion, codEmpleado, secuencia);

            var item = SeleccionarPorCodigo(codEvidencia);
            if (item == null)
                throw new ApplicationException("No se encontró la evidencia.");

            if (item.CodEvaluacion != codEvaluacion || item.CodEmpleado != codEmpleado || item.Secuencia != secuencia)
                throw new ApplicationException("La evidencia no pertenece a la evaluación indicada.");

            _bd.Historizar(codEvidencia, Motor.Certificado.Usuario);
        }

        /// <summary>
        /// Creates its own EvidenciaTipo data object on each call. It returns that object's table
        /// and, through the out parameters, the names of the columns it reports as display text and
        /// value.
        /// </summary>
        public DataTable SeleccionarEvidenciaTipo(out string dataTextField, out string dataValueField)
        {
            var bd = new EvbeLio.ED.BD.EvidenciaTipo(Motor, false);
            bd.CargarDatos();
            dataTextField = bd.DataTextField;
            dataValueField = bd.DataValueField;
            return bd.DataSource;
        }

        /// <summary>
        /// A direct pass-through to the data layer with no concertación check, so it works even
        /// when no concertación row exists.
        /// </summary>
        public bool ExistenEvidenciasRelacionadas(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, string tipoRegistro, decimal codigo)
        {
            return _bd.ExistenEvidenciasRelacionadas(codEvaluacion, codEmpleado, secuencia, tipoRegistro, codigo);
        }

        #region Private Methods

        /// <summary>
        /// Throws when the concertación query returns no table or no rows. When a row is found, the
        /// caller goes on.
        /// </summary>
        private void ValidarPuedeGestionarEvidencias(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            _bdConcertacion.SeleccionarActiva(codEvaluacion, codEmpleado, secuencia);
            var dt = _bdConcertacion.DataSource;

            if (dt == null || dt.Rows.Count == 0)
                throw new ApplicationException("La evaluación no tiene una concertación activa.");

            var estadoFlujo = dt.Rows[0]["ESTADOFLUJO"] == DBNull.Value ? string.Empty : Convert.ToString(dt.Rows[0]["ESTADOFLUJO"]);
        }

        private void ValidarCampos(string tipoRegistro, decimal? codCompromisoLab, decimal? codCompetencia, decimal codEvidenciaTipo, string ubicacion, string evidencia)
        {
            // Trimming and upper-casing let input such as " c " pass as C. Null, blank, or
            // anything other than L or C is rejected.
            tipoRegistro = (tipoRegistro ?? string.Empty).Trim().ToUpperInvariant();

            if (tipoRegistro != "L" && tipoRegistro != "C")
                throw new ApplicationException("Debe seleccionar un tipo de registro válido.");

            // L needs a positive compromiso code and forbids a positive competencia code, and C is
            // the mirror rule. Zero or a negative value in the other field counts as absent, so L
            // with codCompetencia 0 is accepted.
            if (tipoRegistro == "L")
            {
                if (!codCompromisoLab.HasValue || codCompromisoLab.Value <= 0)
                    throw new ApplicationException("Debe seleccionar el compromiso laboral.");

                if (codCompetencia.HasValue && codCompetencia.Value > 0)
                    throw new ApplicationException("Para evidencias de compromiso laboral no debe enviar competencia comportamental.");
            }

            if (tipoRegistro == "C")
            {
                if (!codCompetencia.HasValue || codCompetencia.Value <= 0)
                    throw new ApplicationException("Debe seleccionar la competencia comportamental.");

                if (codCompromisoLab.HasValue && codCompromisoLab.Value > 0)
                    throw new ApplicationException("Para evidencias de competencia comportamental no debe enviar compromiso laboral.");
            }

            // The evidence type code must be positive. The two length limits below are checked on
            // trimmed text, the same form the callers store. For example, 502 characters with one
            // leading and one trailing space pass the 500 limit.
            if (codEvidenciaTipo <= 0)
                throw new ApplicationException("Debe seleccionar el tipo de evidencia.");

            if (string.IsNullOrWhiteSpace(ubicacion))
                throw new ApplicationException("Debe ingresar la ubicación de la evidencia.");

            if (ubicacion.Trim().Length > 500)
                throw new ApplicationException("La ubicación no puede superar los 500 caracteres.");

            if (string.IsNullOrWhiteSpace(evidencia))
                throw new ApplicationException("Debe ingresar la descripción de la evidencia.");

            if (evidencia.Trim().Length > 500)
                throw new ApplicationException("La descripción de la evidencia no puede superar los 500 caracteres.");
        }

        /// <summary>
        /// When name, bytes and type are all absent, there is no file and the method accepts.
        /// Otherwise it needs both a name and a non-empty array, caps the trimmed name at 255
        /// characters, and requires a content type. For example, name "a.pdf" with a zero-length
        /// array fails as incomplete, and so does a content type given alone with no name or bytes.
        /// </summary>
        private void ValidarArchivo(string nombreArchivo, byte[] archivo, string contentType)
        {
            bool tieneNombre = !string.IsNullOrWhiteSpace(nombreArchivo);
            bool tieneArchivo = archivo != null && archivo.Length > 0;
            bool tieneTipo = !string.IsNullOrWhiteSpace(contentType);

            if (!tieneNombre && !tieneArchivo && !tieneTipo)
                return;

            if (!tieneNombre || !tieneArchivo)
                throw new ApplicationException("La información del archivo está incompleta.");

            if (nombreArchivo.Trim().Length > 255)
                throw new ApplicationException("El nombre del archivo no puede superar 255 caracteres.");

            if (string.IsNullOrWhiteSpace(contentType))
                throw new ApplicationException("No se pudo identificar el tipo de contenido del archivo.");
        }

        /// <summary>
        /// The evidence, evaluation, employee, sequence and evidence type columns are converted
        /// with no DBNull check, so the row must hold values there. The other columns become null
        /// on DBNull. File name, bytes and content type are read only when the table has those
        /// columns, so queries without file data still map, with those properties left null.
        /// ARCHIVO is cast directly to a byte array.
        /// </summary>
        private EvaluacionEvidencia2Item Map(DataRow row)
        {
            var item = new EvaluacionEvidencia2Item
            {
                CodEvidencia = Convert.ToDecimal(row["CODEVIDENCIA"]),
                CodEvaluacion = Convert.ToDecimal(row["CODEVALUACION"]),
                CodEmpleado = Convert.ToDecimal(row["CODEMPLEADO"]),
                Secuencia = Convert.ToDecimal(row["SECUENCIA"])
            };

            item.TipoRegistro = row["TIPOREGISTRO"] == DBNull.Value ? null : Convert.ToString(row["TIPOREGISTRO"]);
            item.CodCompromisoLab = row["CODCOMPROMISOLAB"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(row["CODCOMPROMISOLAB"]);
            item.CodCompetencia = row["CODCOMPETENCIA"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(row["CODCOMPETENCIA"]);
            item.CodEvidenciaTipo = Convert.ToDecimal(row["CODEVIDENCIATIPO"]);
            item.Ubicacion = row["UBICACION"] == DBNull.Value ? null : Convert.ToString(row["UBICACION"]);
            item.Evidencia = row["EVIDENCIA"] == DBNull.Value ? null : Convert.ToString(row["EVIDENCIA"]);
            item.NombreArchivo = row.Table.Columns.Contains("NOMBREARCHIVO") && row["NOMBREARCHIVO"] != DBNull.Value ? Convert.ToString(row["NOMBREARCHIVO"]) : null;
            item.Archivo = row.Table.Columns.Contains("ARCHIVO") && row["ARCHIVO"] != DBNull.Value ? (byte[])row["ARCHIVO"] : null;
            item.ContentType = row.Table.Columns.Contains("CONTENTTYPE") && row["CONTENTTYPE"] != DBNull.Value ? Convert.ToString(row["CONTENTTYPE"]) : null;
            item.FechaCreacion = row["FECHACREACION"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHACREACION"]);
            item.UsuarioCreacion = row["USUARIOCREACION"] == DBNull.Value ? null : Convert.ToString(row["USUARIOCREACION"]);
            item.FechaModificacion = row["FECHAMODIFICACION"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["FECHAMODIFICACION"]);
            item.UsuarioModificacion = row["USUARIOMODIFICACION"] == DBNull.Value ? null : Convert.ToString(row["USUARIOMODIFICACION"]);
            item.Estado = row["ESTADO"] == DBNull.Value ? null : Convert.ToString(row["ESTADO"]);

            return item;
        }

        #endregion Private Methods
    }
}
