/*
 * Writes one affiliation model to two database schemas and, optionally, to an external API.
 * AfiliadoTFMMultiinsercion reads the pension entity and the API switch from configuration and
 * resolves the pension schema connection. It then hands the model to the caller's action twice,
 * first with a null connection and then with the pension one. When the switch is "S", it finally
 * sends the model through ConsumirApi, which blocks until the HTTP call finishes.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using FendaNo.Proceso.Particular;
using Newtonsoft.Json;

namespace FendaNo.Proceso.FM
{
    public class AfiliadoMPPrc : BasePrc 
    {
        private readonly NovedadBD _novedadBD;

        public AfiliadoMPPrc(Motor motor) : base(motor) 
        {
            _novedadBD = new(motor);
            
        }

        public async Task AfiliadoTFMMultiinsercion <T2> (Motor motor, Action<ClaseAfiliacionMultiplataforma<T2>,string> accion, ClaseAfiliacionMultiplataforma<T2> modeloIn,  FendaNo.Comun.Enums.MetodosHttpEnum metodoHttp, string configuracionUri, string cadenaConsulta = "")
        {            
            
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            string actApi = Motor.LeerConfiguracion2("ACTAPIAMBIENTE", "");

            // decimal.Parse throws a FormatException when ENTPEN is missing, because its default
            // is an empty string.
            string cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
            if (string.IsNullOrWhiteSpace(cadenaConexionPensionados)) throw new ApplicationException("No fue posible obtener la conexión del esquema de pensionados");
            Entidad_MH entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            // Both checks run before the action, so a missing connection or a missing API entity
            // leaves every target untouched.
            if (entidadUsaAPI == null && actApi == "S") throw new ApplicationException("No esta configurado el API para interoperar con Bogotá");

            // An exception from the first call stops both the second call and the API call.
            accion(modeloIn, null);
            accion(modeloIn, cadenaConexionPensionados);
            if (actApi == "S") ConsumirApi<ClaseAfiliacionMultiplataforma<T2>>(motor, modeloIn, metodoHttp, configuracionUri, cadenaConsulta);
        }

        private static void ConsumirApi<T>(Motor motor, T modeloIn,  FendaNo.Comun.Enums.MetodosHttpEnum metodoHttp, string configuracionUri, string cadenaConsulta = "")
        {

            string apiDorlenexUrl = motor.Settings.ClienteHttpConfig.ApiDorlenexUrl;
            
            Task.Run(async () =>
            {
                
                // With no query string, the model is sent as the body and the response is read as
                // a string; otherwise an empty body is sent with the query string and the response
                // is typed as T. The result is discarded either way.
                if (string.IsNullOrWhiteSpace(cadenaConsulta))
                {
                    await ClienteApiDorlenex.ConsumirApiConfigurada<string, T>(
                        metodoHttp,
                        solicitud: modeloIn,
                        motor,
                        apiDorlenexUrl,
                        configuracionUri
                    );
                }
                else
                {
                    await ClienteApiDorlenex.ConsumirApiConfigurada<T, string>(
                        metodoHttp,
                        solicitud: "",
                        motor,
                        apiDorlenexUrl,
                        configuracionUri,
                        cadenaConsulta: cadenaConsulta
                    );
                }
            }).GetAwaiter().GetResult();
        }
        
        public async Task<bool> UsarApi(decimal codEntidad, bool usar = false)
        {
            // Returns false without querying when usar is false; otherwise true only when the
            // entity exists and its USARAPI is "S".
            if (!usar) return false;
            Entidad_MH entidad = await _novedadBD.SeleccionarEntidadAsync(codEntidad);
            return entidad?.USARAPI == "S";
        }
    }
}
