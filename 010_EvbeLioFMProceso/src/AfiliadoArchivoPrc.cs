/*
 * Exports affiliate rows for one entity to a semicolon-separated text file and reports progress on
 * a request. Inicializar stores the request code and reads the entity, employee and date-range
 * parameters. Ejecutar then builds a connection to the entity's own database from ENTIDAD_TH and
 * CONEXION_TH, queries an affiliate view there, and writes one line per row through
 * HerramientasReportes. After the rows it stores the finished file against the request and marks
 * the request Terminado; any failure marks it Cancelado instead. Inicializar must run first,
 * because Ejecutar reads only the fields it sets.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace EvbeLio.FM.Proceso
{
    public class AfiliadoArchivoPrc : BaseBD, IArchivoFM
    {
        /// <summary>
        /// Held as a field so the finally block in Ejecutar can close it; the using block in
        /// Ejecutar assigns and disposes it.
        /// </summary>
        private IDbConnection _connection = null;
        /// <summary>
        /// Ejecutar drives it in this order: inicializarGeneracionArchivo, then GenerarNodoGuia and
        /// EscribirLinea for each row, then TerminarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private HerramientasReportes _herramientasReportes;
        /// <summary>
        /// Records the Proceso, Terminado and Cancelado states for _codPeticion.
        /// </summary>
        private PeticionBD _peticionBD;
        private long _codPeticion;
        /// <summary>
        /// When true, every line goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool _cterEspeciales;
        private bool _archivoBase;

        private decimal _codEntidad;
        private decimal _codNovedad;
        /// <summary>
        /// Employee filter: 0 makes the query's CODEMPLEADO condition true for every row.
        /// </summary>
        private decimal _codEmpleado;
        private DateTime _fechaIni;
        private DateTime _fechaFin;
        private DateTime _fechaFinCreacion;

        public AfiliadoArchivoPrc(Motor motor) : base(motor)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
        }

        /// <summary>
        /// Must run before Ejecutar. It marks the request as in process before reading the
        /// parameters, and nothing here catches, so an exception from a parameter read reaches the
        /// caller and leaves the request in that state.
        /// </summary>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            //Datos Generales del Informe por Parámetros.
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            //PARAMETROS
            _codEntidad = (decimal)parametros.ValorParametro(0);
            _codEmpleado = (decimal)parametros.ValorParametro(2);
            _fechaIni = (DateTime)parametros.ValorParametro(3);
            _fechaFin = (DateTime)parametros.ValorParametro(4);
        }
        /// <summary>
        /// Ignores its argument and runs the parameterless export, giving callers a one-argument
        /// entry point.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            string nomArchivo = "ArchivoTest";
            string archivoPlano = "ArchivoTest";
            string separador = ";";
            StringBuilder linea = new StringBuilder();
            int total = 0;

            try
            {
                #region Preparar Conexion Entidad
                Motor _motorEntidad;
                try
                {
                    // The entity's connection code comes from the main database, and an empty
                    // result stops the export. The catch below also catches that
                    // ApplicationException and re-wraps it, so the cancel message reads "Error
                    // estableciendo la conexión del archivo: No existe la entidad ...".
                    string _codConexion = Motor.LeerEscalar(string.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", _codEntidad), "").ToString();
                    if (string.IsNullOrWhiteSpace(_codConexion))
                        throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", _codEntidad));
                    string _codSeguridadBD = "CODIGO_SEGURIDAD_PLACEHOLDER";
                    // Each CONEXION_TH column is read with its own query; doubling single quotes
                    // keeps the connection code inside one SQL literal.
                    string _usuarioBD = Motor.LeerEscalar("SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '" + _codConexion.Replace("'", "''") + "'", "").ToString();
                    string _clave = Motor.LeerEscalar("SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '" + _codConexion.Replace("'", "''") + "'", "").ToString();
                    // The stored password is decrypted before it goes into the certificate.
                    _clave = SeguridadBD.Desencriptar(_clave, _codSeguridadBD);
                    string _conexionBD = Motor.LeerEscalar("SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '" + _codConexion.Replace("'", "''") + "'", "").ToString();
                    // Convert.ToInt32 throws on an empty or non-numeric value, which the catch
                    // below reports as a connection error.
                    EnumTipoBD _tipoBD = (EnumTipoBD)Convert.ToInt32(Motor.LeerEscalar("SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '" + _codConexion.Replace("'", "''") + "'", "").ToString());
                    EnumProveedorBD _tipoprueba = (EnumProveedorBD)Convert.ToInt32(Motor.LeerEscalar("SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '" + _codConexion.Replace("'", "''") + "'", "").ToString());
                    Certificado _certificado = new Certificado(_usuarioBD, _clave, _conexionBD, _tipoprueba, _tipoBD, _codConexion, String.Empty, String.Empty, String.Empty, 1);

                    _motorEntidad = new Motor(_certificado);
                    // The entity engine acts under the same user as the calling engine.
                    _motorEntidad.Certificado.Usuario = Motor.Certificado.Usuario;
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Error estableciendo la conexión del archivo: " + ex.Message);
                }
                #endregion
                // Assigning the field lets finally close the connection even when the body throws
                // before its end.
                using (_connection = _motorEntidad.CrearConnection())
                {
                    _connection.Open();

                    _herramientasReportes.inicializarGeneracionArchivo(nomArchivo, archivoPlano, _archivoBase);

                    using (IDbCommand cmd = _motorEntidad.CrearCommand(_connection))
                    {
                        // Configuration entry 6424, default "N", picks the view. "S" queries
                        // AFILIADOCOTIZANTE_VFM and any other value queries
                        // AFILIADOCOTIZANTE_VFM_V1; the two queries are otherwise the same.
                        if (Motor.LeerConfiguracion(6424, "N") == "S")
                        {
                            // With _codEmpleado = 0 the clause becomes "CODEMPLEADO = 0 OR 0 = 0",
                            // which every row passes. The subquery keeps only rows that start on
                            // their vinculación's earliest qualifying detail; the Origen IS NULL
                            // branch is needed because NOT IN on a null Origen is unknown and
                            // would drop the row. A row passes the date test if it starts inside
                            // the range, or if it starts before the range end and was created
                            // between the start and the end plus 1.
                            cmd.CommandText = $@"SELECT * FROM AFILIADOCOTIZANTE_VFM T
                            WHERE (CODEMPLEADO = {Motor.Sql.ConvNumber(_codEmpleado.ToString())} OR {Motor.Sql.ConvNumber(_codEmpleado.ToString())} = 0)
                            AND T.FechaIni = (
                             SELECT MIN(vde.FechaIni) FROM VinculacionDet_TPP vde
                             WHERE
                             vde.NumVinculacion = T.NumVinculacion
                             AND vde.FechaIni IS NOT null
                             AND vde.TipoReg IN (1,2)
                             AND (vde.Origen NOT IN (6) OR vde.Origen IS NULL)
                            )
                            AND (
                             (T.FECHAINI BETWEEN   {_motorEntidad.Sql.Fecha(_fechaIni)} And {_motorEntidad.Sql.Fecha(_fechaFin)}) OR (T.FECHAINI < {_motorEntidad.Sql.Fecha(_fechaFin)} AND T.FechaCreacion BETWEEN  {_motorEntidad.Sql.Fecha(_fechaIni)} And ({_motorEntidad.Sql.Fecha(_fechaFin)}+1))
                            )
                            ORDER BY Apellido1, Apellido2, Nombre1, Nombre2";
                        }
                        else
                        {
                            cmd.CommandText = $@"SELECT * FROM AFILIADOCOTIZANTE_VFM_V1 T
                            WHERE (CODEMPLEADO = {Motor.Sql.ConvNumber(_codEmpleado.ToString())} OR {Motor.Sql.ConvNumber(_codEmpleado.ToString())} = 0)
                            AND T.FechaIni = (
                             SELECT MIN(vde.FechaIni) FROM VinculacionDet_TPP vde
                             WHERE
                             vde.NumVinculacion = T.NumVinculacion
                             AND vde.FechaIni IS NOT null
                             AND vde.TipoReg IN (1,2)
                             AND (vde.Origen NOT IN (6) OR vde.Origen IS NULL)
                            )
                            AND (
                             (T.FECHAINI BETWEEN   {_motorEntidad.Sql.Fecha(_fechaIni)} And {_motorEntidad.Sql.Fecha(_fechaFin)}) OR (T.FECHAINI < {_motorEntidad.Sql.Fecha(_fechaFin)} AND T.FechaCreacion BETWEEN  {_motorEntidad.Sql.Fecha(_fechaIni)} And ({_motorEntidad.Sql.Fecha(_fechaFin)}+1))
                            )
                            ORDER BY Apellido1, Apellido2, Nombre1, Nombre2";
                        }




                        // Rows arrive by surname, then given name. With no rows the file is still
                        // finished, stored and marked Terminado.
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                total++;
                                // Progress is reported every 100th row, so 250 rows give updates
                                // at 100 and 200 only.
                                if (total % 100 == 0) _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + total.ToString());
                                linea.Clear();

                                List<string> campos = new List<string>();
                                string columna;

                                // A null becomes an empty string, and a decimal is written with no
                                // decimal places ("#0" turns 1234.00 into "1234"). A date uses the
                                // current culture's short date pattern, without the time. Each
                                // value is trimmed and joined with ";" in column order.
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    columna = reader.GetValue(i).ToString();
                                    if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(decimal))
                                        columna = reader.GetDecimal(i).ToString("#0");
                                    if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(DateTime))
                                        columna = reader.GetDateTime(i).ToShortDateString();

                                    campos.Add(columna.Trim());
                                }

                                linea.Append(string.Join(separador, campos));
                                if (_cterEspeciales)
                                    linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);

                                // Receives the reader on the current row, before that row's line
                                // is written.
                                _herramientasReportes.GenerarNodoGuia(reader);
                                _herramientasReportes.EscribirLinea(linea, true, false, 0);

                            }
                        }

                    }

                    // The file is finished before it is stored against the request, and only then
                    // is the request marked Terminado.
                    _herramientasReportes.TerminarGeneracionArchivo();
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT", null);
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException, which covers every wrapped connection-setup failure, is
                // stored by its message alone.
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Cancelado, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception is stored with its full text, stack trace included.
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Cancelado, ex.ToString());
            }
            finally
            {
                // Only a non-null connection that is still open is closed here.
                if (_connection is object && _connection.State == ConnectionState.Open) _connection.Close();
            }
        }
    }
}
