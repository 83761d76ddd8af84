/*
 * Serves the aid-payment schedule filter: it builds a PrestacionAuxilioPrc over Motor, awaits the
 * filtered list and wraps it in the injected IResponseService, with the list length as the count,
 * or 0 when the list is null. Any exception adds a message from IExceptionHandler to Errores and
 * sets Estado false.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace SL.FendaNo.Negocio.ServiciosEntidad
{
    public class CronogramaAuxiliosService : ICronogramaAuxiliosService
    {
        private readonly Motor _motor;
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public CronogramaAuxiliosService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _motor = motor;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Returns the injected response object after mutating it, so state left on it by an
        /// earlier call on this service, such as Errores entries, is still present.
        /// </summary>
        public async Task<IResponseService> CargarFiltroAsync(AuxiliosPagoFiltroViewModel filtro)
        {
            try
            {
                var prestacionAuxilioPrc = new PrestacionAuxilioPrc(_motor);
                var lista = await prestacionAuxilioPrc.CargarFiltroAuxiliosPagoAsync(filtro);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista != null ? lista.Count : 0);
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
}
