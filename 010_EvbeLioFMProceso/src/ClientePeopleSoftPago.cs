/*
 * Sends a PagoPrestacion as an HTTP POST and returns the parsed RespuestaPagoPrestacion, retrying
 * through a Polly policy. The constructor builds that retry policy and stores it on the given
 * PollyConfig, and ReportarPagoPrestacion reads it back from there. Before sending, an AppSettings
 * switch can write the request JSON to a file named after INVOICE_ID.
 */
using Newtonsoft.Json;
using Polly;
using Polly.Retry;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.PE.Modelo.PeopleSoft;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace EvbeLio.FM.Proceso
{
    public class ClientePeopleSoftPago
    {
        private readonly ClienteHttpGeneral _clienteGeneralHttp;
        private readonly PollyConfig _pollyConfig;
        
        public ClientePeopleSoftPago(string url, PollyConfig pollyConfig, string token = "")
        {
            _clienteGeneralHttp = new ClienteHttpGeneral(url, token);
            _pollyConfig = pollyConfig;
            // The policy is stored on the PollyConfig object passed in, not on a private copy, so
            // other code holding that same object sees this policy.
            _pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
        }

        /// <summary>
        /// Se encarga de crear la política de reintentos.
        /// </summary>
        /// <param name="intentosMaximos"></param>
        /// <param name="tiempoEspera"></param>
        /// <returns></returns>
        public AsyncRetryPolicy ObtenerPoliticaReintentos(int intentosMaximos, int tiempoEspera)
        {
            // Handles every exception type and waits the same fixed number of seconds before each
            // retry. For example, intentosMaximos 3 and tiempoEspera 5 give up to four attempts in
            // total, 5 s apart. If all of them fail, the last exception surfaces to the caller.
            return Policy
               .Handle<Exception>()
               .WaitAndRetryAsync(
                   intentosMaximos,
                   espera => TimeSpan.FromSeconds(tiempoEspera)
               );
        }

        /// <summary>
        /// Notifica un pago de prestación.
        /// </summary>
        /// <param name="pagoPrestacion">El pago de la prestación.</param>
        /// <param name="rutaRelativa">La ruta de la solicitud.</param>
        /// <param name="parametros">Los parámetros opcionales de la solicitud.</param>
        /// <returns>Los datos de la respuesta del servidor.</returns>
        public async Task<RespuestaPagoPrestacion> ReportarPagoPrestacion (
            PagoPrestacion pagoPrestacion,
            string rutaRelativa,
            Dictionary<string, string> parametros = null)
        {
            // Only the exact value "S" turns the disk copy on; a missing key reads as null and
            // skips it.
            bool guardarJson = ConfigurationManager.AppSettings["GuardarJson"] == "S";
            if (guardarJson)
            {
                string json = JsonConvert.SerializeObject(pagoPrestacion);
                var stringContent = new StringContent(json, Encoding.UTF8, "application/json");
                var content = await stringContent.ReadAsStringAsync();
                string ruta = ConfigurationManager.AppSettings["RutaJson"] ;
                // The file is INVOICE_ID plus .json under RutaJson. StreamWriter replaces an
                // existing file of that name, so a repeated invoice keeps only the latest payload.
                using (StreamWriter sw = new StreamWriter(Path.Combine(ruta, pagoPrestacion.INVOICE_ID+".json")))
                {
                    sw.Write(content);
                }
            }

            // The URI is built once, outside the retry, so every attempt posts to the same
            // address.
            Uri solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud (
                string.Format (CultureInfo.InvariantCulture, rutaRelativa),
                "");

            // The whole POST runs inside the retry policy, and each retry resends the same
            // pagoPrestacion and parametros.
            return await _pollyConfig.PoliticaReintentos.ExecuteAsync (async () =>
            {
                return await _clienteGeneralHttp.PostAsync<RespuestaPagoPrestacion, PagoPrestacion> (
                    solicitudUrl,
                    pagoPrestacion,
                    parametros,
                    "");
            });
        }
    }
}
