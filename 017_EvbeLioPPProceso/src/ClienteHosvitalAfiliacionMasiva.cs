/*
 * Posts one affiliation payload to a remote service, retrying the call through a Polly policy. The
 * constructor creates the HTTP client and overwrites PoliticaReintentos on the supplied
 * PollyConfig, so a config shared with another client keeps whichever policy was assigned last.
 * AfiliacionMasiva resolves the URI before retrying, so only the POST itself is repeated.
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
    public class ClienteHosvitalAfiliacionMasiva
    {
        private readonly ClienteHttpGeneral _clienteGeneralHttp;
        private readonly PollyConfig _pollyConfig;

        public ClienteHosvitalAfiliacionMasiva(string url, PollyConfig pollyConfig, string token = "")
        {
            _clienteGeneralHttp = new ClienteHttpGeneral(url, token);
            _pollyConfig = pollyConfig;
            _pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
        }

        /// <summary>
        /// The delay is a constant tiempoEspera seconds, the same for every retry; intentosMaximos
        /// of 0 means a single attempt and any failure propagates to the caller.
        /// </summary>
        public AsyncRetryPolicy ObtenerPoliticaReintentos(int intentosMaximos, int tiempoEspera)
            => Policy.Handle<Exception>().WaitAndRetryAsync(intentosMaximos, espera => TimeSpan.FromSeconds(tiempoEspera));

        public async Task<RespuestaCliente<object>> AfiliacionMasiva(InformacionAfiliacion informacionAfiliacion, string rutaRelativa, Dictionary<string, string> parametros = null)
        {
            var solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, rutaRelativa), string.Empty);
            // The payload is sent as a one-element list.
            var informacionAfiliacionLista = new List<InformacionAfiliacion>() { informacionAfiliacion };

            return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            {
                var respuestaApi = await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, List<InformacionAfiliacion>>(solicitudUrl, informacionAfiliacionLista, parametros, string.Empty);

                return respuestaApi;
            });
        }
    }
}
