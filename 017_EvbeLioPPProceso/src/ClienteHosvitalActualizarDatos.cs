/*
 * Sends one basic-data update record to a remote service as an HTTP POST wrapped in a Polly retry
 * policy. The constructor builds the HTTP client from the URL and token, then writes a new policy
 * into the PollyConfig it was given, so every other holder of that same object sees the change.
 * ActualizarDatosBasicos builds the URI once and reuses it on every attempt.
 */
using Polly;
using Polly.Retry;
using EVROLIN.HG.Proceso.ClienteHttp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace EvbeLio.PP.Proceso
{
    public class ClienteHosvitalActualizarDatos
    {
        private readonly ClienteHttpGeneral _clienteGeneralHttp;
        private readonly PollyConfig _pollyConfig;

        public ClienteHosvitalActualizarDatos(string url, PollyConfig pollyConfig, string token = "")
        {
            _clienteGeneralHttp = new ClienteHttpGeneral(url, token);
            _pollyConfig = pollyConfig;
            _pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
        }

        /// <summary>
        /// Any exception triggers a retry, up to intentosMaximos retries, each after the same
        /// tiempoEspera seconds because the attempt number is ignored; with 3 and 2 that is at most
        /// four calls, two seconds apart.
        /// </summary>
        public AsyncRetryPolicy ObtenerPoliticaReintentos(int intentosMaximos, int tiempoEspera)
            => Policy.Handle<Exception>().WaitAndRetryAsync(intentosMaximos, espera => TimeSpan.FromSeconds(tiempoEspera));

        public async Task<RespuestaCliente<object>> ActualizarDatosBasicos(ActualizarDatosBasicos beneficiarioNovedad, string rutaRelativa, Dictionary<string, string> parametros = null)
        {
            var solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, rutaRelativa), string.Empty);
            // The POST body is a list holding only this one record, not the bare record.
            var beneficiarioNovedadLista = new List<ActualizarDatosBasicos>() { beneficiarioNovedad };

            return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            {
                var respuestaApi = await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, List<ActualizarDatosBasicos>>(solicitudUrl, beneficiarioNovedadLista, parametros, string.Empty);

                return respuestaApi;
            });
        }
    }
}
