/*
 * Runs two lookups against the database engine and wraps each result in the injected response
 * object. Each method builds a fresh BuscarPrc over the shared _motor, awaits it, then marks the
 * response successful with the data and a record count. Any exception is turned into a message by
 * the exception handler and recorded as a failed response instead of propagating to the caller.
 */
using System;
using System.Threading.Tasks;
using FendaNo.Modelo.AH;
using FendaNo.Proceso.AH;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;

public class BuscarService: IBuscarService
{
    private readonly FendaNo.BD.Motor _motor;
    private readonly IResponseService _responseService;
    private readonly IExceptionHandler _exceptionHandler;

    public BuscarService(
        FendaNo.BD.Motor motor,
        IResponseService responseService,
        IExceptionHandler exceptionHandler
        )
    {
        _motor = motor;
        _responseService = responseService;
        _exceptionHandler = exceptionHandler;
    }

    public async Task<IResponseService> ObtenerListaAsync(BuscarListaRequest buscarRequest)
    {
        try
        {
            var buscarPrc = new BuscarPrc(_motor);
            var lista = await buscarPrc.ObtenerListaAsync(buscarRequest);

            _responseService.Estado = true;
            // A null list is reported with a count of 0 instead of throwing on Count.
            _responseService.EstablecerRespuesta(true, lista, lista != null ? lista.Count : 0);

            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {

            // The message is appended to Errores, which this class never clears, so the same
            // response instance keeps messages from earlier failed calls on this service.
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }

    public async Task<IResponseService> ObtenerDescripcionAsync(BuscarDescripcionRequest buscarDescripcion)
    {
        try
        {
            var buscarPrc = new BuscarPrc(_motor);
            var modelo = await buscarPrc.ObtenerDescripcionAsync(buscarDescripcion);

            _responseService.Estado = true;
            // The count is fixed at 1 for the single description model, whatever the lookup
            // returned.
            _responseService.EstablecerRespuesta(true, modelo, 1);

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
