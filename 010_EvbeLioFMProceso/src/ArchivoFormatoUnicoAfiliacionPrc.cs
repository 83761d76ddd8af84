/*
 * Builds a semicolon-separated affiliation flat file for one entity from the
 * AFILIADOCOTIZANTE_VFM_V1 view. Inicializar stores the request code, the two flags, the entity
 * code and the date range, and marks the request as in process. Ejecutar reads that entity's
 * connection data from the main database, opens a Motor for it and runs one query. The query gives
 * columns descriptive aliases and keeps each linkage's first start inside the period. The aliases
 * become the header line, and each row becomes one line through HerramientasReportes. Status
 * changes go through the main Motor: progress every 100 rows, Terminado at the end, Cancelado with
 * the error on any failure, which stops the whole file.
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
    /// <summary>
    /// Afiliación de Cotizantes
    /// </summary>
    public class ArchivoFormatoUnicoAfiliacionPrc : BaseBD, IArchivoFM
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
        /// Codigo de la novedad
        /// </summary>
        private decimal _codNovedad;

        /// <summary>
        /// Codigo del Empleado
        /// </summary>
        private decimal _codEmpleado;

        /// <summary>
        /// Fecha Inicial
        /// </summary>
        private DateTime _fechaIni;

        /// <summary>
        /// Fecha Final
        /// </summary>
        private DateTime _fechaFin;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="motor">motor</param>
        public ArchivoFormatoUnicoAfiliacionPrc(Motor motor)
            : base(motor)
        {
            // Both helpers use the main Motor. The file and status writes therefore go to the main
            // database, not to the entity database being reported on.
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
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
            // This rebuilds PeticionBD on the same Motor before the first status change of the
            // run.
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // Parameters are positional: 0 is the entity code, 1 the start date and 2 the end
            // date.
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
            // This is the interface entry point. The argument is ignored.
            Ejecutar();
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Ejecuta el proceso para generar el archivo
        /// </summary>
        public void Ejecutar()
        {
            string nombre = "ArchivoTest";
            string carpeta = "ArchivoTest";
            // The separator is used for both the header names and the data values.
            string separador = ";";
            StringBuilder linea = new StringBuilder();
            int fila = 0;
            // The outer finally closes the connection if an error left it open. The inner catches
            // turn errors into a cancelled request.
            try
            {
                try
                {
                    #region Conexion
                    string codConexion;
                    Motor motorReporte;
                    // Any failure while reading or decrypting connection data is rethrown as an
                    // ApplicationException with a fixed prefix. The request then shows only that
                    // readable message.
                    try
                    {
                        codConexion = Motor.LeerEscalar($"SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {_codEntidad}", "").ToString();
                        // An entity with no connection code stops the run here. The exception is
                        // wrapped by the catch below.
                        if (string.IsNullOrWhiteSpace(codConexion)) throw new ApplicationException($"No existe la entidad con identificador {_codEntidad}");
                        // Single quotes are doubled because the code is placed inside quoted
                        // literals in the following queries.
                        string codConexionSql = codConexion.Replace("'", "''");

                        string claveEncriptacion = "<clave-encriptacion>";
                        string usuario = Motor.LeerEscalar("SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '" + codConexionSql + "'", "").ToString();
                        string claveBD = Motor.LeerEscalar("SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '" + codConexionSql + "'", "").ToString();
                        // The stored password is decrypted before it is put into the certificate.
                        claveBD = SeguridadBD.Desencriptar(claveBD, claveEncriptacion);
                        string cadenaConexion = Motor.LeerEscalar("SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '" + codConexionSql + "'", "").ToString();
                        // An empty or non-numeric value makes Convert.ToInt32 throw, which ends as
                        // the wrapped connection error.
                        int tipoBd = Convert.ToInt32(Motor.LeerEscalar("SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '" + codConexionSql + "'", "").ToString());
                        int proveedorBD = Convert.ToInt32(Motor.LeerEscalar("SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '" + codConexionSql + "'", "").ToString());

                        Certificado certificado = new Certificado(usuario, claveBD, cadenaConexion, (EnumProveedorBD)proveedorBD, (EnumTipoBD)tipoBd, codConexion,
                            string.Empty, string.Empty, string.Empty, 1);

                        motorReporte = new Motor(certificado);
                        // The report Motor takes the calling user from the main Motor's
                        // certificate.
                        motorReporte.Certificado.Usuario = Motor.Certificado.Usuario;
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Error estableciendo la conexión del archivo: " + ex.Message);
                    }
                    #endregion

                    // If Open fails, the finally below disposes the connection. The error reaches
                    // the generic catch, and the request is cancelled with the full exception
                    // text.
                    _connection = motorReporte.CrearConnection();
                    try
                    {
                        _connection.Open();
                        // The file is started only after the connection opens, so a connection
                        // failure never begins a file.
                        _herramientasReportes.inicializarGeneracionArchivo(nombre, carpeta, _archivoBase);

                        using (IDbCommand com = motorReporte.CrearCommand(_connection))
                        {
                            StringBuilder query = new StringBuilder();

                            // The aliases matter: the header line is built from the reader's
                            // column names, so each alias becomes a header caption.
                            query.Append("SELECT ENTIDAD,");
                            query.Append("CODDEPARTAMENTOCERT AS \"Código departamento certificado\",");
                            query.Append("CODDEPARTAMENTO AS \"Código distrito o municipio certificado\",");
                            query.Append("CODDISTRITO AS \" Código del distrito o municipio \",");
                            query.Append("CodCiudadCC AS \"Código del departamento Donde labora el docente\",");
                            query.Append("TIPODOCUMENTO AS \"Tipo documento de identidad\",");
                            query.Append("NUMDOCUMENTO AS \"Numero de documento de identidad\",");
                            query.Append("APELLIDO1 AS \"Primer apellido\",");
                            query.Append("APELLIDO2 AS \"Segundo apellido\",");
                            query.Append("NOMBRE1 AS \"Primer nombre\",");
                            query.Append("NOMBRE2 AS \"Segundo nombre\",");
                            query.Append("TPNOMBRAMIENTO AS \"Tipo de nombramiento\",");
                            query.Append("CARGO,");
                            query.Append("FECHANACIMIENTO AS \"Fecha de nacimiento\",");
                            query.Append("SEXO,");
                            query.Append("CODESTADOCIVIL AS \"Estado civil\",");
                            query.Append("NOMBRAMIENTONUMERO AS \"Número de decreto o resolución de nombramiento\",");
                            query.Append("NOMBRAMIENTOFECHA AS \"Fecha de decreto o resolución de nombramiento\",");
                            query.Append("POSESIONFECHA AS \"Fecha de posesión\",");
                            query.Append("GRADO AS \"Grado en el escalafón\",");
                            query.Append("CESANTIASPAGADAS AS \"Cesantías parciales pagadas antes de la afiliación\",");
                            query.Append("CONPASIVO AS \"Con pasivo / sin pasivo\",");
                            query.Append("RGCESANTIAS AS \"Régimen de cesantías\",");
                            query.Append("REGIMENPENSIONES AS \"Régimen de pensiones\"");
                            query.Append("FROM AFILIADOCOTIZANTE_VFM_V1 ");
                            
                            // T aliases the view. The employee filter passes every row when the
                            // value is 0. Each linkage keeps only the row whose FechaIni equals
                            // its earliest detail start, counting TipoReg 1 or 2 with Origen other
                            // than 6 or null. The row is included if that start lies in the range,
                            // or if it is before the end date and the row was created between the
                            // start date and end date + 1. Results are ordered by surnames and
                            // names.
                            com.CommandText = " " + query.ToString() + $" T \r\n                                                WHERE (CODEMPLEADO = {Motor.Sql.ConvNumber(_codEmpleado.ToString())} OR {Motor.Sql.ConvNumber(_codEmpleado.ToString())} = 0)\r\n                                                AND T.FechaIni = (\r\n                                                 SELECT MIN(vde.FechaIni) FROM VinculacionDet_TPP vde\r\n                                                 WHERE\r\n                                                 vde.NumVinculacion = T.NumVinculacion\r\n                                                 AND vde.FechaIni IS NOT null\r\n                                                 AND vde.TipoReg IN (1,2)\r\n                                                 AND (vde.Origen NOT IN (6) OR vde.Origen IS NULL)\r\n                                                )\r\n                                                AND (\r\n                                                 (T.FECHAINI BETWEEN   {motorReporte.Sql.Fecha(_fechaIni)} And {motorReporte.Sql.Fecha(_fechaFin)}) OR (T.FECHAINI < {motorReporte.Sql.Fecha(_fechaFin)} AND T.FechaCreacion BETWEEN  {motorReporte.Sql.Fecha(_fechaIni)} And ({motorReporte.Sql.Fecha(_fechaFin)}+1))\r\n                                                 )\r\n                                                ORDER BY Apellido1, Apellido2, Nombre1, Nombre2";

                            using (IDataReader irReader = com.ExecuteReader())
                            {
                                // The header is written from the first row read. If the query
                                // returns no rows, the file has neither a header nor data lines.
                                int enc = 0;
                                //recorrido de cada registro existente
                                while (irReader.Read())
                                {
                                    fila++;
                                    // Progress is written on rows 100, 200 and so on, not on every
                                    // row.
                                    if (fila % 100 == 0) _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + fila);
                                    linea.Clear();

                                    List<string> valores = new List<string>();
                                    string valor;
                                    if (enc == 0)
                                    {
                                        for (int i = 0; i < irReader.FieldCount; i++)
                                        {
                                            valor = irReader.GetName(i).ToString();
                                            valores.Add(valor.Trim());
                                        }
                                        enc = 1; //ya asegure la primera fila para que no se repita de nuevo
                                        linea.Append(string.Join(separador, valores));
                                        // ReemplazarCaracteresEspeciales returns the builder that
                                        // linea then refers to.
                                        if (_cterEspeciales) linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);
                                        _herramientasReportes.EscribirLinea(linea, true, false, 0);
                                        // Both the builder and the list are cleared so the header
                                        // names do not carry over into the first data line.
                                        linea.Clear();
                                        valores.Clear();
                                    }

                                    for (int i = 0; i < irReader.FieldCount; i++)
                                    {
                                        // NULL becomes an empty string. Decimals are rounded to
                                        // whole numbers with "#0" (7.5 becomes "8"). Dates become
                                        // the current culture's short date without time.
                                        valor = irReader.GetValue(i).ToString();
                                        if (!irReader.IsDBNull(i) && irReader.GetFieldType(i) == typeof(decimal)) valor = irReader.GetDecimal(i).ToString("#0");
                                        if (!irReader.IsDBNull(i) && irReader.GetFieldType(i) == typeof(DateTime)) valor = irReader.GetDateTime(i).ToShortDateString();

                                        valores.Add(valor.Trim());
                                    }

                                    linea.Append(string.Join(separador, valores));
                                    if (_cterEspeciales) linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);
                                    // GenerarNodoGuia receives the reader positioned on the
                                    // current data row. It is called for data rows only, never for
                                    // the header.
                                    _herramientasReportes.GenerarNodoGuia(irReader);
                                    _herramientasReportes.EscribirLinea(linea, true, false, 0);
                                }
                            }
                        }

                        // The file is closed and stored as TXT before the request is marked
                        // Terminado. A failure in either call cancels the request instead.
                        _herramientasReportes.TerminarGeneracionArchivo();
                        _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT");

                        _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                    finally
                    {
                        // The connection is disposed whether or not the query and the file writing
                        // succeeded.
                        if (_connection != null) _connection.Dispose();
                    }
                }
                catch (ApplicationException ex)
                {
                    UtilHG.EventoCatch(ex);
                    // Connection-data errors arrive as ApplicationException and store only their
                    // message. Others store the full ToString text.
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Cancelado, ex.Message);
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Cancelado, ex.ToString());
                }
            }
            finally
            {
                // This closes the connection only if it is still open when the method leaves.
                if (_connection != null && _connection.State == ConnectionState.Open) _connection.Close();
            }
        }

        #endregion
    }
}
