/*
 * Exposes NovedadPPrc operations as IResponseService results. Each method builds a fresh
 * NovedadPPrc from the shared Motor and a code from the request, awaits one process call, then
 * fills the single injected response with Estado, the model and a count. Exceptions are caught and
 * recorded as an Errores entry with Estado false rather than thrown, so callers must check Estado.
 */
using FendaNo.BD;
using FendaNo.Modelo.Particular.FM;
using FendaNo.Proceso.Particular.FM;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;
public class ProcesoNovedadService : IProcesoNovedadService
{
    private readonly Motor _motor;
    /// <summary>
    /// Every method writes into and returns this one instance, so the caller receives the same
    /// object the service filled.
    /// </summary>
    private readonly IResponseService _responseService;
    private readonly IExceptionHandler _exceptionHandler;

    public ProcesoNovedadService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
    {
        _motor = motor;
        _responseService = responseService;
        _exceptionHandler = exceptionHandler;
    }

    /// <summary>
    /// Count is 1 when a model comes back and 0 when the lookup returns null, so a missing
    /// CodProcesoNovedad still yields Estado true with count 0.
    /// </summary>
    public async Task<IResponseService> SeleccionarProcesoNovedad(SeleccionarProcesoNovedadRequest request)
    {
        try
        {
            var novedadPPrc = new NovedadPPrc(_motor, request.CodNovedad);
            var modelo = await novedadPPrc.SeleccionarProcesoNovedadAsync(request.CodProcesoNovedad);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, modelo, modelo == null ? 0 : 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    public async Task<IResponseService> SeleccionarProcesoAccion (SeleccionarProcesoAccionRequest request)
    {
        try
        {
            // Here the process object is keyed by CodEntidad, not by a novedad code.
            var novedadPPrc = new NovedadPPrc(_motor, request.CodEntidad);
            var modelo = await novedadPPrc.SeleccionarProcesoAccionAsync(request.CodProcesoPaso, request.CodEstadoPaso);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, modelo, modelo == null ? 0 : 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    public async Task<IResponseService> ActualizarEstadoProcesoNovedadAsync(ActualizarProcesoNovedadRequest request)
    {
        try
        {
            var novedadPPrc = new NovedadPPrc(_motor, request.CodEntidad);
            var modelo = await novedadPPrc.ActualizarEstadoProcesoNovedadAsync(request.CodProcesoNovedad, request.CodEstadoPaso);
            _responseService.Estado = true;
            // The process returns a number: above zero maps to count 1 (3 gives 1), zero or less
            // gives 0, and Estado stays true either way.
            _responseService.EstablecerRespuesta(true, modelo, modelo > 0 ? 1 : 0);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    public async Task<IResponseService> InsertarProcesoNovedadAsync(ProcesoNovedad_MFM request)
    {
        try
        {
            // The key comes from the model being inserted, so one object supplies both the key and
            // the data.
            var novedadPPrc = new NovedadPPrc(_motor, request.CODNOVEDAD);
            var modelo = await novedadPPrc.InsertarProcesoNovedadAsync(request);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, modelo, modelo > 0 ? 1 : 0);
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
