/*
 * Wraps schedule (cronograma) operations as asynchronous calls that report through the injected
 * IResponseService rather than returning data directly. The operations filter schedules, count
 * them, read payment results, reverse a schedule, and mark or unmark schedules for IntCesantias
 * assignment. Each call creates a new CronogramaPrc or PrestacionEconomicaPPrc over the shared
 * Motor, runs one step, and on success sets Estado to true and stores the payload with a count. On
 * any exception, the handler's message is appended to Errores and Estado becomes false. Every
 * method mutates and returns the same response object.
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
    /// Cronograma Service
    /// </summary>
    public class CronogramaService : ICronogramaService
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
        public CronogramaService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            // The dependencies are stored unchanged. Motor is the only one handed on, going to the
            // process objects each method builds.
            _motor = motor;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        #endregion Constructor

        #region Metodos

        /// <summary>
        /// Cargar Filtro
        /// </summary>
        public async Task<IResponseService> CargarFiltroAsync(AplicarCronogramaFiltro filtro)
        {
            // Returns the schedules that match the filter. The count is the list's length, or 0
            // when the process returns null.
            try
            {
                CronogramaPrc cronogramaPrc = new CronogramaPrc(_motor);
                var lista = await cronogramaPrc.CargarFiltroAsync(filtro);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                // Awaiting Task.FromResult just yields the response already filled in above.
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                // Failures are absorbed into the response, not rethrown. The caller must check
                // Estado and read Errores, where messages accumulate on this shared instance.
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
            // The total is a single value, so the count passed with it is fixed at 1 whatever the
            // total is.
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
                // The entity code is given twice: once to build the process object and once to the
                // query with the schedule text code.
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
                // Reversal needs only the schedule text code. The call's return value is not used,
                // and success is reported with a fixed "Ok" model and count 1 once it returns.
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
        /// AsignarCronogramaIntCes
        /// </summary>
        public async Task<IResponseService> AsignarCronogramaIntCes(RequestAsignarCronogramaIntCes resquest)
        {
            try
            {
                // Marking uses both the schedule text code and the request's Lista.
                CronogramaPrc cronogramaPrc = new CronogramaPrc(_motor);
                // The call's return value is not used, so the reply only confirms that no
                // exception was thrown.
                cronogramaPrc.MarcarParaAsignarIntCesantias(resquest.CodCronogramaTexto, resquest.Lista);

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
        /// RemoverCronogramaIntCes
        /// </summary>
        public async Task<IResponseService> RemoverCronogramaIntCes(RequestAsignarCronogramaIntCes resquest)
        {
            try
            {
                // Removal uses only the request's Lista. The schedule text code is ignored, even
                // though the same request type as the assignment is used.
                CronogramaPrc cronogramaPrc = new CronogramaPrc(_motor);
                cronogramaPrc.RemoverCronogramaIntCesantias(resquest.Lista);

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
