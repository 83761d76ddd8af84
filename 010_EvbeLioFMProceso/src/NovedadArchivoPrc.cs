/*
 * Builds a semicolon-separated text file of contributors with novelties for one entity, employee
 * filter and date range, and tracks its progress on a petition through PeticionBD. Inicializar
 * marks the petition as in process and stores the options and five positional parameters. Ejecutar
 * then reads the entity's connection data from CONEXION_TH and opens that database. It queries one
 * of two views chosen by configuration 6424 and writes each row through HerramientasReportes. The
 * finished file is stored against the petition as "TXT" and the petition is set to Terminado; any
 * failure sets it to Error with the message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Proceso que genera el archivo de cotizantes en novedad
    /// </summary>
    public class NovedadArchivoPrc : BaseBD, IArchivoFM
    {
        /// <summary>
        /// Kept in a field so the finally block can close it. It stays null when the failure
        /// happens before the connection is created.
        /// </summary>
        private IDbConnection _connection;

        HerramientasReportes _herramientasReportes;
        PeticionBD _peticionBD;

        long _codPeticion;

        /// <summary>
        /// _cterEspeciales makes each line pass through ReemplazarCaracteresEspeciales.
        /// _archivoBase is passed both when the file starts and when it is stored.
        /// </summary>
        bool _cterEspeciales;
        bool _archivoBase;

        decimal _codEntidad;
        decimal _codNovedad;
        decimal _codEmpleado;
        DateTime _fechaIni;
        DateTime _fechaFin;

        public NovedadArchivoPrc(Motor motor) : base(motor)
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
            // The petition is marked in process before the parameters are read, so a bad parameter
            // fails after this state change.
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // Positions 0 to 4 hold the entity, novelty, employee, start date and end date.
            _codEntidad = (decimal)parametros.ValorParametro(0);
            _codNovedad = (decimal)parametros.ValorParametro(1);
            _codEmpleado = (decimal)parametros.ValorParametro(2);
            _fechaIni = (DateTime)parametros.ValorParametro(3);
            _fechaFin = (DateTime)parametros.ValorParametro(4);
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            // Fixed type and modality labels passed to inicializarGeneracionArchivo.
            string archivoTipo = "ArchivoTest";
            string archivoModalidad = "ArchivoTest";
            string separacion = ";";
            StringBuilder sb = new StringBuilder();
            // Row counter, used only for the progress message every 100 rows.
            int cont = 0;
            try
            {
                Motor motorBDExterno;
                try
                {
                    /// Consulta la conexion por el esquema2, para conectarse donde se encuentran las tablas
                    string codconexion = Motor.LeerEscalar($"SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {_codEntidad}", "").ToString();
                    if (string.IsNullOrWhiteSpace(codconexion))
                        throw new ApplicationException($"No existe la entidad con identificador {_codEntidad}");

                    // Single quotes are doubled so the code can sit inside the SQL string literals
                    // below.
                    string codconexionSql = codconexion.Replace("'", "''");
                    string llave = "LLAVE_CIFRADO_PLACEHOLDER";
                    // Each connection field is read with its own query against CONEXION_TH. The
                    // password is decrypted before the certificate is built.
                    string usuario = Motor.LeerEscalar("SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '" + codconexionSql + "'", "").ToString();
                    string clave = Motor.LeerEscalar("SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '" + codconexionSql + "'", "").ToString();
                    clave = SeguridadBD.Desencriptar(clave, llave);
                    string cadena = Motor.LeerEscalar("SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '" + codconexionSql + "'", "").ToString();
                    int motodB = Convert.ToInt32(Motor.LeerEscalar("SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '" + codconexionSql + "'", "").ToString());
                    int proveedorBD = Convert.ToInt32(Motor.LeerEscalar("SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '" + codconexionSql + "'", "").ToString());

                    Certificado certificado = new Certificado(usuario, clave, cadena, (EnumProveedorBD)proveedorBD, (EnumTipoBD)motodB, codconexion, "", "", "", 1);
                    motorBDExterno = new Motor(certificado);
                    // The external Motor keeps the calling user's identity.
                    motorBDExterno.Certificado.Usuario = Motor.Certificado.Usuario;
                }
                catch (Exception ex)
                {
                    // Any failure while building the connection becomes an ApplicationException
                    // carrying only the inner message. The outer catch stores that message on the
                    // petition.
                    throw new ApplicationException("Error estableciendo la conexión del archivo: " + ex.Message);
                }

                // The connection is opened explicitly on the entity's database before the file
                // starts and the command is created.
                using (_connection = motorBDExterno.CrearConnection())
                {
                    _connection.Open();

                    _herramientasReportes.inicializarGeneracionArchivo(archivoTipo, archivoModalidad, _archivoBase);

                    using (IDbCommand cmdBD = motorBDExterno.CrearCommand(_connection))
                    {
                        /// Pregunta cual metodo usar
                        string usarFun = Motor.LeerConfiguracion(6424, "N");
                        // Configuration 6424 set to "S" selects view NOVCOTIZANTEFNPSM_VFM; any
                        // other value, including the default "N", selects
                        // NOVCOTIZANTEFNPSM_VFM_V1. The two queries are otherwise the same.
                        if (usarFun == "S")
                        {
                            // An employee code of 0 makes the OR true, so every employee is
                            // included. FECHAINI must equal the latest start date, of TIPOREG 1 or
                            // 2, that overlaps the range. Rows qualify when EFECTOSFISCALESFECHA
                            // falls in the range, or falls before the end date with FECHACREACION
                            // between the start date and the day after the end.
                            cmdBD.CommandText = $" " +
                            $"SELECT * FROM NOVCOTIZANTEFNPSM_VFM T WHERE " +
                            $"(CODEMPLEADO = {Motor.Sql.ConvNumber(_codEmpleado.ToString())} OR {Motor.Sql.ConvNumber(_codEmpleado.ToString())} = 0)\r\n" +
                            $"AND FECHAINI = (\r\n " +
                            $"SELECT MAX(VDE.FECHAINI) FROM VINCULACIONDET_TPP VDE\r\n" +
                            $"WHERE\r\n" +
                            $"VDE.NUMVINCULACION = T.NUMVINCULACION\r\n" +
                            $"AND VDE.FECHAINI IS NOT NULL\r\n" +
                            $"AND VDE.TIPOREG IN (1, 2)\r\n" +
                            $"AND VDE.FECHAINI <=  {motorBDExterno.Sql.Fecha(_fechaFin)}\r\n" +
                            $"AND (VDE.FECHAFIN >=  {motorBDExterno.Sql.Fecha(_fechaIni)} OR VDE.FECHAFIN IS NULL)\r\n" +
                            $")\r\n" +
                            $"AND (\r\n " +
                            $" (EFECTOSFISCALESFECHA BETWEEN {motorBDExterno.Sql.Fecha(_fechaIni)} AND {motorBDExterno.Sql.Fecha(_fechaFin)})\r\n" +
                            $" OR (EFECTOSFISCALESFECHA < {motorBDExterno.Sql.Fecha(_fechaFin)} AND FECHACREACION BETWEEN {motorBDExterno.Sql.Fecha(_fechaIni)} AND ({motorBDExterno.Sql.Fecha(_fechaFin)}+1) )\r\n " +
                            $")\r\n" +
                            $"ORDER BY CODNOVEDAD, APELLIDO1, APELLIDO2, NOMBRE1, NOMBRE2";
                        }
                        else
                        {                        
                            cmdBD.CommandText = $" " +
                            $"SELECT * FROM NOVCOTIZANTEFNPSM_VFM_V1 T WHERE " +
                            $"(CODEMPLEADO = {Motor.Sql.ConvNumber(_codEmpleado.ToString())} OR {Motor.Sql.ConvNumber(_codEmpleado.ToString())} = 0)\r\n" +
                            $"AND FECHAINI = (\r\n " +
                            $"SELECT MAX(VDE.FECHAINI) FROM VINCULACIONDET_TPP VDE\r\n" +
                            $"WHERE\r\n" +
                            $"VDE.NUMVINCULACION = T.NUMVINCULACION\r\n" +
                            $"AND VDE.FECHAINI IS NOT NULL\r\n" +
                            $"AND VDE.TIPOREG IN (1, 2)\r\n" +
                            $"AND VDE.FECHAINI <=  {motorBDExterno.Sql.Fecha(_fechaFin)}\r\n" +
                            $"AND (VDE.FECHAFIN >= {motorBDExterno.Sql.Fecha(_fechaIni)} OR VDE.FECHAFIN IS NULL)\r\n" +
                            $")\r\n" +
                            $"AND (\r\n " +
                            $" (EFECTOSFISCALESFECHA BETWEEN {motorBDExterno.Sql.Fecha(_fechaIni)} AND {motorBDExterno.Sql.Fecha(_fechaFin)})\r\n" +
                            $" OR (EFECTOSFISCALESFECHA < {motorBDExterno.Sql.Fecha(_fechaFin)} AND FECHACREACION BETWEEN {motorBDExterno.Sql.Fecha(_fechaIni)} AND ({motorBDExterno.Sql.Fecha(_fechaFin)}+1) )\r\n " +
                            $")\r\n" +
                            $"ORDER BY CODNOVEDAD, APELLIDO1, APELLIDO2, NOMBRE1, NOMBRE2";
                        }
                        

                        // Rows arrive sorted by novelty code and then by surnames and names. That
                        // order is the order of the lines in the file.
                        using (IDataReader dr = cmdBD.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                cont++;
                                // Progress is written at rows 100, 200, 300 and so on, so runs
                                // under 100 rows show no detail updates.
                                if (cont % 100 == 0)
                                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + cont.ToString());
                                // One builder is reused for every row, so it is cleared before
                                // each line.
                                sb.Clear();

                                List<string> valores = new List<string>();
                                string valor;

                                for (int i = 0; i < dr.FieldCount; i++)
                                {
                                    // Nulls become empty strings. Decimals are formatted with
                                    // "#0", so 1234.56 becomes "1235". Dates use the current
                                    // culture's short date, and every value is trimmed.
                                    valor = dr.GetValue(i).ToString();
                                    if (!dr.IsDBNull(i) && dr.GetFieldType(i) == typeof(decimal))
                                        valor = dr.GetDecimal(i).ToString("#0");
                                    if (!dr.IsDBNull(i) && dr.GetFieldType(i) == typeof(DateTime))
                                        valor = dr.GetDateTime(i).ToShortDateString();
                                    valores.Add(valor.Trim());
                                }

                                // Columns appear in the view's column order, joined with ";".
                                sb.Append(String.Join(separacion, valores));

                                if (_cterEspeciales)
                                    sb = _herramientasReportes.ReemplazarCaracteresEspeciales(sb);

                                // The reader is passed to GenerarNodoGuia for each row, before
                                // that row's line is written.
                                _herramientasReportes.GenerarNodoGuia(dr);
                                _herramientasReportes.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }

                    // Runs even when the query returns no rows, so an empty file is still stored
                    // and the petition is still marked Terminado.
                    _herramientasReportes.TerminarGeneracionArchivo();
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT");
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException stores only its message on the petition; other exceptions
                // store their full ToString text. Both are passed to UtilHG.EventoCatch.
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
                // Checks for null because the failure may happen before the connection field is
                // assigned.
                if (_connection != null && _connection.State == ConnectionState.Open)
                    _connection.Close();
            }
        }
    }
}
