/*
 * Runs a user replication through `UsuarioPrc` over the injected `Motor` and reports the outcome
 * in the injected response object rather than by throwing. On success it sets `Estado` true with
 * an "Ok" payload and count 1. Any exception becomes a message appended to `Errores`, with
 * `Estado` false.
 */
using FendaNo.BD;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.HG;
using FendaNo.Proceso.AH;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;
public class AdministracionService : IAdministraciontService
{
    private readonly Motor _motor;
    /// <summary>
    /// Every call mutates and returns this same injected instance, and this class never clears
    /// `Errores`.
    /// </summary>
    private readonly IResponseService _responseService;
    private readonly IExceptionHandler _exceptionHandler;

    public AdministracionService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
    {
        _motor = motor;
        _responseService = responseService;
        _exceptionHandler = exceptionHandler;
    }
    public async Task<IResponseService> ReplicarUsuario(ReplicarUsuario_M modelo)
    {
        try
        {

            var usuarioPrc = new UsuarioPrc(_motor);            
            // The model's `Accion` is passed separately alongside the whole model.
            await usuarioPrc.ReplicarUsuario(modelo.Accion, modelo);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, new ResponseOk_M
            {
                Mensaje = "Ok",
            }, 1);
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
