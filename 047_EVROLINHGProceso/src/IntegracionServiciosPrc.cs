/*
 * Sends integration requests to outside services and returns their replies. The two Post overloads
 * map a service enum value to a fixed relative route. They post the matching request part of the
 * model through a UtilHGPrc helper built on the shared Motor, then write the typed reply back into
 * the same model. DataicoPost forwards any object to a caller-given URL. PostTNS first gets a
 * token from the TNS token endpoint using configured settings, then posts the model as JSON with
 * that token and returns the raw response body.
 */
using EvbeLio.HG.Modelo;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System;
using System.Net.Http;
using System.Security.AccessControl;
using System.Text;
using System.Threading.Tasks;
using static EVROLIN.HG.Proceso.IntegracionServiciosPrc;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace EVROLIN.HG.Proceso
{
    public class IntegracionServiciosPrc : BasePrc
    {
        /// <summary>
        /// Ninguna is 0, so it is also the value of an unset field of this enum type.
        /// </summary>
        public enum EnumIntegracionServicios
        {
            Ninguna = 0,
            IntegracionCERPS = 1,
            IntegracionFinanciaNet = 2,
            IntegracionDynamics = 3,
            IntegracionNominaElectronica = 4,
            IntegracionSapB1 = 5,
            IntegracionTNS = 6,
        }

        /// <summary>
        /// The engine is handed to BasePrc and later reached as Motor for configuration reads,
        /// auditing and building the helper.
        /// </summary>
        public IntegracionServiciosPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Only the three listed services send a request, and each reads and fills only its own
        /// pair of properties. Any other value returns the model unchanged with no call made.
        /// </summary>
        public async Task<IntegracionFinanciaNet_MHG> Post(IntegracionFinanciaNet_MHG Modelo, EnumFinanciaNet Servicio)
        {
            string Url = string.Empty;
            // The awaits run inside the using block, so the helper is disposed only after the
            // chosen post has completed.
            using (UtilHGPrc prCUtil = new UtilHGPrc(Motor))
            {
                switch (Servicio)
                {
                    case EnumFinanciaNet.AplicacionCartera:
                        Url = "/api/IxmetixFinancianet/AplicacionCartera";
                        Modelo.RespuestaAplicacionCartera = await prCUtil.PostAsync<RespuestaAplicacionCartera>(Url, Modelo.AplicacionCartera);
                        break;
                    case EnumFinanciaNet.LiquidacionCartera:
                        Url = "/api/IxmetixFinancianet/LiquidacionCartera";
                        Modelo.RespuestaLiquidacionCartera = await prCUtil.PostAsync<RespuestaLiquidacionCartera>(Url, Modelo.LiquidacionCartera);
                        break;
                    case EnumFinanciaNet.RetiroNomina:
                        Url = "/api/IxmetixFinancianet/RetiroNomina";
                        Modelo.RespuestaRetiroNomina = await prCUtil.PostAsync<RespuestaRetiroNomina>(Url, Modelo.RetiroNomina);
                        break;

                }

            }

            return Modelo;
        }

        /// <summary>
        /// Only RegistroDiario posts. Terceros falls to default and returns the model untouched.
        /// The reply overwrites the same RegistrarDiario property that was sent.
        /// </summary>
        public async Task<IntegracionDynamics_MHG> Post(IntegracionDynamics_MHG Modelo, EnumDynamics Servicio)
        {
            string Url = string.Empty;
            using (UtilHGPrc prCUtil = new UtilHGPrc(Motor))
            {
                switch (Servicio)
                {
                    case EnumDynamics.RegistroDiario:
                        Url = "/api/IxmetixDynamics/RegistrarDiario";
                        Modelo.RegistrarDiario = await prCUtil.PostAsync<RegistrarDiario_MHG>(Url, Modelo.RegistrarDiario);
                        break;
                    default:
                        break;

                }

            }

            return Modelo;
        }

        /// <summary>
        /// The URL is passed through as given.
        /// </summary>
        public async Task<object> DataicoPost(string Url, object objeto)
        {
            try
            {
                using (UtilHGPrc prCUtil = new UtilHGPrc(Motor))
                {
                    return await prCUtil.PostWithRestClientAsync<object>(Url, objeto);
                }
            }
            catch (Exception ex)
            {
                // The original exception's full text, stack trace included, is placed in the
                // message rather than attached as an inner exception.
                throw new ApplicationException("Error en el servicio, no se ha podido enviar el archivo. " + ex?.ToString());
            }
        }

        #region Integracion Servicios
        public enum EnumIntegradoAportes
        {
            RegistroDiario = 10176
        }

        public enum EnumBancoIxmetix
        {
            ReportBancolombia = 10009,
            ReportBBVA = 10010
        }

        public enum EnumFinanciaNet
        {
            AplicacionCartera = 10454,
            LiquidacionCartera = 10453,
            RetiroNomina = 10455
        }

        public enum EnumDynamics
        {
            RegistroDiario = 10452,
            Terceros = 10477
        }

        public enum EnumCERPS
        {
            RegistroDiario = 10257
        }

        public enum EnumNominaElectronica
        {
            RegistroDiario = 11066
        }

        public enum EnumSapB1
        {
            InterfazContable = 12121
        }

        public enum EnumInterfazTNS
        {
            InterfazTNS = 10662
        }
        #endregion

        #region Métodos para TNS
        /// <summary>
        /// Método genérico para enviar datos a TNS
        /// </summary>
        public async Task<string> PostTNS<T>(T modelo, EnumTNS tipoOperacion, string endpoint)
        {
            // A new token is requested on every call, and none is cached between calls.
            try
            {
                // Obtener token de TNS
                string token = await ObtenerTokenTNS();

                // Llamar a la API de TNS
                using (var client = new HttpClient())
                {
                    // Setting 9444 is the same base URL that ObtenerTokenTNS uses, and the
                    // endpoint argument is resolved relative to it.
                    client.BaseAddress = new Uri(Motor.LeerConfiguracion(9444, ""));
                    // The token body may come back as a quoted JSON string, so "\"abc\" " becomes
                    // abc. It is sent as the whole header value, with no scheme prefix.
                    token = token.Trim().Replace("\"", "");
                    client.DefaultRequestHeaders.Add("Authorization", token);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var jsonContent = JsonConvert.SerializeObject(modelo);
                    var content = new StringContent(jsonContent, System.Text.Encoding.UTF8, "application/json");

                    var response = await client.PostAsync(endpoint, content);
                    var responseContent = await response.Content.ReadAsStringAsync();

                    // A failed status becomes an exception carrying the status and body, which the
                    // catch below logs before passing it on.
                    if (!response.IsSuccessStatusCode)
                        throw new Exception($"Error TNS: {response.StatusCode} - {responseContent}");

                    return responseContent;
                }
            }
            catch (Exception ex)
            {
                // The error is recorded in the audit trail, and the bare throw then rethrows the
                // same exception with its stack intact.
                Motor.Auditoria.Pista("HG", "IntegracionTNS", "E", $"Error en PostTNS: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Obtiene el token de acceso para TNS
        /// </summary>
        private async Task<string> ObtenerTokenTNS()
        {
            // This setting is process-wide and affects every later ServicePointManager connection,
            // not only this request.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            using (var client = new HttpClient())
            {
                // These four settings supply the base URL, company, user and password. A missing
                // value falls back to an empty string.
                string urlBase = Motor.LeerConfiguracion(9444, ""); 
                string empresa = Motor.LeerConfiguracion(9445, ""); 
                string usuario = Motor.LeerConfiguracion(9446, "");
                string password= Motor.LeerConfiguracion(9447, "");

                // Construir la URL del endpoint de token
                string url = $"{urlBase}/v2/Acceso/SolicitarToken?empresa={Uri.EscapeDataString(empresa ?? "")}&usuario={Uri.EscapeDataString(usuario ?? "")}&password={Uri.EscapeDataString(password ?? "")}";
                                  
                // The credentials travel in the query string. Each is escaped, and a null becomes
                // empty, so the URL is still well formed.
                var response = await client.GetAsync(url);

                // The error body becomes the exception message, and PostTNS then audits that
                // message.
                if (!response.IsSuccessStatusCode)
                    throw new Exception(await response.Content.ReadAsStringAsync());

                // The body is returned as is, and PostTNS trims it and removes the quotes.
                string token = await response.Content.ReadAsStringAsync();

                return token;
            }
        }

        #endregion
    }
}
