/*
 * Wraps a single HttpClient to send GET, POST and PUT requests whose bodies are JSON, and turns
 * the response text into a typed object with Json.NET. Each request method first calls
 * AgregarEncabezados, which writes the bearer token and any extra headers into the client's
 * default headers. Those headers therefore stay on this instance and apply to every later request
 * until they are overwritten. CrearUriSolicitud builds request addresses from the base endpoint
 * given to the constructor. The standard methods try to pull a prefixed error message out of a
 * failed response, while the HumanoAPI variants first strip escaping from the body.
 */
using FendaNo.Comun;
using FendaNo.Modelo.HG;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace FendaNo.Proceso.ClienteHttp
{
    public class ClienteHttpGeneral
    {
        #region Propiedades privadas

        /// <summary>
        /// Created once per instance and reused by every request method, so its
        /// DefaultRequestHeaders carry state from one call to the next.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Read only by CrearUriSolicitud; the request methods take a full Uri and never consult
        /// it.
        /// </summary>
        private Uri EndpointBase { get; set; }
        /// <summary>
        /// Default bearer token, used whenever a call passes an empty one.
        /// </summary>
        private string Token { get; set; }
        #endregion

        #region "Constructor"
        /// <summary>
        /// A null endpointBase throws at once; a malformed one throws from the Uri constructor. The
        /// modoConexionApi argument is accepted but not read here.
        /// </summary>
        public ClienteHttpGeneral(string endpointBase, string token = "", EnumModoConexionApi modoConexionApi = EnumModoConexionApi.Seguro)
        {
            if (endpointBase == null)
                throw new ArgumentNullException("endpointBase");

            // ServicePointManager.SecurityProtocol is static, so this changes the setting for the
            // whole process, not just this client.
            if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault) ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            EndpointBase = new Uri(endpointBase);
            Token = token;
            _httpClient = new HttpClient();
        }

        #endregion

        #region "Métodos HTTP"

        /// <summary>
        /// The body is read as text before the status is checked, so the error path can inspect it.
        /// </summary>
        public async Task<T> GetAsync<T>(Uri urlSolicitud, Dictionary<string, string>? parametros = null, string bearerToken = "")
        {

            #region "Encabezados"
            AgregarEncabezados(bearerToken, parametros);
            #endregion

            // Realizar la solicitud y obtener la respuesta del servidor
            var respuesta = await _httpClient.GetAsync(urlSolicitud, HttpCompletionOption.ResponseHeadersRead);

            // Leer el contenido de la respuesta (JSON)
            string datosRespuesta = await respuesta.Content.ReadAsStringAsync();
            // On failure the body is parsed as ApiException_M, and the first error starting with
            // the prefix "Error API controlado:" is rethrown as an ApplicationException with that
            // prefix replaced by "Error desde API:".
            if (!respuesta.IsSuccessStatusCode)
            {
                ApiException_M respuestaError = JsonConvert.DeserializeObject<ApiException_M>(datosRespuesta);
                var mensajeError = respuestaError?.Datos?.Model?.Error?.Errors?.FirstOrDefault(x => x.ErrorMessage.StartsWith("Error API controlado:"))?.ErrorMessage;

                if (!String.IsNullOrWhiteSpace(mensajeError))
                    throw new ApplicationException(mensajeError.Replace("Error API controlado:", "Error desde API:"));
                // Reached when no prefixed message is found; the exception carries the reason
                // phrase and the raw body.
                throw new Exception($"Respuesta: {respuesta.ReasonPhrase}, Contenido: {datosRespuesta}");
            }
            var respuestaEstado = JsonConvert.DeserializeObject<T>(datosRespuesta);
            return respuestaEstado;
        }

        /// <summary>
        /// Meant for responses whose JSON arrives as an escaped string. Failures never use the
        /// ApiException_M parsing; they only throw a generic Exception.
        /// </summary>
        public async Task<T> GetAsyncHumanoAPI<T>(Uri urlSolicitud, Dictionary<string, string>? parametros = null, string bearerToken = "")
        {

            #region "Encabezados"
            AgregarEncabezados(bearerToken, parametros);
            #endregion

            // Realizar la solicitud y obtener la respuesta del servidor
            var respuesta = await _httpClient.GetAsync(urlSolicitud, HttpCompletionOption.ResponseHeadersRead);

            // Leer el contenido de la respuesta (JSON)
            string datosRespuesta = await respuesta.Content.ReadAsStringAsync();
            // Removes every backslash. For example, the raw body "{\"a\":1}" becomes "{"a":1}",
            // and the next step trims the outer quotes to {"a":1}.
            datosRespuesta = Regex.Replace(datosRespuesta, @"\\", "");
            // Drops the first and last characters whenever the text starts with a quote, without
            // checking that it also ends with one.
            if (!String.IsNullOrWhiteSpace(datosRespuesta) && datosRespuesta.StartsWith("\""))
                datosRespuesta = datosRespuesta.Substring(1, datosRespuesta.Length - 2);

            // The status is checked only after the cleanup, so the exception shows the cleaned
            // text rather than the raw body.
            if (!respuesta.IsSuccessStatusCode)
            {
                throw new Exception($"Respuesta: {respuesta.ReasonPhrase}, Contenido: {datosRespuesta}");
            }
            var respuestaEstado = JsonConvert.DeserializeObject<T>(datosRespuesta);
            return respuestaEstado;
        }

        /// <summary>
        /// T2 is the model serialized as the JSON body and T1 is the type the response is read
        /// into. Errors follow the same path as GetAsync.
        /// </summary>
        public async Task<T1> PostAsync<T1, T2>(Uri urlSolicitud, T2 modelo, Dictionary<string, string>? parametros = null, string bearerToken = "")
        {

            #region "Encabezados"
            AgregarEncabezados(bearerToken, parametros);
            #endregion

            var respuesta = await _httpClient.PostAsync(urlSolicitud.ToString(), this.CrearContenidoHttp<T2>(modelo));

            // Leer el contenido de la respuesta (JSON)
            string datosRespuesta = await respuesta.Content.ReadAsStringAsync();

            if (!respuesta.IsSuccessStatusCode)
            {
                ApiException_M respuestaError = JsonConvert.DeserializeObject<ApiException_M>(datosRespuesta);
                var mensajeError = respuestaError?.Datos?.Model?.Error?.Errors?.FirstOrDefault(x => x.ErrorMessage.StartsWith("Error API controlado:"))?.ErrorMessage;

                if (!String.IsNullOrWhiteSpace(mensajeError))
                    throw new ApplicationException(mensajeError.Replace("Error API controlado:", "Error desde API:"));
                throw new Exception($"Respuesta: {respuesta.ReasonPhrase}, Contenido: {datosRespuesta}");
            }
            var respuestaEstado = JsonConvert.DeserializeObject<T1>(datosRespuesta);
            return respuestaEstado;
        }

        /// <summary>
        /// Works like GetAsyncHumanoAPI: backslashes and outer quotes are stripped before the
        /// status check, and failures throw a generic Exception.
        /// </summary>
        public async Task<T1> PostAsyncHumanoAPI<T1, T2>(Uri urlSolicitud, T2 modelo, Dictionary<string, string>? parametros = null, string bearerToken = "")
        {

            #region "Encabezados"
            AgregarEncabezados(bearerToken, parametros);
            #endregion

            var respuesta = await _httpClient.PostAsync(urlSolicitud.ToString(), this.CrearContenidoHttp<T2>(modelo));

            // Leer el contenido de la respuesta (JSON)
            string datosRespuesta = await respuesta.Content.ReadAsStringAsync();
            datosRespuesta = Regex.Replace(datosRespuesta, @"\\", "");
            if (!String.IsNullOrWhiteSpace(datosRespuesta) && datosRespuesta.StartsWith("\""))
                datosRespuesta = datosRespuesta.Substring(1, datosRespuesta.Length - 2);

            if (!respuesta.IsSuccessStatusCode)
            {
                throw new Exception($"Respuesta: {respuesta.ReasonPhrase}, Contenido: {datosRespuesta}");
            }
            var respuestaEstado = JsonConvert.DeserializeObject<T1>(datosRespuesta);
            return respuestaEstado;
        }
        /// <summary>
        /// Same flow as PostAsync but uses PUT.
        /// </summary>
        public async Task<T1> PutAsync<T1, T2>(Uri urlSolicitud, T2 modelo, Dictionary<string, string>? parametros = null, string bearerToken = "")
        {

            #region "Encabezados"
            AgregarEncabezados(bearerToken, parametros);
            #endregion

            var respuesta = await _httpClient.PutAsync(urlSolicitud.ToString(), this.CrearContenidoHttp<T2>(modelo));

            // Leer el contenido de la respuesta (JSON)
            string datosRespuesta = await respuesta.Content.ReadAsStringAsync();

            if (!respuesta.IsSuccessStatusCode)
            {
                ApiException_M respuestaError = JsonConvert.DeserializeObject<ApiException_M>(datosRespuesta);
                var mensajeError = respuestaError?.Datos?.Model?.Error?.Errors?.FirstOrDefault(x => x.ErrorMessage.StartsWith("Error API controlado:"))?.ErrorMessage;

                if (!String.IsNullOrWhiteSpace(mensajeError))
                    throw new ApplicationException(mensajeError.Replace("Error API controlado:", "Error desde API:"));
                throw new Exception($"Respuesta: {respuesta.ReasonPhrase}, Contenido: {datosRespuesta}");
            }
            var respuestaEstado = JsonConvert.DeserializeObject<T1>(datosRespuesta);
            return respuestaEstado;
        }
        #endregion

        #region "Métodos auxiliares"

        public Uri CrearUriSolicitud(string rutaRelativa = "", string cadenaConsulta = "")
        {

            var uri = new Uri(EndpointBase, rutaRelativa);
            var uriBuilder = new UriBuilder(uri);
            // Replaces any query that came in rutaRelativa; an empty cadenaConsulta leaves the
            // address with no query.
            uriBuilder.Query = cadenaConsulta;
            return uriBuilder.Uri;
        }

        private HttpContent CrearContenidoHttp<T>(T modelo)
        {
            var jsonContent = JsonConvert.SerializeObject(modelo);
            // Serializes the model with Json.NET's default settings and sends it as UTF-8
            // application/json.
            return new StringContent(jsonContent, Encoding.UTF8, "application/json");
        }

        private void AgregarEncabezados(string bearerToken = "", Dictionary<string, string>? parametros = null)
        {
            // A non-empty bearerToken argument wins over Token. If both are empty, the existing
            // Authorization header is not cleared and remains from any earlier call.
            bearerToken = string.IsNullOrEmpty(bearerToken) ? this.Token : bearerToken;
            if (!string.IsNullOrEmpty(bearerToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);
            }
            if (parametros != null)
            {
                foreach (var parametro in parametros)
                {
                    // Removing before adding makes a repeated key replace its earlier value
                    // instead of collecting several values.
                    _httpClient.DefaultRequestHeaders.Remove(parametro.Key);
                    _httpClient.DefaultRequestHeaders.Add(parametro.Key, parametro.Value);
                }
            }
        }

        #endregion
    }
}
