/*
 * Builds a semicolon-delimited text file of personnel novelty records for one entity and date
 * range, then stores the file and marks the request finished. Inicializar must run first. It saves
 * the request code and output flags, sets the request to in-process, and reads four positional
 * parameters: entity, employee, start date and end date. Ejecutar then reads the entity's
 * connection settings through the current Motor, opens a second Motor on that source database, and
 * runs one query there. It streams a header line and one line per row through
 * HerramientasReportes. Progress, completion and any failure caught in its outer try are written
 * back through PeticionBD under the same request code.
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
    public class IXDEDORNovedadesArchivoV1 : BaseBD, IArchivoFM
    {
        /// <summary>
        /// Connection to the source database opened in Ejecutar. It is a field so the finally block
        /// can still reach it and close it if it was left open.
        /// </summary>
        IDbConnection _connection;
        HerramientasReportes _herramientasReportes;
        PeticionBD _peticionBD;
        /// <summary>
        /// Request code passed to every CambiarEstado call and to InsertarArchivoPlano, tying the
        /// status and the stored file to one request.
        /// </summary>
        long _codPeticion;
        /// <summary>
        /// When true, each header and data line is passed through ReemplazarCaracteresEspeciales
        /// before it is written.
        /// </summary>
        bool _cterEspeciales;
        bool _archivoBase;

        decimal _codEntidad;
        /// <summary>
        /// An employee code of 0 means no employee filter; any other value adds an e.CodEmpleado
        /// condition to the query.
        /// </summary>
        decimal _codEmpleado;
        DateTime _fechaIni;
        DateTime _fechaFin;

        public IXDEDORNovedadesArchivoV1(Motor motor) :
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

            // Parameters are read by position and cast directly. A parameter of another runtime
            // type makes the cast throw, and because Inicializar has no catch, that exception
            // reaches its caller after the request has already been set to in-process.
            _codEntidad = (decimal)parametros.ValorParametro(0);
            _codEmpleado = (decimal)parametros.ValorParametro(1);
            _fechaIni = (DateTime)parametros.ValorParametro(2);
            _fechaFin = (DateTime)parametros.ValorParametro(3);
        }
        /// <summary>
        /// The argument is ignored. This overload lets Ejecutar be used wherever a delegate taking
        /// a single object is expected.
        /// </summary>
        public void Ejecutar(object o) { Ejecutar(); }
        public void Ejecutar()
        {
            string nombre = "ArchivoTest";
            string nombreTemplate = "ArchivoTest";
            // One delimiter joins both the header names and the data values. Values are not
            // quoted, so a value that contains ';' shifts the columns that follow it on that line.
            string delimitador = ";";
            StringBuilder generarLinea = new StringBuilder();
            // Counts data rows only, not the header, and drives the progress update every 100
            // rows.
            int contador = 0;

            try
            {
                Motor motorOrigen;
                // Any failure while resolving the connection is wrapped as an
                // ApplicationException. This includes a missing row, a non-numeric type code or a
                // decryption error. The outer catch then records only its message.
                try
                {
                    // A blank connection code is treated as a missing entity and reported with the
                    // entity number.
                    string valor = Motor.LeerEscalar(string.Format("SELECT CODCONEXION FROM ENTIDAD_TH WHERE CODENTIDAD = {0}", _codEntidad), "").ToString();
                    if (String.IsNullOrWhiteSpace(valor))
                        throw new ApplicationException(string.Format("No existe la entidad con identificador {0}", _codEntidad));
                    // Single quotes are doubled so the code can sit inside the quoted literals of
                    // the next five lookups; for example O'X becomes O''X.
                    string valorSql = valor.Replace("'", "''");
                    string clave = "ENCRYPTION_KEY_PLACEHOLDER";
                    string usuario = Motor.LeerEscalar("SELECT USUARIOBD FROM CONEXION_TH WHERE CODCONEXION = '" + valorSql + "'", "").ToString();
                    string clavebd = Motor.LeerEscalar("SELECT CLAVEBD FROM CONEXION_TH WHERE CODCONEXION = '" + valorSql + "'", "").ToString();
                    // The password stored in CONEXION_TH is decrypted with clave before it goes
                    // into the Certificado.
                    clavebd = SeguridadBD.Desencriptar(clavebd, clave);
                    string cadena = Motor.LeerEscalar("SELECT CADENACONEXION FROM CONEXION_TH WHERE CODCONEXION = '" + valorSql + "'", "").ToString();
                    // TIPOBD and PROVEEDORBD are stored as numbers and cast to their enums. A
                    // non-numeric value makes Convert.ToInt32 throw, and the catch below wraps
                    // that error.
                    int tipoBD = Convert.ToInt32(Motor.LeerEscalar("SELECT TIPOBD FROM CONEXION_TH WHERE CODCONEXION = '" + valorSql + "'", "").ToString());
                    int provBD = Convert.ToInt32(Motor.LeerEscalar("SELECT PROVEEDORBD FROM CONEXION_TH WHERE CODCONEXION = '" + valorSql + "'", "").ToString());
                    Certificado cert = new Certificado(usuario, clavebd, cadena, (EnumProveedorBD)provBD, (EnumTipoBD)tipoBD, valor, string.Empty, string.Empty, string.Empty, 1);
                    motorOrigen = new Motor(cert);
                    // After construction, the source Motor's certificate user is replaced with the
                    // calling Motor's user.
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
                    // File generation starts only after the source connection has opened, so a
                    // connection failure never starts a file.
                    _herramientasReportes.inicializarGeneracionArchivo(nombre, nombreTemplate, _archivoBase);
                    using (IDbCommand command = motorOrigen.CrearCommand(_connection))
                    {
                        // Each column alias becomes a header name. The day count is 0 when the
                        // novelty code is 7, 13 or 4 and NUMERODIAS is null; otherwise it is
                        // NUMERODIAS+1, so a stored 4 prints as 5. A null NUMERODIAS for any other
                        // code stays null and prints empty. The employee filter is added as a
                        // bound parameter through CrearParam, and only when _codEmpleado is
                        // nonzero. The company is fixed at 1, and novelties with Origen 6 are
                        // excluded.
                        string consulta = "Select EP.CODEMPRESA AS \"cod Entidad\", "
                          + " EP.EMPRESA AS \"SECRETARÍA\", "
                          + " CEP.CODDEPARTAMENTO AS \"Cod Depart Labora\", "
                          + " dpe.DEPARTAMENTO AS \"Departamento Labora\", "
                          + " substr(cep.CodCiudad,-3) AS \"Cod Ciudad Labora\", "
                          + " CEP.CIUDAD AS \"Ciudad Labora\","
                          + "TD.TIPODOCUMENTO AS \"TIPO DE DOCUMENTO \", "
                          + " e.NumDocumento AS \"NÚMERO DE DOCUMENTO\", "
                          + " e.Apellido1 AS \"PRIMER APELLIDO\", "
                          + " e.Apellido2 AS \"SEGUNDO APELLIDO\", "
                          + " e.Nombre1 AS \"PRIMER NOMBRE\", "
                          + " e.Nombre2 AS \"SEGUNDO NOMBRE\", "
                          + " fn.CodNovedad AS \"NOVEDAD\", "
                          + " fn.ActoAdministrativoFecha AS \"FECHA ACTO ADMINISTRATIVO\", "
                          + " fn.ActoAdministrativoNumero AS \"ACTO ADMINISTRATIVO\", "
                          + " fn.PosesionFecha AS \"FECHA DE POSESIÓN\", "
                          + " fn.EfectosFiscalesFecha AS \"FECHA DE EFECTOS FISCALES\", "
                          + " case when fn.codnovedad in (7,13,4) and FN.NUMERODIAS is null then 0 else (FN.NUMERODIAS+1) end AS \"Número de días\", "
                          + " fn.cargo AS \"CÓDIGO CARGO\", "
                          + " ce.CARGOEMPRESA AS \"Cargo\", "
                          + " fn.CodDepartamento AS \"Cod Departamento Org\", "
                          + " dpv.DEPARTAMENTO AS \" Departamento Org\", "
                          + " fn.CodCiudad AS \"Cod Ciudad Org\", "
                          + " CDV.CIUDAD AS \"Ciudad Org\", "
                          + " fn.Grado AS \"GRADO\", "
                          + " fn.CodCausaRetiro AS \"CAUSAL RETIRO\", "
                          + "fn.TipoNombramientoAnterior AS \"TIPO NOMBRAMIENTO ANTERIOR\", "
                          + "fn.TipoNombramientoNuevo AS \"TIPO NOMBRAMIENTO NUEVO\", "
                          + " v.NombramientoNumero AS \"NÚMERO DE NOMBRAMIENTO\", "
                          + " v.NombramientoFecha AS \"FECHA NOMBRAMIENTO\", "
                          + "v.PosesionFecha AS \"FECHA POSESIÓN\", "
                          + " d.CesantiasPagadas AS \"CESANTÍAS PAGADAS\", "
                          + " rpH.REGIMENPENSIONES AS \"RÉGIMEN DE PENSIÓN SE\", "
                          + " rp.REGIMENPENSIONES as \"RÉGIMEN DE PENSIÓN GALBEDEX\", "
                          + " R.DESCRIPCION as \"RÉGIMEN DE CESANTÍAS SE\", "
                          + " rc.REGIMENCESANTIASFG as \"RÉGIMEN DE CESANTÍAS GALBEDEX\" , "
                          + " d.ConPasivo AS \"CON PASIVO SE\", "
                          + " d.CONPASIVOFMG as \"CON PASIVO GALBEDEX\" "
                          + " From VinculacionDet_TPP vd, "
                          + " Vinculacion_TPP v, "
                          + " Empleado_TPP e, "
                          + " tipodocumento_tpp td, "
                          + " Empresa_TPP ep, "
                          + " DEPARTAMENTO_TH dpe, "
                          + " Ciudad_TH cep, "
                          + " IXDEDORNovedades_VRPP fn "
                          + " LEFT JOIN Docente_TPP d ON d.NumVinculacion = fn.NumVinculacion "
                          + " INNER JOIN  REGIMENCESANTIA_TPP r ON r.CODREGIMENCESANTIA =d.CODREGIMENCESANTIA "
                          + " INNER JOIN  REGIMENPENSIONES_TPP rp ON rp.CODREGIMENPENSIONES =d.REGIMENPENSIONES "
                          + " LEFT  JOIN  REGIMENPENSIONES_TPP rpH ON rpH.CODREGIMENPENSIONES =d.CODREGIMENPENSION"
                          + " INNER JOIN  REGIMENCESANTIASFG_TPP rc ON d.CODREGIMENCESANTIASFG = rc.CODREGIMENCESANTIASFG "
                          + " LEFT  JOIN  Ciudad_TH cdv ON cdv.CODCIUDAD = fn.CODCIUDAD "
                          + " LEFT  JOIN  DEPARTAMENTO_TH dpv ON dpv.CODDEPARTAMENTO  = fn.CODDEPARTAMENTO "
                          + " LEFT  JOIN  CargoEmpresa_TPP ce ON ce.CODCARGO  = fn.CARGO "
                          + " Where e.CodEmpleado=v.CodEmpleado "
                          + " AND  cep.CODDEPARTAMENTO  = dpe.CODDEPARTAMENTO "
                          + " AND E.CODTIPODOCUMENTO = TD.CODTIPODOCUMENTO " 
                          + " AND CEP.CODCIUDAD = vd.codciudadubicacionlaboral "
                          + " And v.NumVinculacion=fn.NumVinculacion "
                          + " And vd.NumVinculacion=v.NumVinculacion "
                          + " AND AliasNumero_FRH('IXDEDOR_DESQU', CAST(vd.CodEsquema AS VARCHAR2(3))) = '1' "
                          + " And ep.CodEmpresa=1 "
                          + (_codEmpleado != 0 ? " And e.CodEmpleado=" + motorOrigen.CrearParam(command, "CodEmpleado", _codEmpleado) + " " : "")
                          + " AND vd.TipoReg IN (1, 2) "
                          + " AND (fn.Origen NOT IN (6) OR fn.Origen IS NULL) "
                          + " And vd.FechaIni is not null "
                          + " And vd.FechaIni=( "
                          + " Select Max(vde.FechaIni) "
                          + " From VinculacionDet_TPP vde "
                          + " Where vde.NumVinculacion=vd.NumVinculacion "
                          + " AND vde.TipoReg IN (1, 2) "
                          + " And vde.FechaIni is not null "
                          + " And vde.FechaIni <= TO_DATE ('" + _fechaIni.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd')  "
                          + " And(vde.FechaFin >= TO_DATE ('" + _fechaFin.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd') Or vde.FechaFin is null)"
                          + " ) "
                          + " AND ( "
                          + " (fn.EfectosFiscalesFecha BETWEEN TO_DATE ('" + _fechaIni.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd') And TO_DATE ('" + _fechaFin.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd') ) "
                          + "  OR (fn.EfectosFiscalesFecha < TO_DATE ('" + _fechaIni.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd')"
                          + " AND fn.FechaCreacion BETWEEN TO_DATE ('" + _fechaIni.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd') And TO_DATE ('" + _fechaFin.ToString("yyyy - MM - dd") + "', 'yyyy-mm-dd') ) "
                          + " ) "
                          + " Order by CodNovedad,Apellido1,Apellido2,Nombre1,Nombre2";
                        // The query uses each link's latest detail row (TipoReg 1 or 2) that
                        // starts on or before the start date and ends on or after the end date, or
                        // has no end. A novelty is included when its fiscal-effect date falls in
                        // the range, or when that date is earlier and the record was created in
                        // the range. For example, with January 1 to 31, an effect date of December
                        // 15 created January 10 is included; the same effect date created December
                        // 20 is not.
                        command.CommandText = consulta;

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            // The header is written once, from the first row's column names. With
                            // no rows, no header is written either, but the file is still finished
                            // and inserted below.
                            int flag = 0;
                            while (reader.Read() && reader != null)
                            {
                                contador++;
                                // Progress is reported at rows 100, 200, 300 and so on, not after
                                // the last partial batch.
                                if (contador % 100 == 0) _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + contador.ToString());
                                generarLinea.Clear();
                                List<string> resultado = new List<string>();

                                if (flag == 0)
                                {
                                    List<string> titulas = new List<string>();
                                    for (int i = 0; i < reader.FieldCount; i++)
                                    {
                                        string name1 = reader.GetName(i).ToString();
                                        // Trimming removes the spaces inside aliases such as "
                                        // Departamento Org" and "TIPO DE DOCUMENTO ".
                                        titulas.Add(name1.Trim());
                                    }
                                    flag = 1;

                                    generarLinea.Append(string.Join(delimitador, titulas));
                                    // ReemplazarCaracteresEspeciales returns a builder, which
                                    // replaces generarLinea.
                                    if (_cterEspeciales) generarLinea = _herramientasReportes.ReemplazarCaracteresEspeciales(generarLinea);
                                    _herramientasReportes.EscribirLinea(generarLinea, true, false, 0);
                                    generarLinea.Clear();
                                }
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    // A null value prints as an empty string, because DBNull
                                    // converts to "". Decimals are rounded to whole numbers, so
                                    // 12.6 becomes "13". Dates use the current culture's short
                                    // date and drop the time of day.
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
                    // The file is finished before it is inserted as TXT, and the request is marked
                    // Terminado only after both steps succeed.
                    _herramientasReportes.TerminarGeneracionArchivo();
                    _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT", null);
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (ApplicationException ex)
            {
                // Expected failures, such as a missing entity or a connection setup error, store
                // only the message. Any other exception stores its full ToString, including the
                // stack trace.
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
                // Whatever the outcome, the connection is closed here if it is still open.
                if (_connection != null && _connection.State == ConnectionState.Open)
                    _connection.Close();
            }
        }
    }
}
