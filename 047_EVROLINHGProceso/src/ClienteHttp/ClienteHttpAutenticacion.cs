/*
 * Logs in to an authentication endpoint by posting application credentials to a relative path
 * under the base url, retrying any failure through the Polly policy the constructor builds. One
 * login method returns the RespuestaCliente envelope and the other the access_token form.
 */
using Polly;
using Polly.Retry;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace EVROLIN.HG.Proceso.ClienteHttp
{
    public class ClienteHttpAutenticacion
    {
        private readonly ClienteHttpGeneral _clienteHttpGeneral;
        private readonly PollyConfig _pollyConfig;
        public ClienteHttpAutenticacion(string url, PollyConfig pollyConfig)
        {
            _clienteHttpGeneral = new ClienteHttpGeneral(url);
            _pollyConfig = pollyConfig;
            // Overwrites any policy already on the caller's PollyConfig object, which this
            // instance keeps and uses on every login; IntentosMaximos and TiempoEspera must be set
            // before construction.
            pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
        }

        public AsyncRetryPolicy ObtenerPoliticaReintentos(int intentosMaximos, int tiempoEspera)
        {
            return Policy
                .Handle<Exception>()
                .WaitAndRetryAsync(intentosMaximos, espera => TimeSpan.FromSeconds(tiempoEspera));
        }

        public async Task<RespuestaCliente<string>> IniciarSesion(CredencialesHosvital credenciales, string rutaRelativa)
        {
            // rutaRelativa is used as a format string with no arguments, so braces in it must be
            // doubled.
            var url = _clienteHttpGeneral.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, rutaRelativa));
            return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            {
                return await _clienteHttpGeneral.PostAsync<RespuestaCliente<string>, CredencialesHosvital>(url, credenciales);
            });
        }

        public async Task<RespuestaClienteConsulta<string>> IniciarSesionConsultaDatos(CredencialesHosvitalConsulta credenciales, string rutaRelativa)
        {
            var url = _clienteHttpGeneral.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, rutaRelativa));
            return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            {
                return await _clienteHttpGeneral.PostAsync<RespuestaClienteConsulta<string>, CredencialesHosvitalConsulta>(url, credenciales);
            });
        }
    }
}
