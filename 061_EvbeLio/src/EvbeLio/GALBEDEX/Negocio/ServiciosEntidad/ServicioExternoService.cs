/*
 * Forwards the prestaciones held in a PrestacionesConsultarApi_M, together with its
 * TipoPrestacion, to RegistraduriaServicioPrc.ConsultarPrestacionesPorTipoPrestacion and reports
 * the outcome through the injected response.
 */
using FendaNo.BD;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;
public class ServicioExternoService : IServicioExternoService
{
    private readonly Motor _motor;
    private readonly IResponseService _responseService;
    private readonly IExceptionHandler _exceptionHandler;

    public ServicioExternoService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
    {
        _motor = motor;
        _responseService = responseService;
        _exceptionHandler = exceptionHandler;
    }

    public async Task<IResponseService> ConsultarPrestacionesRegistraduria(PrestacionesConsultarApi_M prestaciones)
    {
        try
        {
            RegistraduriaServicioPrc registraduriaServicioPrc = new RegistraduriaServicioPrc(_motor);
            // Whatever the process produces is not captured, so the response carries no data.
            await registraduriaServicioPrc.ConsultarPrestacionesPorTipoPrestacion(prestaciones.Pretaciones, prestaciones.TipoPrestacion);

            _responseService.Estado = true;
            // A null payload with count 0 means success only signals that the call finished
            // without an exception.
            _responseService.EstablecerRespuesta(true, null, 0);
            return await Task.FromResult(_responseService);
        }
        catch (Exception ex)
        {
            // Errors are returned in the response with Estado false rather than thrown.
            _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
            _responseService.Estado = false;
            return _responseService;
        }
    }
}
