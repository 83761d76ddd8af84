/*
 * Declares the asynchronous OT payment operations, each returning an IResponseService. Two aliases
 * map the payment and removal requests to FendaNo transfer types, so RemoverPagoPrestacion and
 * RemoverPagoOT take different request shapes.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using PagoPrestacionRequest = FendaNo.Modelo.PE.TO.PagoPrestacionRequest_TO;
using RemoverPagoPrestacionRequest = FendaNo.Modelo.PE.TO.RemoverPagoPrestacionRequest_TO;
using EvbeLio.PE.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de CronogramaOTService que el controlador recibe por inyección.
    /// </summary>
    public interface ICronogramaOTService
    {
        Task<IResponseService> AsignarPagoOT(AsignarPagoOTRequest request);
        Task<IResponseService> RemoverPagoPrestacion(RemoverPagoPrestacionRequest request);
        Task<IResponseService> ActualizarRespuestaPago(ActualizarRespuestaPagoRequest request);
        Task<IResponseService> PagoPrestacion(PagoPrestacionRequest request);
        /// <summary>
        /// Reversal reuses the payment request type, just as GestionarRevesarPagoOT reuses
        /// PagoOTRequest.
        /// </summary>
        Task<IResponseService> ReversarPagoPrestacion(PagoPrestacionRequest request);
        Task<IResponseService> GestionarPagoOT(PagoOTRequest request);
        /// <summary>
        /// Takes the OT request with only code, message and type, while ActualizarRespuestaPago
        /// also carries state, payment date and reported value.
        /// </summary>
        Task<IResponseService> ActualizarMensajePago(ActualizarRespuestaPagoOTRequest request);
        Task<IResponseService> RemoverPagoOT(RemoverPagoPrestacionOTRequest request);
        Task<IResponseService> GestionarRevesarPagoOT(PagoOTRequest request);
    }
}
