/*
 * Builds a semicolon-separated text report of payment records from REPORTEMENPAGO_TFM. The filters
 * are a payment date range, an optional employee and an optional payment state. Inicializar must
 * run before Ejecutar: it stores the request code and flags, marks the request as in process, and
 * reads five positional parameters. Ejecutar uses the base Motor to resolve the entity to a stored
 * connection, opens a second Motor there, and writes a header line plus one line per row through
 * HerramientasReportes. It reports progress, the finished state or the error text through
 * PeticionBD. The entity code chooses the database only and does not appear in the WHERE clause.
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
    public class ReporteMenPago : BaseBD, IArchivoFM
    {
        /// <summary>
        /// A field so that the finally block in Ejecutar can check and close the connection the
        /// using statement opened.
        /// </summary>
        private IDbConnection _connection;
        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        private long _codPeticion;
        private bool _cterEspeciales;
        private bool _archivoBase;
        #region Parámetros
        private decimal _codEntidad;
        private decimal _codEmpleado;
        private String _codEstPago;
        private DateTime _fechaIni;
        private DateTime _fechaFin;
        #endregion

        public ReporteMenPago(Motor motor) : base(motor)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
        }

        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            // Overwrites the PeticionBD from the constructor with another one on the same base
            // Motor before the first state change.
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // Positional parameters: 0 is the entity, 1 the employee, 2 the payment state, 3 and 4
            // the date bounds. A cast failure escapes Inicializar uncaught, and the request stays
            // in the in-process state just set.
            _codEntidad = (decimal)parametros.ValorParametro(0);
            // Zero means no employee filter; Ejecutar only adds the CODEMPLEADO condition when the
            // value is nonzero.
            _codEmpleado = (decimal)parametros.ValorParametro(1);
            // Taken as text, and the string "0" means no payment-state filter.
            _codEstPago =  parametros.ValorParametro(2).ToString();
            _fechaIni = (DateTime)parametros.ValorParametro(3);
            _fechaFin = (DateTime)parametros.ValorParametro(4);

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
            // Counts data rows only, for the progress messages.
            int cont = 0;
            try
            {
                Motor procesoMotor;
                String desEmpresa, usuario, clave, cadenaConexion;
                Int32 tipoBD, proveedorBD;
                Certificado certEmpresa;
                try
                {
                    // The empty default means a missing entity yields an empty string, and the
                    // next line rejects that.
                    desEmpresa = Motor.LeerEscalar(String.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", _codEntidad), "").ToString();
                    if (String.IsNullOrWhiteSpace(desEmpresa)) throw new ApplicationException(String.Format("No existe la entidad con identificador {0}", _codEntidad));
                    String contrasena = "CLAVE_DESENCRIPTACION_PLACEHOLDER";//Clave para desencriptar
                    // Escaping single quotes lets the connection code sit inside the quoted
                    // literals of the CONEXION_TH queries that follow, one query per column.
                    String desEmpresaSql = desEmpresa.Replace("'", "''");
                    usuario = Motor.LeerEscalar("SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '" + desEmpresaSql + "'", "").ToString();
                    clave = Motor.LeerEscalar("SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '" + desEmpresaSql + "'", "").ToString();
                    // Decrypts the stored password so the new Certificado receives it in usable
                    // form.
                    clave = SeguridadBD.Desencriptar(clave, contrasena);
                    cadenaConexion = Motor.LeerEscalar("SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '" + desEmpresaSql + "'", "").ToString();
                    // An empty TIPOBD or PROVEEDORBD makes Convert.ToInt32 throw FormatException,
                    // which the catch below rewraps.
                    tipoBD = Convert.ToInt32(Motor.LeerEscalar("SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '" + desEmpresaSql + "'", "").ToString());
                    proveedorBD = Convert.ToInt32(Motor.LeerEscalar("SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '" + desEmpresaSql + "'", "").ToString());
                    certEmpresa = new Certificado(usuario, clave, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBD, desEmpresa, String.Empty, String.Empty, String.Empty, 1);
                    procesoMotor = new Motor(certEmpresa);
                    // The new certificate gets the caller's user, since its constructor was given
                    // only the database credentials.
                    procesoMotor.Certificado.Usuario = Motor.Certificado.Usuario;
                }
                catch (Exception ex)
                {
                    // Also catches the missing-entity exception thrown above, so that message
                    // gains this prefix too. The outer ApplicationException catch then stores only
                    // the message.
                    throw new ApplicationException("Error estableciendo la conexión del archivo: " + ex.Message);
                }

                // Disposed at the end of the block, while the field keeps the reference for the
                // finally check.
                using (_connection = procesoMotor.CrearConnection())
                {
                    _connection.Open();
                    // se debe iniciar primero y luego se llama el método para generar el archivo
                    _herramientasReportes.inicializarGeneracionArchivo(dirTemporal, archivo, _archivoBase);

                    using (IDbCommand comando = procesoMotor.CrearCommand(_connection))
                    {

                        // The quoted aliases become the header line, since that line is built from
                        // the reader's column names.
                        StringBuilder textoComando = new StringBuilder("SELECT ");
                        textoComando.Append("ENTIDAD AS \"Entidad Territorial\",");
                        textoComando.Append("CONSECUTIVO AS Consecutivo,");
                        textoComando.Append("PERIODOPAGO AS \"Periodo de pago\",");
                        textoComando.Append("MEDIOPAGO AS \"Medio de Pago\",");
                        textoComando.Append("TIPODOCUMENTODOC AS \"Tipo Documento Docente Cotizante\",");
                        textoComando.Append("CODEMPLEADO AS \"Número documento Docente Cotizante\",");
                        textoComando.Append("NOMBREPADRECOTIZANTE AS \"Nombre del  Padre/Madre Cotizante\",");
                        textoComando.Append("TIPODOCUMENTOCOT AS \"Tipo Documento del Padre/Madre cotizante\",");
                        textoComando.Append("NUMERODOCUMENTOPADRECOT AS \"Número documento Padre/Madre Cotizante \",");
                        textoComando.Append("CODCUPONPAGO AS \"Código de cupón de pago\",");
                        textoComando.Append("FECHAPAGO AS \"Fecha de pago\",");
                        textoComando.Append("VALOR AS \"Valor pagado\",");
                        textoComando.Append("TIPODOCUMENTO AS Soporte,");
                        textoComando.Append("ESVALIDO AS \"Cumple o No \",");
                        textoComando.Append("CODESTADOPAGO AS Estado ");
                        textoComando.Append(" FROM REPORTEMENPAGO_TFM");
                        textoComando.Append(" WHERE ");
                        // Each optional condition ends in "and", so the date condition appended
                        // last always closes the WHERE clause. For example, with employee 0 and
                        // state "0" the clause is just the date test.
                        if (_codEmpleado != 0)
                        {
                            // The decimal is written inside quotes in its default text form. For
                            // example, 12345 gives CODEMPLEADO = '12345' and the date test
                            // follows.
                            textoComando.Append($" CODEMPLEADO = '{_codEmpleado}' and ");
                        }
                        if (_codEstPago != "0")
                        {
                            // The state value has its quotes doubled before being placed inside
                            // the literal.
                            textoComando.Append(" CODESTPAGO = '" + _codEstPago.Replace("'", "''") + "' and ");
                        }
                        // Rows with no FECHAPAGO pass whatever the range. The others must lie
                        // between the bounds, and both ends are included.
                        textoComando.Append(" (FECHAPAGO IS NULL OR  ");
                        textoComando.Append(" FECHAPAGO BETWEEN TO_DATE('" + _fechaIni.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd') ");
                        textoComando.Append(" AND TO_DATE ('" + _fechaFin.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd')) ");

                        comando.CommandText = textoComando.ToString();
                        using (IDataReader registro = comando.ExecuteReader())
                        {
                            // ban marks that the header was written. The header is emitted on the
                            // first row read, so a query with no rows produces no header.
                            int ban = 0; String texto;
                            while (registro.Read())
                            {
                                cont++;
                                // Updates the status every 100 rows. With 250 rows, the last
                                // progress message shows 200 before completion overwrites it.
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
                                    // The header goes through the same special-character
                                    // replacement as the data lines, and the returned builder is
                                    // the one written.
                                    if (_cterEspeciales) linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);
                                    _herramientasReportes.EscribirLinea(linea, true, false);
                                    linea.Clear();
                                }
                                for (int i = 0; i < registro.FieldCount; i++)
                                {

                                    // DB nulls become empty strings here, and the type checks
                                    // below skip them.
                                    texto = registro.GetValue(i).ToString();
                                    // Formats decimals with no decimal places, rounding them. For
                                    // example, 98.7 becomes 99.
                                    if (!registro.IsDBNull(i) && registro.GetFieldType(i) == typeof(decimal)) texto = registro.GetDecimal(i).ToString("#0");
                                    // The short date pattern comes from the current culture, so
                                    // the date text varies with the machine's settings.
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

                    // Reached only when generation and storage finished without an exception.
                    // Otherwise the catches record the error state.
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (ApplicationException ex)
            {
                // Expected failures keep just their message. Any other exception is stored with
                // its full ToString, including the stack trace.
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
