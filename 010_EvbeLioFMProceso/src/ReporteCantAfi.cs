/*
 * Produces a semicolon-delimited text report of REPORTECANTAFI_TFM rows whose FECHAAFILIACION is
 * empty or lies within a requested range, read from the database of one entity. Inicializar must
 * run first: it records the request code and options, marks the request as in process, and reads
 * the entity code and both dates from parameter positions 0 to 2. Ejecutar then uses the base
 * Motor to read the entity's connection details and opens a second Motor on that database. It
 * streams every row into a file through HerramientasReportes and stores the file under the
 * request. Finally it sets the request to finished, or to error with the failure text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Bl que crea un reporte  
    /// </summary>
    public class ReporteCantAfi : BaseBD, IArchivoFM
    {
        #region Campos
        /// <summary>
        /// Request whose state is updated throughout the run and under which the finished file is
        /// stored.
        /// </summary>
        private long _codPeticion;
        /// <summary>
        /// When true, every header and data line passes through ReemplazarCaracteresEspeciales
        /// before it is written.
        /// </summary>
        private bool _cterEspeciales;
        private bool _archivoBase;
        /// <summary>
        /// Connection to the entity database, kept as a field so the finally block in Ejecutar can
        /// close it if it is still open.
        /// </summary>
        private IDbConnection _connection;
        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        /// <summary>
        /// Entity whose database is queried, read from parameter 0 as a decimal.
        /// </summary>
        private decimal _codEntidad;
        private string esValido;
        /// <summary>
        /// Inclusive bounds for FECHAAFILIACION, read from parameters 1 and 2.
        /// </summary>
        private DateTime _fechaIni;
        private DateTime _fechaFin;
        #endregion
        /// <summary>
        /// Both helpers work on the caller's Motor, the same one that later reads ENTIDAD_TH and
        /// CONEXION_TH, not on the entity database queried by Ejecutar.
        /// </summary>
        public ReporteCantAfi(Motor motor) : base(motor)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
        }
        /// <summary>
        /// Inicializa
        /// </summary>
        /// <param name="codPeticion">Código la petición</param>
        /// <param name="parametros">Parámetros</param>
        /// <param name="cterEspeciales">Indica si se deben eliminar caracteres especiales</param>
        /// <param name="archivoBase">Indica si se almacena como archivo base</param>
        public void Inicializar(Int64 codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            // A new PeticionBD replaces the constructor's one. The state change below runs before
            // the parameters are read, so a missing parameter or one of the wrong type throws
            // after the request already shows Iniciando...
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // The casts require a decimal at position 0 and DateTime values at positions 1 and 2;
            // any other type raises InvalidCastException here.
            _codEntidad = (decimal)parametros.ValorParametro(0);
            _fechaIni = (DateTime)parametros.ValorParametro(1);
            _fechaFin = (DateTime)parametros.ValorParametro(2);
        }

        /// <summary>
        /// Ejecuta
        /// </summary>
        public void Ejecutar(Object o)
        {
            // The argument is ignored; this overload only forwards to the parameterless run.
            Ejecutar();
        }

        public void Ejecutar()
        {
            // The same fixed name is passed both as the file name and as the compressed name.
            var nombreArchivo = "ArchivoTest";
            var nombreComprimido = "ArchivoTest";
            var delimiter = ";";
            StringBuilder line = new StringBuilder();
            // Counts data rows read, not the header line; it drives the progress messages.
            int fila = 0;
            try
            {
                bool escribiEncabezado = false;
                String consulta;
                Motor mtrEncabezado;

                #region ObtenerMotor
                try
                {
                    // Looks up the entity's connection code; an empty result means the entity has
                    // no row and stops the report.
                    var codConexion = Motor.LeerEscalar($"SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {_codEntidad}", "").ToString();
                    if (String.IsNullOrWhiteSpace(codConexion))
                        throw new ApplicationException($"No existe la entidad con identificador {_codEntidad}");

                    String claveEncriptacion = "CLAVE_ENCRIPTACION_PLACEHOLDER";
                    // User, encrypted password, connection string, database type and provider are
                    // each read with a separate query on CONEXION_TH for the same code. The
                    // password is decrypted before it goes into the Certificado.
                    var usuarioBD = Motor.LeerEscalar($"SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '{codConexion}'", "").ToString();
                    var clave = Motor.LeerEscalar($"SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '{codConexion}'", "").ToString();
                    clave = SeguridadBD.Desencriptar(clave, claveEncriptacion);

                    var servidor = $"{Motor.LeerEscalar($"SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '{codConexion}'", "").ToString()}";
                    // TIPOBD and PROVEEDORBD are read as text and parsed; a non-numeric value
                    // throws FormatException, which the catch below turns into the connection
                    // error.
                    var tipoBD = Convert.ToInt32($"{Motor.LeerEscalar($"SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '{codConexion}'", "").ToString()}");
                    var proveedorBD = Convert.ToInt32($"{Motor.LeerEscalar($"SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '{codConexion}'", "").ToString()}");
                    var certificado = new Certificado(usuarioBD, clave, servidor, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, codConexion);
                    mtrEncabezado = new Motor(certificado);
                    // The new Motor carries the user of the calling Motor's certificate, not the
                    // database user just read.
                    mtrEncabezado.Certificado.Usuario = Motor.Certificado.Usuario;
                }
                catch (Exception ex)
                {
                    // Any failure in this block, including the missing-entity exception, is
                    // rewrapped, so the outer ApplicationException handler records only the
                    // message on the request.
                    throw new ApplicationException("Error estableciendo la conexión del archivo: " + ex.Message);
                }
                #endregion

                // The using disposes the connection at the end of the block; the finally below
                // also closes it if it is still open when Ejecutar leaves.
                using (_connection = mtrEncabezado.CrearConnection())
                {
                    _connection.Open();
                    // The output file is opened only after the entity connection is open, so a
                    // connection failure leaves no file started.
                    _herramientasReportes.inicializarGeneracionArchivo(nombreArchivo, nombreComprimido, _archivoBase);
                    using (IDbCommand cmdEncabezado = mtrEncabezado.CrearCommand(_connection))
                    {
                        StringBuilder queryBuilder = new StringBuilder("SELECT ");
                        queryBuilder.Append(" CODNOVEDAD AS \"Código Novedad\",");
                        queryBuilder.Append(" ENTIDAD AS Secretaria,");
                        queryBuilder.Append(" NOMBREPADRECOTIZANTE AS \"Nolmbre Padre o Madre\",");
                        queryBuilder.Append(" TIPODOCUMENTOCOT AS \"Tipo Doc. Padre o Madre\",");
                        queryBuilder.Append(" NUMERODOCUMENTOPADRECOT AS \"Num. Doc. Padre o Madre\",");
                        queryBuilder.Append(" NAMEDOCENTE AS \"Nombre Cotizante\",");
                        queryBuilder.Append(" TIPODOCUMENTODOC AS \"Tipo Doc. Cotizante\",");
                        queryBuilder.Append(" CODEMPLEADO AS \"Num. Doc. Cotizante\",");
                        queryBuilder.Append(" FECHAAFILIACION AS \"Fecha Afilación Padre o Madre\",");
                        queryBuilder.Append(" FECHANACIMIENTO AS \"Edad\",");
                        queryBuilder.Append(" VALOR AS \"Valor Pagado\", ");
                        queryBuilder.Append(" MEDIOPAGO AS \"Medio de Pago\",");
                        queryBuilder.Append(" ESTADO,");
                        queryBuilder.Append(" CODMOTIVO AS \"Causa retiro\",");
                        queryBuilder.Append(" FALLOJUDICIAL AS \"Fallo Judicial\",");
                        queryBuilder.Append(" TIPOFALLO AS \"Tipo fallo\",");
                        queryBuilder.Append(" NUMEROFALLO AS \"Número Fallo\",");
                        queryBuilder.Append(" FECHAFALLO AS \"Fecha Fallo\",");
                        queryBuilder.Append(" CODTERCERO AS \"Juzgado\"");
                        queryBuilder.Append(" FROM REPORTECANTAFI_TFM");
                        // Rows with no affiliation date are always included; the rest must fall
                        // between the two dates, and BETWEEN keeps both ends.
                        queryBuilder.Append(" WHERE  (FECHAAFILIACION IS NULL OR  ");
                        queryBuilder.Append(" FECHAAFILIACION BETWEEN TO_DATE('"+ _fechaIni.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd') ");
                        queryBuilder.Append(" AND TO_DATE ('" + _fechaFin.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd')) ");

                        cmdEncabezado.CommandText = queryBuilder.ToString();
                        using (IDataReader reader = cmdEncabezado.ExecuteReader())
                        {
                            // Stays 0 until the first row is read, and the header is built from
                            // that row's column names. A query that returns no rows therefore
                            // writes no header.
                            int mostrarTitulos = 0;
                            while (reader.Read())
                            {
                                fila += 1;
                                // Progress is reported every 100 rows, for example at rows 100,
                                // 200 and 300; a run of 99 rows sends none.
                                if (fila % 100 == 0)
                                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + fila);
                                line.Clear();
                                //Obtiene los headers
                                List<string> lineValues = new List<string>();
                                string valor;

                                #region ObtenerHeaders
                                if (mostrarTitulos == 0)
                                {
                                    List<String> headers = new List<string>();
                                    for (int i = 0; i < reader.FieldCount; i++)
                                    {
                                        // GetName returns the alias from the SELECT, so the header
                                        // shows labels such as Código Novedad rather than column
                                        // names.
                                        valor = reader.GetName(i).ToString();
                                        headers.Add(valor.Trim());
                                    }
                                    mostrarTitulos = 1;
                                    line.Append(String.Join(delimiter, headers));
                                    if (_cterEspeciales)
                                        line = _herramientasReportes.ReemplazarCaracteresEspeciales(line);
                                    _herramientasReportes.EscribirLinea(line, true, false, 0);
                                    line.Clear();
                                }
                                #endregion
                                #region ObtenerRegistros
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    // DBNull converts to an empty string, so a null field leaves
                                    // an empty slot between delimiters and the column count stays
                                    // the same.
                                    valor = reader.GetValue(i).ToString();
                                    if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(decimal))
                                        valor = reader.GetDecimal(i).ToString("#0");
                                    if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(DateTime))
                                        valor = reader.GetDateTime(i).ToShortDateString();
                                    lineValues.Add(valor.Trim());
                                }

                                //Determina si debe colocar delimitador
                                line.Append(String.Join(delimiter, lineValues));
                                // The replacement returns the builder that gets written, and the
                                // next row clears that same builder.
                                if (_cterEspeciales)
                                    line = _herramientasReportes.ReemplazarCaracteresEspeciales(line);
                                _herramientasReportes.EscribirLinea(line, true, false, 0);
                                #endregion
                            }
                        }
                    }
                    // The file is closed before it is stored as TXT under the request, and the
                    // request is marked finished only after both steps succeed. A failure in
                    // either step reaches the catches below and sets the error state.
                    _herramientasReportes.TerminarGeneracionArchivo();
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT");
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException comes from the connection block above, so only its message
                // is stored.
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other failure, such as a query error, is stored as its full text, including
                // the stack trace.
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (_connection != null && _connection.State == System.Data.ConnectionState.Open)
                    _connection.Close();
            }
        }
    }
}
