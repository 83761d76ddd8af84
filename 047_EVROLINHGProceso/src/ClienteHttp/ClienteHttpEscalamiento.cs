/*
 * Posts a model to an API through ClienteApiGALBEDEX.ConsumirApiFM, blocks until the call finishes
 * and returns the result. Both overloads return default(TSalida) without calling when the switch
 * value is not "S". The first overload reads the switch, connection and endpoint from Motor
 * itself, while the second receives them from the caller. The base URL comes from AppSettings
 * "ApiFMUrl".
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using System;
using System.Configuration;
using System.Net.Http;
using System.Threading.Tasks;

namespace EVROLIN.HG.Proceso.ClienteHttp
{
    public class ClienteHttpEscalamiento
    {
        public static TSalida ConexionApi<TSalida, TEntrada>(Motor motor , TEntrada modelo, EnumConfEscalamientoDorlenex configuracion)
        {
            TSalida response = default(TSalida);
                // The "N" default means a missing setting skips the call.
                if (motor.LeerConfiguracion2("ESCBOGCONF", "N") != "S")
                    return response;
            Conexion_MH conexion = ClienteApiGALBEDEX.ConexionApi(motor);
            // A missing connection throws, unlike the switch check, which returns default.
            if (conexion == null)
                throw new ApplicationException("No se encontró conexión para usar API");               

            // The endpoint setting key is the enum member's name, with "" as the default when it
            // is absent.
            var url = motor.LeerConfiguracion2(configuracion.ToString(), "");
            var urlBase = ConfigurationManager.AppSettings["ApiFMUrl"];

            // Running the await inside Task.Run and blocking with GetResult keeps the method
            // synchronous, and GetResult rethrows any exception from the call unwrapped.
            Task.Run(async () => {
           response= await ClienteApiGALBEDEX.ConsumirApiFM<TSalida, TEntrada>(motor, conexion, MetodosHttpEnum.Post, modelo, urlBase, url);
            }).GetAwaiter().GetResult();
            return response;

        }

        /// <summary>
        /// Same call with the connection, the ESCBOGCONF switch and the endpoint already read by the caller (EscalamientoBD).
        /// </summary>
        public static TSalida ConexionApi<TSalida, TEntrada>(Motor motor, TEntrada modelo, Conexion_MH conexion, string esDorlenex, string url)
        {
            TSalida response = default(TSalida);
            if (esDorlenex != "S")
                return response;
            var urlBase = ConfigurationManager.AppSettings["ApiFMUrl"];
            Task.Run(async () => {
                response = await ClienteApiGALBEDEX.ConsumirApiFM<TSalida, TEntrada>(motor, conexion, MetodosHttpEnum.Post, modelo, urlBase, url);
            }).GetAwaiter().GetResult();
            return response;
        }


        /// <summary>
        /// Truncates decimals toward zero when reading, so 12.7 becomes 12 and -3.9 becomes -3, and
        /// writes them unchanged.
        /// </summary>
        private class ConversorDecimalEntero : JsonConverter
        {
            public override bool CanConvert(Type objectType)
                => objectType == typeof(decimal);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                decimal value = Convert.ToDecimal(reader.Value);
                return Math.Truncate(value); 
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(value);
            }
        }
        private static T NormalizarDecimales<T>(T objeto)
        {
            var settings = new JsonSerializerSettings
            {
                Converters = { new ConversorDecimalEntero() }
            };

            // Serializing with default settings and then deserializing with the converter applies
            // truncation to every decimal member.
            var json = JsonConvert.SerializeObject(objeto);
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
