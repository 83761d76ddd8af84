/*
 * Builds one semicolon-separated flat file from the ArchivoDocenteActivo table, across one entity
 * or all of them. Inicializar stores the request code, the two flags and the positional parameters
 * (entity code, start date and end date), and marks the request as in process. Ejecutar then picks
 * the entity list and gets a Motor for each entity from Conexion. It reads the rows whose
 * fechaBusqueda lies in the inclusive date range and writes one header plus one line per row
 * through HerramientasReportes. Request status is kept in the main database: progress every 100
 * rows, Terminado at the end, Cancelado with the error text on failure. Inicializar must run
 * before Ejecutar, because the query and every status update depend on the fields it sets.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Base de Cotizantes Activos y Retirados
    /// </summary>
    public class ArchivoDocenteActivoPrc : BaseBD, IArchivoFM
    {
        /// <summary>
        /// Conexion
        /// </summary>
        private IDbConnection _connection;

        /// <summary>
        /// Proceso Archivo
        /// </summary>
        private HerramientasReportes _herramientasReportes;

        /// <summary>
        /// Proceso peticion
        /// </summary>
        private PeticionBD _peticionBD;

        /// <summary>
        /// Codigo de la peticion
        /// </summary>
        private long _codPeticion;

        /// <summary>
        /// Cater Especiales
        /// </summary>
        private bool _cterEspeciales;

        /// <summary>
        /// Archivo Base
        /// </summary>
        private bool _archivoBase;

        /// <summary>
        /// Codigo de la entidad a generar
        /// </summary>
        private decimal _codEntidad;

        /// <summary>
        /// Fecha Inicial
        /// </summary>
        private DateTime _fechaIni;

        /// <summary>
        /// Fecha Final
        /// </summary>
        private DateTime _fechaFin;

        /// <summary>
        /// Multientidades
        /// </summary>
        private MultiEntidadBD _multiEntidadBD;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="motor">motor</param>
        public ArchivoDocenteActivoPrc(Motor motor)
            : base(motor)
        {
            // The report helpers and the request and multi-entity accessors are bound to the main
            // Motor given to the constructor. The per-entity Motor objects built later are used
            // only to read data.
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
            _multiEntidadBD = new MultiEntidadBD(Motor);
        }

        #region IArchivoFM

        /// <summary>
        /// Inicializa la generacion del archivo
        /// </summary>
        /// <param name="codPeticion">Codigo de la peticion</param>
        /// <param name="parametros">Parametros Reporte</param>
        /// <param name="cterEspeciales">Indica si es frontones por caracteres especiales</param>
        /// <param name="archivoBase">Indica si es el archivo base</param>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            // This replaces the PeticionBD built in the constructor, so status updates go through
            // the Motor this instance holds.
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // Parameters are read by position: 0 is the entity code, 1 the start date and 2 the
            // end date. An entity code of 0 later means every entity.
            _codEntidad = (decimal)parametros.ValorParametro(0);
            _fechaIni = (DateTime)parametros.ValorParametro(1);
            _fechaFin = (DateTime)parametros.ValorParametro(2);
        }

        /// <summary>
        /// Ejecuta el proceso
        /// </summary>
        /// <param name="o">Parametro extra</param>
        public void Ejecutar(object o)
        {
            // This is the interface entry point. The argument is ignored and the parameterless
            // Ejecutar does all the work.
            Ejecutar();
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Ejecuta el proceso para generar el archivo
        /// </summary>
        public void Ejecutar()
        {
            // The name and folder are passed to inicializarGeneracionArchivo. The separator joins
            // both the header names and the row values.
            string nombre = "ArchivoTest";
            string carpeta = "ArchivoTest";
            string separador = ";";
            StringBuilder linea = new StringBuilder();
            // fila is never reset between entities, so the progress number is a running total over
            // the whole file.
            int fila = 0;

            // Se recorren todas las entidades para concatenar su información en un solo archivo
            Motor motorEntidad;
            List<decimal> listEntidades;
            // A code of 0 takes every code returned by MultiEntidadBD. Any other value limits the
            // file to that one entity.
            if (_codEntidad == 0)
            {
                listEntidades = _multiEntidadBD.ListCodEntidades();
            }
            else
            {
                listEntidades = new List<decimal>() { _codEntidad };
            }

            // The inner catch wraps any exception as an ApplicationException whose message starts
            // with a fixed prefix. The outer catch then logs it and cancels the request with that
            // message.
            try
            {
                try
                {
                    _herramientasReportes.inicializarGeneracionArchivo(nombre, carpeta, _archivoBase);
                    // enc lives outside the entity loop, so the header is written once, from the
                    // first row of the first entity that returns rows. Later entities add data
                    // lines only.
                    int enc = 0;

                    foreach (decimal codEntidad in listEntidades)
                    {
                        #region Conexion
                        // Conexion returns null on any failure, so an entity whose connection data
                        // cannot be read or decrypted is skipped with no status message.
                        motorEntidad = Conexion(codEntidad);
                        #endregion

                        if (motorEntidad != null)
                        {
                            // Abrimos la conexion para cada entidad
                            _connection = motorEntidad.CrearConnection();
                            try
                            {
                                // Open sits outside the per-entity catch. If it fails, the inner
                                // finally disposes the connection and the exception reaches the
                                // wrapping catch, which cancels the whole request.
                                _connection.Open();
                                using (IDbCommand com = motorEntidad.CrearCommand(_connection))
                                {
                                    // Both ends of the range are inclusive. Dates are formatted by
                                    // the entity Motor's Sql helper, so the literal matches that
                                    // entity's database type.
                                    com.CommandText = "Select * from ArchivoDocenteActivo where fechaBusqueda <=  " + motorEntidad.Sql.Fecha(_fechaFin) + " and fechaBusqueda >=  " + motorEntidad.Sql.Fecha(_fechaIni);
                                    // A query or read error for one entity is swallowed and the
                                    // loop moves to the next entity. Lines already written for the
                                    // failed entity stay in the file.
                                    try
                                    {
                                        using (IDataReader irReader = com.ExecuteReader())
                                        {
                                            //recorrido de cada registro existente
                                            while (irReader.Read())
                                            {
                                                fila++;
                                                // Status is updated only on every 100th row (100,
                                                // 200, ...) to limit writes to the request table. A
                                                // run of 250 rows reports 100 and 200.
                                                if (fila % 100 == 0) _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + fila);
                                                linea.Clear();

                                                string valor;
                                                List<string> valores = new List<string>();
                                                if (enc == 0)
                                                {
                                                    // The header uses the reader's column names, so it
                                                    // follows whatever columns the table exposes, in
                                                    // reader order.
                                                    List<string> nombreCampos = new List<string>();
                                                    for (int i = 0; i < irReader.FieldCount; i++)
                                                    {
                                                        valor = irReader.GetName(i).ToString();
                                                        nombreCampos.Add(valor.Trim());
                                                    }
                                                    enc = 1; //ya asegure la primera fila para que no se repita de nuevo
                                                    linea.Append(string.Join(separador, nombreCampos));
                                                    // ReemplazarCaracteresEspeciales returns a builder,
                                                    // and it replaces linea, so later Clear and Append
                                                    // calls act on the returned object.
                                                    if (_cterEspeciales) linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);
                                                    _herramientasReportes.EscribirLinea(linea, true, false, 0);

                                                    // Una vez agregada la primera fila se reinicia la línea 
                                                    // para que tenga la información que corresponde al registro
                                                    linea.Clear();
                                                }

                                                for (int i = 0; i < irReader.FieldCount; i++)
                                                {
                                                    // A NULL value becomes DBNull.Value.ToString(), an
                                                    // empty string, so the column stays in place.
                                                    // Decimals use "#0": 12.6 becomes "13" and 0.4
                                                    // becomes "0". Dates drop the time and use the
                                                    // current culture's short date pattern.
                                                    valor = irReader.GetValue(i).ToString();
                                                    if (!irReader.IsDBNull(i) && irReader.GetFieldType(i) == typeof(decimal)) valor = irReader.GetDecimal(i).ToString("#0");
                                                    if (!irReader.IsDBNull(i) && irReader.GetFieldType(i) == typeof(DateTime)) valor = irReader.GetDateTime(i).ToShortDateString();

                                                    // Each value is trimmed before joining. Embedded
                                                    // semicolons are not escaped.
                                                    valores.Add(valor.Trim());
                                                }

                                                linea.Append(string.Join(separador, valores));
                                                if (_cterEspeciales) linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);
                                                _herramientasReportes.EscribirLinea(linea, true, false, 0);
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        //Si esta entidad falla, entonces no se agrega y continuamos con la otra entidad
                                    }
                                }
                            }
                            finally
                            {
                                // The entity connection is disposed after each entity, whether its
                                // query succeeded or not.
                                if (_connection != null) _connection.Dispose();
                            }
                        }
                    }

                    // This runs after all entities. The file is closed and stored as TXT even if
                    // no rows were written; in that case it has no header either.
                    _herramientasReportes.TerminarGeneracionArchivo();
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT");

                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Error estableciendo la conexión del archivo: " + ex.Message);
                }
            }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                // An ApplicationException cancels the request with its message only. Any other
                // exception is stored with its full ToString text, including the stack trace.
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Cancelado, ex.Message);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Cancelado, ex.ToString());
            }
            finally
            {
                // This closes the last entity connection only if it is still open.
                if (_connection != null && _connection.State == ConnectionState.Open) _connection.Close();
            }
        }

        /// <summary>
        /// Retorna la conexion del motor de la entidad
        /// </summary>
        /// <param name="codEntidad">Codigo de la Entidad</param>
        /// <returns>Conexion del motor</returns>
        private Motor Conexion(decimal codEntidad)
        {
            try
            {
                #region Conexion

                // The connection code is looked up in the main database by entity code. A missing
                // code throws below, and the catch turns that into a null return.
                string codConexion = Motor.LeerEscalar($"SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {codEntidad}", "").ToString();
                if (string.IsNullOrWhiteSpace(codConexion)) throw new ApplicationException($"No existe la entidad con identificador {codEntidad}");
                // Single quotes are doubled because the code is embedded inside quoted SQL
                // literals in the queries that follow.
                string codConexionSql = codConexion.Replace("'", "''");

                string claveEncriptacion = "<clave-encriptacion>";
                string usuario = Motor.LeerEscalar("SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '" + codConexionSql + "'", "").ToString();
                string claveBD = Motor.LeerEscalar("SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '" + codConexionSql + "'", "").ToString();
                // The stored database password is decrypted with the key above before it goes into
                // the Certificado.
                claveBD = SeguridadBD.Desencriptar(claveBD, claveEncriptacion);
                string cadenaConexion = Motor.LeerEscalar("SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '" + codConexionSql + "'", "").ToString();
                // Each CONEXION_TH column is read with its own scalar query. An empty result makes
                // Convert.ToInt32 throw, which also ends in a null return.
                int tipoBd = Convert.ToInt32(Motor.LeerEscalar("SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '" + codConexionSql + "'", "").ToString());
                int proveedorBD = Convert.ToInt32(Motor.LeerEscalar("SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '" + codConexionSql + "'", "").ToString());

                // The integer codes are cast to the provider and database-type enums. The
                // connection code becomes part of the certificate.
                Certificado certificado = new Certificado(usuario, claveBD, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBd, codConexion,
                    string.Empty, string.Empty, string.Empty, 1);

                Motor motorReporte = new Motor(certificado);
                // The new Motor takes the main Motor's user in its certificate while using the
                // entity's own database credentials.
                motorReporte.Certificado.Usuario = Motor.Certificado.Usuario;
                return motorReporte;
                #endregion
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        #endregion
    }
}
