/*
 * Runs one operation on whichever backend the environment uses. If PensionadoPrc reports the
 * pensioner schema, the action runs with the external GALBEDEX Motor. Otherwise, when UsaBDFOMAG
 * is "S", it runs with a null Motor. In every other case no action runs, and the model is sent
 * over HTTP to the ApiGALBEDEXUrl base plus the given configured route. The second overload also
 * returns the T1 result of whichever path ran.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.PP.Proceso;
using System;
using System.Configuration;
using System.Threading.Tasks;

namespace EvbeLio.FM.Proceso
{
    public class FMUtilPrc
    {
        public static void EjecutarAccionMultiAmbiente<T2>(Motor motor, Action<T2, Motor> accion, T2 modeloIn, MetodosHttpEnum metodoHttp, string configuracionUri, string cadenaConsulta = "")
        {
            bool EsEsquemaPensionado = PensionadoPrc.EsEsquemaPensionado(motor);
            string pUsarBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];

            // The pensioner check takes priority over the UsaBDFOMAG setting. In the next branch
            // the action receives null, so it must work without the Motor argument.
            if (EsEsquemaPensionado)
            {
                Motor MotorGALBEDEX = PensionadoPrc.ObtenerMotorGALBEDEXExterno(motor);
                accion.Invoke(modeloIn, MotorGALBEDEX);
            }
            else
                if (pUsarBDFOMAG == "S")
            {
                accion.Invoke(modeloIn, null);
            }
            else
            {
                string apiDorlenexUrl = ConfigurationManager.AppSettings["ApiGALBEDEXUrl"];

                Task.Run(async () =>
                {
                    // With an empty cadenaConsulta the model is the request body. Otherwise an
                    // empty string is sent as body, modeloIn is not used, and cadenaConsulta goes
                    // as the last argument.
                    if (string.IsNullOrWhiteSpace(cadenaConsulta))
                    {
                        // The decimal response type only satisfies the generic call; the value is
                        // discarded.
                        await ClienteApiGALBEDEX.ConsumirApiConfigurada<decimal, T2>(metodoHttp, modeloIn, motor, apiDorlenexUrl, configuracionUri);
                    }
                    else
                    {
                        await ClienteApiGALBEDEX.ConsumirApiConfigurada<decimal, string>(metodoHttp, "", motor, apiDorlenexUrl, configuracionUri, null, cadenaConsulta);
                    }
                }).GetAwaiter().GetResult();
            }
        }

        public static T1 EjecutarAccionMultiAmbiente<T2,T1>(Motor motor, Func<T2, Motor, T1> accion, T2 modeloIn, MetodosHttpEnum metodoHttp, string configuracionUri, string cadenaConsulta = "")
        {
            bool EsEsquemaPensionado = PensionadoPrc.EsEsquemaPensionado(motor);
            string pUsarBDFOMAG = ConfigurationManager.AppSettings["UsaBDFOMAG"];

            if (EsEsquemaPensionado)
            {
                Motor MotorGALBEDEX = PensionadoPrc.ObtenerMotorGALBEDEXExterno(motor);
                return accion.Invoke(modeloIn, MotorGALBEDEX);
            }
            else
                if (pUsarBDFOMAG == "S")
            {
                return accion.Invoke(modeloIn, null);
            }
            else
            {
                T1 resultado;
                string apiDorlenexUrl = ConfigurationManager.AppSettings["ApiGALBEDEXUrl"];

                // resultado starts at default(T1) and is assigned inside the task. GetResult
                // blocks until then and rethrows any failure, so the value returned is exactly
                // what ConsumirApiConfigurada produced.
                resultado = default(T1);
                Task.Run(async () =>
                {
                    if (string.IsNullOrWhiteSpace(cadenaConsulta))
                    {
                        resultado = await ClienteApiGALBEDEX.ConsumirApiConfigurada<T1, T2>(metodoHttp, modeloIn, motor, apiDorlenexUrl, configuracionUri);
                    }
                    else
                    {
                        resultado = await ClienteApiGALBEDEX.ConsumirApiConfigurada<T1, string>(metodoHttp, "", motor, apiDorlenexUrl, configuracionUri, null, cadenaConsulta);
                    }
                }).GetAwaiter().GetResult();

                return resultado;
            }
        }
    }
}
