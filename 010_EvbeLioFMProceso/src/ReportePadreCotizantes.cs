/*
 * Builds a semicolon-delimited text report of REPORTEPADRES_VFM rows, filtered by optional
 * CODTIPONOVEDAD and CODMOTIVORETIROBENEFICIARIO codes and by FECHASOLICITUD within a date range.
 * Inicializar records the request, marks it in process and reads the entity, the two filter codes
 * and both dates from parameter positions 0 to 4; Ejecutar must follow. Ejecutar runs one query on
 * the database of each requested entity, where zero means every entity from MultiEntidadBD. It
 * appends all rows to one file with a single header. An entity whose connection cannot be built,
 * or whose query fails, stops the whole report and sets the request to error.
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
using System.Linq;


namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Reporte de Padres Cotizantes
    /// </summary>
    public class ReportePadreCotizantes : BaseBD, IArchivoFM
    {
        #region Campos
        /// <summary>
        /// Request under which state changes are recorded and the file is stored.
        /// </summary>
        private long _codPeticion;
        private bool _cterEspeciales;
        private bool _archivoBase;
        /// <summary>
        /// Holds the connection of the entity currently being read; the finally block closes it if
        /// it is still open.
        /// </summary>
        private IDbConnection _connection;
        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        /// <summary>
        /// Zero selects all entities; any other value limits the run to that entity.
        /// </summary>
        private decimal _codEntidad;
        /// <summary>
        /// Filter on CODTIPONOVEDAD from parameter 1; zero adds no condition.
        /// </summary>
        private decimal _codTipoNov;
        /// <summary>
        /// Filter on CODMOTIVORETIROBENEFICIARIO from parameter 2; zero adds no condition.
        /// </summary>
        private decimal _codTpMot;
        /// <summary>
        /// Bounds for FECHASOLICITUD from parameters 3 and 4.
        /// </summary>
        private DateTime _fechaIni;
        private DateTime _fechaFin;
        /// <summary>
        /// Supplies the entity codes when no single entity was requested.
        /// </summary>
        private MultiEntidadBD _multiEntidadBD;

        #endregion
        /// <summary>
        /// Clase que costruye el reporte de Padres Cotizantes por entidad
        /// </summary>
        public ReportePadreCotizantes(Motor motor) : base(motor)
        {
            // All helpers use the caller's Motor, which also serves the connection lookups in
            // Conexion.
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
            _multiEntidadBD = new MultiEntidadBD(Motor);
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
            // The state change runs before the parameters are read, so a bad parameter throws
            // after the request already shows Iniciando...
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // The casts require decimals at positions 0 to 2 and DateTime values at 3 and 4. For
            // example, a list with only three entries, or a date at position 1, throws before the
            // later fields are set.
            _codEntidad = (decimal)parametros.ValorParametro(0);
            _codTipoNov = (decimal)parametros.ValorParametro(1);
            _codTpMot = (decimal)parametros.ValorParametro(2);
            _fechaIni = (DateTime)parametros.ValorParametro(3);
            _fechaFin = (DateTime)parametros.ValorParametro(4);
        }

        /// <summary>
        /// Ejecuta
        /// </summary>
        public void Ejecutar(Object o)
        {
            // The argument is ignored; this overload only forwards to the parameterless run.
            Ejecutar();
        }
        /// <summary>
        /// Ejecutar
        /// </summary>
        public void Ejecutar()
        {
            var nombreArchivo = "ArchivoTest";
            var nombreComprimido = "ArchivoTest";
            var delimiter = ";";
            StringBuilder line = new StringBuilder();
            int fila = 0;
            Motor mtrEncabezado;
            List<decimal>entidadesConsultar;
            // For example, 0 gives every code from ListCodEntidades and 7 gives just [7]. This
            // choice runs outside the try blocks, so an exception while listing entities reaches
            // the caller and is not recorded on the request.
            if (_codEntidad == decimal.Zero)
            {
                entidadesConsultar = _multiEntidadBD.ListCodEntidades();
            }
            else
            {
                entidadesConsultar = new List<decimal>() { _codEntidad };
            }
            try
            {
                try
                {
                    // The file is opened once, before the entity loop, and every entity appends to
                    // it.
                    _herramientasReportes.inicializarGeneracionArchivo(nombreArchivo, nombreComprimido, _archivoBase);
                    StringBuilder queryBuilder = new StringBuilder("SELECT ");
                    queryBuilder.Append("FECHASOLICITUD AS \"Fecha Solicitud\",");
                    queryBuilder.Append("TIPONOVEDAD AS \"Tipo Novedad\",");
                    queryBuilder.Append("EMPRESA AS Entidad,");
                    queryBuilder.Append("NAMEPADRE AS \"Nombre Padre/Madre Cotizante\",");
                    queryBuilder.Append("TPDOCPADRE AS \"Tipo Documento Padre/Madre\",");
                    queryBuilder.Append("NUMERODOCUMENTO AS \"Número documento Padre/Madre Cotizante\",");
                    queryBuilder.Append("NAMEEMP AS \" Nombre Cotizante\",");
                    queryBuilder.Append("CODTPDOCEMP AS \"Tipo Documento Cotizante\",");
                    queryBuilder.Append("NUMDOCUMENTO AS \"Número Documento Cotizante\",");
                    queryBuilder.Append("FECHAAFILIACION AS \"Fecha de afiliación del Padre Cotizante\",");
                    queryBuilder.Append("MOTIVORETIROPC AS Motivo");
                    queryBuilder.Append(" FROM REPORTEPADRES_VFM ");
                    // Each optional filter appends its condition followed by and, and the date
                    // clause always comes last, so the WHERE always ends in a complete condition.
                    // For example, type 3 with motive 0 yields WHERE CODTIPONOVEDAD = '3' and
                    // (FECHASOLICITUD IS NULL OR ...).
                    queryBuilder.Append(" WHERE ");
                    
                    if(_codTipoNov != decimal.Zero)
                    {
                        queryBuilder.Append($" CODTIPONOVEDAD = '{_codTipoNov}' and ");
                    }
                    if (_codTpMot != decimal.Zero)
                    {
                        queryBuilder.Append($" CODMOTIVORETIROBENEFICIARIO= '{_codTpMot}' and  ");
                    }
                    // Rows without a request date are always kept, whatever the range.
                    queryBuilder.Append(" (FECHASOLICITUD IS NULL OR  ");
                    queryBuilder.Append(" FECHASOLICITUD BETWEEN TO_DATE('" + _fechaIni.ToString("yyyy-MM-dd") + "', 'yyyy-mm-dd') ");
                    // The lower bound is the start date at midnight, and the upper bound is the
                    // end date at 23:59:00. Requests later than that minute on the final day
                    // therefore fall outside the range.
                    queryBuilder.Append(" AND TO_DATE ('"+_fechaFin.ToString("yyyy-MM-dd")+" 23:59:00', 'yyyy-mm-dd HH24:MI:SS')) ");
                    // Declared outside the entity loop, so the header is written once, from the
                    // first row of the first entity that returns rows.
                    int mostrarTitulos = 0;

                    foreach (decimal codENT in entidadesConsultar)
                    {
                        // Conexion returns null on any failure. The report then ends with an
                        // error.
                        mtrEncabezado = Conexion(codENT);
                        // The resulting message is wrapped again by the catch further down. For
                        // entity 7 the stored text reads Error estableciendo la conexión del
                        // archivo: No se pudo establecer la conexión de la entidad 7.
                        if (mtrEncabezado == null)
                            throw new ApplicationException($"No se pudo establecer la conexión de la entidad {codENT}");
                        if(mtrEncabezado != null)
                        {
                            // Each entity gets its own connection, which is disposed at the end of
                            // its pass.
                            using (_connection = mtrEncabezado.CrearConnection())
                            {
                                _connection.Open();
                                using (IDbCommand cmdEncabezado = mtrEncabezado.CrearCommand(_connection))
                                {
                                    cmdEncabezado.CommandText = queryBuilder.ToString();
                                    try
                                    {
                                        using (IDataReader reader = cmdEncabezado.ExecuteReader())
                                        {
                                            while (reader.Read())
                                            {
                                                // fila is not reset per entity, so progress every
                                                // 100 rows counts across all databases read so far.
                                                fila += 1;
                                                if (fila % 100 == 0)
                                                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + fila);
                                                line.Clear();
                                                //Obtiene los headers
                                                List<string> lineValues = new List<string>();
                                                string valor;

                                                #region ObtenerHeaders
                                                // With no rows from any entity, the file gets no
                                                // header line.
                                                if (mostrarTitulos == 0)
                                                {
                                                    List<String> headers = new List<string>();
                                                    for (int i = 0; i < reader.FieldCount; i++)
                                                    {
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
                                                    // Null fields become empty strings. Decimals are
                                                    // rounded to whole numbers, so 12.5 becomes 13, and
                                                    // dates drop their time and use the current
                                                    // culture's short pattern.
                                                    valor = reader.GetValue(i).ToString();
                                                    if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(decimal))
                                                        valor = reader.GetDecimal(i).ToString("#0");
                                                    if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(DateTime))
                                                        valor = reader.GetDateTime(i).ToShortDateString();
                                                    lineValues.Add(valor.Trim());
                                                }

                                                //Determina si debe colocar delimitador
                                                line.Append(String.Join(delimiter, lineValues));
                                                // The replacement returns the builder that gets
                                                // written, and the next row clears that same
                                                // builder.
                                                if (_cterEspeciales)
                                                    line = _herramientasReportes.ReemplazarCaracteresEspeciales(line);
                                                _herramientasReportes.EscribirLinea(line, true, false, 0);
                                                #endregion
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Query and read errors are tagged with the entity code,
                                        // and the outer catch adds its own prefix. The result is,
                                        // for example, Error estableciendo la conexión del
                                        // archivo: Error consultando la entidad 7: followed by the
                                        // provider message.
                                        throw new ApplicationException($"Error consultando la entidad {codENT}: " + ex.Message);
                                    }
                                }
                            }
                        }
                       
                    }
                    // Closing, storing and marking the request finished happen only after every
                    // entity has been read without error.
                    _herramientasReportes.TerminarGeneracionArchivo();
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT");
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (Exception ex)
                {
                    // Wraps every failure in the block, so the ApplicationException handler below
                    // stores only the message text.
                    throw new ApplicationException("Error estableciendo la conexión del archivo: " + ex.Message);
                }
            }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the last entity's connection if it is still open when Ejecutar leaves.
                if (_connection != null && _connection.State == System.Data.ConnectionState.Open)
                    _connection.Close();
            }
        }
        /// <summary>
        /// Establece la conexion a consultar
        /// </summary>
        /// <returns>Motor de la entidad, o null si no se pudo establecer</returns>
        private Motor Conexion(decimal codEntidad)
        {
            try
            {
                // A missing entity raises an exception that this method's own catch logs and turns
                // into null; the caller then raises its own connection error.
                var codConexion = Motor.LeerEscalar($"SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {codEntidad}", "").ToString();
                if (String.IsNullOrWhiteSpace(codConexion))
                    throw new ApplicationException($"No existe la entidad con identificador {codEntidad}");

                String claveEncriptacion = "CLAVE_ENCRIPTACION_PLACEHOLDER";
                // Five separate reads on CONEXION_TH gather the user, encrypted password,
                // connection string, type and provider. The password is decrypted before the
                // Certificado is built.
                var usuarioBD = Motor.LeerEscalar($"SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '{codConexion}'", "").ToString();
                var clave = Motor.LeerEscalar($"SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '{codConexion}'", "").ToString();
                clave = SeguridadBD.Desencriptar(clave, claveEncriptacion);

                var servidor = $"{Motor.LeerEscalar($"SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '{codConexion}'", "").ToString()}";
                // Non-numeric type or provider text throws FormatException, which also yields
                // null.
                var tipoBD = Convert.ToInt32($"{Motor.LeerEscalar($"SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '{codConexion}'", "").ToString()}");
                var proveedorBD = Convert.ToInt32($"{Motor.LeerEscalar($"SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '{codConexion}'", "").ToString()}");
                var certificado = new Certificado(usuarioBD, clave, servidor, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, codConexion);
                var mtrEncabezado = new Motor(certificado);
                // The new Motor carries the calling certificate's user, not the database user read
                // above.
                mtrEncabezado.Certificado.Usuario = Motor.Certificado.Usuario;
                return mtrEncabezado;
            }
            catch (Exception ex)
            {
                // The cause is logged through UtilHG.EventoCatch; the caller receives only null.
                UtilHG.EventoCatch(ex);
                return null;
            }
        }
    }
}
