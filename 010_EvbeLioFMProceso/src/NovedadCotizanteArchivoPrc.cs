/*
 * Builds a semicolon-delimited text file of employee novelty records for one entity and records
 * the request's progress and outcome through request status updates. Inicializar must run first,
 * since it stores the request code and six positional filters that Ejecutar reads. Ejecutar reads
 * the entity's connection settings from configuration tables, opens a second Motor on that
 * database and runs one filtered query. It writes a header built from the column names, then one
 * line per row, and finally stores the file and marks the request finished. Any failure is caught
 * and written into the request status.
 */
#region Using

using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD;

#endregion

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Runs as an IArchivoFM file generator, so all of its state lives in fields set by Inicializar
    /// and read by Ejecutar.
    /// </summary>
    public class NovedadCotizanteArchivoPrc : BaseBD, IArchivoFM
    {
        #region Atributos

        /// <summary>
        /// Assigned in Ejecutar so the finally block can close it; it stays null if the failure
        /// comes before the connection is created.
        /// </summary>
        private IDbConnection _connection;
        private EVROLIN.HG.Proceso.HerramientasReportes _herramientasReportes;
        /// <summary>
        /// Replaced in Inicializar; every status change after that goes through the new instance.
        /// </summary>
        private EVROLIN.HG.BD.PeticionBD _peticionBD;

        private long _codPeticion;

        /// <summary>
        /// When true, each line goes through ReemplazarCaracteresEspeciales before it is written,
        /// header included.
        /// </summary>
        private bool _cterEspeciales;
        /// <summary>
        /// Passed both when generation starts and when the finished file is inserted.
        /// </summary>
        private bool _archivoBase;

        private decimal _codEntidad;
        /// <summary>
        /// A value of zero disables the novelty filter in the query; _codEmpleado works the same
        /// way.
        /// </summary>
        private decimal _codNovedad;
        private decimal _codEmpleado;
        /// <summary>
        /// The query uses _fechaIni and _fechaFin as the reporting period and _fechaIni to
        /// _fechaFinCreacion as the window for late-created or monitored records.
        /// </summary>
        private DateTime _fechaIni;
        private DateTime _fechaFin;
        private DateTime _fechaFinCreacion;

        #endregion Atributos

        #region Metodos Generados

        /// <summary>
        /// Constructor
        /// </summary>
        public NovedadCotizanteArchivoPrc(Motor motor)
            : base(motor)
        {
            _herramientasReportes = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            _peticionBD = new EVROLIN.HG.BD.PeticionBD(Motor);
        }

        #endregion Metodos Generados

        /// <summary>
        /// The status becomes Proceso before the parameters are read. Each position 0 to 5 must
        /// hold a value of the type it is cast to, or the method throws after that status is
        /// already set.
        /// </summary>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;

            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;

            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso,"Iniciando...");

            _codEntidad = (decimal)parametros.ValorParametro(0);
            _codNovedad = (decimal)parametros.ValorParametro(1);
            _codEmpleado = (decimal)parametros.ValorParametro(2);
            _fechaIni = (DateTime)parametros.ValorParametro(3);
            _fechaFin = (DateTime)parametros.ValorParametro(4);
            _fechaFinCreacion = (DateTime)parametros.ValorParametro(5);
        }

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Generar archivo
        /// </summary>
        public void Ejecutar()
        {         
            // Handler and file name given to inicializarGeneracionArchivo.
            string _manejador = "ArchivoTest";
            string _nombre = "ArchivoTest";

            string _delimitador = ";";

            StringBuilder _registro = new StringBuilder();

            // Counts data rows for progress reporting; the header is not counted.
            int cont = 0;

            try
            {

                Motor motor;
                string nombreconexion;

                // Wraps any failure while resolving the connection in an ApplicationException, so
                // the outer handler stores only its message.
                try
                {
                    nombreconexion = Motor.LeerEscalar(string.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", _codEntidad)).ToString();
                    // An empty or blank connection code becomes an explicit error naming the
                    // entity code.
                    if (string.IsNullOrWhiteSpace(nombreconexion)) throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", _codEntidad));

                    string password = "CLAVE_CIFRADO_PLACEHOLDER";

                    // Each connection attribute is read with its own scalar query, with single
                    // quotes in the name doubled so the text stays a valid SQL literal.
                    string usuariobd = Motor.LeerEscalar("SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '" + nombreconexion.Replace("'", "''") + "'").ToString();
                    string clavebd = Motor.LeerEscalar("SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '" + nombreconexion.Replace("'", "''") + "'").ToString();
                    // The stored database password is decrypted before it goes into the
                    // certificate.
                    clavebd = SeguridadBD.Desencriptar(clavebd, password);

                    string cadenaconexion = Motor.LeerEscalar("SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '" + nombreconexion.Replace("'", "''") + "'").ToString();
                    int tipobd = Convert.ToInt32(Motor.LeerEscalar("SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '" + nombreconexion.Replace("'", "''") + "'").ToString());
                    int proveedorbd = Convert.ToInt32(Motor.LeerEscalar("SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '" + nombreconexion.Replace("'", "''") + "'").ToString());

                    Certificado certificado = new Certificado(usuariobd, clavebd, cadenaconexion, (EnumProveedorBD)proveedorbd, (EnumTipoBD)tipobd, nombreconexion, string.Empty, string.Empty, string.Empty, decimal.One);
                
                    motor = new Motor(certificado);
                    // Gives the new motor the same application user as the motor this object was
                    // built with.
                    motor.Certificado.Usuario = Motor.Certificado.Usuario;

                }
                catch (Exception e)
                {
                    throw new ApplicationException("Error estableciendo la conexión del archivo: " + e.Message);
                }

                // The using block disposes the connection, and the finally block closes it when an
                // exception leaves it open.
                IDbConnection conexion = _connection = motor.CrearConnection();
                using (conexion)
                {
                    _connection.Open();

                    // File generation starts before the query runs, so the file exists even when
                    // no rows come back.
                    _herramientasReportes.inicializarGeneracionArchivo(_manejador, _nombre, _archivoBase);

                    //Leer Fuente de Datos
                    using (IDbCommand consulta = motor.CrearCommand(_connection))
                    {
                        // Placeholders {1}/{2} and {3}/{4} make each filter optional; with
                        // _codNovedad = 0 the test reads "(NF.CODNOVEDAD = 0 OR 0 = 0)" and every
                        // novelty matches. {5} and {6} choose the latest detail row that starts on
                        // or before _fechaFin and is still open at _fechaIni. A record qualifies
                        // if its fiscal-effect date falls in the period, if it is dated earlier
                        // but was created between _fechaIni and _fechaFinCreacion, or if its
                        // monitoring date falls in that second window.
                        consulta.CommandText = string.Format(                            
                            @"SELECT T.* FROM (
                            SELECT
                            EN.NOMBRECORTE ENTIDAD,
                            CEP.CODDEPARTAMENTO CODDEPARTAMENTO,
                            TO_NUMBER(SUBSTR(CEP.CODCIUDAD,-3)) CODCIUDAD,
                            E.NUMDOCUMENTO,
                            E.EMPLEADO,
                            NF.CODNOVEDAD,
                            NF.NOVEDAD,
                            FN.EFECTOSFISCALESFECHA FECHAINI,
                            CASE WHEN FN.CODNOVEDAD IN (7, 13, 4) AND FN.NUMERODIAS IS NULL THEN TO_NUMBER(0) ELSE FN.NUMERODIAS END NUMERODIAS,
                            FN.ACTOADMINISTRATIVOFECHA,
                            FN.ACTOADMINISTRATIVONUMERO
                            FROM
                            VINCULACIONDET_TPP VD,
                            VINCULACION_TPP V,
                            EMPLEADO_VIPP E,
                            EMPRESA_TPP EP,
                            CIUDAD_TH CEP,
                            FNPSMNOVEDADES_VRPP FN
                            INNER JOIN NOVEDADFNPSM_TFM NF ON NF.CODNOVEDAD = FN.CODNOVEDAD
                            INNER JOIN ENTIDAD_TH EN ON EN.CODENTIDAD = {0}
                            WHERE
                            E.CODEMPLEADO=V.CODEMPLEADO
                            AND CEP.CODCIUDAD = VD.CODCIUDADUBICACIONLABORAL
                            AND V.NUMVINCULACION=FN.NUMVINCULACION
                            AND VD.NUMVINCULACION=V.NUMVINCULACION
                            AND ALIASNUMERO_FRH('IXDEDOR_DESQU', CAST(VD.CODESQUEMA AS VARCHAR2(3))) = '1'
                            AND EP.CODEMPRESA=1
                            AND VD.TIPOREG IN (1, 2)
                            AND (FN.ORIGEN NOT IN (6) OR FN.ORIGEN IS NULL)
                            AND (NF.CODNOVEDAD = {1} OR {2} = 0)
                            AND (E.CODEMPLEADO = {3} OR {4} = 0)
                            AND VD.FECHAINI IS NOT NULL
                            AND VD.FECHAINI=(
                             SELECT MAX(VDE.FECHAINI) FROM VINCULACIONDET_TPP VDE
                             WHERE VDE.NUMVINCULACION=VD.NUMVINCULACION
                             AND VDE.TIPOREG IN (1, 2)
                             AND VDE.FECHAINI IS NOT NULL
                             AND VDE.FECHAINI <= {5}
                             AND (VDE.FECHAFIN >= {6} OR VDE.FECHAFIN IS NULL)
                            )
                            AND (
                             (FN.EFECTOSFISCALESFECHA BETWEEN {7} AND {8})
                              OR (FN.EFECTOSFISCALESFECHA < {9} AND FN.FECHACREACION BETWEEN {10} AND {11})
                              OR (FN.NOVEDADFECHAMONITOREO BETWEEN {12} AND {13})
                            )
                            ORDER BY CODNOVEDAD,APELLIDO1,APELLIDO2,NOMBRE1,NOMBRE2) T", 
                            _codEntidad, _codNovedad, _codNovedad, _codEmpleado, _codEmpleado, motor.Sql.Fecha(_fechaFin), motor.Sql.Fecha(_fechaIni), motor.Sql.Fecha(_fechaIni), motor.Sql.Fecha(_fechaFin),
                            motor.Sql.Fecha(_fechaIni), motor.Sql.Fecha(_fechaIni), motor.Sql.Fecha(_fechaFinCreacion), motor.Sql.Fecha(_fechaIni), motor.Sql.Fecha(_fechaFinCreacion));

                        using (IDataReader lector = consulta.ExecuteReader())
                        {
                            // Set to 1 once the header is written; with no rows the file gets no
                            // header line at all.
                            int i = 0;
                            while (lector.Read())
                            {
                                #region Generar Registro

                                cont++;
                                // Updates the status on every hundredth row, that is at 100, 200
                                // and so on.
                                if (cont % 100 == 0) _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + cont.ToString());

                                _registro.Clear();
                                List<string> _columnas = new List<string>();
                                string columna;

                                //Construir Cabecera
                                if (i == 0)
                                {
                                    for (int j = 0; j < lector.FieldCount; j++)
                                    {
                                        columna = lector.GetName(j).ToString();
                                        _columnas.Add(columna.Trim());
                                    }
                                    _registro.Append(string.Join(_delimitador, _columnas));
                                    // Reassigned because the replacer returns the builder to use.
                                    if (_cterEspeciales) _registro = _herramientasReportes.ReemplazarCaracteresEspeciales(_registro);
                                    _herramientasReportes.GenerarNodoGuia(lector);
                                    _herramientasReportes.EscribirLinea(_registro, true, false);
                                    // Cleared so the header text does not prefix the first detail
                                    // line.
                                    _registro.Clear();
                                    _columnas.Clear();
                                    i = 1;
                                }

                                //Construir Detalle
                                for (int j = 0; j < lector.FieldCount; j++)
                                {
                                    // Default text of the value; a database null gives an empty
                                    // string.
                                    columna = lector.GetValue(j).ToString();
                                    // Non-null decimals are formatted with "#0", which drops the
                                    // fractional part by rounding, so 12.6 becomes "13".
                                    if (!lector.IsDBNull(j) && lector.GetFieldType(j) == typeof(Decimal)) columna = lector.GetDecimal(j).ToString("#0");
                                    // Non-null dates are written as short dates in the current
                                    // culture, and the time is dropped.
                                    if (!lector.IsDBNull(j) && lector.GetFieldType(j) == typeof(DateTime)) columna = lector.GetDateTime(j).ToShortDateString();
                                    _columnas.Add(columna.Trim());
                                }

                                _registro.Append(string.Join(_delimitador, _columnas));

                                if (_cterEspeciales) _registro = _herramientasReportes.ReemplazarCaracteresEspeciales(_registro);
                                
                                // GenerarNodoGuia receives the reader for every written line,
                                // header and detail alike.
                                _herramientasReportes.GenerarNodoGuia(lector);
                                _herramientasReportes.EscribirLinea(_registro, true, false);
                                
                                #endregion Generar Registro

                            }//while
                        }//using
                    }//using 

                    // The request is marked Terminado only after the file is closed and inserted
                    // as TXT, so a failure in either step leaves it in Error instead.
                    _herramientasReportes.TerminarGeneracionArchivo();
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT");
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }//using
            }//try
            catch (ApplicationException e)
            {
                // Application errors store only their message in the request status.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, e.Message);
            }
            catch (Exception e)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                // Any other exception stores its full text, stack trace included.
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // The connection is closed on success and on failure alike, and only when it is
                // open.
                if (_connection != null && _connection.State == ConnectionState.Open) _connection.Close();
            }
        }//met
    }//Class
}//Namespace
