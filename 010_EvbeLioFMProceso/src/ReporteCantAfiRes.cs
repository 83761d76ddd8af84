/*
 * Builds a semicolon-delimited text report that counts REPORTECANTAFI_TFM rows per ENTIDAD and
 * MEDIOPAGO, limited to rows with no FECHAAFILIACION or one inside the requested range.
 * Inicializar records the request, marks it in process and reads the entity code and dates from
 * parameter positions 0 to 2; Ejecutar must follow. An entity code of zero runs the same grouped
 * query on the database of every entity returned by MultiEntidadBD; any other code queries that
 * one entity's database. All results go to a single file with one header. Conexion builds each
 * entity's Motor from connection data read through the base Motor and returns null when that
 * fails.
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
    //Reporte Cantidad de Afiliados MedioPago
    /// </summary>
    public class ReporteCantAfiRes : BaseBD, IArchivoFM
    {
        #region Campos
        /// <summary>
        /// Request under which state changes are recorded and the file is stored.
        /// </summary>
        private long _codPeticion;
        private bool _cterEspeciales;
        private bool _archivoBase;
        /// <summary>
        /// Holds the connection of the entity currently being read. Each loop pass replaces it, and
        /// the finally block closes whichever one is left open.
        /// </summary>
        private IDbConnection _connection;
        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        /// <summary>
        /// Zero selects all entities; any other value limits the run to that entity.
        /// </summary>
        private decimal _codEntidad;
        private decimal _codTipoNov;
        private decimal _codTpMot;
        /// <summary>
        /// Inclusive FECHAAFILIACION bounds, read from parameters 1 and 2.
        /// </summary>
        private DateTime _fechaIni;
        private DateTime _fechaFin;
        /// <summary>
        /// Supplies the list of entity codes when no single entity was requested.
        /// </summary>
        private MultiEntidadBD _multiEntidadBD;

        #endregion
        /// <summary>
        /// Clase que costruye el reporte de Cantidad de Afiliados por entidad y medio de pago
        /// </summary>
        public ReporteCantAfiRes(Motor motor) : base(motor)
        {
            // All three helpers use the caller's Motor, which also serves the ENTIDAD_TH and
            // CONEXION_TH lookups in Conexion.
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
            // The casts require a decimal at position 0 and DateTime values at positions 1 and 2,
            // or InvalidCastException is raised.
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
            List<decimal> entidadesConsultar;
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
                    queryBuilder.Append(" ENTIDAD AS Secretaria,");
                    queryBuilder.Append(" MEDIOPAGO AS \"Medio de Pago\", ");
                    // COUNT(ENTIDAD) counts only non-null ENTIDAD values, so a group whose ENTIDAD
                    // is null shows 0.
                    queryBuilder.Append(" COUNT(ENTIDAD)AS \"Total Afiliados\"  ");
                    queryBuilder.Append(" FROM REPORTECANTAFI_TFM");
                    queryBuilder.Append(" WHERE  (FECHAAFILIACION IS NULL OR  ");
                    queryBuilder.Append(" FECHAAFILIACION BETWEEN TO_DATE('" + _fechaIni.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd') ");
                    queryBuilder.Append(" AND TO_DATE ('" + _fechaFin.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd')) ");
                    // Grouping happens inside each database separately. If two entity databases
                    // return the same ENTIDAD and MEDIOPAGO pair, the file gets two separate lines
                    // for it.
                    queryBuilder.Append(" GROUP BY ENTIDAD, MEDIOPAGO ");
                    // Declared outside the entity loop, so the header is written once, from the
                    // first row of the first entity that returns any rows.
                    int mostrarTitulos = 0;

                    foreach (decimal codENT in entidadesConsultar)
                    {
                        // A null Motor means the entity's connection data could not be read; that
                        // entity is skipped with no line and no error.
                        mtrEncabezado = Conexion(codENT);
                        if (mtrEncabezado != null)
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
                                                // fila is not reset per entity, so progress numbers
                                                // run on across databases; for example, 60 rows from
                                                // one entity and 40 from the next report Fila: 100.
                                                fila += 1;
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
                                                    // rounded to whole numbers, so 3.6 becomes 4, and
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
                                                if (_cterEspeciales)
                                                    line = _herramientasReportes.ReemplazarCaracteresEspeciales(line);
                                                _herramientasReportes.EscribirLinea(line, true, false, 0);
                                                #endregion
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // Rethrows unchanged; the enclosing catch adds the message
                                        // prefix.
                                        throw;
                                    }
                                }
                            }
                        }
                    }
                    // Closing, storing and marking the request finished happen only after every
                    // entity has been read.
                    _herramientasReportes.TerminarGeneracionArchivo();
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT");
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (Exception ex)
                {
                    // Every failure in the block, including query and storage errors, becomes an
                    // ApplicationException with this prefix, so the handler below stores only the
                    // message.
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
                // An entity code with no ENTIDAD_TH row gives an empty code and raises the
                // exception below, which the catch then turns into null.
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
            catch (Exception)
            {
                // The exception is discarded here without logging; the caller only sees null.
                return null;
            }
        }
    }
}
