/*
 * Wraps one HttpClient to call a JSON API. Callers build an address from the base endpoint with
 * CrearUriSolicitud, then call GetAsync, PostAsync, PutAsync or DeleteAsync, or call
 * EjecutarSolicitud to run GET, PUT or POST under a retry policy. Each call first writes the
 * bearer token and any extra headers onto the client's default headers. It then sends any body as
 * UTF-8 JSON and deserializes a successful response into the requested type. A failed status
 * becomes an exception, whose message comes from a recognised API error in the body when one is
 * found. The constructor also changes process-wide certificate and TLS settings.
 */
using Newtonsoft.Json;
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using System.Threading.Tasks;

namespace EVROLIN.HG.Proceso.ClienteHttp
{
    public class ClienteHttpGeneral
    {
        /// <summary>
        /// Absolute base address against which CrearUriSolicitud resolves relative paths.
        /// </summary>
        private Uri EndpointBase { get; set; }
        /// <summary>
        /// Fallback bearer token, used by AgregarEncabezados whenever a call passes an empty or
        /// null token.
        /// </summary>
        private string Token { get; set; }

        /// <summary>
        /// One client per instance, so headers written to DefaultRequestHeaders stay in place for
        /// every later request made through this instance.
        /// </summary>
        private readonly HttpClient _httpClient;

        public ClienteHttpGeneral(string endpointBase, string token = "")
        {
            // A null base throws here; a relative or malformed string instead throws
            // UriFormatException from the Uri constructor on the next line.
            if (endpointBase == null) throw new ArgumentNullException(nameof(endpointBase));

            EndpointBase = new Uri(endpointBase);
            Token = token;

            // ServicePointManager settings are static, so this callback applies to connections
            // across the whole process, not just this client; it accepts a certificate only when
            // there are no policy errors.
            if (System.Configuration.ConfigurationManager.AppSettings["ModoConexionApi"] == "2") ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
            // Unless the process uses the system default, the protocol set is replaced with TLS
            // 1.2 alone; for example, Tls11 | Tls12 becomes Tls12.
            if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            _httpClient = new HttpClient();
        }

        public async Task<T> GetAsync<T>(Uri urlSolicitud, Dictionary<string, string> parametros = null, string bearerToken = "")
        {
            try
            {
                AgregarEncabezados(bearerToken, parametros);

                // ResponseHeadersRead returns once headers arrive, but the next line still reads
                // the whole body into a string.
                var response = await _httpClient.GetAsync(urlSolicitud, HttpCompletionOption.ResponseHeadersRead);
                var contenido = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    // Returns null when the body is not valid JSON for ApiException_M, so the
                    // null-conditional chain below falls through to the generic message.
                    ApiException_M apiException = GetApiException(contenido);
                    // Takes the first error whose message starts with the controlled-error prefix;
                    // any missing level in Datos.Model.Error.Errors yields null.
                    string excepcionPersonalizada = apiException?.Datos?.Model?.Error?.Errors?.FirstOrDefault(x => x.ErrorMessage.StartsWith("Error API controlado:"))?.ErrorMessage;

                    // For example, "Error API controlado: saldo insuficiente" is rethrown as
                    // ApplicationException "Error desde API: saldo insuficiente"; Replace rewrites
                    // every occurrence of the prefix, not just the leading one.
                    if (!string.IsNullOrWhiteSpace(excepcionPersonalizada))
                        throw new ApplicationException(excepcionPersonalizada.Replace("Error API controlado:", "Error desde API:"));
                    else
                        throw new Exception($"{response.ReasonPhrase}: {contenido}");
                }
                var result = JsonConvert.DeserializeObject<T>(contenido);
                return result;
            }
            catch (Exception generalException)
            {
                throw generalException;
            }
        }

