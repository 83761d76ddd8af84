/*
 * Wraps two process calls behind IResponseService: saving a RespuestaEditar through RespuestaPrc,
 * and running RegresarAAP for a prestación code through PrestacionOTPrc. Neither process result is
 * returned. Success is reported with a fixed message and count 1, and any exception becomes an
 * Errores entry with Estado false.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;
public class RespuestaOTService : IRespuestaOTService
{
    private readonly Motor _motor;
    private readonly IResponseService _responseService;
    private readonly IExceptionHandler _exceptionHandler;

    public RespuestaOTService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
    {
        _motor = motor;
        _responseService = responseService;
        _exceptionHandler = exceptionHandler;
    }

    public async Task<IResponseService> EditarRespuesta(RespuestaEditar respuesta)
    {
        try
        {
            // A new process object is created per call from the shared Motor, and only the
            // completion of EditarRespuesta matters, since nothing it returns is read.
            RespuestaPrc respuestaPrc = new RespuestaPrc(_motor);
            await respuestaPrc.EditarRespuesta(respuesta);

            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, new RespuestaEditarResponse() { Mensaje = "Guardado Exitosamente" }, 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            // Catching here means callers never see the exception and must check Estado instead.
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    public async Task<IResponseService> RegresarAAP(decimal codPrestacion)
    {
        try
        {
            // This method routes RegresarAAP through PrestacionOTPrc rather than through
            // RespuestaPrc as the edit does.
            PrestacionOTPrc respuestaPrc = new PrestacionOTPrc(_motor);
            await respuestaPrc.RegresarAAP(codPrestacion);

            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }
}
