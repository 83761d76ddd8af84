/*
 * Posts one IPS transfer to a relative route with the same retry setup as the other clients: the
 * constructor builds the HTTP client and stores a fixed-delay Polly policy in the given
 * PollyConfig.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Polly;
using Polly.Retry;

namespace EvbeLio.PP.Proceso
{
    public class ClienteHosvitalTrasladoIPS
    {
        private readonly ClienteHttpGeneral _clienteGeneralHttp;
        private readonly PollyConfig _pollyConfig;

        public ClienteHosvitalTrasladoIPS(string url, PollyConfig pollyConfig, string token = "")
        {
            _clienteGeneralHttp = new ClienteHttpGeneral(url, token);
            _pollyConfig = pollyConfig;
            _pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
        }
        /// <summary>
        /// For example, intentosMaximos 2 and tiempoEspera 5 allow three attempts with five seconds
        /// between them.
        /// </summary>
        public AsyncRetryPolicy ObtenerPoliticaReintentos(int intentosMaximos, int tiempoEspera)
        {
            return Policy.Handle<Exception>()
                .WaitAndRetryAsync(
                    intentosMaximos,
                    espera => TimeSpan.FromSeconds(tiempoEspera)
                );
        }

        public async Task<RespuestaCliente<object>>
            NovedadTrasladoIPS(TrasladoIPS trasladoIPS, string rutaRelativa, Dictionary<string, string> parametros = null)
        {
            Uri solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(System.Globalization.CultureInfo.InvariantCulture, rutaRelativa)); ;
            // The transfer is sent inside a one-element list, so the body is a collection, not a
            // single object.
            List<TrasladoIPS> TrasladoIPSLista = new List<TrasladoIPS>() { trasladoIPS };
            // Once the retries run out, the last exception propagates to the caller.
            return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            {
                return await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, List<TrasladoIPS>>(solicitudUrl, TrasladoIPSLista, parametros);
            });
        }
    }
}
