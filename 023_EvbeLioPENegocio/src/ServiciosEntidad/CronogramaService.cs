using EvbeLio.FM.Modelo;
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using AsignarPagoPrestacionResponse = FendaNo.Modelo.PE.TO.AsignarPagoPrestacionResponse_TO;
using RemoverPagoPrestacionResponse = FendaNo.Modelo.PE.TO.RemoverPagoPrestacionResponse_TO;
using PagoPrestacionRequest = FendaNo.Modelo.PE.TO.PagoPrestacionRequest_TO;
using RemoverPagoPrestacionRequest = FendaNo.Modelo.PE.TO.RemoverPagoPrestacionRequest_TO;
using AsignarPagoPrestacionRequest = FendaNo.Modelo.PE.TO.AsignarPagoPrestacionRequest_TO;
using EvbeLio.PE.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.Negocio.ServiciosEntidad
{
    /// <summary>
    /// Clase que devuelve los servicios para las prestaciones y sus cronogramas
    /// </summary>
    public class CronogramaService : ICronogramaService
    {
        private readonly Contexto _contexto;
        /// <summary>
        /// As in CronogramaOTService, this one response object is shared by every call on the
        /// instance. Estado and the payload are overwritten each time, while errors accumulate.
        /// </summary>
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="contexto">Objeto que hereda de base de datos</param>
        /// <param name="responseService">Servicio que maneja las respuestas de las apis</param>
        /// <param name="exceptionHandler">Servicio que maneja las exepciones y devuelve mensajes generales</param>
        public CronogramaService(Contexto contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Asigna el valor que debe ser pagado a un espesifico cronograma
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo unico de la prestacion, el codigo del cronograma del pago y el valor del pago</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> AsignarPagoPrestacion(AsignarPagoPrestacionRequest request)
        {
            // Failures are caught here, including one while constructing the process object, and
            // returned as Estado false.
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_contexto.Motor))
                {
                    // The payment value goes through Int64 like the code, so it is stored as a
                    // whole number. A numeric 1500.5 becomes 1500 and 1501.5 becomes 1502 (ties to
                    // even). A text value that is not a whole number, or any value beyond the
                    // Int64 range, throws and ends in the catch.
                    prestacionEconomicaPrc.AsignarPagoPrestacion(Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionEconomica)), request.CodCronogramaTexto, Convert.ToDecimal(Convert.ToInt64(request.ValorGalbedex)));

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, new AsignarPagoPrestacionResponse() { Mensaje = "Ok" });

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
        /// Remueve los cuampos Valor prestacion y codigo unico de prestacion economica del cronograma 
        /// y deja los valores de pago en 0
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo unico de la prestacion</param>
        public async Task<IResponseService> RemoverPagoPrestacion(RemoverPagoPrestacionRequest request)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_contexto.Motor))
                {
                    // This is identical to CronogramaOTService.RemoverPagoPrestacion, and both
                    // call the same process method.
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
        /// Actualiza la respuesta del historico de cambios en la tabla especifica
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo unico de la prestacion, el mensaje, el codigo del estado y la fecha de pago opcional</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> ActualizarRespuestaPago(ActualizarRespuestaPagoRequest request)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_contexto.Motor))
                {
                    // This method repeats CronogramaOTService.ActualizarRespuestaPago branch for
                    // branch. A change to the type keys, the state codes 44 and 45, or the
                    // rounding of ValorReportado must be made in both.
                    decimal codPrestacionEconomica = Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionEconomica));

                    // The comparison is exact. A null Tipo, an unknown key, or "PV"/"BV" without
                    // ValorReportado ends in the thrown exception and comes back as an error
                    // response.
                    if (request.Tipo == "P")
                    {
                        // The history is written first. Only states 44 and 45 then set the last
                        // state flag, and a failure there leaves the history change in place.
                        prestacionEconomicaPrc.ActualizarRespuestaPago(codPrestacionEconomica, request.Mensaje, request.CodEstadoPrestacion, request.FechaPago);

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
        /// Selecciona los datos para realizar los pagos
        /// </summary>
        public async Task<IResponseService> PagoPrestacion(PagoPrestacionRequest request)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_contexto.Motor))
                {
                    decimal codPrestacionEconomica = Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionEconomica));
                    // This is read before the update, so the returned item predates the state 41
                    // write.
                    PagoPrestacionItem pagoPrestacionItem = prestacionEconomicaPrc.SeleccionarPagoPrestacion(codPrestacionEconomica, request.CargarBancoLista);

                    if (request.ActualizarRespuesta == true)
                    {
                        // State 41 and the third flag pair with state 40 and
                        // RemoverPrestacionEstado in ReversarPagoPrestacion, so a change to one
                        // needs the other.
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
        /// Actualiza la respuesta del historico de cambios reiniciando la respuesta del pago y las opciones de estado de la prestacion
        /// </summary>
        /// <param name="request">Objeto que contiene el codigo unico de la prestacion</param>
        /// <returns>Objeto que contiene el mensaje en caso de exito o error y el estado assincrono de la operacion</returns>
        public async Task<IResponseService> ReversarPagoPrestacion(PagoPrestacionRequest request)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_contexto.Motor))
                {
                    decimal codPrestacionEconomica = Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionEconomica));
                    // The reply is reset to 40 before the flag is removed. A failure in the second
                    // call leaves the first in place.
                    prestacionEconomicaPrc.ActualizarRespuestaPago(codPrestacionEconomica, null, (decimal)40, null);
                    prestacionEconomicaPrc.RemoverPrestacionEstado(codPrestacionEconomica, false, false, true, false);

                    _responseService.Estado = true;
                    // The success payload is always an empty item, not the benefit's data.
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

    }
}
