/*
 * Posts one retirement or reinstatement record to a relative route. Failures are retried through
 * the Polly policy that the constructor stores in the given PollyConfig, replacing any policy that
 * config already held.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using Newtonsoft.Json;
using Polly;
using Polly.Retry;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace EvbeLio.PP.Proceso
{
    public class ClienteHosvitalRetiroReintegro
    {
        private readonly ClienteHttpGeneral _clienteGeneralHttp;
        private readonly PollyConfig _pollyConfig;

        public ClienteHosvitalRetiroReintegro(string url, PollyConfig pollyConfig, string token = "")
        {
            _clienteGeneralHttp = new ClienteHttpGeneral(url, token);
            _pollyConfig = pollyConfig;
            _pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
        }
        /// <summary>
        /// Any exception triggers a retry. The lambda ignores the attempt number, so every wait is
        /// the same tiempoEspera seconds.
        /// </summary>
        public AsyncRetryPolicy ObtenerPoliticaReintentos(int intentosMaximos, int tiempoEspera)
        {
            return Policy.Handle<Exception>()
                .WaitAndRetryAsync(
                    intentosMaximos,
                    espera => TimeSpan.FromSeconds(tiempoEspera)
                );
        }
        /// <summary>
        /// parametros may be null and is passed through as given.
        /// </summary>
        public async Task<RespuestaCliente<object>>
            NovedadRetiroReintegro(NovedadRetiroReintegro novedadRetiroReintegro, string rutaRelativa, Dictionary<string, string> parametros = null)
        {           
            Uri solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(System.Globalization.CultureInfo.InvariantCulture, rutaRelativa)); ;
            // The single record is wrapped in a one-element list, so the request body is a
            // collection holding one item rather than the item itself.
            List<NovedadRetiroReintegro> novedadRetiroReintegroLista = new List<NovedadRetiroReintegro>() { novedadRetiroReintegro };
            // Each retry resends the same list and parameters.
            return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            {
                return await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, List<NovedadRetiroReintegro>>(solicitudUrl, novedadRetiroReintegroLista, parametros);
            });
        }
    }
}
