/*
 * Holds retry settings and the Polly policy that the HTTP clients run requests through.
 */
using Polly;
using Polly.Retry;
using System;

namespace EVROLIN.HG.Proceso.ClienteHttp
{
    public class ClienteHttpConfig
    {
        public PollyConfig PollyConfig { get; set; }

    }

    public class PollyConfig
    {
        public int IntentosMaximos { get; set; }
        public int TiempoEspera { get; set; }
        public AsyncRetryPolicy PoliticaReintentos { get; set; }

        /// <summary>
        /// Only builds and returns a policy; PoliticaReintentos stays null until a caller assigns
        /// it.
        /// </summary>
        public AsyncRetryPolicy ObtenerPoliticaReintentos(int intentosMaximos, int tiempoEspera)
        {
            return Policy
                .Handle<Exception>()
                .WaitAndRetryAsync(intentosMaximos, espera => TimeSpan.FromSeconds(tiempoEspera));
        }

    }
}
