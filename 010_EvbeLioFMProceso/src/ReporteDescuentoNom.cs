/*
 * Builds a semicolon-separated text report from REPORTEDESCPAGO_TFM for one entity and a date
 * range, and stores it as the result of a request. Inicializar must run first: it records the
 * request code and flags, marks the request as in process, and reads the entity code and both
 * dates from positional parameters. Ejecutar uses the base Motor to look up the entity's
 * connection data, opens a second Motor on that database, and streams the query rows through
 * HerramientasReportes. Progress, completion or the error text go back through PeticionBD. The
 * entity code only selects the database; it is not part of the query filter.
 */
using System;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using System.Data;
using System.Linq;
using System.Text;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;


namespace EvbeLio.FM.Proceso
{
    public class ReporteDescuentoNom : BaseBD, IArchivoFM
    {
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can reach the
        /// connection opened by the using statement.
        /// </summary>
        private IDbConnection _connection;
        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        private long _codPeticion;
        private bool _cterEspeciales;
        private bool _archivoBase;
        #region Parámetros
        private decimal _codEntidad;
        private String esValido;
        private DateTime _fechaIni;
        private DateTime _fechaFin;
        #endregion

        public ReporteDescuentoNom(Motor motor) : base(motor)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
        }

        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            // Replaces the instance built in the constructor; both are bound to the same base
            // Motor, so later status updates behave the same either way.
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // Parameters are read by position: 0 is the entity code, 1 the start date, 2 the end
            // date. Inicializar has no try block, so a failed cast leaves it, and the request
            // keeps the in-process state set just above.
            _codEntidad = (decimal)parametros.ValorParametro(0);
            _fechaIni = (DateTime)parametros.ValorParametro(1);
            _fechaFin = (DateTime)parametros.ValorParametro(2);

        }
        /// <summary>
        /// Existe porque lo exige la interface IArchivoFM
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string dirTemporal = "ArchivoTest";
            String separadorColumna = ";";
            String archivo = "ArchivoTest";
            StringBuilder linea = new StringBuilder();
            // Counts data rows only, for the progress messages; the header row is not counted.
            int cont = 0;
            try
            {
                Motor procesoMotor;
                String desEmpresa, usuario, clave, cadenaConexion;
                Int32 tipoBD, proveedorBD;
                Certificado certEmpresa;
                try
                {
                    // The empty-string default comes back when no value is found, and the next
                    // line treats an empty or blank result as a missing entity.
                    desEmpresa = Motor.LeerEscalar(String.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", _codEntidad), "").ToString();
                    if (String.IsNullOrWhiteSpace(desEmpresa)) throw new ApplicationException(String.Format("No existe la entidad con identificador {0}", _codEntidad));
                    String contrasena = "CLAVE_DESENCRIPTACION_PLACEHOLDER";//Clave para desencriptar
                    // Doubles single quotes so the connection code can be embedded in the quoted
                    // literals of the five queries below, each of which reads one column of the
                    // same CONEXION_TH row.
                    String desEmpresaSql = desEmpresa.Replace("'", "''");
                    usuario = Motor.LeerEscalar("SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '" + desEmpresaSql + "'", "").ToString();
                    clave = Motor.LeerEscalar("SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '" + desEmpresaSql + "'", "").ToString();
                    // The stored database password is decrypted here before it goes into the
                    // Certificado.
                    clave = SeguridadBD.Desencriptar(clave, contrasena);
                    cadenaConexion = Motor.LeerEscalar("SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '" + desEmpresaSql + "'", "").ToString();
                    // Convert.ToInt32 on an empty string throws FormatException, so a connection
                    // row without TIPOBD or PROVEEDORBD ends in the catch below.
                    tipoBD = Convert.ToInt32(Motor.LeerEscalar("SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '" + desEmpresaSql + "'", "").ToString());
                    proveedorBD = Convert.ToInt32(Motor.LeerEscalar("SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '" + desEmpresaSql + "'", "").ToString());
                    certEmpresa = new Certificado(usuario, clave, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, desEmpresa, String.Empty, String.Empty, String.Empty, 1);
                    procesoMotor = new Motor(certEmpresa);
                    // Copies the user from the caller's certificate onto the new one, which was
                    // built only from the stored database credentials.
                    procesoMotor.Certificado.Usuario = Motor.Certificado.Usuario;
                }
                catch (Exception ex)
                {
                    // Everything in the lookup, including the missing-entity exception thrown
                    // above, is rewrapped with this prefix. The first outer catch then stores only
                    // the message, without a stack trace.
                    throw new ApplicationException("Error estableciendo la conexión del archivo: " + ex.Message);
                }

                // The using disposes the connection when the block ends, and the field still holds
                // it for the finally block.
                using (_connection = procesoMotor.CrearConnection())
                {
                    _connection.Open();
                    // se debe iniciar primero y luego se llama el método para generar el archivo
                    _herramientasReportes.inicializarGeneracionArchivo(dirTemporal, archivo, _archivoBase);

                    using (IDbCommand comando = procesoMotor.CrearCommand(_connection))
                    {

                        // The aliases become the header text, because the header line is built
                        // from GetName on the reader's columns.
                        StringBuilder textoComando = new StringBuilder("SELECT ");
                        textoComando.Append(" CODEMPLEADO AS \"Número documento cotizante\", ");
                        textoComando.Append(" FECHAINI AS \"Fecha inicial\",");
                        textoComando.Append(" CODCONCEPTO AS \"Concepto\",");
                        textoComando.Append(" FECHAFIN AS \"Fecha Final\",");
                        textoComando.Append(" VALOR,");
                        textoComando.Append(" FECHACREACION AS \"Fecha Creación\",");
                        textoComando.Append(" ESTADONOV AS \"Estado (novedad)\",");
                        textoComando.Append(" CODNOMINA,");
                        textoComando.Append(" VALORPAGADOAPA AS \"Valor aplicado\",");
                        textoComando.Append(" ESTADOPAG AS \"Estado (pago)\" ");
                        textoComando.Append(" FROM REPORTEDESCPAGO_TFM");
                        textoComando.Append(" WHERE " );
                        // Rows with no FECHAINI are kept whatever the range. The others must fall
                        // between the two dates, and BETWEEN includes both ends.
                        textoComando.Append(" (FECHAINI IS NULL OR  ");
                        textoComando.Append(" FECHAINI BETWEEN TO_DATE('" + _fechaIni.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd') ");
                        textoComando.Append(" AND TO_DATE ('" + _fechaFin.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd')) ");

                        comando.CommandText = textoComando.ToString();
                        using (IDataReader registro = comando.ExecuteReader())
                        {
                            // ban records whether the header has been written. The header is
                            // written inside the loop on the first row, so an empty result gives a
                            // file with no header and no lines.
                            int ban = 0; String texto;
                            while (registro.Read())
                            {
                                cont++;
                                // Reports progress at rows 100, 200, and so on. For example, with
                                // 250 rows the last message shows row 200 until the finished state
                                // replaces it.
                                if ((cont % 100) == 0) _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + cont.ToString());
                                linea.Clear();
                                List<String> valores = new List<String>();
                                if (ban == 0)
                                {
                                    List<String> cols = new List<String>();
                                    for (int i = 0; i < registro.FieldCount; i++)
                                    {
                                        texto = registro.GetName(i).ToString();
                                        cols.Add(texto.Trim());
                                    }
                                    ban = 1;
                                    linea.Append(String.Join(separadorColumna, cols));
                                    // The replacement returns the builder to write, so the result
                                    // is reassigned before EscribirLinea. The header gets the same
                                    // treatment as the data lines.
                                    if (_cterEspeciales) linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);
                                    _herramientasReportes.EscribirLinea(linea, true, false);
                                    linea.Clear();
                                }
                                for (int i = 0; i < registro.FieldCount; i++)
                                {

                                    // A DB null gives an empty string here, and the two checks
                                    // below skip it, so null cells become empty fields between
                                    // separators.
                                    texto = registro.GetValue(i).ToString();
                                    // "#0" drops the fractional part with rounding. For example,
                                    // 1234.56 is written as 1235 and 0 as 0.
                                    if (!registro.IsDBNull(i) && registro.GetFieldType(i) == typeof(decimal)) texto = registro.GetDecimal(i).ToString("#0");
                                    // ToShortDateString follows the current culture, so the date
                                    // layout in the file depends on the machine's settings.
                                    if (!registro.IsDBNull(i) && registro.GetFieldType(i) == typeof(DateTime)) texto = registro.GetDateTime(i).ToShortDateString();
                                    valores.Add(texto.Trim());

                                }

                                linea.Append(String.Join(separadorColumna, valores));
                                if (_cterEspeciales) linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);
                                _herramientasReportes.EscribirLinea(linea, true, false);

                            }

                        }
                    }
                    _herramientasReportes.TerminarGeneracionArchivo();// se debe terminar antes de llamar el método de InsertarArchivoPlano
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT");  // si es archivo base se sobre escribe si existe al terminar de generarse

                    // This state is reached only when every step above completed without an
                    // exception. Otherwise one of the catches sets the error state instead.
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (ApplicationException ex)
            {
                // Expected failures store only their message, such as the connection error prefix.
                // Any other exception stores its full ToString, including the stack trace.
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

                if (_connection != null && _connection.State == ConnectionState.Open) _connection.Close();//Si crasheo la conexion, que la cierre cuando finalice el Ejecutar


            }







        }




    }
}
