/*
 * Exposes affiliate lookups as response objects. Each method builds an `AfiliadoPrc` over the
 * injected `Motor`, awaits the query, and stores the result with a count in the injected response.
 * Failures are caught, turned into a message by the exception handler and appended to `Errores`,
 * with `Estado` set false. The same response instance is returned either way.
 */
using FendaNo.BD;
using FendaNo.Proceso.FM;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;
public class AfiliadoService : IAfiliadoService
{
    private readonly Motor _motor;
    private readonly IResponseService _responseService;
    private readonly IExceptionHandler _exceptionHandler;

    public AfiliadoService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
    {
        _motor = motor;
        _responseService = responseService;
        _exceptionHandler = exceptionHandler;
    }
    /// <inheritdoc/>
    public async Task<IResponseService> SeleccionarAfiliadoAsync(decimal codAfiliado)
    {
        try
        {
            var afiliadoPrc = new AfiliadoPrc(_motor);
            var modelo = await afiliadoPrc.SeleccionarAfiliadoAsync(codAfiliado);
            _responseService.Estado = true;
            // A missing affiliate (null) gives count 0 and still leaves `Estado` true, so "not
            // found" is not reported as an error; a found one gives count 1.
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

    /// <inheritdoc/>
    public async Task<IResponseService> SeleccionarAfiliadosAsync(string filtro)
    {
        try
        {
            var afiliadoPrc = new AfiliadoPrc(_motor);
            var lista = await afiliadoPrc.SeleccionarAfiliadosAsync(filtro);
            _responseService.Estado = true;
            // The count mirrors the list size, so three matches give 3; a null list gives 0.
            _responseService.EstablecerRespuesta(true, lista, lista == null ? 0 : lista.Count);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            // The exception is not rethrown, so callers must check `Estado` or `Errores`.
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }

    }    
}
