/*
 * Holds retry settings and builds a Polly async retry policy from them.
 */
using Polly;
using Polly.Retry;
using System;

namespace FendaNo.Comun
{
    public class PollyConfig
    {
        public int IntentosMaximos { get; set; }
        public int TiempoEspera { get; set; }

        public AsyncRetryPolicy PoliticaReintentos { get; set; }

        public static AsyncRetryPolicy ObtenerPoliticaReintentos(int intentosMaximos, int tiempoEspera)
        {
            // Retries after any exception, up to intentosMaximos extra attempts, waiting
            // tiempoEspera seconds every time.
            return Policy.Handle<Exception>().WaitAndRetryAsync(intentosMaximos, espera => TimeSpan.FromSeconds(tiempoEspera));
        }

    }
}
