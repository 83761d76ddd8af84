/*
 * Exposes two asynchronous operations that each build a process object on the context's Motor,
 * make one synchronous call with the request, and report the outcome through the injected response
 * object. Both methods follow the same pattern. On success they set Estado to true and store the
 * model, with a count of 1 when a model came back and 0 when it was null. If anything throws, the
 * exception handler turns it into a message, the message is appended to Errores, and Estado is set
 * to false.
 */
using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.FM.Negocio.ServiciosEntidad
{
    public class ProcesoGALBEDEXService : IProcesoGALBEDEXService
    {
        #region Propiedades

        private readonly Contexto _contexto;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        #endregion Propiedades

        public ProcesoGALBEDEXService(Contexto contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        public async Task<IResponseService> SincronizarDatosAccion(SincronizarDatosRequest_M request)
        {
            try
            {
                // The using block disposes the process object when the block ends, including when
                // the call throws, so disposal happens before the catch runs.
                using (SincronizarDatosProcesoPrc sincronizarDatosProcesoPrc = new SincronizarDatosProcesoPrc(_contexto.Motor))
                {
                    // The action is passed separately and also travels inside the request itself.
                    var modelo = sincronizarDatosProcesoPrc.SincronizarDatosAccionLocal(request.Accion, request);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                    // The work above is synchronous; Task.FromResult only wraps the finished
                    // response so the method fits the asynchronous interface.
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                // Errores is only appended to here and never cleared, so anything already held by
                // the injected response object stays alongside the new message.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;

                return _responseService;
            }
        }

        public async Task<IResponseService> InicializarConsultaArchivo(ConsultaArchivoRequest_M request)
        {
            try
            {
                using (ConsultaArchivoPrc consultaArchivoPrc = new ConsultaArchivoPrc(_contexto.Motor))
                {
                    var modelo = consultaArchivoPrc.InicializarConsultaArchivo(request);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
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
