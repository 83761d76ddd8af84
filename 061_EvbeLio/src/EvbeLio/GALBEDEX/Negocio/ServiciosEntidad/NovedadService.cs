/*
 * Exposes the periodic-novelty operations (filtered listing, create, edit, delete, load, and
 * pension-linkage list/add/remove) as calls that return a shared response object instead of
 * throwing. Every method follows the same path: it builds a new NovPeriodicaPrc over the injected
 * Motor, runs one process call, then marks the response successful and stores the data and a count
 * through EstablecerRespuesta. When the call throws, the exception is caught and turned into a
 * message through IExceptionHandler. That message is added to Errores, and Estado is set to false.
 */
using FendaNo.BD;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Proceso;
using FendaNo.Proceso.FM;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;

public class NovedadService : INovedadService
{
    /// <summary>
    /// Each method passes this to a fresh NovPeriodicaPrc, so no process object is kept between
    /// calls.
    /// </summary>
    private readonly Motor _motor;
    /// <summary>
    /// Every method fills and returns this same injected instance. Estado, data and Errores are
    /// written onto it rather than onto a new object per call.
    /// </summary>
    private readonly IResponseService _responseService;
    private readonly IExceptionHandler _exceptionHandler;

    public NovedadService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
    {
        this._motor = motor;
        this._responseService = responseService;
        this._exceptionHandler = exceptionHandler;

    }

    /// <summary>
    /// The count is the list's Count, or 0 when the process returns null. For example, three
    /// matching records give a count of 3.
    /// </summary>
    public async Task<IResponseService> CargarFiltroAsync(NovedadFiltro filtro)
    {
        try
        {
            var novPeriodicaPrc = new NovPeriodicaPrc(_motor);
            var lista = await novPeriodicaPrc.CargarFiltro(filtro);

            _responseService.Estado = true;
            // Estado is set to true just above, and EstablecerRespuesta also receives true as its
            // first argument.
            _responseService.EstablecerRespuesta(true, lista, lista != null ? lista.Count : 0);

            // Awaiting Task.FromResult only yields _responseService itself; it adds no extra
            // asynchronous work.
            return await Task.FromResult(_responseService);
        }
        catch (Exception e)
        {
            // On failure, the handler's message for the exception is appended to Errores and
            // Estado becomes false. EstablecerRespuesta is not called on this path.
            _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
            _responseService.Estado = false;
            return _responseService;
        }
    }
    /// <summary>
    /// The value returned by CrearNovedad becomes the response data, with a fixed count of 1.
    /// </summary>
    public async Task<IResponseService> CrearNovedadAsync(NovPeriodica_MFM novedad, string valor)
    {
        try
        {
            var novPeriodicaPrc = new NovPeriodicaPrc(_motor);
            var codNovedad = await novPeriodicaPrc.CrearNovedad(novedad, valor);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, codNovedad, 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception e)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
            _responseService.Estado = false;
            return _responseService;
        }
    }
    /// <summary>
    /// Editing returns no data from the process. The reply is the constant 1 with a count of 0,
    /// whereas deletion reports 1 with a count of 1.
    /// </summary>
    public async Task<IResponseService> EditarNovedadAsync(NovPeriodica_MFM novedad, string valor)
    {
        try
        {
            var novPeriodicaPrc = new NovPeriodicaPrc(_motor);
            await novPeriodicaPrc.EditarNovedad(novedad, valor);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, 1, 0);
            return await Task.FromResult(_responseService);
        }
        catch (Exception e)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
            _responseService.Estado = false;
            return _responseService;
        }
    }
    /// <summary>
    /// The novelty is identified only by its decimal code. A success reply is the constant 1 with a
    /// count of 1.
    /// </summary>
    public async Task<IResponseService> EliminarNovedadAsync(decimal codNovedad)
    {
        try
        {
            var novPeriodicaPrc = new NovPeriodicaPrc(_motor);
            await novPeriodicaPrc.EliminarNovedad(codNovedad);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, 1, 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception e)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
            _responseService.Estado = false;
            return _responseService;
        }
    }
    /// <summary>
    /// Returns the single model from the process's SeleccionarAsync, always with a count of 1.
    /// </summary>
    public async Task<IResponseService> SeleccionarAsync(decimal codNovedad)
    {
        try
        {
            var novPeriodicaPrc = new NovPeriodicaPrc(_motor);
            var modelo = await novPeriodicaPrc.SeleccionarAsync(codNovedad);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, modelo, 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception e)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
            _responseService.Estado = false;
            return _responseService;
        }
    }
    /// <summary>
    /// Shaped like SeleccionarAsync, but the model comes from the process's CargarNovedad.
    /// </summary>
    public async Task<IResponseService> CargarNovedadAsync(decimal codNovedad)
    {
        try
        {
            var novPeriodicaPrc = new NovPeriodicaPrc(_motor);
            var modelo = await novPeriodicaPrc.CargarNovedad(codNovedad);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, modelo, 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception e)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    /// <summary>
    /// The process method is called without await, and its result is used directly as a list. A
    /// null result gives a count of 0.
    /// </summary>
    public async Task<IResponseService> SeleccionarNovedadVinculacionPensionLista(decimal codNovedad)
    {
        try
        {
            var novPeriodicaPrc = new NovPeriodicaPrc(_motor);
            var lista = novPeriodicaPrc.SeleccionarNovedadVinculacionPensionLista(codNovedad);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, lista, lista != null ? lista.Count : 0);

            return await Task.FromResult(_responseService);
        }
        catch (Exception e)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    public async Task<IResponseService> AgregarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion)
    {
        try
        {
            var novPeriodicaPrc = new NovPeriodicaPrc(_motor);
            // Called without await. The reply that follows is the constant 1 with a count of 1,
            // not a value taken from this call.
            novPeriodicaPrc.AgregarNovedadVinculacionPension(codNovedad,numVinculacion);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, 1, 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception e)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    public async Task<IResponseService> EliminarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion)
    {
        try
        {
            var novPeriodicaPrc = new NovPeriodicaPrc(_motor);
            // Mirrors the add method with the same code and linkage number. The success reply is
            // again the constant 1 with a count of 1.
            novPeriodicaPrc.EliminarNovedadVinculacionPension(codNovedad, numVinculacion);
            _responseService.Estado = true;
            _responseService.EstablecerRespuesta(true, 1, 1);
            return await Task.FromResult(_responseService);
        }
        catch (Exception e)
        {
            _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
            _responseService.Estado = false;
            return _responseService;
        }
    }
}
