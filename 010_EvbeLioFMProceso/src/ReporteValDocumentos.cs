/*
 * Produces a semicolon-delimited text report from REPORTEVALDOC_TFM in the entity's own database,
 * filtered by a validity flag and an affiliation date range. Inicializar must run first. It saves
 * the request code and output flags, sets the request to in-process, and reads four positional
 * parameters: entity, validity filter, start date and end date. Ejecutar resolves the entity's
 * connection through the current Motor and builds a second Motor for it. It then writes a header
 * and one line per row through HerramientasReportes, stores the file and reports progress,
 * completion or errors through PeticionBD.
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
    public class ReporteValDocumentos : BaseBD, IArchivoFM
    {
        IDbConnection _connection;
        HerramientasReportes _herramientasReportes;
        PeticionBD _peticionBD;
        long _codPeticion;
        bool _cterEspeciales;
        bool _archivoBase;

        decimal _codEntidad;
        /// <summary>
        /// The text form of the second parameter. "0" selects every validity value; anything else
        /// is upper-cased and matched against ESVALIDO.
        /// </summary>
        string esValido;
        DateTime _fechaIni;
        DateTime _fechaFin;

        public ReporteValDocumentos(Motor motor) :
            base(motor)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);

        }
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            _codEntidad = (decimal)parametros.ValorParametro(0);
            // The validity parameter is converted with ToString rather than cast, so it can arrive
            // as text or as a number; the other three are cast and throw on a different type.
            esValido = parametros.ValorParametro(1).ToString();
            _fechaIni = (DateTime)parametros.ValorParametro(2);
            _fechaFin = (DateTime)parametros.ValorParametro(3);
        }
        /// <summary>
        /// This overload accepts and ignores one object argument so Ejecutar fits delegates of that
        /// shape.
        /// </summary>
        public void Ejecutar(object o) { Ejecutar(); }
        public void Ejecutar()
        {
            string nombre = "ArchivoTest";
            string nombreTemplate = "ArchivoTest";
            string delimitador = ";";
            StringBuilder generarLinea = new StringBuilder();
            // Counts data rows for the progress message sent every 100 rows.
            int contador = 0;

            try
            {                

                Motor motorOrigen;
                // Every lookup failure here becomes an ApplicationException, so the outer catch
                // stores only its message.
                try
                {
                    string valor = Motor.LeerEscalar(string.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", _codEntidad), "").ToString();
                    if (String.IsNullOrWhiteSpace(valor))
                        throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", _codEntidad));
                    // Doubling quotes keeps a code such as O'X valid inside the quoted literals as
                    // O''X.
                    string valorSql = valor.Replace("'", "''");
                    string clave = "ENCRYPTION_KEY_PLACEHOLDER";
                    string usuario = Motor.LeerEscalar("SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '" + valorSql + "'", "").ToString();
                    string clavebd = Motor.LeerEscalar("SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '" + valorSql + "'", "").ToString();
                    // The stored password is decrypted with clave before the Certificado is built.
                    clavebd = SeguridadBD.Desencriptar(clavebd, clave);
                    string cadena = Motor.LeerEscalar("SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '" + valorSql + "'", "").ToString();
                    int tipoBD = Convert.ToInt32(Motor.LeerEscalar("SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '" + valorSql + "'", "").ToString());
                    int provBD = Convert.ToInt32(Motor.LeerEscalar("SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '" + valorSql + "'", "").ToString());
                    Certificado cert = new Certificado(usuario, clavebd, cadena, (EnumProveedorBD)provBD, (EnumTipoBD)tipoBD, valor, string.Empty, string.Empty, string.Empty, 1);
                    motorOrigen = new Motor(cert);
                    // The calling Motor's user replaces the certificate user on the source Motor.
                    motorOrigen.Certificado.Usuario = Motor.Certificado.Usuario;
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Error estableciendo la conexión del archivo: " + ex.Message);
                }
                        _connection = motorOrigen.CrearConnection();
                            using (_connection)
                                {
                                _connection.Open();
                                // The file is started only after the connection opens.
                                _herramientasReportes.inicializarGeneracionArchivo(nombre, nombreTemplate, _archivoBase);
                                        using (IDbCommand command = motorOrigen.CrearCommand(_connection))
                                        {
                                            StringBuilder consulta = new StringBuilder("SELECT ");
                                            consulta.Append("ENTIDAD,");
                                            consulta.Append("TIPODOCUMENTO AS \"Tipo Documento Padre/Madre Cotizante\",");
                                            consulta.Append("NUMERODOCUMENTO AS \"Número documento Padre/Madre Cotizante\",");
                                            consulta.Append("PADREOMADRE AS \"Nombre Padre/Madre Cotizante\",");
                                            consulta.Append("TIPODOCUMENTORF AS \"Tipo documento Cotizante\",");
                                            consulta.Append("NUMERODOCUMENTOREF AS \"Número Documento Cotizante\",");
                                            consulta.Append("COTIZANTE AS \"Nombre Cotizante\",");
                                            consulta.Append("FECHAAFILIACION AS \"Fecha de afiliación del Padre Cotizante\",");
                                            consulta.Append("CODNOVEDAD  AS \"Código Novedad\", ");
                                            consulta.Append("NOMBREORIGINAL AS \"Nombre documento\",");
                                            consulta.Append("ESVALIDO AS \"Cumple o No\" ");
                                            consulta.Append("FROM REPORTEVALDOC_TFM");
                                            // WHERE is always emitted because the date condition
                                            // always follows it; the validity test adds its own
                                            // trailing AND only when it is used.
                                            consulta.Append(" WHERE ");
                                            if (esValido != "0")
                                            {
                                                // Upper-casing makes input 's' and 'S' select the
                                                // same rows. Quotes are doubled before the value is
                                                // placed in the literal.
                                                consulta.Append(" ESVALIDO = '"+esValido.ToUpper().Replace("'", "''")+"' AND ");
                                            }
                                            // Rows with no affiliation date are always included.
                                            // Otherwise BETWEEN includes both ends, so with March
                                            // 1 to 31 both March 1 and March 31 match.
                                            consulta.Append(" (FECHAAFILIACION IS NULL OR  ");
                                            consulta.Append(" FECHAAFILIACION BETWEEN TO_DATE('" + _fechaIni.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd') ");
                                            consulta.Append(" AND TO_DATE ('" + _fechaFin.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd')) ");
                                            command.CommandText = consulta.ToString();
                                            using (IDataReader reader = command.ExecuteReader())
                                            {
                                                // The header comes from the first row's column
                                                // names: the aliases, plus ENTIDAD as the provider
                                                // names it. An empty result writes no header.
                                                int flag = 0;
                                                while (reader.Read())
                                                {
                                                    contador++;
                                                    // Progress is reported at rows 100, 200, 300 and so
                                                    // on.
                                                    if (contador % 100 == 0) _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + contador.ToString());
                                                    generarLinea.Clear();
                                                    List<string> resultado = new List<string>();

                                                    if (flag == 0)
                                                    {
                                                        List<string> titulas = new List<string>();
                                                        for (int i = 0; i < reader.FieldCount; i++)
                                                        {
                                                            string name1 = reader.GetName(i).ToString();
                                                            titulas.Add(name1.Trim());
                                                        }
                                                        flag = 1;

                                                        generarLinea.Append(string.Join(delimitador, titulas));
                                                        // The replaced builder returned by
                                                        // ReemplazarCaracteresEspeciales becomes the line to
                                                        // write.
                                                        if (_cterEspeciales) generarLinea = _herramientasReportes.ReemplazarCaracteresEspeciales(generarLinea);
                                                        _herramientasReportes.EscribirLinea(generarLinea, true, false, 0);
                                                        generarLinea.Clear();
                                                    }
                                                    for (int i = 0; i < reader.FieldCount; i++)
                                                    {
                                                        // Nulls print empty, decimals are rounded to whole
                                                        // numbers (12.6 becomes "13"), and dates use the
                                                        // culture's short date without the time.
                                                        string name1 = reader.GetValue(i).ToString();
                                                        if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(decimal)) name1 = reader.GetDecimal(i).ToString("#0");
                                                        if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(DateTime)) name1 = reader.GetDateTime(i).ToShortDateString();
                                                        resultado.Add(name1.Trim());

                                                    }

                                                    generarLinea.Append(string.Join(delimitador, resultado));
                                                    if (_cterEspeciales) generarLinea = _herramientasReportes.ReemplazarCaracteresEspeciales(generarLinea);
                                                    _herramientasReportes.EscribirLinea(generarLinea, true, false, 0);
                                                }
                                            }
                                        }
                                    
                                // Finishing, inserting as TXT and marking Terminado happen in that
                                // order, after the reader is closed, and also when no rows were
                                // read.
                                _herramientasReportes.TerminarGeneracionArchivo();
                                        _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT", null);
                                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                                }
            }
            catch (ApplicationException ex)
            {
                // Expected failures store the message only; any other exception stores its full
                // text with the stack trace.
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
                // The connection is closed here if it is still open, whether or not the run
                // succeeded.
                if (_connection != null && _connection.State == ConnectionState.Open)
                    _connection.Close();
            }
        }
    }
}
