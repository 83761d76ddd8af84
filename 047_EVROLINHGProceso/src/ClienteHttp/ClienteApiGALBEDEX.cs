/*
 * Calls two HTTP APIs, GALBEDEX and FM, with bearer tokens. Each public Consumir method first logs
 * in for a fresh token, then builds a ClienteHttpGeneral for the target base url and sends the
 * request through a Polly retry policy. That policy retries any exception a fixed number of times,
 * with a fixed wait, both read from AppSettings. The Configurada variants only resolve the
 * relative uri from a configuration key before delegating. No token or client is kept between
 * calls, so every call logs in again: with user credentials for GALBEDEX, or with a Conexion_MH's
 * database data for FM.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Threading.Tasks;
using Polly;
using Polly.Retry;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.Proceso.ClienteHttp
{
    /// <summary>
    /// Instances are created only inside the static methods below, which read the private fields of
    /// the instance they build.
    /// </summary>
    public class ClienteApiGALBEDEX
    {
        private readonly ClienteHttpGeneral _clienteGeneralHttp;
        private readonly PollyConfig _pollyConfig;

        /// <summary>
        /// The token parameter keeps its empty default in every use here; the bearer token is
        /// passed with each request instead.
        /// </summary>
        public ClienteApiGALBEDEX(string url, PollyConfig pollyConfig, string token = "")
        {
            _clienteGeneralHttp = new ClienteHttpGeneral(url, token);
            _pollyConfig = pollyConfig;
        }

        /// <summary>
        /// Costs a login request plus the real request on every call; only the real request runs
        /// inside the retry policy. T1 is the response type and T2 the body type, and Get and
        /// Delete do not send solicitud.
        /// </summary>
        public static async Task<T1> ConsumirApi<T1, T2>(MetodosHttpEnum method, T2 solicitud, string url, string uri, Dictionary<string, string> parametros = null, string cadenaConsulta = "")
        {
            var bearerToken = await ObtenerToken();

            //POLLY configuración de reintentos
            var pollyConfig = new PollyConfig
            {
                IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"]),
            };
            // Convert.ToInt32 turns a missing AppSettings key (null) into 0, meaning no retries
            // and no wait, and throws FormatException on non-numeric text. With IntentosMaximos 3
            // and TiempoEsperaPolly 2 the request is tried up to 4 times, 2 seconds apart.
            pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
            // The uri is used below as a format string with no arguments, so any brace in it must
            // be doubled or string.Format throws before any request is sent.
            var cliente = new ClienteApiGALBEDEX(url, pollyConfig);

            //Crea la url
            var solicitudUrl = cliente._clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, uri), cadenaConsulta);
            //Crea y ejecuta la solicitud

            return await cliente._pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            {
                // Dispatch is on the Nombre text of MetodosHttpEnum, so it is case-sensitive and
                // only the four built-in names match. Because the policy handles every exception,
                // the unknown-method exception is also retried before it reaches the caller.
                switch (method.Nombre)
                {
                    case "Post":
                        return await cliente._clienteGeneralHttp.PostAsync<T1, T2>(solicitudUrl, solicitud, parametros, bearerToken);
                    case "Put":
                        return await cliente._clienteGeneralHttp.PutAsync<T1, T2>(solicitudUrl, solicitud, parametros, bearerToken);
                    case "Get":
                        return await cliente._clienteGeneralHttp.GetAsync<T1>(solicitudUrl, parametros, bearerToken);
                    case "Delete":
                        return await cliente._clienteGeneralHttp.DeleteAsync<T1>(solicitudUrl, parametros, bearerToken);
                    default:
                        throw new ApplicationException("ConsumirAPI: Metodo de envio desconocido.");
                }
            });

        }

        /// <summary>
        /// Reads the relative path from codConfiguracion with an empty default, so an unset key
        /// fails with the key named in the message before any login is attempted.
        /// </summary>
        public static async Task<T1> ConsumirApiConfigurada<T1, T2>(MetodosHttpEnum method, T2 solicitud, Motor motor, string url, string codConfiguracion, Dictionary<string, string> parametros = null, string cadenaConsulta = "")
        {
            var apiUri = motor.LeerConfiguracion2EF(codConfiguracion, "");
            if (string.IsNullOrWhiteSpace(apiUri))
            {
                throw new ApplicationException("No se ha configurado la url. Configuración: " + codConfiguracion);
            }

            return await ConsumirApi<T1, T2>(method, solicitud, url, apiUri, parametros, cadenaConsulta);

        }

        /// <summary>
        /// Obtiene el token de login para autenticacion
        /// </summary>
        /// <returns></returns>
        private static async Task<string> ObtenerToken()
        {
            //POLLY configuración de reintentos
            var pollyConfig = new PollyConfig
            {
                IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"]),
            };
            // Logs in to ApiGALBEDEXUrl with a fixed user and returns the Token field of the
            // response.
            pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
            // The token is always requested from ApiGALBEDEXUrl, whatever base url the caller
            // passed to ConsumirApi.
            var apiGALBEDEXUrl = ConfigurationManager.AppSettings["ApiGALBEDEXUrl"];
            var apiGALBEDEXUriLogin = ConfigurationManager.AppSettings["ApiGALBEDEXUriLogin"];

            // The policy is stored on this client, but the login post below does not run through
            // it, so a failed login throws at once.
            var cliente = new ClienteApiGALBEDEX(apiGALBEDEXUrl, pollyConfig);
            var solicitudUrl = cliente._clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, apiGALBEDEXUriLogin));
            var userLogin = new UserLogin { UserName = "humano", Password = "<PASSWORD>" };
            var respuesta = await cliente._clienteGeneralHttp.PostAsync<LoginRespuesta, UserLogin>(solicitudUrl, userLogin);
            return respuesta.Token;
        }

        /// <summary>
        /// Gets the API connection through ConexionPrc, which is disposed once the result is
        /// returned; the Conexion_MH it yields is what the FM methods below expect.
        /// </summary>
        public static Conexion_MH ConexionApi(Motor motor)
        {
            // seleccionar conexion
            using (var prc = new ConexionPrc(motor))
            {
                return prc.SeleccionarConexionApi();
            }
        }

        /// <summary>
        /// Same as ConsumirApiConfigurada, except that configuracionValorDefecto is used when the
        /// key has no value; it throws only when the result is still blank.
        /// </summary>
        public static async Task<T1> ConsumirApiFMConfigurada<T1, T2>(Motor motor, Conexion_MH conexion, MetodosHttpEnum method, T2 solicitud, string url, string codConfiguracion, Dictionary<string, string> parametros = null,
            string cadenaConsulta = "", string configuracionValorDefecto = "")
        {
            var apiUri = motor.LeerConfiguracion2EF(codConfiguracion, configuracionValorDefecto);
            if (string.IsNullOrWhiteSpace(apiUri))
            {
                throw new ApplicationException("No se ha configurado la url. Configuración: " + codConfiguracion);
            }

            return await ConsumirApiFM<T1, T2>(motor, conexion, method, solicitud, url, apiUri, parametros, cadenaConsulta);

        }

        /// <summary>
        /// API GALBEDEX
        /// </summary>
        public static async Task<T1> ConsumirApiFM<T1, T2>(Motor motor, Conexion_MH conexion, MetodosHttpEnum method, T2 solicitud, string url, string uri, Dictionary<string, string> parametros = null,
            string cadenaConsulta = "")
        {
            // Everything after the token is identical to ConsumirApi; only the login call differs.
            var bearerToken = await ObtenerTokenFM(motor, conexion);

            //POLLY configuración de reintentos
            var pollyConfig = new PollyConfig
            {
                IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"]),
            };
            pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);

            var cliente = new ClienteApiGALBEDEX(url, pollyConfig);

            //Crea la url
            var solicitudUrl = cliente._clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, uri), cadenaConsulta);
            //Crea y ejecuta la solicitud

            return await cliente._pollyConfig.PoliticaReintentos.ExecuteAsync(async () =>
            {
                // Same name-based dispatch as in ConsumirApi; both switches must be changed
                // together if a method is added to MetodosHttpEnum.
                switch (method.Nombre)
                {
                    case "Post":
                        return await cliente._clienteGeneralHttp.PostAsync<T1, T2>(solicitudUrl, solicitud, parametros, bearerToken);
                    case "Put":
                        return await cliente._clienteGeneralHttp.PutAsync<T1, T2>(solicitudUrl, solicitud, parametros, bearerToken);
                    case "Get":
                        return await cliente._clienteGeneralHttp.GetAsync<T1>(solicitudUrl, parametros, bearerToken);
                    case "Delete":
                        return await cliente._clienteGeneralHttp.DeleteAsync<T1>(solicitudUrl, parametros, bearerToken);
                    default:
                        throw new ApplicationException("ConsumirAPI: Metodo de envio desconocido.");
                }
            });

        }

        /// <summary>
        ///  API GALBEDEX - Generar Token
        /// </summary>
        private static async Task<string> ObtenerTokenFM(Motor motor, Conexion_MH conexion)
        {
            //POLLY configuración de reintentos
            var pollyConfig = new PollyConfig
            {
                IntentosMaximos = Convert.ToInt32(ConfigurationManager.AppSettings["IntentosMaximos"]),
                TiempoEspera = Convert.ToInt32(ConfigurationManager.AppSettings["TiempoEsperaPolly"]),
            };
            pollyConfig.PoliticaReintentos = ObtenerPoliticaReintentos(pollyConfig.IntentosMaximos, pollyConfig.TiempoEspera);
            // The FM login address comes from AppSettings, independent of the url argument of
            // ConsumirApiFM.
            var url = ConfigurationManager.AppSettings["ApiFMUrl"];
            var uri = ConfigurationManager.AppSettings["ApiFMUriAutenticacionLogin"];


            var cliente = new ClienteApiGALBEDEX(url, pollyConfig);
            var solicitudUrl = cliente._clienteGeneralHttp.CrearUriSolicitud(string.Format(CultureInfo.InvariantCulture, uri));

            var cadenaConexion = conexion.CADENACONEXION;
            // APIFM_FORCON defaults to "1", and only the exact value "2" switches to the report
            // connection string. Its JDBC prefix is rewritten, so jdbc:oracle:thin:@X becomes Data
            // Source=X; any other value keeps CADENACONEXION.
            if (motor.LeerConfiguracion2EF("APIFM_FORCON", "1") == "2")
                cadenaConexion = conexion.CADENACONEXIONRPT.Replace("jdbc:oracle:thin:@", "Data Source=");

            // The body carries the connection's database user and password plus CODCONEXION as the
            // entity; PROVEEDORBD and TIPOBD are sent as their ToString text.
            var objeto = new GenerarTokenEntradaFM()
            {
                CadenaConexion = cadenaConexion,
                UsuarioBD = conexion.USUARIOBD,
                ClaveBD = conexion.CLAVEBD,
                ProveedorBD = conexion.PROVEEDORBD.ToString(),
                TipoBD = conexion.TIPOBD.ToString(),
                Usuario = "humano",
                Entidad = conexion.CODCONEXION,
            };
            // Like the GALBEDEX login, this post runs once outside the retry policy, and only
            // access_token is returned.
            var respuesta = await cliente._clienteGeneralHttp.PostAsync<LoginRespuestaFM, GenerarTokenEntradaFM>(solicitudUrl, objeto);
            return respuesta.access_token;
        }

        /// <summary>
        /// Handles every exception type, including those thrown by the code run inside
        /// ExecuteAsync. The wait is the same TiempoEspera seconds before each retry and does not
        /// depend on the attempt number.
        /// </summary>
        private static AsyncRetryPolicy ObtenerPoliticaReintentos(int intentosMaximos, int tiempoEspera)
        {
            return Policy
                .Handle<Exception>()
                .WaitAndRetryAsync(intentosMaximos, espera => TimeSpan.FromSeconds(tiempoEspera));
        }



    }
}
