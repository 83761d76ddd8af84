using EvbeLio.FM.Modelo;
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using RemoverPagoPrestacionResponse = FendaNo.Modelo.PE.TO.RemoverPagoPrestacionResponse_TO;
using PagoPrestacionRequest = FendaNo.Modelo.PE.TO.PagoPrestacionRequest_TO;
using RemoverPagoPrestacionRequest = FendaNo.Modelo.PE.TO.RemoverPagoPrestacionRequest_TO;
using EvbeLio.PE.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.Negocio.ServiciosEntidad
{
    /// <summary>
    /// Clase que determina los servicios de cronogramaOT
    /// </summary>
    public class CronogramaOTService : ICronogramaOTService
    {
        private readonly Contexto _contexto;
        /// <summary>
        /// One response object serves every method on this instance. Each call overwrites Estado
        /// and the payload, but Errores only grows, since nothing in this class clears it.
        /// </summary>
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="contexto">Objeto que hereda de Base de datos</param>
        /// <param name="responseService">Servicio que maneja las respuestas a las api</param>
        /// <param name="exceptionHandler">Servicio que maneja las exepciones y las devuelve con un mensaje general </param>
        public CronogramaOTService(Contexto contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }
        /// <summary>
        /// Asigna un valor de pago a un beneficiario para una prestacion
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo única de prestación económica, el código del beneficiario al que se le asigna el pago, el código del cronograma al que se asigna el valor y el ususario que realiza la operación</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> AsignarPagoOT(AsignarPagoOTRequest request)
        {

            // Construction of the process object is inside the try as well. Any failure therefore
            // comes back as Estado false with the handler's message instead of an exception.
            try
            {
                using (PrestacionOTPrc PrestacionOTPrc = new PrestacionOTPrc(_contexto.Motor))
                {
                    // Both codes pass through Int64 before decimal, so only whole numbers reach
                    // the process layer. A value outside the Int64 range or not convertible throws
                    // here and is reported through the catch. The schedule code and
                    // ActualizarValorPago are passed on unchanged.
                    PrestacionOTPrc.AsignarPagoOT(
                        Convert.ToDecimal(Convert.ToInt64(request.CodPrestacion)),
                        Convert.ToDecimal(Convert.ToInt64(request.CodBeneficiario)),
                        request.CodCronogramaTexto,
                        request.UsuarioPaoGalbedex,
                        request.ActualizarValorPago);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new AsignarPagoPrestacionOTResponse() { Mensaje = "Ok" });

                    // The work above runs synchronously. Task.FromResult only wraps the finished
                    // response, so the caller always gets an already completed task.
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                // No payload is set on failure, so the response keeps whatever payload an earlier
                // call on this instance left in it. Callers must check Estado before reading the
                // payload.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Remueve la asignacion de codigo unico de prestacion economica y codigo de cronograma
        /// y deja los valores de pago en 0
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo único de prestación económica</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> RemoverPagoPrestacion(RemoverPagoPrestacionRequest request)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_contexto.Motor))
                {
                    // This is the same process call as CronogramaService.RemoverPagoPrestacion. It
                    // needs only the benefit code, with no user or schedule.
                    prestacionEconomicaPrc.RemoverPagoPrestacion(Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionEconomica)));

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new RemoverPagoPrestacionResponse() { Mensaje = "Ok" });

                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Actualiza el historico de cambios de una prestacion
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo único de prestación económica, el mensaje que describe la transacción, el estado de la prestación y la fecha de pago opcional</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> ActualizarRespuestaPago(ActualizarRespuestaPagoRequest request)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_contexto.Motor))
                {
                    // The code is converted once and shared by every branch. For "PV" and "BV" the
                    // reported value also goes through Int64, so a fractional value is rounded to
                    // the nearest whole number with ties to even: 120.5 is stored as 120 and 121.5
                    // as 122.
                    decimal codPrestacionEconomica = Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionEconomica));

                    // Tipo is compared exactly and case-sensitively. "P" and "B" update the reply
                    // history of the benefit or of its beneficiary, and "PV" and "BV" store a
                    // reported value. Any other key, a null Tipo, or "PV"/"BV" without
                    // ValorReportado reaches the final else and throws, and the catch turns that
                    // into an error response.
                    if (request.Tipo == "P")
                    {
                        // The history update runs before the state update. If the state call
                        // throws, the history change is not undone by this method.
                        prestacionEconomicaPrc.ActualizarRespuestaPago(codPrestacionEconomica, request.Mensaje, request.CodEstadoPrestacion, request.FechaPago);

                        // Only state codes 44 and 45 also set the last flag of the benefit state.
                        // Any other code changes the history alone.
                        if (request.CodEstadoPrestacion == 44 || request.CodEstadoPrestacion == 45)
                        {
                            prestacionEconomicaPrc.ActualizarPrestacionEstado(codPrestacionEconomica, false, false, false, true);
                        }
                    }
                    else if (request.Tipo == "B")
                        prestacionEconomicaPrc.ActualizarRespuestaPagoBeneficiario(codPrestacionEconomica, request.Mensaje, request.FechaPago);

                    else if (request.Tipo == "PV" && request.ValorReportado != null)
                        prestacionEconomicaPrc.ActualizarValorReportado(codPrestacionEconomica, Convert.ToDecimal(Convert.ToInt64(request.ValorReportado.Value)));

                    else if (request.Tipo == "BV" && request.ValorReportado != null)
                        prestacionEconomicaPrc.ActualizarValorReportadoBeneficiario(codPrestacionEconomica, Convert.ToDecimal(Convert.ToInt64(request.ValorReportado.Value)));

                    else
                        throw new ApplicationException("Tipo de respuesta desconocida");

                    // This is reached only when one of the four branches ran without throwing.
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new ActualizarRespuestaPagoResponse() { Mensaje = "Ok" });

                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Selecciona los datos basicos de una prestacion para realiza su pago en el pago de OT
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo único de prestación económica y el actualizar repuesta de un pago de prestacion espesifica</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> PagoPrestacion(PagoPrestacionRequest request)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_contexto.Motor))
                {
                    decimal codPrestacionEconomica = Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionEconomica));
                    // The item is read before the optional update below, so it shows the benefit
                    // as it was before state 41 is written.
                    PagoPrestacionItem pagoPrestacionItem = prestacionEconomicaPrc.SeleccionarPagoPrestacion(codPrestacionEconomica, request.CargarBancoLista);

                    // Only an explicit true writes the reply; otherwise this method only reads.
                    // State 41 and the third flag set here are what ReversarPagoPrestacion undoes
                    // with state 40 and RemoverPrestacionEstado on the same flag position, so keep
                    // the two in step.
                    if (request.ActualizarRespuesta == true)
                    {
                        prestacionEconomicaPrc.ActualizarRespuestaPago(codPrestacionEconomica, null, 41, null);
                        prestacionEconomicaPrc.ActualizarPrestacionEstado(codPrestacionEconomica, false, false, true, false);
                    }
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, pagoPrestacionItem);

                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Reversa el pago de un beneficiario de una espesifica prestacion
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo único de prestación económica y el actualizar repuesta de un pago de prestacion espesifica</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> ReversarPagoPrestacion(PagoPrestacionRequest request)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_contexto.Motor))
                {
                    decimal codPrestacionEconomica = Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionEconomica));
                    // This mirrors PagoPrestacion: state 40 replaces the reply, and then the third
                    // flag, the one PagoPrestacion sets, is removed. If the removal throws, the
                    // state 40 write stays in place.
                    prestacionEconomicaPrc.ActualizarRespuestaPago(codPrestacionEconomica, null, (decimal)40, null);
                    prestacionEconomicaPrc.RemoverPrestacionEstado(codPrestacionEconomica, false, false, true, false);

                    _responseService.Estado = true;
                    // An empty item is returned on success. It carries no data read from the
                    // benefit.
                    _responseService.EstablecerRespuesta(true, new PagoPrestacionItem());

                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Gestiona la operacion de pago de un beneficiario para una espesifica prestacion
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo único de prestación económica</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> GestionarPagoOT(PagoOTRequest request)
        {
            try
            {
                using (PrestacionOTPrc PrestacionOTPrc = new PrestacionOTPrc(_contexto.Motor))
                {
                    decimal codPrestacion = Convert.ToDecimal(Convert.ToInt64(request.CodPrestacion));
                    // The bank list, the report flag and the user are passed through unchanged.
                    // The returned item is handed to the caller exactly as the process layer built
                    // it.
                    PagoPrestacionOTItem pagoPrestacionOTItem = PrestacionOTPrc.GestionarPagoOT(codPrestacion, request.UsuarioGalbedex, request.BancoLista, request.EsReporte);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, pagoPrestacionOTItem);

                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Actualiza el mensaje de la respuesta del pago de OT en la tabla prestacion
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo único de prestación económica y el mensaje de respuesta</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> ActualizarMensajePago(ActualizarRespuestaPagoOTRequest request)
        {
            try
            {
                using (PrestacionOTPrc PrestacionOTPrc = new PrestacionOTPrc(_contexto.Motor))
                {
                    decimal codPrestacion = Convert.ToDecimal(Convert.ToInt64(request.CodPrestacion));
                    // The message is passed as received, with no check for null or empty text in
                    // this method.
                    PrestacionOTPrc.ActualizarMensajePago(codPrestacion, request.Mensaje);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new ActualizarRespuestaPagoOTResponse() { Mensaje = "Ok" });

                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Remueve el valor entregado al beneficiario en la prestacion economica espesifica
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo único de prestación económica</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> RemoverPagoOT(RemoverPagoPrestacionOTRequest request)
        {

            try
            {
                using (PrestacionOTPrc PrestacionOTPrc = new PrestacionOTPrc(_contexto.Motor))
                {
                    decimal codPrestacion = Convert.ToDecimal(Convert.ToInt64(request.CodPrestacion));
                    // Both the benefit code and the beneficiary code are required, and each goes
                    // through the same whole-number conversion.
                    decimal codBeneficiarioOT = Convert.ToDecimal(Convert.ToInt64(request.CodBeneficiario));
                    PrestacionOTPrc.RemoverPagoOT(codPrestacion, codBeneficiarioOT);
                    _responseService.Estado = true;
                    // This reuses the message-update response type, so callers get the same
                    // success shape as from ActualizarMensajePago.
                    _responseService.EstablecerRespuesta(true, new ActualizarRespuestaPagoOTResponse() { Mensaje = "Ok" });

                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Reversa el pago del beneficiario en la especifica prestacion sin actualizar el mensaje de la prestacion 
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo único de prestación económica y el usuario que realiza la operación</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> GestionarRevesarPagoOT(PagoOTRequest request)
        {

            try
            {
                using (PrestacionOTPrc PrestacionOTPrc = new PrestacionOTPrc(_contexto.Motor))
                {
                    decimal codPrestacion = Convert.ToDecimal(Convert.ToInt64(request.CodPrestacion));
                    // Unlike ReversarPagoPrestacion, this goes through the OT process and takes
                    // the acting user. The response carries only "Ok" and no item.
                    PrestacionOTPrc.GestionarRevesarPagoOT(codPrestacion, request.UsuarioGalbedex);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new ActualizarRespuestaPagoOTResponse() { Mensaje = "Ok" });

                    return await Task.FromResult(_responseService);
                }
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
