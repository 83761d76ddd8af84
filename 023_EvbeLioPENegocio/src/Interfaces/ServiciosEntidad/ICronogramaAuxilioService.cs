/*
 * Declares five asynchronous auxilio payment operations (assign, remove, update the payment
 * message, pay and reverse), each keyed in its request by prestación and auxilio beneficiary code
 * and answered with an IResponseService.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de CronogramaAuxilioService que el controlador recibe por inyección.
    /// </summary>
    public interface ICronogramaAuxilioService
    {
        Task<IResponseService> AsignarPagoPrestacion(AsignarPagoAuxilioRequest request);
        Task<IResponseService> RemoverPagoPrestacion(RemoverPagoAuxilioRequest request);
        Task<IResponseService> ActualizarRespuestaPago(ActualizarMensajePagoAuxilioRequest request);
        /// <summary>
        /// Only the payment request carries the EsReporte flag and the bank list.
        /// </summary>
        Task<IResponseService> PagoPrestacion(PagoAuxilioRequest request);
        Task<IResponseService> ReversarPagoPrestacion(ReversarPagoAuxilioRequest request);
    }
}
