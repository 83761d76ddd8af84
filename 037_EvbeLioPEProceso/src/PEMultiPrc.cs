/*
 * Runs one data operation on whichever backend applies. A pensioner-scheme Motor has the action
 * run against a second Motor obtained from it. If the setting UsaBDFOMAG is "S", the action runs
 * with a null Motor. Otherwise the request goes through ClienteApiGALBEDEX over HTTP, and the
 * response is returned as T1.
 */
using System;
using System.Configuration;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using ClienteHttp = EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.CL.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;


namespace EvbeLio.PE.Proceso
{
    public class PEMultiPrc
    {
        public static T1 EjecutarAccionMultiAmbiente<T2, T1>(Motor motor, Func<T2, Motor, T1> accion, T2 modeloIn, ClienteHttp.MetodosHttpEnum metodoHttp, string configuracionUri, string cadenaConsulta = "")
        {			
			Boolean esPensionado = PensionadoPrc.EsEsquemaPensionado(motor);
            string usaBDGalbedexExterna = ConfigurationManager.AppSettings["UsaBDFOMAG"];

            if (esPensionado)
            {
                Motor motorBDFOMAGExterno = PensionadoPrc.ObtenerMotorGALBEDEXExterno(motor);
                return accion(modeloIn, motorBDFOMAGExterno);
            }
            else if(usaBDGalbedexExterna == "S")
            {
                return accion(modeloIn, null);
            }
            else 
		    {
				T1 resultado;
                string apiDorlenexUrl = ConfigurationManager.AppSettings["UrlEndpointBasePrestacion"];
                var conexionApi = ClienteApiGALBEDEX.ConexionApi(motor);
                
                resultado = default;
                // Task.Run moves the async call onto the thread pool, and GetAwaiter().GetResult()
                // blocks this caller until it finishes, rethrowing the original exception instead
                // of an AggregateException.
                Task.Run(async () =>
                {
                    // With no query string, modeloIn is sent as the typed body. With one, an empty
                    // string body is sent and cadenaConsulta is passed instead.
                    if (string.IsNullOrWhiteSpace(cadenaConsulta))
				     resultado = await ClienteApiGALBEDEX.ConsumirApiFMConfigurada<T1, T2>(motor, conexionApi, metodoHttp, modeloIn, apiDorlenexUrl, configuracionUri);
                    else
				     resultado = await ClienteApiGALBEDEX.ConsumirApiFMConfigurada<T1, string>(motor, conexionApi, metodoHttp, "", apiDorlenexUrl, configuracionUri, null, cadenaConsulta);
                }).GetAwaiter().GetResult();
                return resultado;
            }
		}
	}
}
