/*
 * Shared helpers for the process layer: regex validation of input against patterns stored in the
 * database, filling web list and tree controls from query results, turning exceptions into
 * user-facing messages, counting weekdays, and sending JSON to HTTP services. It also builds new
 * Motor instances for other database connections by reading a connection record, decrypting its
 * password and wrapping the result in a Certificado. Instance methods work on the Motor held by
 * the BasePrc base class and open a short-lived data object (UtilHGBD, BusquedaBD, ArbolBD) per
 * call. Static methods take the Motor explicitly, so they can run before any UtilHGPrc exists.
 * FechaLiqNovedad combines period dates, configuration flags and payroll schedule checks to choose
 * when a novelty is settled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using System.Configuration;
using EVROLIN.HG.BD;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using log4net;
using System.Web.Configuration;
using EvbeLio.HG.Modelo;
using RestSharp;
using System.Net;
using System.Linq;
using System.Xml.Serialization;
using EVROLIN.HG.Comun;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Process helper bound to one Motor passed to BasePrc; the instance methods read that Motor
    /// for connections, configuration and the current entity.
    /// </summary>
    public class UtilHGPrc: BasePrc
    {
        /// <summary>
        /// Logger named "EvbeLio", the same name EventoCatch uses, so HTTP failures and caught
        /// errors end up in the same log.
        /// </summary>
        private ILog oLog;

        /// <summary>
        /// Creacion de la variable
        /// </summary>
        /// <param name="Motor"></param>
        public UtilHGPrc(Motor Motor)
            : base(Motor)
        {
            // Only the logger is set here; the Motor is stored by the base constructor.
            this.oLog = log4net.LogManager.GetLogger("EvbeLio");
        }
        /// <summary>
        /// Creacion de la clave
        /// </summary>
        /// <param name="Modulo2C"></param>
        /// <param name="AliasTabla5C"></param>
        /// <param name="AliasCampo5C"></param>
        /// <param name="Detalle"></param>
        /// <returns></returns>
        public static string CrearCodClavePatron(string Modulo2C, string AliasTabla5C, string AliasCampo5C, string Detalle)
        {
            // Plain concatenation with no separator and no length checks, so "AB" + "TABLA" +
            // "CAMPO" + "1" gives "ABTABLACAMPO1". A null part adds nothing.
            return Modulo2C + AliasTabla5C + AliasCampo5C + Detalle;
        }
        /// <summary>
        /// Validar
        /// </summary>
        /// <param name="CodClave"></param>
        /// <param name="Entrada"></param>
        public void PatronValidar(string CodClave, string Entrada)
        {
            string Patron = "";
            string Mensaje = "";

            // UtilHGBD fills Patron and Mensaje through ref parameters; both start empty so an
            // unknown key leaves them empty.
            using (UtilHGBD oData = new UtilHGBD(Motor))
            {
                oData.Patron(CodClave, ref Patron, ref Mensaje);
                // An empty pattern means the key has no rule and any input passes.
                if (Patron != "")
                {
                    Regex oRegex = new Regex(Patron);
                    // IsMatch succeeds on a match anywhere in Entrada, so only a pattern with ^
                    // and $ checks the whole value. A null Entrada makes Regex throw
                    // ArgumentNullException.
                    if (!oRegex.IsMatch(Entrada))
                        throw new ApplicationException(string.Format("Error validando patron ({0}). {1}", CodClave, Mensaje));
                }
            }
        }

        /// <summary>
        /// Cargar la lista de busqueda
        /// </summary>
        /// <param name="ddlLista"></param>
        /// <param name="CodBusqueda"></param>
        /// <param name="Codigo"></param>
        /// <param name="ValorSeleccionado"></param>
        public void CargarListaBusqueda(DropDownList ddlLista, string CodBusqueda, string Codigo, string ValorSeleccionado)
        {
            // A null selected value means there is nothing to show: the list is emptied and no
            // query runs. An empty string still loads the list.
            if (ValorSeleccionado != null)
            {
                BusquedaBD oBusquedaBD = new BusquedaBD(Motor);
                // Only the first table of the result is bound, and it has to provide CODIGO and
                // DESCRIPCION columns for the fields below.
                ddlLista.DataSource = oBusquedaBD.CargarLista(CodBusqueda, Codigo).Tables[0];
                ddlLista.DataValueField = "CODIGO";
                ddlLista.DataTextField = "DESCRIPCION";
                ddlLista.DataBind();
                // The selection is set after DataBind so the items already exist when the value is
                // looked up.
                ddlLista.SelectedValue = ValorSeleccionado;
            }
            else
                ddlLista.Items.Clear();
        }
        /// <summary>
        /// Evento catch
        /// </summary>
        /// <param name="Motor"></param>
        /// <param name="Ex"></param>
        /// <param name="CodModulo"></param>
        /// <param name="Formulario"></param>
        /// <returns></returns>
        public static string EventoCatch(Motor Motor, Exception Ex, string CodModulo, string Formulario)
        {
            // ThreadAbortException is raised by ASP.NET on Response.Redirect or Response.End, so
            // it is not treated as an error and no message is returned.
            if (Ex is System.Threading.ThreadAbortException)
                return "";

            decimal CodMensajeError;
            string ticket;

            ILog Log = log4net.LogManager.GetLogger("EvbeLio");
            try
            {
                // ApplicationException carries a message meant for the user, so it is logged at
                // Info level and returned unchanged.
                if (Ex is ApplicationException)
                {
                    if (Log.IsInfoEnabled) Log.Info(Ex.ToString());
                    return Ex.Message;
                }
                else
                {
                    if (Log.IsErrorEnabled) Log.Error(Ex.ToString());

                    // These two database messages are readable already, so they are returned as-is
                    // instead of being stored as incidents. The text comparison ignores case.
                    if (Ex != null && !string.IsNullOrWhiteSpace(Ex.Message) && 
                        (string.Compare(Ex.Message, "Registro ya existe en la base de datos", true) == 0
                        || (string.Compare(Ex.Message, "No se puede borrar, existen registros relacionados", true) == 0)))
                    {
                        return Ex.Message;
                    }

                    // Consulta en el web.config, si hay personalización
                    AppSettingsReader ConfigurationAppSettings = new System.Configuration.AppSettingsReader();
                    // Any value other than "S" skips storing the error and returns the full
                    // exception text, stack trace included.
                    string GuardarErrores;
                    try
                    {
                        // AppSettingsReader.GetValue throws when the key is missing, which the
                        // catch turns into the default "S".
                        GuardarErrores = ConfigurationAppSettings.GetValue("GuardarErrores", typeof(string)).ToString();
                    }
                    catch (Exception)
                    {
                        // Se setea por defecto S si no fue encontrada la clave en el web.config
                        GuardarErrores = "S";
                    }

                    if (GuardarErrores == "S")
                    {
                        // The new incident number comes from the MensajeError_TH sequence and is
                        // both stored and shown to the user.
                        CodMensajeError = Motor.SecuenciaCodigo("MensajeError_TH", "CodMensajeError");

                        ticket = Ex.ToString();
                        // Stored text is capped at 2000 characters, so an exception whose text is
                        // 3500 characters long keeps only its first 2000.
                        if (ticket.Length < 2000)
                            ticket = Ex.ToString();
                        else
                            ticket = Ex.ToString().Substring(0, 2000);

                        UtilHGBD.InsertarMensajeError(Motor, CodMensajeError, ticket, CodModulo, Formulario);

                        // The configured MENERR message replaces the built-in default when it
                        // exists, and its {CODMENSAJEERROR} token is replaced with the incident
                        // number below.
                        string mensaje = Motor.LeerMensaje("MENERR", string.Format("Ha ocurrido un error no controlado. Para solicitar soporte del error, hagalo a traves de la incidencia {0}", CodMensajeError));
                        mensaje = mensaje.Replace("{CODMENSAJEERROR}", CodMensajeError.ToString());

                        return mensaje;
                    }
                    else
                    {
                        return Ex.ToString();
                    }
                }
            }
            catch (Exception exc2)
            {
                if (Log.IsErrorEnabled) Log.Error(exc2.ToString());
                // Any failure while logging, reading the sequence or inserting lands here. A null
                // Ex also ends here, because Ex.ToString() is reached on every path that stores or
                // returns the text.
                return "Ha ocurrido un error no controlado en registro de MensajeError_TH. Revisar Log de aplicacion";
            }
        }

        /// <summary>
        /// Contardor de Dia Fecha
        /// </summary>
        /// <param name="FechaIni"></param>
        /// <param name="FechaFin"></param>
        /// <param name="Dia"></param>
        /// <returns></returns>
        public static int ContadorDiaFecha(DateTime FechaIni, DateTime FechaFin, string Dia)
        {
            DateTime dtFecha;
            int Resultado = 0;

            // Both dates are compared with their time of day, so equal dates pass and a start
            // later than the end throws.
            if (FechaIni > FechaFin)
                throw new ApplicationException("La fecha inicial debe ser menor a la fecha final. ContadorDiaFecha");

            DayOfWeek dtDia;
            // Codes are upper-case and case-sensitive; Wednesday uses "MI" because "M" is taken by
            // Tuesday. Any other text throws.
            switch (Dia)
            {
                case "L":
                    dtDia = DayOfWeek.Monday;
                    break;
                case "M":
                    dtDia = DayOfWeek.Tuesday;
                    break;
                case "MI":
                    dtDia = DayOfWeek.Wednesday;
                    break;
                case "J":
                    dtDia = DayOfWeek.Thursday;
                    break;
                case "V":
                    dtDia = DayOfWeek.Friday;
                    break;
                case "S":
                    dtDia = DayOfWeek.Saturday;
                    break;
                case "D":
                    dtDia = DayOfWeek.Sunday;
                    break;
                default:
                    throw new ApplicationException("Variable Dia invalida. ContadorDiaFecha");
            }

            dtFecha = FechaIni;
            // Steps one day at a time from FechaIni, keeping its time of day, and counts both
            // ends. From a Monday to the following Monday with "L" the result is 2. The last day
            // counts only if FechaFin's time is not earlier than FechaIni's.
            while (dtFecha <= FechaFin)
            {
                if (dtFecha.DayOfWeek == dtDia)
                    Resultado++;

                dtFecha = dtFecha.AddDays(1);
            }
            return Resultado;
        }

        /// <summary>
        /// Cargar Nodos Hijos
        /// </summary>
        /// <param name="Codigo"></param>
        /// <param name="Descripcion"></param>
        /// <param name="Tabla"></param>
        /// <param name="CodPadre"></param>
        /// <param name="Nodo"></param>
        public void CargarNodosHijos(string Codigo, string Descripcion, string Tabla, string CodPadre, TreeNode Nodo)
        {
            DataTable Datos;
            TreeNode oNodo;

            // Each recursion level opens its own ArbolBD, so the number of open data objects grows
            // with the depth of the tree.
            using (ArbolBD oData = new ArbolBD(Motor))
            {
                // Children are looked up by the parent node's Value, and each query must return
                // Codigo and Descripcion columns.
                Datos = oData.CargarNodosHijos(Codigo, Descripcion, Tabla, CodPadre, Nodo.Value);

                foreach (DataRow dr in Datos.Rows)
                {
                    oNodo = new TreeNode();
                    oNodo.Value = dr["Codigo"].ToString();
                    oNodo.Text = dr["Descripcion"].ToString();
                    // New nodes start collapsed and expand on click instead of posting back a
                    // selection.
                    oNodo.SelectAction = TreeNodeSelectAction.Expand;
                    oNodo.Collapse();
                    Nodo.ChildNodes.Add(oNodo);

                    // Depth-first load: each child's own children are queried right away, and the
                    // recursion stops where a query returns no rows.
                    CargarNodosHijos(Codigo, Descripcion, Tabla, CodPadre, oNodo);
                }
            }
        }

        /// <summary>
        /// Solicitud API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Url"></param>
        /// <param name="Metodo"></param>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<T> SolicitudApiAsync<T>(string Url, string Metodo, object Modelo)
        {
            string respuesta = string.Empty,
                MetodoActual = string.Empty;

            // The current entity always goes in the HGEntidad query parameter, joined with & when
            // Url already has a query string and with ? otherwise.
            if (Url.Contains("?"))
                Url = Url + "&HGEntidad=" + Motor.Certificado.Entidad;
            else
                Url = Url + "?HGEntidad=" + Motor.Certificado.Entidad;

            using (HttpClient httpClient = new HttpClient())
            {

                // The verb is matched without regard to case. Any other verb sends nothing and
                // leaves respuesta empty for the deserialization below.
                MetodoActual = Metodo.ToUpper();
                switch (MetodoActual)
                {
                    case "GET":
                        // GetStringAsync throws on a non-success status, while the other verbs
                        // read the body whatever the status.
                        respuesta = await httpClient.GetStringAsync(new Uri(Url));
                        break;
                    case "POST":
                        StringContent contenidoPost = new StringContent(JsonConvert.SerializeObject(Modelo), Encoding.UTF8, "application/json");
                        HttpResponseMessage postResponse = await httpClient.PostAsync(Url, contenidoPost);
                        respuesta = await postResponse.Content.ReadAsStringAsync();
                        break;
                    case "PUT":
                        StringContent contenidoPut = new StringContent(JsonConvert.SerializeObject(Modelo), Encoding.UTF8, "application/json");
                        HttpResponseMessage putResponse = await httpClient.PutAsync(Url, contenidoPut);
                        respuesta = await putResponse.Content.ReadAsStringAsync();
                        break;
                    case "DELETE":
                        // DELETE sends the model as a JSON body, which needs an explicit
                        // HttpRequestMessage because HttpClient.DeleteAsync takes no content.
                        StringContent contenidoDelete = new StringContent(JsonConvert.SerializeObject(Modelo), Encoding.UTF8, "application/json");
                        HttpRequestMessage deleteRequest = new HttpRequestMessage
                        {
                            Content = contenidoDelete,
                            Method = HttpMethod.Delete,
                            RequestUri = new Uri(Url)
                        };
                        HttpResponseMessage deleteResponse = await httpClient.SendAsync(deleteRequest);
                        respuesta = await deleteResponse.Content.ReadAsStringAsync();
                        break;
                }

            }

            // Every backslash is removed and then outer quotes are dropped, so a body like
            // "{\"a\":1}" becomes {"a":1} before it is turned into T.
            respuesta = Regex.Replace(respuesta, @"\\", "");
            if (!string.IsNullOrWhiteSpace(respuesta) && respuesta.StartsWith("\"")) respuesta = respuesta.Substring(1, respuesta.Length - 2);
            return JsonConvert.DeserializeObject<T>(respuesta);
        }

        /// <summary>
        /// PostAsync
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Url"></param>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<T> PostAsync<T>(string Url, object Modelo)
        {
            string respuesta = string.Empty,
                    MetodoActual = string.Empty;
            // Url is relative to the URLHumanoSI application setting, which supplies scheme, host
            // and base path.
            Url = System.Web.Configuration.WebConfigurationManager.AppSettings["URLHumanoSI"] + Url;
            

            using (var httpClient = new HttpClient())
            {
                // The timeout is raised to five minutes from HttpClient's default of 100 seconds.
                httpClient.Timeout = TimeSpan.FromMinutes(5);

                string json = Newtonsoft.Json.JsonConvert.SerializeObject(Modelo);

                StringContent contenidoPut = new StringContent(JsonConvert.SerializeObject(Modelo), Encoding.UTF8, "application/json");
                HttpResponseMessage putResponse = await httpClient.PostAsync(Url, contenidoPut);
                respuesta = await putResponse.Content.ReadAsStringAsync();
                // Only 200 yields a result; 201 or 204 fall through to the throw at the end.
                if (putResponse.StatusCode == HttpStatusCode.OK)
                {
                    T responseBody = JsonConvert.DeserializeObject<T>(respuesta);
                    return responseBody;
                }

                // Each non-OK status is logged with entity, URL and response body, then the common
                // exception below is thrown. 204 has no log line but still throws.
                if (putResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    oLog.Error(Motor.Certificado.Entidad + "\t" + Url + "\t401 Unauthorized. No se ha indicado o es incorrecto el Token JWT de acceso. " + respuesta);
                }
                else if (putResponse.StatusCode == HttpStatusCode.BadRequest)
                {
                    oLog.Error(Motor.Certificado.Entidad + "\t" + Url + "\t400 BadRequest. No se ha creado el objeto en la BD. Formato del objeto incorrecto. " + respuesta);
                }
                else if (putResponse.StatusCode == HttpStatusCode.Accepted)
                {
                    oLog.Error(Motor.Certificado.Entidad + "\t" + Url + "\t202 Accepted. " + respuesta);
                }
                else if (putResponse.StatusCode != HttpStatusCode.OK && putResponse.StatusCode != HttpStatusCode.NoContent)
                {
                    oLog.Error(Motor.Certificado.Entidad + "\t" + Url + "\tNo se esperaba el código de estado HTTP de la respuesta. " + respuesta);
                }
                throw new System.ApplicationException("Error en el servicio, no se ha podido enviar el archivo. " + respuesta);
            }
        }

        /// <summary>
        /// PostWithRestClientAsync
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Url"></param>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<T> PostWithRestClientAsync<T>(string Url, Object Modelo)
        {
            // The final address is URLHumanoSI + "/api/NominaElectronica/" + Url.
            Url = System.Web.Configuration.WebConfigurationManager.AppSettings["URLHumanoSI"] + "/api/NominaElectronica/" + Url;
            // Every '?' is removed, so an Url of "Enviar?" is sent to ".../Enviar".
            Url = Url.Replace("?", "");
            oLog.Info("URL Envio Dataico " + Url);
            var client = new RestClient(Url.Replace("?", ""));
            oLog.Info("Variable Client NE " + client?.ToString());
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("accept", "*/*");

            //Serializar la lista a JSON
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(Modelo);

            // Adicionando el JSON al cuerpo de la solicitud
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            try
            {
                oLog.Info("Paso antes de Envio NE");
                // client.Execute runs the request synchronously on the calling thread;
                // Task.FromResult only wraps the finished response.
                IRestResponse response = await System.Threading.Tasks.Task.FromResult(client.Execute(request));
                oLog.Info("Paso después de Envio NE");
                // The full JSON body is written to the log after every send, whatever the outcome.
                oLog.Error("Json Enviado SI " + json);
                // As in PostAsync, only 200 is deserialized and any other status throws after
                // being logged.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    T responseBody = JsonConvert.DeserializeObject<T>(response.Content);
                    return responseBody;
                } else
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        oLog.Error(Motor.Certificado.Entidad + "\t" + Url + "\t401 Unauthorized. No se ha indicado o es incorrecto el Token JWT de acceso. " + response.Content);
                    }
                    else if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        oLog.Error(Motor.Certificado.Entidad + "\t" + Url + "\t400 BadRequest. No se ha creado el objeto en la BD. Formato del objeto incorrecto. " + response.Content);
                    }
                    else if (response.StatusCode == HttpStatusCode.Accepted)
                    {
                        oLog.Error(Motor.Certificado.Entidad + "\t" + Url + "\t202 Accepted. " + response.Content);
                    }
                    else if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.NoContent)
                    {
                        oLog.Error(Motor.Certificado.Entidad + "\t" + Url + "\tNo se esperaba el código de estado HTTP de la respuesta. " + response.Content);
                    }

                    throw new System.ApplicationException("Error en el servicio, no se ha podido enviar el archivo. " + response.Content);

                }
            }
            catch (Exception e)
            {
                // This catch also wraps the ApplicationException thrown for a non-OK status, so
                // callers see the "Error en el servicio" text followed by the inner exception's
                // full ToString, stack trace included.
                throw new System.ApplicationException("Error en el servicio, no se ha podido enviar el archivo. " + e?.ToString());
            }

        }

        /// <summary>
        /// Ontiene la lista de mensaje de una exception
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static List<String> ObtenerListaMensajeException(Exception exception)
        {
            var mensajes = new List<String>();

            Exception iexception = exception;
            // Walks the InnerException chain from the outermost exception inward; a null argument
            // gives an empty list.
            while (iexception != null)
            {
                mensajes.Add(iexception.Message);
                iexception = iexception.InnerException;
            }

            return mensajes;
        }

        /// <summary>
        /// Obtenner el mensaje de una excepcion convirtiendo la lista de mensajes para en una cadena
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public static string ObtenerCadenaMensajeException(Exception exception)
        {
            var mensajes = ObtenerListaMensajeException(exception);
            // Trailing dots are trimmed before joining, so "Fallo." with inner "Tiempo agotado."
            // gives "Fallo. Tiempo agotado".
            return String.Join(". ", mensajes.Select(x => x.TrimEnd('.')));
        }

        /// <summary>
        /// Obtener un motor a partir de una entidad específica
        /// </summary>
        /// <param name="motor">Motor original</param>
        /// <param name="codEntidad">Entidad requerida</param>
        /// <param name="validarEstadoActivo">Establece si se debe validar que la coneión está activa</param>
        /// <param name="usuario">Usuario a asignar al motor resultante</param>
        /// <returns></returns>
        public static Motor ObtenerMotor(Motor motor, decimal codEntidad, bool validarEstadoActivo = true, string usuario = "")
        {
            // Looks up the connection by entity code through ProcesoContinuoBD; only a missing
            // record throws here.
            using (var data = new ProcesoContinuoBD(motor))
            {
                var conexion = data.SeleccionarConexion(codEntidad);
                if (conexion == null) throw new ApplicationException(string.Format("No fue posible cargar la conexión asociada a la entidad {0}", codEntidad));
                // An empty or blank usuario keeps the user of the calling Motor.
                var iusuario = string.IsNullOrWhiteSpace(usuario) ? motor.Certificado.Usuario : usuario;

                // The overload below returns null for an inactive connection when
                // validarEstadoActivo is true, so this method can return null as well as throw.
                return ObtenerMotor(conexion, iusuario, validarEstadoActivo);
            }
        }

        /// <summary>
        /// Obtener un motor a partir de una entidad específica
        /// </summary>
        /// <param name="motor">Motor original</param>
        /// <param name="codConexion">Codgio de conexión initial</param>
        /// <param name="validarEstadoActivo">Establece si se debe validar que la coneión está activa</param>
        /// <param name="usuario">Usuario a asignar al motor resultante</param>
        /// <returns></returns>
        public static Motor ObtenerMotor(Motor motor, string codConexion, bool validarEstadoActivo = true, string usuario = "")
        {
            using (var data = new ProcesoContinuoBD(motor))
            {
                // Same flow as the entity overload but looks the record up by connection code.
                var conexion = data.SeleccionarConexion(codConexion);
                if (conexion == null) throw new ApplicationException("No fue posible cargar la conexión con identificador " + codConexion);
                var iusuario = string.IsNullOrWhiteSpace(usuario) ? motor.Certificado.Usuario : usuario;

                return ObtenerMotor(conexion, iusuario, validarEstadoActivo);
            }
        }

        /// <summary>
        /// Obtenr un motor específico para conectar con una conexión de la entidad 
        /// </summary>
        /// <param name="conexion">Configuraciones del conector</param>
        /// <param name="usuario">Usuario que accederá a la conexión</param>
        /// <param name="validarEstadoActivo">Establece si se carga una conexión que no está activa</param>
        /// <returns></returns>
        public static Motor ObtenerMotor(Conexion_MH conexion, string usuario, bool validarEstadoActivo = true)
        {
            // Returns null instead of throwing when there is no record, or when the check is on
            // and ACTIVA is anything other than "S".
            if (conexion == null || (validarEstadoActivo && conexion.ACTIVA != "S")) return null;
            
            // Stored database passwords are encrypted; the same fixed key is used by every
            // connection loader in this class to decrypt them.
            var keyConexion = "CLAVE_CONEXION_PLACEHOLDER";
            var usuarioDb = conexion.USUARIOBD;
            var claveDb = conexion.CLAVEBD;
            var claveDbDecrypt = SeguridadBD.Desencriptar(claveDb, keyConexion);
            var cadenaConexion = conexion.CADENACONEXION;
            // TIPOBD and PROVEEDORBD are numeric codes cast to the enums; a non-numeric value
            // makes Convert.ToInt32 throw FormatException.
            var tipo = Convert.ToInt32(conexion.TIPOBD);
            var proveedor = Convert.ToInt32(conexion.PROVEEDORBD);

            var certificado = new Certificado(usuarioDb, claveDbDecrypt, cadenaConexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, conexion.CODCONEXION, string.Empty, string.Empty, string.Empty, 1);
            // The user set here replaces whatever the constructor put in Usuario, so the new Motor
            // acts on behalf of the caller and not the database account.
            certificado.Usuario = usuario;
            return new Motor(certificado);
        }

        #region Clase HGObj
        /// <summary>
        /// Carga HGObj
        /// </summary>
        /// <param name="CodColeccion"></param>
        /// <returns></returns>
        public string CargarColeccion(string CodColeccion)
        {
            string XML = string.Empty;
            using (UtilHGBD Data = new UtilHGBD(this.Motor))
            {
                // Returns the text UtilHGBD.CargarColeccion gives for the code; the data object is
                // disposed before the value is returned.
                XML = Data.CargarColeccion(CodColeccion);
            }
            return XML;
        }
        #endregion

        #region Generar Numero Consecutivo Prestacion
        /// <summary>
        /// Obtener numero consecutivo de la prestacion
        /// </summary>
        /// <returns></returns>
        public string ObtenerNumeroAAPrestacion()
        {
            using (UtilHGBD oData = new UtilHGBD(this.Motor))
            {
                string siglaEntidad = oData.ObtenerSiglaEntidadActual(Motor.Certificado.Entidad);
                // A separate sequence exists per calendar year, named with the current year.
                Int64 contadorSecuencialAnual = Motor.ValorSecuencia(string.Format("PRESTACION_NUMAA_{0}", DateTime.Now.Year));
                // The format is sigla + year + counter padded to at least five digits; the ".##"
                // part prints nothing for a whole number. Sigla "ABC" with counter 42 gives "ABC",
                // the year, then "00042". A counter of 123456 prints all six digits.
                return string.Format("{0}{1}{2:00000.##}", siglaEntidad, DateTime.Now.Year, contadorSecuencialAnual);
            }
        }
        /// <summary>
        /// Reversar consecutivo
        /// </summary>
        public void ReversarNumeroAAPrestacion()
        {
            using (UtilHGBD oData = new UtilHGBD(this.Motor))
            {
                // The sequence name uses the current year, so this reverses the right counter only
                // when it runs in the same calendar year as the number it undoes.
                oData.ReversarSecuencia(string.Format("PRESTACION_NUMAA_{0}", DateTime.Now.Year));
            }
        }
        #endregion

        //------------------------------------------------------------------------------------------------------>
        /// <summary>
        /// Calcular fecha de liquidacion de la novedad
        /// </summary>
        /// <param name="Numvinculacion"></param>
        /// <param name="FechaOcurrencia"></param>
        /// <param name="CodFrecuencia"></param>
        /// <param name="TipoNovedad"></param>
        /// <returns></returns>
        public DateTime FechaLiqNovedad(decimal Numvinculacion, DateTime FechaOcurrencia, decimal CodFrecuencia, decimal TipoNovedad)
        {
            bool CronoAbiertoStrFecha;
            bool bfechaEntrePeriodo;
            DateTime ahora;
            DateTime LiqCatorcena;
            DateTime LiqFinCatorcena;
            DateTime resultado = DateTime.MinValue;

            bool EsActualMayorFinPeriodo = false;

            // Configuration 9100 (default "N") turns into a flag that is passed to every schedule
            // query below.
            var cierreOportunoNovedades = Motor.LeerConfiguracion(9100, "N") == "S";

            using (UtilHGBD oData = new UtilHGBD(this.Motor))
            {
                LiqCatorcena = oData.FrecuenciaFechaIni(CodFrecuencia);

                LiqFinCatorcena = oData.FrecuenciaFechaFin(CodFrecuencia);

                // An occurrence after the period end gives DateTime.MinValue.
                if (FechaOcurrencia > LiqFinCatorcena)
                    return resultado;

                // Si no se valida el cronograma el resultado son las fechas del periodo
                if (Motor.LeerConfiguracion(1045, "N") == "N")
                {
                    // With the schedule check off, an occurrence before the period moves to the
                    // period start. An occurrence inside the period returns DateTime.MinValue.
                    if (FechaOcurrencia < LiqCatorcena)
                        resultado = LiqCatorcena;

                    return resultado;
                }

                bfechaEntrePeriodo = FechaOcurrencia >= LiqCatorcena && FechaOcurrencia <= LiqFinCatorcena;

                // A 1900-01-01 start date from the schedule query means there is no schedule, and
                // DateTime.MinValue is returned.
                ahora = oData.CronogramaFechaIni(TipoNovedad, 1, CodFrecuencia, cierreOportunoNovedades);

                if (ahora == new DateTime(1900, 1, 1))
                    return resultado;

                CronoAbiertoStrFecha = oData.CronogramaEntre(TipoNovedad, 1, FechaOcurrencia, CodFrecuencia, cierreOportunoNovedades);

                // EsActualMayorFinPeriodo holds the result of CronogramaEntre checked against the
                // current time, not against the period end.
                EsActualMayorFinPeriodo = oData.CronogramaEntre(TipoNovedad, 1, DateTime.Now, CodFrecuencia, cierreOportunoNovedades);

                // Si la fecha ocurrencia + fecha actual está en el rango de fecha de pago, la fecha de liquidación de novedad es la misma que la de ocurrencia
                if ((CronoAbiertoStrFecha && EsActualMayorFinPeriodo && bfechaEntrePeriodo) || (EsActualMayorFinPeriodo && CronoAbiertoStrFecha && bfechaEntrePeriodo) || (bfechaEntrePeriodo && bfechaEntrePeriodo && EsActualMayorFinPeriodo))
                {
                    resultado = FechaOcurrencia;
                }
                // fecha cronograma en el rango de pago + nomina fuera del rango
                else if (CronoAbiertoStrFecha && EsActualMayorFinPeriodo && !bfechaEntrePeriodo)
                {
                    resultado = LiqCatorcena;
                }
                else if ((!CronoAbiertoStrFecha && !(bfechaEntrePeriodo || EsActualMayorFinPeriodo)) || !EsActualMayorFinPeriodo)
                {
                    resultado = LiqFinCatorcena.AddDays(1);
                } else if ((!CronoAbiertoStrFecha && !bfechaEntrePeriodo) && EsActualMayorFinPeriodo)
                {
                    resultado = LiqCatorcena;
                }
            }

            return resultado;
        }
        /// <summary>
        /// Obtener el motor del esquema general
        /// </summary>
        /// <param name="motor"></param>
        /// <returns></returns>
        public static Motor ObtenerMotorGeneral(Motor motor)
        {
            try
            {
                // CONEXION_GEN names the connection code of the general schema; a missing or blank
                // value stops here.
                string CodConexionGeneral = motor.LeerConfiguracion2("CONEXION_GEN", "");
                if (string.IsNullOrWhiteSpace(CodConexionGeneral))
                    throw new ApplicationException("No fue posible cargar la configuración del esquema general");

                // Uses ConexionBD, unlike ObtenerMotor, and applies no ACTIVA check to the record
                // it finds.
                using (var oData = new ConexionBD(motor))
                {
                    var conexion = oData.SeleccionarConexion(CodConexionGeneral);
                    if (conexion == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general");

                    var keyConexion = "CLAVE_CONEXION_PLACEHOLDER";
                    var usuariodb = conexion.USUARIOBD;
                    var clavedb = conexion.CLAVEBD;
                            clavedb = SeguridadBD.Desencriptar(clavedb, keyConexion);
                    var cadenaConexion = conexion.CADENACONEXION;
                    var tipo = Convert.ToInt32(conexion.TIPOBD);
                    var proveedor = Convert.ToInt32(conexion.PROVEEDORBD);

                    // The configured code is kept as the connection code of the new Certificado,
                    // and the caller's user is copied onto it below.
                    var cert = new Certificado(usuariodb, clavedb, cadenaConexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, CodConexionGeneral, string.Empty, string.Empty, string.Empty, 1);
                    var motor1 = new Motor(cert);
                    motor1.Certificado.Usuario = motor.Certificado.Usuario;
                    return motor1;
                }
            }
            catch (Exception ex)
            {
                string MensajeError = ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + MensajeError);
            }
        }

        /// <summary>
        /// Same steps as ObtenerMotorGeneral but uses the CONEXION_GENEXT setting and its own error
        /// texts; the resulting Motor is not marked as GALBEDEX.
        /// </summary>
        public static Motor ObtenerMotorGeneralExterno(Motor motor)
        {
            try
            {
                string CodConexionGeneralExterno = motor.LeerConfiguracion2("CONEXION_GENEXT", "");
                if (string.IsNullOrWhiteSpace(CodConexionGeneralExterno))
                    throw new ApplicationException("No fue posible cargar la configuración del esquema general externo");

                using (var oData = new ConexionBD(motor))
                {
                    var conexion = oData.SeleccionarConexion(CodConexionGeneralExterno);
                    if (conexion == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema general externo");

                    var keyConexion = "CLAVE_CONEXION_PLACEHOLDER";
                    var usuariodb = conexion.USUARIOBD;
                    var clavedb = conexion.CLAVEBD;
                    clavedb = SeguridadBD.Desencriptar(clavedb, keyConexion);
                    var cadenaConexion = conexion.CADENACONEXION;
                    var tipo = Convert.ToInt32(conexion.TIPOBD);
                    var proveedor = Convert.ToInt32(conexion.PROVEEDORBD);

                    var cert = new Certificado(usuariodb, clavedb, cadenaConexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, CodConexionGeneralExterno, string.Empty, string.Empty, string.Empty, 1);
                    var motor1 = new Motor(cert);
                    motor1.Certificado.Usuario = motor.Certificado.Usuario;
                    return motor1;
                }
            }
            catch (Exception ex)
            {
                string MensajeError = ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + MensajeError);
            }
        }

        /// <summary>
        /// Same steps as ObtenerMotorGeneral using the CONEXION_FM setting, and it also sets
        /// EsEsquemaGALBEDEX on the new Motor.
        /// </summary>
        public static Motor ObtenerMotorGALBEDEX(Motor motor)
        {
            try
            {
                string CodConexionGALBEDEX = motor.LeerConfiguracion2("CONEXION_FM", "");
                if (string.IsNullOrWhiteSpace(CodConexionGALBEDEX))
                    throw new ApplicationException("No fue posible cargar la configuración para el esquema de GALBEDEX");

                using (var oData = new ConexionBD(motor))
                {
                    var conexion = oData.SeleccionarConexion(CodConexionGALBEDEX);
                    if (conexion == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX");

                    var keyConexion = "CLAVE_CONEXION_PLACEHOLDER";
                    var usuariodb = conexion.USUARIOBD;
                    var clavedb = conexion.CLAVEBD;
                            clavedb = SeguridadBD.Desencriptar(clavedb, keyConexion);
                    var cadenaConexion = conexion.CADENACONEXION;
                    var tipo = Convert.ToInt32(conexion.TIPOBD);
                    var proveedor = Convert.ToInt32(conexion.PROVEEDORBD);

                    var cert = new Certificado(usuariodb, clavedb, cadenaConexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, CodConexionGALBEDEX, string.Empty, string.Empty, string.Empty, 1);
                    var motor1 = new Motor(cert);
                    motor1.Certificado.Usuario = motor.Certificado.Usuario;
                    // Marks the motor as the GALBEDEX schema; the external loader below does the
                    // same.
                    motor1.EsEsquemaGALBEDEX = true;
                    return motor1;
                }
            }
            catch (Exception ex)
            {
                string MensajeError = ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + MensajeError);
            }
        }

        /// <summary>
        /// Same steps as ObtenerMotorGALBEDEX but reads CONEXION_FMEXT, with "Externo" in its error
        /// texts.
        /// </summary>
        public static Motor ObtenerMotorGALBEDEXExterno(Motor motor)
        {
            try
            {
                string CodConexionGALBEDEX = motor.LeerConfiguracion2("CONEXION_FMEXT", "");
                if (string.IsNullOrWhiteSpace(CodConexionGALBEDEX))
                    throw new ApplicationException("No fue posible cargar la configuración para el esquema de GALBEDEX Externo");

                using (var oData = new ConexionBD(motor))
                {
                    var conexion = oData.SeleccionarConexion(CodConexionGALBEDEX);
                    if (conexion == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de GALBEDEX Externo");

                    var keyConexion = "CLAVE_CONEXION_PLACEHOLDER";
                    var usuariodb = conexion.USUARIOBD;
                    var clavedb = conexion.CLAVEBD;
                    clavedb = SeguridadBD.Desencriptar(clavedb, keyConexion);
                    var cadenaConexion = conexion.CADENACONEXION;
                    var tipo = Convert.ToInt32(conexion.TIPOBD);
                    var proveedor = Convert.ToInt32(conexion.PROVEEDORBD);

                    var cert = new Certificado(usuariodb, clavedb, cadenaConexion, (EnumProveedorBD)proveedor, (EnumTipoBD)tipo, CodConexionGALBEDEX, string.Empty, string.Empty, string.Empty, 1);
                    var motor1 = new Motor(cert);
                    motor1.Certificado.Usuario = motor.Certificado.Usuario;
                    motor1.EsEsquemaGALBEDEX = true;
                    return motor1;
                }
            }
            catch (Exception ex)
            {
                // As in the other loaders, failures return as a single ApplicationException
                // carrying the joined message chain.
                string MensajeError = ObtenerCadenaMensajeException(ex);
                throw new ApplicationException("Error estableciendo la conexión: " + MensajeError);
            }
        }
    }
}
