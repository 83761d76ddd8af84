/*
 * Groups utility operations. One is a connectivity check that reads a configuration value through
 * both the ADO.NET path and the Entity Framework path of the context's Motor. The other two are
 * affiliation validations that can run their query on a pensioner engine instead of the context's
 * own. Like the other services, each method fills the injected response object: Estado true with
 * the result, or the exception handler's message appended to Errores and Estado false.
 */
using EVROLIN.HG.BD;
using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PE.Modelo;
using AsignarPagoPrestacionResponse = FendaNo.Modelo.PE.TO.AsignarPagoPrestacionResponse_TO;
using EvbeLio.PE.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.FM.Negocio.ServiciosEntidad
{
    public class UtilService : IUtilService
    {
        #region Propiedades

        private readonly Contexto _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        #endregion Propiedades

        public UtilService(Contexto contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        public async Task<IResponseService> Validar()
        {
            // prefijoError is reassigned before each stage, so a caught exception is labelled with
            // the stage that failed; for example, a failure in the Entity Framework read is
            // reported as "Error EF: " followed by the handler's message.
            String prefijoError = "";
            try
            {
                prefijoError = "Error ADO.NET: ";
                // The value read is discarded; only whether the read succeeds matters.
                _contexto.Motor.LeerConfiguracion2("ABC123", "");

                prefijoError = "Error EF: ";
                _contexto.Motor.LeerConfiguracion2EF("ABC123", "");

                prefijoError = "Error Repuesta: ";
                _responseService.Estado = true;
                // On success the response carries a fixed "Ok" message with a count of 0.
                _responseService.EstablecerRespuesta(true, new AsignarPagoPrestacionResponse { Mensaje = "Ok" }, 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(prefijoError + _exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        public async Task<IResponseService> ValidarAfiliacionEstadisticas(ValidarAfiliacionRequest_M request)
        {
            try
            {
                // The process object is always built on the context's Motor; only the query below
                // receives the engine chosen here.
                using (ValidacionAfiliacionPrc validacionAfiliacionPrc = new ValidacionAfiliacionPrc(_contexto.Motor))
                {
                    Motor motorPensionados = null;

                    // When the request asks for the pensioner engine, one is obtained from
                    // PrestacionPrc using the context's Motor.
                    if (request.UsarMotorPensionados)
                        motorPensionados = PrestacionPrc.ObtenerMotorPensionados(_contexto.Motor);

                    // If no pensioner engine was requested, or the lookup returned null, the query
                    // falls back to the context's Motor.
                    var modelo = validacionAfiliacionPrc.SeleccionarEstadisticasAfiliacion(request, (motorPensionados == null) ? _contexto.Motor : motorPensionados);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, modelo, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> ValidarAfiliacionComparar(ValidarAfiliacionRequest_M request)
        {
            try
            {
                using (ValidacionAfiliacionPrc validacionAfiliacionPrc = new ValidacionAfiliacionPrc(_contexto.Motor))
                {
                    Motor motorPensionados = null;

                    if (request.UsarMotorPensionados)
                        motorPensionados = PrestacionPrc.ObtenerMotorPensionados(_contexto.Motor);

                    // The engine is chosen the same way as in ValidarAfiliacionEstadisticas, but
                    // the comparison query runs instead of the statistics query, and the count is
                    // fixed at 1.
                    var modelo = validacionAfiliacionPrc.SeleccionarAfiliacion(request, (motorPensionados == null) ? _contexto.Motor : motorPensionados);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, modelo, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
    }
}
