/*
 * Logs in against an authentication service. The constructor builds a ClienteHttpGeneral in
 * authentication mode with no token. IniciarSesion builds the request URI from the relative route,
 * then posts the credentials through the Polly retry policy and returns the service's wrapped
 * string response.
 */
using FendaNo.Comun;
using FendaNo.Proceso.ClienteHttp.Hosvital.Modelos;
using Polly;

namespace FendaNo.Proceso.ClienteHttp
{
    public class ClienteHttpAutenticacion
    {
        private readonly ClienteHttpGeneral _clienteHttpGeneral;
        private readonly PollyConfig _pollyConfig;

        public ClienteHttpAutenticacion(
            string url,
            PollyConfig pollyConfig)
        {
            _clienteHttpGeneral = new ClienteHttpGeneral(url, "", EnumModoConexionApi.SERVICIO_AUTENTICACION);
            _pollyConfig = pollyConfig;
        }

        public async Task<RespuestaCliente<string>> IniciarSesion(CredencialesHosvital credenciales, string rutaRelativa)
        {
            var url = _clienteHttpGeneral.CrearUriSolicitud(string.Format(rutaRelativa), "");

            // Each retry posts the same url and credentials again. The URI is built once, outside
            // the lambda, so retries reuse it.
            return await _pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            {
                return await _clienteHttpGeneral.PostAsync<RespuestaCliente<string>, CredencialesHosvital>(
                    url, credenciales, bearerToken: "");
            });
        }
    }
}
