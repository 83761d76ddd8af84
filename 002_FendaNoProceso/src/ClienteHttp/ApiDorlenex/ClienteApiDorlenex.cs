using FendaNo.BD;
using System;
using System.Collections.Generic;
using FendaNo.Comun;
using System.Threading.Tasks;
using Polly;
using FendaNo.Comun.Enums;
using System.Globalization;

namespace FendaNo.Proceso.ClienteHttp.ApiDorlenex
{
    public class ClienteApiDorlenex
    {
        /// <summary>
        /// Instancia del cliente http general
        /// </summary>
        private readonly ClienteHttpGeneral _clienteGeneralHttp;

        /// <summary>
        /// Configuración de Polly de tipo <see cref="PollyConfig"/>
        /// </summary>
        private readonly PollyConfig _pollyConfig;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="url">Url base de la api </param>
        /// <param name="pollyConfig">Config de Polly <see cref="PollyConfig"/></param>
        /// <param name="token">Token de acceso </param>
        /// <param name="modoConexionApi">Si usa conexión de API 2.0 o versión anterior, u otro endpoint</param>
        public ClienteApiDorlenex(string url, PollyConfig pollyConfig, string token = "", EnumModoConexionApi modoConexionApi = EnumModoConexionApi.Version2)
        {
            _clienteGeneralHttp = new ClienteHttpGeneral(url, token, modoConexionApi);
            _pollyConfig = pollyConfig;
        }

        /// <summary>
        /// Reads the endpoint path from configuration key `configuracion`. A missing or blank value
        /// throws ApplicationException before any call is made.
        /// </summary>
        public static async Task<T1> ConsumirApiConfigurada<T1, T2>(MetodosHttpEnum method, T2 solicitud, Motor motor, string url, string configuracion, Dictionary<string, string> parametros = null, string cadenaConsulta = "")
        {
            string apiUri = motor.LeerConfiguracion2(configuracion, "");
            if (string.IsNullOrWhiteSpace(apiUri))
                throw new ApplicationException("No se ha configurado la url. Configuración: " + configuracion);

            // The base address always comes from ApiDorlenexUrl in the settings, whatever is passed
            // as `url`.
            return await ConsumirApi<T1, T2>(method, solicitud, motor, motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, apiUri, parametros, cadenaConsulta);
        }


        /// <summary>
        /// Consume el servicio de la api y retorna la información de la misma
        /// </summary>
        /// <param name="method">Método http que se usará para la solicitud <see cref="MetodosHttpEnum"/></param>
        /// <param name="solicitud">Objeto que contendrá la información que se enviará a la solicitud</param>
        /// <param name="motor">Motor donde se van a buscar las configuraciones</param>
        /// <param name="url">Url base de la api</param>
        /// <param name="uri">Uri que será consumida</param>
        /// <param name="cadenaConsulta">Query string</param>
        /// <returns>Retorna la respuesta de la api convertida al tipo T1</returns>
        public static async Task<T1> ConsumirApi<T1, T2>(MetodosHttpEnum method, T2 solicitud, Motor motor, string url, string uri, Dictionary<string, string> parametros = null, string cadenaConsulta = "")
        {
            // Both checks run before any network call, so a blank base or path never reaches
            // login.
            if (string.IsNullOrWhiteSpace(url))
                throw new ArgumentNullException(nameof(url));

            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));


            // The connection mode is read from settings on every call. It must convert to an int
            // that is a valid EnumModoConexionApi value.
            var cliente = new ClienteApiDorlenex(url, motor.Settings.ClienteHttpConfig.PollyConfig, "", (EnumModoConexionApi)Convert.ToInt32(motor.Settings.ModoConexionApi));
           
            // Formatting with no arguments still parses braces. A path with a lone "{" or "}"
            // throws FormatException, and "{{" collapses to "{".
            Uri solicitudUrl = cliente._clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture,uri),cadenaConsulta);
            // The token is fetched once, outside the retry loop. Every retry of the request reuses
            // this same token.
            string token = await ObtenerToken(motor,cliente);
            // The retry policy wraps only the request itself. Login has its own separate retry run
            // inside ObtenerToken.
            return await cliente._pollyConfig.PoliticaReintentos.ExecuteAsync(async () => {
                switch (method.Nombre)
                {
                    case "Post":
                        return await cliente._clienteGeneralHttp.PostAsync<T1, T2>(solicitudUrl, solicitud, parametros, token);
                    case "Put":
                        return await cliente._clienteGeneralHttp.PutAsync<T1, T2>(solicitudUrl, solicitud, parametros, token);
                    // Any method name other than "Post" or "Put" is sent as a GET, and the request
                    // body is ignored.
                    default:
                        return await cliente._clienteGeneralHttp.GetAsync<T1>(solicitudUrl, parametros, token);
                }
            });

        }

        /// <summary>
        /// Logs in and returns the token for the next call. A new login happens on every
        /// ConsumirApi call.
        /// </summary>
        private static async Task<string> ObtenerToken(Motor motor, ClienteApiDorlenex cliente)
        {
            Uri solicitudUrl = cliente._clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, motor.Settings.ClienteHttpConfig.ApiDorlenexUriLogin));
            UserLogin userLogin = null;

            // APIUSUHUM defaults to "S" when unset. Only "S" selects the fixed user; any other
            // value logs in as the engine's user.
            bool usarUsuarioHumano = motor.LeerConfiguracion2("APIUSUHUM", "S") == "S";
            if (usarUsuarioHumano)
                userLogin = new UserLogin { UserName = "usuario_api", Password = "<password>" };
            else
                userLogin = new UserLogin { UserName = motor.Usuario, Password = "<password>" };
            
            
            // The login post is retried under the same policy as the API calls.
            LoginRespuesta respuesta = await cliente._pollyConfig.PoliticaReintentos.ExecuteAsync(async () => {
                return await cliente._clienteGeneralHttp.PostAsync<LoginRespuesta, UserLogin>(solicitudUrl,userLogin);
            });
            return respuesta.Token;
        }
    }
}