        public async Task<T1> PostAsync<T1, T2>(Uri urlSolicitud, T2 modelo, Dictionary<string, string> parametros = null, string bearerToken = "")
        {
            try
            {
                AgregarEncabezados(bearerToken, parametros);

                var response = await _httpClient.PostAsync(urlSolicitud.ToString(), CrearContenidoHttp(modelo));
                var contenido = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    ApiException_M apiException = GetApiException(contenido);
                    string excepcionPersonalizada = apiException?.Datos?.Model?.Error?.Errors?.FirstOrDefault(x => x.ErrorMessage.StartsWith("Error API controlado:"))?.ErrorMessage;

                    if (!string.IsNullOrWhiteSpace(excepcionPersonalizada))
                        throw new ApplicationException(excepcionPersonalizada.Replace("Error API controlado:", "Error desde API:"));
                    else
                        throw new Exception($"{response.ReasonPhrase}: {contenido}");
                }

                var result = JsonConvert.DeserializeObject<T1>(contenido);
                return result;
            }
            catch (Exception generalException)
            {
                throw generalException;
            }
        }

        /// <summary>
        /// Sends the request with the given verb through the retry policy; entidad, when given, goes in the
        /// "Entidad" header (the calling API works on that entity's connection).
        /// </summary>
        public async Task<T1> EjecutarSolicitud<T1, T2>(HttpMethod metodo, Uri urlSolicitud, T2 modelo, string entidad, string bearerToken, PollyConfig pollyConfig)
        {
            // When entidad is null, no extra header is added, and an "Entidad" header left by an
            // earlier call on this client stays set.
            Dictionary<string, string> parametros = entidad == null ? null : new Dictionary<string, string> { { "Entidad", entidad } };
            // The retry policy re-runs the whole call each time, header setup included. Only GET
            // and PUT are matched; any other verb, DELETE included, is sent as POST.
            return await pollyConfig.PoliticaReintentos.ExecuteAsync(() =>
                metodo == HttpMethod.Get ? GetAsync<T1>(urlSolicitud, parametros, bearerToken)
                : metodo == HttpMethod.Put ? PutAsync<T1, T2>(urlSolicitud, modelo, parametros, bearerToken)
                : PostAsync<T1, T2>(urlSolicitud, modelo, parametros, bearerToken));
        }

        public async Task<T1> PutAsync<T1, T2>(Uri urlSolicitud, T2 modelo, Dictionary<string, string> parametros = null, string bearerToken = "")
        {
            try
            {
                AgregarEncabezados(bearerToken, parametros);

                // The model is serialized even when it is null, so the request body is the JSON
                // text for null.
                var response = await _httpClient.PutAsync(urlSolicitud.ToString(), CrearContenidoHttp(modelo));
                var contenido = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    ApiException_M apiException = GetApiException(contenido);
                    string excepcionPersonalizada = apiException?.Datos?.Model?.Error?.Errors?.FirstOrDefault(x => x.ErrorMessage.StartsWith("Error API controlado:"))?.ErrorMessage;

                    if (!string.IsNullOrWhiteSpace(excepcionPersonalizada))
                        throw new ApplicationException(excepcionPersonalizada.Replace("Error API controlado:", "Error desde API:"));
                    else
                        throw new Exception($"{response.ReasonPhrase}: {contenido}");
                }

                var result = JsonConvert.DeserializeObject<T1>(contenido);
                return result;
            }
            catch (Exception generalException)
            {
                throw generalException;
            }
        }

        public async Task<T> DeleteAsync<T>(Uri urlSolicitud, Dictionary<string, string> parametros = null, string bearerToken = "")
        {
            try
            {
                AgregarEncabezados(bearerToken, parametros);

                // Unlike GetAsync, this waits for the full response before returning.
                var response = await _httpClient.DeleteAsync(urlSolicitud);
                var contenido = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    ApiException_M apiException = GetApiException(contenido);
                    string excepcionPersonalizada = apiException?.Datos?.Model?.Error?.Errors?.FirstOrDefault(x => x.ErrorMessage.StartsWith("Error API controlado:"))?.ErrorMessage;

                    if (!string.IsNullOrWhiteSpace(excepcionPersonalizada))
                        throw new ApplicationException(excepcionPersonalizada.Replace("Error API controlado:", "Error desde API:"));
                    else
                        throw new Exception($"{response.ReasonPhrase}: {contenido}");
                }

                var result = JsonConvert.DeserializeObject<T>(contenido);
                return result;
            }
            catch (Exception generalException)
            {
                throw generalException;
            }
        }

        public Uri CrearUriSolicitud(string rutaRelativa = "", string cadenaConsulta = "")
        {
            var endpointFinal = new Uri(EndpointBase, rutaRelativa);
            var uriBuilder = new UriBuilder(endpointFinal);
            // Overwrites any query that came with rutaRelativa; an empty cadenaConsulta leaves the
            // address with no query.
            uriBuilder.Query = cadenaConsulta;

            return uriBuilder.Uri;
        }

        private HttpContent CrearContenidoHttp<T>(T modelo)
        {
            var cuerpoSolicitud = JsonConvert.SerializeObject(modelo);
            var contenidoHttp = new StringContent(cuerpoSolicitud, Encoding.UTF8, "application/json");
            return contenidoHttp;
        }

        private void AgregarEncabezados(string bearerToken = "", Dictionary<string, string> parametros = null)
        {
            // An empty or null argument falls back to the constructor token. If both are empty,
            // the Authorization header keeps whatever value an earlier call set.
            bearerToken = string.IsNullOrEmpty(bearerToken) ? Token : bearerToken;

            if (!string.IsNullOrEmpty(bearerToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization =
                    new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", bearerToken);
            }

            if (parametros != null)
            {
                foreach (KeyValuePair<string, string> parametro in parametros)
                {
                    // Remove comes first because Add would append a second value under the same
                    // header name instead of replacing it.
                    _httpClient.DefaultRequestHeaders.Remove(parametro.Key);
                    _httpClient.DefaultRequestHeaders.Add(parametro.Key, parametro.Value);
                }
            }
        }

        private ApiException_M GetApiException(string datos)
        {
            try
            {
                return JsonConvert.DeserializeObject<ApiException_M>(datos);
            }
            catch
            {
                // Any deserialization failure is treated as "no structured error", leaving the raw
                // body for the caller's fallback message.
                return null;
            }
        }

        /// <summary>
        /// Nested in the client class, so outside code refers to it as
        /// ClienteHttpGeneral.EnumCausaRetiroHosvital; its values are numbered explicitly from 0 to
        /// 21.
        /// </summary>
        public enum EnumCausaRetiroHosvital
        {
            NoAplica = 0,
            Voluntario = 1,
            TerminacionContrato = 2,
            Insubsistencia = 3,
            RetiroForzosoEdad = 4,
            Fallecimiento = 5,
            TerminacionProvicionalidad = 6,
            DestitucionPorSancion = 7,
            Historico = 8,
            PensionInvalidez= 9,
            TrasladoNombramiento=10,
            TrasladoSecretaria=11,
            TrasladoSecretariaRetiroDefinitivo=12,
            NoSuperoPeriodoPrueba=13,
            Inhabilidad=14,
            ConcursoMaternVacDef=15,
            TrasladoConcurso=16,
            AbandonoCargo=17,
            SupresiónCargo=18,
            RevocatoriaNombramiento=19,
            CondenaPorDelito=20,
            TerminaciónPeriodoPrueba=21
        }

        /// <summary>
        /// Also nested in the client class; its numbering starts at 1 and has no zero member.
        /// </summary>
        public enum EnumServicioHosvital
        {
            Afiliacion = 1,
            Actualizacion = 2,
            Retiro = 3,
            Traslado = 4,
            Escolaridad = 5,
            Reintegro = 6,
            Cambio_Beneficiarios = 7,
            Cambio_Tipo_Afiliado = 8,
            Proteccion_Laboral = 9
        }
    }
}
