/*
 * Each method builds a RespuestaPrc on the shared Motor, awaits one operation, and writes a fixed
 * success message with count 1 into the injected response. Both EditarRespuesta and RegresarAAP go
 * through RespuestaPrc, unlike the OT service, which sends RegresarAAP to PrestacionOTPrc.
 * Exceptions are not rethrown. Their message goes to Errores and Estado is set false.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Proceso.FM;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;
public class RespuestaService : IRespuestaService
{
    private readonly Motor _motor;
    private readonly IResponseService _responseService;
    private readonly IExceptionHandler _exceptionHandler;

    public RespuestaService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
    {
        _motor = motor;
        _responseService = responseService;
        _exceptionHandler = exceptionHandler;
    }

    public async Task<IResponseService> EditarRespuesta(RespuestaEditar respuesta)
    {
        try
        {
            RespuestaPrc respuestaPrc = new RespuestaPrc(_motor);
            await respuestaPrc.EditarRespuesta(respuesta);

            _responseService.Estado = true;
            // The message is fixed text and is set only once EditarRespuesta has completed without
            // throwing.
            _responseService.EstablecerRespuesta(true, new RespuestaEditarResponse() { Mensaje = "Guardado Exitosamente" }, 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    public async Task<IResponseService> RegresarAAP (decimal codPrestacionEconomica)
    {
        try
        {
            RespuestaPrc respuestaPrc = new RespuestaPrc(_motor);
            // The decimal code is passed through unchanged, with no check before the call.
            await respuestaPrc.RegresarAAP(codPrestacionEconomica);

            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            // Errores is appended to, so the list also keeps any entries the shared response
            // already held.
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }
}
