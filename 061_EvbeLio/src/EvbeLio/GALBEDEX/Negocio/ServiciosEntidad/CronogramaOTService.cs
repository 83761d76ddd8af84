/*
 * Runs schedule (cronograma) queries and payment commands for OT schedules, each returning the
 * injected IResponseService instead of a raw result. Every method follows one path: it builds a
 * fresh process object (CronogramaPrc, PrestacionEconomicaPPrc or PagoPrc) over the shared Motor,
 * makes one call, then sets Estado to true and stores the result with an item count through
 * EstablecerRespuesta. Any exception is turned into text by IExceptionHandler, appended to
 * Errores, and Estado is set to false. All methods mutate and return the same response instance,
 * so its state is whatever the latest call left in it.
 */
namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad
{
    using System;
    using System.Threading.Tasks;
    using FendaNo.BD;
    using FendaNo.Modelo.FM;
    using FendaNo.Modelo.HG;
    using FendaNo.Proceso.FM;
    using FendaNo.Proceso.Particular.PE;
    using EvbeLio.GALBEDEX.Interfaces;
    using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

    /// <summary>
    /// Cronograma OT Service
    /// </summary>
    public class CronogramaOTService : ICronogramaOTService
    {
        #region Constructor

        /// <summary>
        /// define los atributos para el constructor
        /// </summary>
        private readonly Motor _motor;

        /// <summary>
        /// The response service
        /// </summary>
        private readonly IResponseService _responseService;

        /// <summary>
        /// The exception handler
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;

        /// <summary>
        /// se crean esenciales de la clase para Cronograma
        /// </summary>
        public CronogramaOTService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            // The dependencies are kept exactly as injected. Each method then creates its own
            // short-lived process object over this one Motor.
            _motor = motor;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        #endregion Constructor

        #region Metodos

        /// <summary>
        /// Cargar Filtro
        /// </summary>
        public async Task<IResponseService> CargarFiltroAsync(AplicarCronogramaOTFiltro filtro)
        {
            // A null list from the process still counts as success. `lista?.Count ?? 0` turns it
            // into a count of 0, the same as an empty list.
            try
            {
                CronogramaPrc cronogramaPrc = new CronogramaPrc(_motor);
                var lista = await cronogramaPrc.CargarFiltroOTAsync(filtro);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                // Task.FromResult wraps a value that is already built, so this await hands back
                // the same response instance at once.
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                // The exception is not rethrown. Callers learn of the failure only through Estado
                // false and the message added to Errores, and messages from earlier failures on
                // this instance stay in the list.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// CargarTotalFiltroAsync
        /// </summary>
        public async Task<IResponseService> CargarTotalFiltroAsync(AplicarCronogramaFiltro filtro)
        {
            // This method takes the general AplicarCronogramaFiltro rather than the OT filter and
            // calls the same CronogramaPrc total query as the non-OT service. The total is one
            // value, so the count is fixed at 1.
            try
            {
                CronogramaPrc cronogramaPrc = new CronogramaPrc(_motor);
                var total = await cronogramaPrc.CargarTotalFiltroAsync(filtro);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, total, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// ResultadoPagoPrestacion
        /// </summary>
        public async Task<IResponseService> ResultadoPagoPrestacionAsync(string codCronogramaTexto, decimal codEntidad)
        {
            try
            {
                // codEntidad goes both into the process constructor and into the query itself,
                // alongside the schedule's text code.
                PrestacionEconomicaPPrc prestacionEconomicaPPrc = new PrestacionEconomicaPPrc(_motor, codEntidad);
                var lista = await prestacionEconomicaPPrc.SeleccionarResultadoPago(codCronogramaTexto, codEntidad);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// ReversarCronograma
        /// </summary>
        public async Task<IResponseService> ReversarCronograma(ReversarCronogramaRequest request)
        {
            try
            {
                // Only the text code from the request is used. The call's return value is ignored,
                // and once it returns the response carries a fixed "Ok" message with count 1.
                CronogramaPrc cronogramaPrc = new CronogramaPrc(_motor);
                cronogramaPrc.ReversarPrestacionEconomica(request.CodCronogramaTexto);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Assigns the OT payment for one benefit and beneficiary pair to the schedule in the
        /// request. The model returned by PagoPrc becomes the payload.
        /// </summary>
        public async Task<IResponseService> AsignarPagoOT(CronogramaOTRequest request)
        {
            try
            {
                PagoPrc pagoPrc = new PagoPrc(_motor);
                // Both codes go through Convert.ToInt64 before becoming decimal. A fractional
                // number is rounded half to even (7.5 gives 8, 6.5 gives 6), a null gives 0, and a
                // string must hold a whole number or the call throws and ends in the catch.
                var modelo = await pagoPrc.AsignarPagoOT(Convert.ToDecimal(Convert.ToInt64(request.CodPrestacion)), Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionOTBeneficiario)), request.Cronograma);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Undoes the assignment for the same benefit and beneficiary pair, with the codes
        /// converted the same way. No model comes back, so the payload is the fixed "Ok" message.
        /// </summary>
        public async Task<IResponseService> RemoverPagoOT(CronogramaOTRequest request)
        {
            try
            {
                PagoPrc pagoPrc = new PagoPrc(_motor);
                await pagoPrc.RemoverPagoOT(Convert.ToDecimal(Convert.ToInt64(request.CodPrestacion)), Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionOTBeneficiario)));
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        #endregion Metodos
    }
}
