/*
 * Compares the affiliates stored in up to three schemas, keyed "SED", "PEN" and "BOG", and copies
 * the most recent affiliate into the schemas that lag behind. TraerAfiliadosEsquemas gathers
 * per-schema results through EjecutarAccion, then fills the caller's model with statistics and
 * with JSON lists of complete and incomplete schemas. SincronizarAfiliados takes those two JSON
 * lists, reads the affiliate from the first complete schema and creates it in each incomplete one.
 * The database and API calls are synchronous wrappers that block on async work.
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
using Newtonsoft.Json.Linq;
using System.Linq;

namespace FendaNo.Proceso.FM
{
    public class SincronizarAfiliadoPrc : BasePrc
    {
        private readonly NovedadBD _novedadBD;
        private readonly AfiliadoBD _afiliadoBD;

        #region DI
        public SincronizarAfiliadoPrc(Motor motor) : base(motor)
        {
            _novedadBD = new(motor);
            _afiliadoBD = new(motor);
        }
        #endregion
        /// <summary>
        /// Obtener todos los afiliados de los diferentes esquemas
        /// </summary>
        public async Task TraerAfiliadosEsquemas(ValidarAfiliacion_M modelo)
        {
            ValidarAfiliacionRequest_M modeloIn = new ValidarAfiliacionRequest_M
            {
                Cantidad = 1
            };

            var response = await EjecutarAccion(
                                motor: Motor,
                                modeloIn: modeloIn,
                                accion: SeleccionarUltimosAfiliados,
                                metodoHttp: MetodosHttpEnum.Post,
                                configuracionUri: "API_SINCRAFICONS"
                            );
            string ultimasAfiliaciones = "";
            string[] esquemas = ["SED", "PEN", "BOG"];
            modelo.EstadisticaDic = [];
            decimal codAfiliadoTemp = 0;
            bool estanSincronizados = false;

            // The schemas count as synchronized when every response carries the same CodAfiliado:
            // SED 120, PEN 120 and BOG 120 give one distinct value and true, while SED 120 and PEN
            // 118 give false.
            bool conteoDiferentes = response.Values.Select(r => r.CodAfiliado).Distinct().Count() > 1;
            if (!conteoDiferentes) estanSincronizados = true;

            var listaDuplas = new List<(string esquema, decimal codAfiliado)>();
            foreach (var esquema in esquemas)
            {
                if (response.ContainsKey(esquema))
                {
                    // "N" formats the count with group separators and two decimals in the current
                    // culture, so 1234 becomes "1,234.00" under an English culture.
                    string cantidad = response[esquema].AfiliadosCantidad.ToString("N");
                    if (response[esquema].UltimosAfiliados != null)
                    {
                        // One line per listed affiliate is built from CODAFILIADO,
                        // NUMERODOCUMENTO, NOMBRE1 and APELLIDO1, and the lines are joined with
                        // CRLF.
                        ultimasAfiliaciones = String.Join("\r\n", response[esquema].UltimosAfiliados.Select(x => $"{x.CODAFILIADO.ToString("#0")}: ({x.NUMERODOCUMENTO}) {x.NOMBRE1} {x.APELLIDO1}"));

                        // Keeps the highest CodAfiliado among the schemas that returned a list, so
                        // SED 120, PEN 118 and BOG 121 leave the model at 121. A first schema
                        // reporting 0 leaves the temp at 0, so the next schema seeds it.
                        if (codAfiliadoTemp == 0)
                        {
                            codAfiliadoTemp = response[esquema].CodAfiliado;
                            modelo.CodAfiliado = response[esquema].CodAfiliado;
                        }
                        if (codAfiliadoTemp != response[esquema].CodAfiliado)
                        {
                            if (codAfiliadoTemp < response[esquema].CodAfiliado)
                            {
                                modelo.CodAfiliado = response[esquema].CodAfiliado;
                                codAfiliadoTemp = response[esquema].CodAfiliado;
                            }
                        }

                    }

                    listaDuplas.Add((esquema, response[esquema].CodAfiliado));
                    modelo.EstadisticaDic.Add(esquema, new Tuple<string, string>(cantidad, ultimasAfiliaciones));
                    modelo.EstanSincronizados = estanSincronizados;
                }
                else
                {
                    // Only "BOG" can be absent, when the API switch is off, and it still gets an
                    // entry with empty strings so the statistics always hold all three keys.
                    modelo.EstadisticaDic.Add(esquema, new Tuple<string, string>("", ""));
                }
            }

            // The list is never empty here, because EjecutarAccion always adds "SED" and "PEN".
            decimal maxCodAfiliado = listaDuplas.Max(x => x.codAfiliado);

            // Schemas holding the highest code are complete and the rest are incomplete; SED 120,
            // PEN 118 and BOG 120 give ["SED","BOG"] and ["PEN"], in the order of the esquemas
            // array.
            var esquemasCompletos = listaDuplas
                            .Where(x => x.codAfiliado == maxCodAfiliado)
                            .Select(x => x.esquema)
                            .ToList();

            var esquemaIncompletos = listaDuplas
                            .Where(x => x.codAfiliado != maxCodAfiliado)
                            .Select(x => x.esquema)
                            .ToList();


            // Serializar la lista en un JSON
            modelo.EsquemaCompleto = JsonConvert.SerializeObject(esquemasCompletos);
            // SincronizarAfiliados parses these strings later, so each must stay a plain JSON
            // array of schema keys.
            modelo.EsquemaIncompleto = JsonConvert.SerializeObject(esquemaIncompletos);

        }

        /// <summary>
        /// Fits the Func shape that EjecutarAccion expects: a null or blank connection uses the
        /// instance AfiliadoBD, and any other connection builds a new one. The async query runs on
        /// a pool thread and is waited on; CodAfiliado is the first returned row's CODAFILIADO, or
        /// 0 when the list is empty.
        /// </summary>
        public ValidarAfiliacionResponse_M SeleccionarUltimosAfiliados(ValidarAfiliacionRequest_M modelo, string cadenaConexion = null)
        {
            ValidarAfiliacionResponse_M response = new();
            AfiliadoBD afiliadoBD = _afiliadoBD;
            if (!string.IsNullOrWhiteSpace(cadenaConexion)) afiliadoBD = new(Motor, cadenaConexion);

            Task.Run(async () =>
            {
                var lisAfiliados = await afiliadoBD.SeleccionarUltimosAfiliados(modelo.Cantidad);
                response.UltimosAfiliados = lisAfiliados;
                response.CodAfiliado = lisAfiliados.FirstOrDefault()?.CODAFILIADO ?? 0;
            }).GetAwaiter().GetResult();


            return response;
        }


        public async Task SincronizarAfiliados(ValidarAfiliacion_M modelo)
        {
            List<string> listaEsquemasIncompletos = new List<string>();
            string jsonEsquemaCompleo = modelo.EsquemaCompleto;            
            // The first complete schema is the source of the affiliate; an empty array gives null,
            // which falls through to the API branch below.
            string esquema = JArray.Parse(jsonEsquemaCompleo).First?.ToString();

            ValidarAfiliacionRequest_M modeloIn = new ValidarAfiliacionRequest_M
            {
                CodAfiliado = modelo.CodAfiliado ?? 0,
            };
            ValidarAfiliacionResponse_M afiliadoIns = new ValidarAfiliacionResponse_M();
            
            listaEsquemasIncompletos = JsonConvert.DeserializeObject<List<string>>(modelo.EsquemaIncompleto);
            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN","");
            string cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));

            // This connection-bound AfiliadoBD serves only the "PEN" read, while the "SED" read
            // uses the instance one.
            AfiliadoBD afiliadoBD = new(Motor, cadenaConexionPensionados);
            // Seleccionar el afiliado en el esquema que lo tenga actualizado
            if (esquema == "SED")
            {
                afiliadoIns.Afiliado = await _afiliadoBD.SeleccionarAfiliadoSincAsync(modelo.CodAfiliado ?? 0);
            }
            else if (esquema == "PEN")
                afiliadoIns.Afiliado = afiliadoBD.SeleccionarAfiliado(modelo.CodAfiliado ?? 0);
            else
            {
                var actApi = Motor.LeerConfiguracion2("ACTAPIAMBIENTE", "");
                // With the switch off, afiliadoIns.Afiliado stays null and the whole creation loop
                // below is skipped.
                if (actApi == "S") afiliadoIns = ConsumirApi2(Motor, modeloIn, MetodosHttpEnum.Post, "API_SINCRAFIDIF");
            }
            // Copied into the request so the API creation call further down sends the selected
            // affiliate.
            modeloIn.Afiliado = afiliadoIns.Afiliado;

            // Crear en todos los esquemas el afiliado selccionado
            if (afiliadoIns.Afiliado != null)
            {
                foreach (string item in listaEsquemasIncompletos)
                {
                    // "SED" is written through the default connection and "PEN" through the
                    // pension one; any other key is created over the API when the switch is "S",
                    // and the API response then replaces afiliadoIns.
                    if(item == "SED")
                        CrearAfiliadoSincronizacion(afiliadoIns.Afiliado);
                    else if(item == "PEN")
                        CrearAfiliadoSincronizacion(afiliadoIns.Afiliado, cadenaConexionPensionados);
                    else
                    {
                        var actApi = Motor.LeerConfiguracion2("ACTAPIAMBIENTE", "");
                        if (actApi == "S") afiliadoIns = ConsumirApi2(Motor, modeloIn, MetodosHttpEnum.Post, "API_CREARAFISINC");
                    }

                }
            }
            
            
        }

        /// <summary>
        /// Uses the same connection choice as SeleccionarUltimosAfiliados, but reads one affiliate
        /// by CodAfiliado and blocks until it arrives.
        /// </summary>
        public ValidarAfiliacionResponse_M SeleccionarAfiliacion(ValidarAfiliacionRequest_M modelo, string cadenaConexion = null)
        {
            ValidarAfiliacionResponse_M response = new();
            AfiliadoBD afiliadoBD = _afiliadoBD;
            if (!string.IsNullOrWhiteSpace(cadenaConexion)) afiliadoBD = new(Motor, cadenaConexion);

            Task.Run(async () =>
            {
                Afiliado_MFM afiliadoEsquema = await afiliadoBD.SeleccionarAfiliadoSincAsync(modelo.CodAfiliado);
                response.Afiliado = afiliadoEsquema;
            }).GetAwaiter().GetResult();
            return response;
        }

        /// <summary>
        /// Builds the per-schema result map: "SED" comes from accion with a null connection, "PEN"
        /// from accion with the pension connection, and "BOG" from the API only when ACTAPIAMBIENTE
        /// is "S". Both configuration checks throw before any query runs, and decimal.Parse throws
        /// a FormatException when ENTPEN is empty or not numeric.
        /// </summary>
        private async Task<Dictionary<string, ValidarAfiliacionResponse_M>> EjecutarAccion(Motor motor, ValidarAfiliacionRequest_M modeloIn,
            Func<ValidarAfiliacionRequest_M, string, ValidarAfiliacionResponse_M> accion, MetodosHttpEnum metodoHttp, string configuracionUri)
        {
            Dictionary<string, ValidarAfiliacionResponse_M> response = new();

            string codEntidadPens = Motor.LeerConfiguracion2("ENTPEN", "");
            string actApi = Motor.LeerConfiguracion2("ACTAPIAMBIENTE","");

            string cadenaConexionPensionados = Conexion.ObtenerCadenaConexionXEntidad(Motor, decimal.Parse(codEntidadPens));
            if (string.IsNullOrWhiteSpace(cadenaConexionPensionados)) throw new ApplicationException("No fue posible obtener la conexión del esquema de pensionados");
            Entidad_MH entidadUsaAPI = await _novedadBD.SeleccionarEntidadQueUsaAPI();
            if (entidadUsaAPI == null && actApi == "S") throw new ApplicationException("No esta configurado el API para interoperar con Bogotá");

            response.Add("SED", accion(modeloIn, null));
            response.Add("PEN", accion(modeloIn, cadenaConexionPensionados));
            // Set after both local calls, so only the request sent to the API carries false.
            modeloIn.UsarMotorPensionados = false;
            if(actApi == "S") response.Add("BOG", ConsumirApi2(motor, modeloIn, metodoHttp, configuracionUri));

            return response;
        }

        public ValidarAfiliacionResponse_M CrearAfiliadoSincronizacion(Afiliado_MFM modelo, string cadenaConexion = null)
        {
            // Always returns a new, empty response; the created affiliate is not read back.
            ValidarAfiliacionResponse_M c = new();
            AfiliadoBD afiliadoBD = _afiliadoBD;
            if (!string.IsNullOrWhiteSpace(cadenaConexion)) afiliadoBD = new(Motor, cadenaConexion);

            Task.Run(async () =>
            {
                await afiliadoBD.CrearAfiliadoSinc(modelo);
                
            }).GetAwaiter().GetResult();
            return c;
        }

        /// <summary>
        /// Blocking wrapper over ClienteApiDorlenex so the API result can sit beside the synchronous
        /// schema results.
        /// </summary>
        private ValidarAfiliacionResponse_M ConsumirApi2(Motor motor, ValidarAfiliacionRequest_M modeloIn, FendaNo.Comun.Enums.MetodosHttpEnum metodoHttp, string configuracionUri)
        {
            string apiDorlenexUrl = motor.Settings.ClienteHttpConfig.ApiDorlenexUrl;
            // If the API call throws, GetResult rethrows that exception itself rather than
            // wrapping it in an AggregateException.
            ValidarAfiliacionResponse_M response = null;

            Task.Run(async () =>
            {
                // The first type argument is the response type and the second is the request type.
                response = await ClienteApiDorlenex.ConsumirApiConfigurada<ValidarAfiliacionResponse_M, ValidarAfiliacionRequest_M>(
                            metodoHttp,
                            solicitud: modeloIn,
                            motor,
                            apiDorlenexUrl,
                            configuracionUri
                       );
            }).GetAwaiter().GetResult();

            return response;
        }

        private static void ConsumirApi<T2>(Motor motor, T2 modeloIn, FendaNo.Comun.Enums.MetodosHttpEnum metodoHttp, string configuracionUri, string cadenaConsulta = "")
        {

            string apiDorlenexUrl = motor.Settings.ClienteHttpConfig.ApiDorlenexUrl;

            Task.Run(async () =>
            {

                // Works like ConsumirApi2 but discards the result: without a query string the
                // model is the body, and with one an empty body is sent while the query string
                // carries the data.
                if (string.IsNullOrWhiteSpace(cadenaConsulta))
                {
                    await ClienteApiDorlenex.ConsumirApiConfigurada<string, T2>(
                        metodoHttp,
                        solicitud: modeloIn,
                        motor,
                        apiDorlenexUrl,
                        configuracionUri
                    );
                }
                else
                {
                    await ClienteApiDorlenex.ConsumirApiConfigurada<T2, string>(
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
            // Returns false without a query when usar is false; otherwise true only for an
            // existing entity whose USARAPI is "S".
            if (!usar) return false;
            Entidad_MH entidad = await _novedadBD.SeleccionarEntidadAsync(codEntidad);
            return entidad?.USARAPI == "S";
        }
    }
}
