/*
 * Builds a flat file from a stored query definition and records progress, the result and errors
 * against a request record. Ejecutar loads the query configuration and optionally runs a header
 * query first. It then runs the detail query against the database its origin selects and, for a
 * header, overwrites reserved placeholders with totals gathered from detail columns. One of the
 * two Inicializar overloads must run first, because Ejecutar reads the request code, parameters
 * and flags they store. For the entity origin, an entity flagged for the API can be handed to a
 * remote service, which receives a copy of the request marked with parameter 99.
 */
using Microsoft.SharePoint.Client;
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.FM.Proceso
{
    public class ConsultaArchivoPrc : BaseBD, IArchivoFM
    {
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can close whichever connection
        /// EjecutarConsulta last opened if an exception escapes mid-read.
        /// </summary>
        System.Data.IDbConnection _connection;
        HerramientasReportes _herramientasReportes;
        PeticionBD _peticionBD;
        ConsultaArchivoBD _consultaArchivoBD;
        UtilHG _utilHG;
        long _codPeticion;
        decimal _codConsulta;
        /// <summary>
        /// Write position returned by each EscribirLinea call and passed back into the next one, so
        /// every line continues from where the previous one ended.
        /// </summary>
        long _posicion;
        bool _cterEspeciales;
        bool _archivoBase;
        bool _removerTitulos;
        bool _tieneEncabezado;
        bool _reservar;
        bool _ejecutandoPorAPI;
        bool _consultaUsarAPI;
        int _fila;
        string _nomReporte;
        string _nombreTablaBase;
        string _separador;
        string _formatoFecha;
        string _consulta;
        string _mensajeEntidad;
        string _mensajeEntidadAPI;
        string _entidadListaJson;
        string _parametroListaJson;
        List<string> _entidadLista;
        StringBuilder _linea;
        /// <summary>
        /// Reserved fields whose detail values are summed or counted instead of written, then
        /// printed into the header once the detail has finished.
        /// </summary>
        List<ConsultaReserva_M> _consultaReservaLista;
        List<string> _titulosLista;
        /// <summary>
        /// Tells EjecutarConsulta whether rows belong to the header or the detail, which controls
        /// title writing, reservation and placeholder detection.
        /// </summary>
        SeccionEnProceso _seccionEnProceso;
        List<PeticionFMParametro> _parametros;
        public ConsultaArchivoPrc(Motor MotorBD) : base(MotorBD)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
            _consultaArchivoBD = new ConsultaArchivoBD(Motor);
            _utilHG = new UtilHG();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _herramientasReportes.Dispose();
                _peticionBD.Dispose();
                _consultaArchivoBD.Dispose();
            }
            _herramientasReportes = null;
            _peticionBD = null;
            _consultaArchivoBD = null;
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Prepares an existing request for execution: it deletes any file already stored for it
        /// and marks it in process. Parameters 0, 1 and 2 hold the query code (decimal), the JSON
        /// list of entities and the JSON map of replacements. Parameter 99 equal to "API" means the
        /// call came from the remote service.
        /// </summary>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            _peticionBD.BorrarArchivoPeticion(_codPeticion);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            _parametros = parametros;
            _codConsulta = (decimal)parametros.ValorParametro(0);
            _entidadListaJson = (string)parametros.ValorParametro(1);
            _parametroListaJson = (string)parametros.ValorParametro(2);
            _ejecutandoPorAPI = parametros.ExisteParametro(99) && (string)parametros.ValorParametro(99) == "API";
            // When running for the API, the query definition is read through the GALBEDEX engine
            // instead of the local one, and the replaced instance is the one Ejecutar then uses.
            if (_ejecutandoPorAPI)
            {
                Motor motorGALBEDEX = PrestacionPrc.ObtenerMotorGALBEDEX(Motor);
                _consultaArchivoBD = new ConsultaArchivoBD(motorGALBEDEX);
            }
        }
        /// <summary>
        /// Registers a new request with the serialized parameters and flags, and returns its code.
        /// Unlike the other overload, it neither clears a stored file nor changes the state, and it
        /// does not read parameter 99.
        /// </summary>
        public long Inicializar(string peticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            var peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = cterEspeciales,
                ArchivoBase = archivoBase,
                Clase = "ConsultaArchivoPrc"
            };
            _codPeticion = _peticionBD.Insertar(peticion, "AFM", JsonConvert.SerializeObject(peticionFM),
            "ND", "P", 5);
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            _parametros = parametros;
            _codConsulta = (decimal)parametros.ValorParametro(0);
            _entidadListaJson = (string)parametros.ValorParametro(1);
            _parametroListaJson = (string)parametros.ValorParametro(2);
            return _codPeticion;
        }
        /// <summary>
        /// Ignores its argument and runs the same work as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Any failure ends with the request in Error state instead of propagating.
        /// ApplicationException messages are stored as they are, and other exceptions are logged
        /// and stored as their full message text. Both get the current entity appended when one is
        /// known.
        /// </summary>
        public void Ejecutar()
        {
            try
            {
                Consulta_MFM consulta = _consultaArchivoBD.SeleccionarConsulta(_codConsulta);
                Validaciones(consulta);
                _nomReporte = "ConsultaArchivo";
                _nombreTablaBase = "ConsultaArchivo";
                _separador = consulta.SEPARADOR;
                _formatoFecha = "dd/MM/yyyy";
                _removerTitulos = consulta.REMOVERTITULOS == "S";
                _consultaUsarAPI = consulta.USARAPI == "S";
                _posicion = 0;
                _linea = new StringBuilder();

                // The wildcard marks header cells that will be overwritten later; it falls back to
                // "|" when the query defines none.
                _herramientasReportes.sKomodin = !string.IsNullOrWhiteSpace(consulta.COMODINPARARESERVAR) ? consulta.COMODINPARARESERVAR : "|";
                _herramientasReportes.inicializarGeneracionArchivo(_nomReporte, _nombreTablaBase, _archivoBase);
                _tieneEncabezado = !string.IsNullOrWhiteSpace(consulta.CONSULTAENCABEZADO);
                _consultaReservaLista = _consultaArchivoBD.SeleccionarConsultaReservaLista(_codConsulta);

                if (_tieneEncabezado)
                {
                    _fila = 0;
                    _seccionEnProceso = SeccionEnProceso.Encabezado;
                    // The header uses only the select text, so the other parts are passed as null
                    // and contribute nothing once ProcesarConsulta trims the joined string.
                    ProcesarConsulta(consulta.CODCONSULTAORIGENENC.Value, consulta.CONSULTAENCABEZADO, null, null, null);
                }
                // Resetting here means _fila counts only detail rows from this point on, so a
                // header with rows but a detail with none still produces the no-results line
                // below.
                _fila = 0;
                _seccionEnProceso = SeccionEnProceso.Detalle;
                ProcesarConsulta(consulta.CODCONSULTAORIGEN, consulta.CAMPOSELECT, consulta.CAMPOFROM, consulta.CAMPOWHERE, consulta.CAMPOORDERBY);
                if (_tieneEncabezado)
                {
                    // Must run after the detail, because only then have all reserved columns been
                    // accumulated.
                    ReemplazarCamposReservados();
                }
                string terminoArc = "Archivo Terminado";
                if (_fila == 0)
                {
                    _linea.Clear();
                    _linea.Append("No se encontraron resultados para la consulta");
                    _herramientasReportes.EscribirLinea(_linea, true, false, 0);
                    terminoArc = "Archivo Terminado (No se encontraron resultados para la consulta)";
                }
                _herramientasReportes.TerminarGeneracionArchivo();
                _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, consulta.FORMATO);
                // When an entity was sent to the API, the remote request code is appended to the
                // completion message.
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, terminoArc + (!string.IsNullOrWhiteSpace(_mensajeEntidadAPI) ? ". " + _mensajeEntidadAPI : ""));

            }
            catch (ApplicationException ex)
            {
                _mensajeEntidad = !string.IsNullOrWhiteSpace(_mensajeEntidad) ? ". " + _mensajeEntidad : "";
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, string.Concat(ex.Message, _mensajeEntidad));
            }
            catch (Exception ex)
            {
                string error = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _mensajeEntidad = !string.IsNullOrWhiteSpace(_mensajeEntidad) ? ". " + _mensajeEntidad : "";
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, string.Concat(error, _mensajeEntidad));
            }
            finally
            {
                if (_connection != null && _connection.State == System.Data.ConnectionState.Open) _connection.Close();
            }
        }
        /// <summary>
        /// Rejects a missing query, a header without an origin, a header origin other than GALBEDEX
        /// or GENERAL, and an entity-origin detail with no entity list.
        /// </summary>
        private void Validaciones(Consulta_MFM consulta)
        {
            if (consulta == null) throw new ApplicationException(string.Format("No se encontro una consulta con el identificador {0}", _codConsulta));
            if (!string.IsNullOrWhiteSpace(consulta.CONSULTAENCABEZADO) && !consulta.CODCONSULTAORIGENENC.HasValue) throw new ApplicationException("Debe seleccionar un origen para la consulta del encabezado");
            if (consulta.CODCONSULTAORIGENENC.HasValue && consulta.CODCONSULTAORIGENENC.Value != (decimal)EnumConsultaOrigen.Galbedex && consulta.CODCONSULTAORIGENENC.Value != (decimal)EnumConsultaOrigen.General) throw new ApplicationException("Para el encabezado solo son permitidos los origenes GENERAL y GALBEDEX");
            if (consulta.CODCONSULTAORIGEN == (decimal)EnumConsultaOrigen.Secretarias && string.IsNullOrWhiteSpace(_entidadListaJson)) throw new ApplicationException("Debe seleccionar por lo menos una entidad para este tipo de consulta");
        }
        /// <summary>
        /// Builds the SQL text and sends it to the runner for its origin; an unknown origin throws.
        /// Example: select "SELECT a", from "FROM t", where null and order null become "SELECT a
        /// FROM t".
        /// </summary>
        private void ProcesarConsulta(decimal origen, string campoSelect, string campoFrom, string campoWhere, string campoOrderBy)
        {
            _consulta = (campoSelect + " " + campoFrom + " " + campoWhere + " " + campoOrderBy).Trim();
            // Each key of the JSON map is replaced by its value wherever it occurs, as plain text,
            // in the order the dictionary returns. For example {"@tope@":"50"} turns "WHERE n <
            // @tope@" into "WHERE n < 50".
            if (!string.IsNullOrWhiteSpace(_parametroListaJson))
            {
                Dictionary<string, string> parametroLista = JsonConvert.DeserializeObject<Dictionary<string, string>>(_parametroListaJson);
                foreach (KeyValuePair<string, string> x in parametroLista)
                {
                    _consulta = _consulta.Replace(x.Key, x.Value);
                }
            }
            switch ((EnumConsultaOrigen)origen)
            {
                case EnumConsultaOrigen.Galbedex:
                    EjecutarGalbedex();
                    break;
                case EnumConsultaOrigen.Secretarias:
                    EjecutarSecretarias();
                    break;
                case EnumConsultaOrigen.General:
                    EjecutarGeneral();
                    break;
                case EnumConsultaOrigen.Pensionados:
                    EjecutarPensionados();
                    break;
                default:
                    throw new ApplicationException(string.Format("Origen de ejecución desconocido. Origen: {0}", origen));
            }
        }

        /// <summary>
        /// Reserved fields that matched no detail column are skipped. The rest are printed as whole
        /// numbers, so 1234.6 becomes "1235", and are padded when FORMATEAR is "S": right for
        /// "DER", otherwise left. Each value is written over the file position kept under its
        /// CODRESERVA.
        /// </summary>
        private void ReemplazarCamposReservados()
        {
            foreach (ConsultaReserva_M reserva in _consultaReservaLista)
            {
                if (!reserva.Existe) continue;
                string valor = reserva.Valor.ToString("#0");
                if (reserva.ConsultaReserva.FORMATEAR == "S")
                {
                    valor = reserva.ConsultaReserva.FORMATEARLADO == "DER"
                        ? _utilHG.RPad(valor, Convert.ToInt32(reserva.ConsultaReserva.FORMATEARCANTIDAD), Convert.ToChar(reserva.ConsultaReserva.FORMATEARCARACTER))
                        : _utilHG.LPad(valor, Convert.ToInt32(reserva.ConsultaReserva.FORMATEARCANTIDAD), Convert.ToChar(reserva.ConsultaReserva.FORMATEARCARACTER));
                }
                _herramientasReportes.SobreEscribir((long)reserva.ConsultaReserva.CODRESERVA, valor);
            }
        }
        private string ReemplazarParametrosInternosConsulta(string consulta, decimal codEntidad)
        {
            return consulta.Replace(
                "@piCodEntidad@", codEntidad.ToString("#0")
            ).Replace(
                "@piFila@", _fila.ToString()
            );
        }
        /// <summary>
        /// Runs on the main engine, with entity code 0 and no entity named in error messages.
        /// </summary>
        private void EjecutarGalbedex()
        {
            _mensajeEntidad = "";
            string consulta = ReemplazarParametrosInternosConsulta(_consulta, 0);
            EjecutarConsulta(Motor, consulta);
        }
        /// <summary>
        /// Runs the query once per selected entity on that entity's own database, and all output
        /// goes into the same file. The list entry "9999999" selects every entity; otherwise codes
        /// are matched as whole-number strings.
        /// </summary>
        private void EjecutarSecretarias()
        {
            List<Entidad_MH> entidadTodoList;
            List<Conexion_MH> conexionTodoList;
            using (ProcesoPrestacionPrc prcPres = new ProcesoPrestacionPrc(Motor))
            {
                entidadTodoList = prcPres.CargarEntidades();
                conexionTodoList = prcPres.CargarConexiones();
            }
            string KeyEnc = "<CLAVE_ENCRIPTACION>";

            _entidadLista = JsonConvert.DeserializeObject<List<string>>(_entidadListaJson);
            IEnumerable<Entidad_MH> entidadSeleccionList = entidadTodoList.Where(x => _entidadLista.Contains("9999999") || _entidadLista.Contains(x.CODENTIDAD.ToString("#0")));
            // Only the first selected entity flagged USARAPI is dispatched, and only when the
            // query allows the API and this run did not itself come from the API.
            if (_consultaUsarAPI && !_ejecutandoPorAPI) //usa API y no se está ejecutando desde la API
            {
                Entidad_MH entidad = entidadSeleccionList.FirstOrDefault(x => x.USARAPI == "S");
                if (entidad != null)
                {
                    EjecutarConsultaAPI(entidad);
                }
            }
            // Entities flagged USARAPI are always excluded from the local loop, whether or not one
            // was dispatched above.
            foreach (Entidad_MH entidad in entidadSeleccionList.Where(x => x.USARAPI != "S"))
            {
                Conexion_MH conectionInfo = conexionTodoList.FirstOrDefault(x => x.CODCONEXION == entidad.CODCONEXION && x.ACTIVA == "S");
                // An entity whose connection is missing or inactive is skipped without any
                // message.
                if (conectionInfo == null) continue;

                string uid = conectionInfo.USUARIOBD;
                string clave = SeguridadBD.Desencriptar(conectionInfo.CLAVEBD, KeyEnc);
                string cadenaCon = conectionInfo.CADENACONEXION;
                int tipoBase = Convert.ToInt32(conectionInfo.TIPOBD);
                int proveedor = Convert.ToInt32(conectionInfo.PROVEEDORBD);
                Certificado certificado = new Certificado(uid, clave, cadenaCon,
                    (EnumProveedorBD)proveedor, (EnumTipoBD)tipoBase, conectionInfo.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
                Motor motorLocal = new Motor(certificado);
                // The local engine carries the caller's user so the work on the entity database is
                // attributed to the same user.
                motorLocal.Certificado.Usuario = Motor.Certificado.Usuario;

                // Set before running so that a failure names the entity in the request's error
                // message.
                _mensajeEntidad = string.Format("{0}: {1}", entidad.CODENTIDAD, entidad.ENTIDAD);
                string consulta = ReemplazarParametrosInternosConsulta(_consulta, entidad.CODENTIDAD);

                EjecutarConsulta(motorLocal, consulta);
            }
        }
        /// <summary>
        /// Runs the query on the connection whose code is stored under the setting CONEXION_GEN,
        /// failing when the setting is empty or the connection is missing or inactive.
        /// </summary>
        private void EjecutarGeneral()
        {
            string codConexionGeneral = Motor.LeerConfiguracion2("CONEXION_GEN", "");
            if (string.IsNullOrWhiteSpace(codConexionGeneral)) throw new ApplicationException("No fue posible identificar la conexión del esquema general");
            List<Conexion_MH> conexionTodoList;
            using (ProcesoPrestacionPrc prcPres = new ProcesoPrestacionPrc(Motor))
            {
                conexionTodoList = prcPres.CargarConexiones();
            }
            string KeyEnc = "<CLAVE_ENCRIPTACION>";
            Conexion_MH conectionInfo = conexionTodoList.FirstOrDefault(x => x.CODCONEXION == codConexionGeneral && x.ACTIVA == "S");
            if (conectionInfo == null) throw new ApplicationException("No fue posible establecer la conexión con el esquema general");

            string uid = conectionInfo.USUARIOBD;
            string clave = SeguridadBD.Desencriptar(conectionInfo.CLAVEBD, KeyEnc);
            string cadenaCon = conectionInfo.CADENACONEXION;
            int tipoBase = Convert.ToInt32(conectionInfo.TIPOBD);
            int proveedor = Convert.ToInt32(conectionInfo.PROVEEDORBD);
            Certificado certificado = new Certificado(uid, clave, cadenaCon,
                (EnumProveedorBD)proveedor, (EnumTipoBD)tipoBase, conectionInfo.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
            Motor motorLocal = new Motor(certificado);
            motorLocal.Certificado.Usuario = Motor.Certificado.Usuario;

            _mensajeEntidad = "";
            string consulta = ReemplazarParametrosInternosConsulta(_consulta, 0);

            EjecutarConsulta(motorLocal, consulta);
        }
        /// <summary>
        /// Same flow as EjecutarGeneral, using the setting CONEXION_PEN.
        /// </summary>
        private void EjecutarPensionados()
        {
            string codConexionGeneral = Motor.LeerConfiguracion2("CONEXION_PEN", "");
            if (string.IsNullOrWhiteSpace(codConexionGeneral)) throw new ApplicationException("No fue posible identificar la conexión del esquema de pensionados");
            List<Conexion_MH> conexionTodoList;
            using (ProcesoPrestacionPrc prcPres = new ProcesoPrestacionPrc(Motor))
            {
                conexionTodoList = prcPres.CargarConexiones();
            }
            string KeyEnc = "<CLAVE_ENCRIPTACION>";
            Conexion_MH conectionInfo = conexionTodoList.FirstOrDefault(x => x.CODCONEXION == codConexionGeneral && x.ACTIVA == "S");
            if (conectionInfo == null) throw new ApplicationException("No fue posible establecer la conexión con el esquema de pensionados");

            string uid = conectionInfo.USUARIOBD;
            string clave = SeguridadBD.Desencriptar(conectionInfo.CLAVEBD, KeyEnc);
            string cadenaCon = conectionInfo.CADENACONEXION;
            int tipoBase = Convert.ToInt32(conectionInfo.TIPOBD);
            int proveedor = Convert.ToInt32(conectionInfo.PROVEEDORBD);
            Certificado certificado = new Certificado(uid, clave, cadenaCon,
                (EnumProveedorBD)proveedor, (EnumTipoBD)tipoBase, conectionInfo.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
            Motor motorLocal = new Motor(certificado);
            motorLocal.Certificado.Usuario = Motor.Certificado.Usuario;

            _mensajeEntidad = "";
            string consulta = ReemplazarParametrosInternosConsulta(_consulta, 0);

            EjecutarConsulta(motorLocal, consulta);
        }
        /// <summary>
        /// Streams every row into the file. The first detail row also writes the titles and decides
        /// whether reservation applies. Decimals are printed with no decimals, dates as dd/MM/yyyy,
        /// and nulls as empty text.
        /// </summary>
        private void EjecutarConsulta(Motor motorLocal, string consulta)
        {
            using (_connection = motorLocal.CrearConnection())
            {
                _connection.Open();
                using (var command = motorLocal.CrearCommand(_connection))
                {
                    command.CommandText = consulta;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            _fila++;

                            // Checking _fila == 1 means titles are written once per section even
                            // when several entity queries run in turn.
                            if (_seccionEnProceso == SeccionEnProceso.Detalle && _fila == 1)
                            {
                                EscribirTitulos(_linea, reader, _separador);
                                // Reservation is active only when some reserved field name matches
                                // a column name of the detail result.
                                _reservar = _consultaReservaLista != null && _consultaReservaLista.Exists(x => _titulosLista.Contains(x.ConsultaReserva.CAMPO));
                            }
                            // Progress is recorded every 100 rows (at 100, 200, ...) to limit
                            // writes to the request table.
                            if (_fila % 100 == 0) _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + _fila.ToString());

                            _linea.Clear();
                            bool esComandoCopiado;
                            string valor;
                            decimal valorDecimal;
                            List<string> lineaDatos = new List<string>();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                esComandoCopiado = true;
                                valor = reader.GetValue(i).ToString();

                                if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(decimal))
                                {
                                    valorDecimal = reader.GetDecimal(i);
                                    valor = valorDecimal.ToString("#0");
                                    // A reserved decimal column is accumulated and left out of the
                                    // line; other columns are always written.
                                    if (_reservar) esComandoCopiado = !AcumularReserva(_titulosLista[i], valorDecimal);
                                }
                                if (!reader.IsDBNull(i) && reader.GetFieldType(i) == typeof(DateTime)) valor = reader.GetDateTime(i).ToString(_formatoFecha);
                                if (esComandoCopiado) lineaDatos.Add(valor);
                            }
                            // Only header lines containing the wildcard are flagged, so the writer
                            // can keep their positions for ReemplazarCamposReservados.
                            bool existeKomodin = _seccionEnProceso == SeccionEnProceso.Encabezado && lineaDatos.Exists(x => x.Contains(_herramientasReportes.sKomodin));
                            _linea.Append(string.Join(_separador, lineaDatos));
                            if (_cterEspeciales) _linea = _herramientasReportes.ReemplazarCaracteresEspeciales(_linea);
                            _posicion = _herramientasReportes.EscribirLinea(_linea, true, existeKomodin, _posicion);
                        }
                    }
                }
                _connection.Close();
            }
        }
        /// <summary>
        /// Returns true when the column is a reserved field, which tells the caller to drop it from
        /// the line. SUM adds the value and CON adds one per row, so values 10 and 5 give 15 or 2.
        /// Any other operation only marks the field as present.
        /// </summary>
        private bool AcumularReserva(string campo, decimal valor)
        {
            var reserva = _consultaReservaLista.FirstOrDefault(x => x.ConsultaReserva.CAMPO == campo);
            if (reserva != null)
            {
                reserva.Existe = true;
                switch (reserva.ConsultaReserva.OPERACION)
                {
                    case "SUM":
                        reserva.Valor += valor;
                        break;
                    case "CON":
                        reserva.Valor++;
                        break;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// The column names are always kept, because EjecutarConsulta reads them by index for
        /// reservation, but they are written to the file only when titles are not removed.
        /// </summary>
        private void EscribirTitulos(StringBuilder linea, System.Data.IDataReader reader, string separador)
        {
            _titulosLista = new List<string>();
            for (int i = 0; i < reader.FieldCount; i++)
                _titulosLista.Add(reader.GetName(i));
            if (!_removerTitulos)
            {
                linea.Clear();
                linea.Append(string.Join(separador, _titulosLista));
                if (_cterEspeciales) linea = _herramientasReportes.ReemplazarCaracteresEspeciales(linea);
                _posicion = _herramientasReportes.EscribirLinea(linea, true, false, _posicion);
            }
        }

        /// <summary>
        /// Sends the request to the remote file service and waits for it synchronously. Setting
        /// CONARC_EJEAPI (default "S") set to anything else skips the dispatch silently.
        /// </summary>
        private void EjecutarConsultaAPI(Entidad_MH entidad)
        {
            bool existeConexion = Motor.LeerConfiguracion2EF("CONARC_EJEAPI", "S") == "S";
            if (!existeConexion) return;

            _mensajeEntidad = string.Format("{0}: {1}", entidad.CODENTIDAD, entidad.ENTIDAD);

            EvbeLio.HG.Modelo.Conexion_MH conexion = ClienteApiGALBEDEX.ConexionApi(Motor);
            if (conexion == null) throw new ApplicationException("No se encontró conexión para usar API");

            string urlBase = ConfigurationManager.AppSettings["ApiFMUrl"];
            ConsultaArchivoResponse_M response = null;
            var peticionFM = new PeticionFM
            {
                Parametros = _parametros,
                CterEspeciales = _cterEspeciales,
                ArchivoBase = _archivoBase,
                Clase = "ConsultaArchivoPrc"
            };
            // Parametros refers to the same list as _parametros, so the "API" entry is also added
            // to this instance's own parameters. On the remote side that entry makes Inicializar
            // switch to the GALBEDEX engine and prevents a second dispatch.
            peticionFM.Parametros.Add(new PeticionFMParametro { Posicion = 99, Tipo = "C", Valor = "API" });
            var request = new ConsultaArchivoRequest_M
            {
                Peticion = _peticionBD.Peticion(_codPeticion),
                PeticionFM = peticionFM
            };
            Task.Run(async () =>
            {
                response = await ClienteApiGALBEDEX.ConsumirApiFMConfigurada<ConsultaArchivoResponse_M, ConsultaArchivoRequest_M>(
                    Motor, conexion, MetodosHttpEnum.Post, request, urlBase, "APIFM_INICONARC", null, "", "api/ProcesoGALBEDEX/V1/InicializarConsultaArchivo");
            }).GetAwaiter().GetResult();
            _mensajeEntidadAPI = string.Format("Petición en {0}: {1}", entidad.ENTIDAD, response.CodPeticion);
        }
        /// <summary>
        /// Server-side entry for the API: it stores the received request with its serialized
        /// parameters and returns the new code to the caller. It uses state "I" where the other
        /// registration uses "P".
        /// </summary>
        public ConsultaArchivoResponse_M InicializarConsultaArchivo(ConsultaArchivoRequest_M request)
        {
            string peticionFM = JsonConvert.SerializeObject(request.PeticionFM);
            long codPeticion = _peticionBD.Insertar(request.Peticion, "AFM", peticionFM, "ND", "I", 5);
            return new ConsultaArchivoResponse_M() { CodPeticion = codPeticion };
        }
    }
}
