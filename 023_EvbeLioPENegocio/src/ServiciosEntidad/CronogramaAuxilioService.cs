/*
 * Manages payment records for prestaciones and their auxilio beneficiaries by handing each request
 * to an AuxiliosPrc built on the database engine from Contexto. Each method opens the process in a
 * using block, calls one operation (assign, remove, message update, payment or reversal) and
 * records the outcome on the injected response object. On success Estado is set true and
 * EstablecerRespuesta gets a payload with a count of 1. Any exception becomes a message from the
 * exception handler, is appended to Errores, and Estado is set false. The methods do no
 * asynchronous work, so each returned task is already complete.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using PagoAuxilios_MFM = FendaNo.Modelo.FM.PagoAuxilios_MFM;
using RemoverPagoPrestacionResponse = FendaNo.Modelo.PE.TO.RemoverPagoPrestacionResponse_TO;
using EvbeLio.PE.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.Negocio.ServiciosEntidad
{
    /// <summary>
    /// Provee metodos para atender peticiones sobre los pagos de auxilios a beneficiarios.
    /// </summary>
    public class CronogramaAuxilioService : ICronogramaAuxilioService
    {
        #region Constructores e Injección de Dependencias

        /// <summary>
        /// Its Motor is the engine each AuxiliosPrc is opened on. Motor is null when Contexto's
        /// constructor caught an error.
        /// </summary>
        private readonly Contexto _contexto;
        /// <summary>
        /// Shared by every method and returned as the result itself, so each call changes the same
        /// Estado, Errores and payload.
        /// </summary>
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;


        public CronogramaAuxilioService(Contexto contexto,
                                  IResponseService responseService,
                                  IExceptionHandler exceptionHandler)
        {
            this._contexto = contexto;
            this._responseService = responseService;
            this._exceptionHandler = exceptionHandler;
        }
        #endregion

        /// <summary>
        /// Asigna un valor de pago a la prestación
        /// </summary>
        /// <param name="request">Datos de prestación, beneficariio y lista de bancos.</param>
        /// <returns></returns>
        public async Task<IResponseService> AsignarPagoPrestacion(AsignarPagoAuxilioRequest request)
        {
            try
            {
                // The process is disposed on leaving the block, after the response has been
                // filled, whether the call succeeds or throws.
                using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(_contexto.Motor))
                {
                    // The whole request is handed to the process instead of extracted codes, so no
                    // Int64 conversion happens here. The returned payment record becomes the
                    // payload.
                    PagoAuxilios_MFM PagoAuxilioItem = auxiliosPrc.AsignarPagoAuxilios(request);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, PagoAuxilioItem, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Remueve el pago asignado a la prestación
        /// </summary>
        /// <param name="request">Datos de prestación y beneficiario.</param>
        /// <returns></returns>
        public async Task<IResponseService> RemoverPagoPrestacion(RemoverPagoAuxilioRequest request)
        {
            try
            {
                using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(_contexto.Motor))
                {
                    // Both codes are converted through Int64 to decimal. A value that can't
                    // convert throws and is reported through Errores before the process is
                    // reached.
                    auxiliosPrc.RemoverPagoAuxilios(Convert.ToDecimal(Convert.ToInt64(request.CodPrestacion)), Convert.ToDecimal(Convert.ToInt64(request.CodAuxilioBeneficiario)));
                    _responseService.Estado = true;
                    // The process returns nothing, so the payload is a new response object with
                    // Mensaje set to Ok.
                    _responseService.EstablecerRespuesta(true, new RemoverPagoPrestacionResponse { Mensaje = "Ok" }, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Actualiza el mensaje de pago a la prestación
        /// </summary>
        /// <param name="request">Datos de prestación y beneficiario.</param>
        /// <returns></returns>
        public async Task<IResponseService> ActualizarRespuestaPago(ActualizarMensajePagoAuxilioRequest request)
        {
            try
            {
                using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(_contexto.Motor))
                {
                    // Mensaje is passed unchanged alongside the two converted codes.
                    auxiliosPrc.ActualizarMensajePago(Convert.ToDecimal(Convert.ToInt64(request.CodPrestacion)), Convert.ToDecimal(Convert.ToInt64(request.CodAuxilioBeneficiario)), request.Mensaje);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new ActualizarRespuestaPagoResponse { Mensaje = "Ok" }, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Gestiona el pago de la prestación
        /// </summary>
        /// <param name="request">Datos de prestación, beneficario y lista de bancos.</param>
        /// <returns></returns>
        public async Task<IResponseService> PagoPrestacion(PagoAuxilioRequest request)
        {
            try
            {
                using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(_contexto.Motor))
                {
                    // BancoLista and EsReporte pass unchanged, and the PagoAuxilioItem the process
                    // returns becomes the payload.
                    PagoAuxilioItem PagoAuxilioItem = auxiliosPrc.GestionarPagoAuxilio(Convert.ToDecimal(Convert.ToInt64(request.CodPrestacion)), Convert.ToDecimal(Convert.ToInt64(request.CodAuxilioBeneficiario)), request.BancoLista, request.EsReporte);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, PagoAuxilioItem, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Reversa un pago de prestación Solidaria aplicada
        /// </summary>
        /// <param name="request">Datos de prestación y beneficiario.</param>
        /// <returns></returns>
        public async Task<IResponseService> ReversarPagoPrestacion(ReversarPagoAuxilioRequest request)
        {
            try
            {
                using (AuxiliosPrc auxiliosPrc = new AuxiliosPrc(_contexto.Motor))
                {
                    auxiliosPrc.ReversarPagoAuxilios(Convert.ToDecimal(Convert.ToInt64(request.CodPrestacion)), Convert.ToDecimal(Convert.ToInt64(request.CodAuxilioBeneficiario)));
                    _responseService.Estado = true;
                    // The reversal returns nothing, and the payload is an empty PagoPrestacionItem
                    // rather than an Ok message as in the other update methods.
                    _responseService.EstablecerRespuesta(true, new PagoPrestacionItem(), 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                // Failures here are handled as in every method of this class: the message is
                // appended, Estado is set false, and the same object is returned.
                _responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
    }
}
