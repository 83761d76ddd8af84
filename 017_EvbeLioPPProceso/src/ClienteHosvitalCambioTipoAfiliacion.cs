/*
 * Posts an affiliation type change to a relative route on the configured base URL and retries
 * failures through a Polly policy. The constructor builds the HTTP client with the URL and token.
 * It then writes a new retry policy into the PollyConfig it receives, so every holder of that same
 * PollyConfig instance uses this policy from then on.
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
    public class ClienteHosvitalCambioTipoAfiliacion
    {
        private readonly ClienteHttpGeneral _clienteGeneralHttp;
        private readonly PollyConfig _pollyConfig;

        public ClienteHosvitalCambioTipoAfiliacion(string url, PollyConfig pollyConfig, string token = "")
        {
            _clienteGeneralHttp = new ClienteHttpGeneral(url, token);
            _pollyConfig = pollyConfig;
            _pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
        }
        /// <summary>
        /// Retries on any exception with a fixed pause. For example, intentosMaximos 3 and
        /// tiempoEspera 2 give up to four attempts two seconds apart, after which the last
        /// exception reaches the caller.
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
            NovedadCambioTipoAfiliacion(CambioTipoAfiliacion cambioTipoAfiliado, string rutaRelativa, Dictionary<string, string> parametros = null)
        {
            // With no format arguments the route comes back unchanged, but a route containing
            // braces would make string.Format throw.
            Uri solicitudUrl = _clienteGeneralHttp.CrearUriSolicitud(string.Format(System.Globalization.CultureInfo.InvariantCulture, rutaRelativa)); ;
            // Sends a copy rather than the caller's object, replacing a null or whitespace folio
            // number with an empty string.
            CambioTipoAfiliacion cambioTipoAfiliadoLista = new CambioTipoAfiliacion()
            {
                AffiliateType = cambioTipoAfiliado.AffiliateType,
                DocumentNumber = cambioTipoAfiliado.DocumentNumber,
                DocumentType = cambioTipoAfiliado.DocumentType,
                NewAffiliateType = cambioTipoAfiliado.NewAffiliateType,
                DocumentNumberCotCode = cambioTipoAfiliado.DocumentNumberCotCode,
                DocumentTypeCotCode = cambioTipoAfiliado.DocumentTypeCotCode,
                RelationshipCode = cambioTipoAfiliado.RelationshipCode,
                JudicialOrder = cambioTipoAfiliado.JudicialOrder,
                FolioNumber = string.IsNullOrWhiteSpace(cambioTipoAfiliado.FolioNumber) ? string.Empty : cambioTipoAfiliado.FolioNumber,
                EmmisionDate = cambioTipoAfiliado.EmmisionDate,
                PossessionDate = cambioTipoAfiliado.PossessionDate,
                TownWorksCode = cambioTipoAfiliado.TownWorksCode,
                ScaleGradeCode = cambioTipoAfiliado.ScaleGradeCode
            };
            // Every attempt posts the same URL, body and query parameters.
            return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            {
                return await _clienteGeneralHttp.PostAsync<RespuestaCliente<object>, CambioTipoAfiliacion>(solicitudUrl, cambioTipoAfiliadoLista, parametros);
            });
        }
    }
}
