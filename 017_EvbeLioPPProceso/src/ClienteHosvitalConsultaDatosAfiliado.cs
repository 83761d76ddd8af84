/*
 * Sends an affiliate data query, made of a document number and a document type id, to a relative
 * route. Any failing attempt is retried through the Polly policy that the constructor writes into
 * the shared PollyConfig.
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
    public class ClienteHosvitalConsultaDatosAfiliado
    {
        private readonly ClienteHttpGeneral _clienteGeneralHttp;
        private readonly PollyConfig _pollyConfig;

        public ClienteHosvitalConsultaDatosAfiliado(string url, PollyConfig pollyConfig, string token = "")
        {
            _clienteGeneralHttp = new ClienteHttpGeneral(url, token);
            _pollyConfig = pollyConfig;
            _pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
        }
        /// <summary>
        /// Same fixed-delay policy as the other clients: intentosMaximos retries after the first
        /// try, each tiempoEspera seconds apart.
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
        /// Besides the token given to the constructor, this call forwards its own token argument,
        /// empty by default, to PostAsync.
        /// </summary>
        public async Task<RespuestaCliente<object>>
            NovedadConsultaDatosAfiliado(ConsultaDatosAfiliado consultaDatosAfiliado, string rutaRelativa, Dictionary<string, string> parametros = null, string token = "")
        {
            Uri solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(System.Globalization.CultureInfo.InvariantCulture, rutaRelativa)); ;
            // Only DocumentNumber and DocumentTypeId are copied into the request body.
            ConsultaDatosAfiliado consultaInfDatosAfiliado = new ConsultaDatosAfiliado()
            {
                DocumentNumber = consultaDatosAfiliado.DocumentNumber,
                DocumentTypeId = consultaDatosAfiliado.DocumentTypeId
            };
            // The body and URL are built once, before the policy runs, so every retry resends them
            // unchanged.
            return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            {
                return await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, ConsultaDatosAfiliado>(solicitudUrl, consultaInfDatosAfiliado, parametros, token);
            });
        }
    }
}
