/*
 * Writes an affiliation model through an action supplied by the caller and sends it to an external
 * HTTP API, once or twice depending on configuration. AfiliadoTFMMultiinsercion first runs the
 * action with a null Motor and then takes one of three paths. A pensioner schema, or the
 * "UsaBDFOMAG" setting equal to "S", reruns the action against a second Motor and calls the API
 * once with EsPensionado false. Otherwise the API is called twice, first with EsPensionado false
 * and then with it true. ConsumirApi reads the base URL from application settings and the URI from
 * configuration, then waits synchronously for the call to finish.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using System;
using EvbeLio.HG.Modelo;
using System.Configuration;
using System.Threading.Tasks;

namespace EvbeLio.PP.Proceso
{
    public class AfiliadoMAPrc : BasePrc
    {
        private NovedadBD _novedadBD;
        public AfiliadoMAPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            // Created in the constructor and disposed in Dispose.
            _novedadBD = new NovedadBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _novedadBD.Dispose();
            }
            _novedadBD = null;
            base.Dispose(disposing);
        }

        public void AfiliadoTFMMultiinsercion<T2>(Motor motor, Action<ClaseAfiliacionMultiplataforma<T2>, Motor> accion, ClaseAfiliacionMultiplataforma<T2> modeloIn, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum metodoHttp,
            string configuracionUri, string cadenaConsulta = "")
        {
            // The pensioner-schema check takes priority over the setting read on the next line.
            bool esPensionado = PensionadoPrc.EsEsquemaPensionado(motor);
            string activarGalbedexPensionados = System.Configuration.ConfigurationManager.AppSettings["UsaBDFOMAG"];// permite automatizar tambien el llamado a la API de BD galbedex pensionados
            var conexion = EVROLIN.HG.Proceso.ClienteHttp.ClienteApiGALBEDEX.ConexionApi(motor);
            // The first call always passes null as the Motor, so the action must handle that case.
            accion(modeloIn, null);

            if (esPensionado)
            {
                Motor motorGALBEDEX = PensionadoPrc.ObtenerMotorGALBEDEXExterno(motor);
                accion(modeloIn, motorGALBEDEX);
                modeloIn.EsPensionado = false;
                // In this branch and the next, the API call is skipped when ConexionApi returned
                // null.
                if (conexion != null) ConsumirApi<ClaseAfiliacionMultiplataforma<T2>>(motor, conexion, modeloIn, metodoHttp, configuracionUri, cadenaConsulta);
            }
            else if (activarGalbedexPensionados == "S")
            {
                Motor motorGALBEDEX = PensionadoPrc.ObtenerMotorPensionados(motor);
                accion(modeloIn, motorGALBEDEX);
                modeloIn.EsPensionado = false;
                if (conexion != null) ConsumirApi<ClaseAfiliacionMultiplataforma<T2>>(motor, conexion, modeloIn, metodoHttp, configuracionUri, cadenaConsulta);
            }
            else
            {
                modeloIn.EsPensionado = false;
                // This branch calls the API even when conexion is null, and leaves EsPensionado
                // true afterwards.
                ConsumirApi<ClaseAfiliacionMultiplataforma<T2>>(motor, conexion, modeloIn, metodoHttp, configuracionUri, cadenaConsulta);
                modeloIn.EsPensionado = true;
                ConsumirApi<ClaseAfiliacionMultiplataforma<T2>>(motor, conexion, modeloIn, metodoHttp, configuracionUri, cadenaConsulta);
            }

        }

        private static void ConsumirApi<T2>(Motor motor, Conexion_MH conexion, T2 modeloIn, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum metodoHttp, string configuracionUri, string cadenaConsulta = "")
        {
            string apiDorlenexUrl = System.Configuration.ConfigurationManager.AppSettings["ApiFMUrl"];
            string apiUri = motor.LeerConfiguracion2EF(configuracionUri, "");
            // Task.Run followed by GetAwaiter().GetResult() blocks the calling thread until the
            // call ends, and rethrows any exception directly rather than wrapped in an
            // AggregateException.
            System.Threading.Tasks.Task.Run(async () =>
            {
                // With no query string, modeloIn is sent as the body to the URI read from
                // configuration. With one, the body is an empty string and the same URI read from
                // configuration is used.
                if (string.IsNullOrWhiteSpace(cadenaConsulta))
                {
                    await EVROLIN.HG.Proceso.ClienteHttp.ClienteApiGALBEDEX.ConsumirApiFM<string, T2>(motor, conexion, metodoHttp, modeloIn, apiDorlenexUrl, apiUri, null, cadenaConsulta);
                }
                else 
                {
                    await EVROLIN.HG.Proceso.ClienteHttp.ClienteApiGALBEDEX.ConsumirApiFM<T2, string>(motor, conexion, metodoHttp, "", apiDorlenexUrl, apiUri, null, cadenaConsulta);
                }
            }).GetAwaiter().GetResult();
        }
    }
}
