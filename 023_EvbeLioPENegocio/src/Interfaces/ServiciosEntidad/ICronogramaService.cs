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
    /// Contrato de CronogramaService que el controlador recibe por inyección.
    /// </summary>
    public interface ICronogramaService
    {
        Task<IResponseService> AsignarPagoPrestacion(AsignarPagoPrestacionRequest request);
        Task<IResponseService> RemoverPagoPrestacion(RemoverPagoPrestacionRequest request);
        Task<IResponseService> ActualizarRespuestaPago(ActualizarRespuestaPagoRequest request);
        Task<IResponseService> PagoPrestacion(PagoPrestacionRequest request);
        Task<IResponseService> ReversarPagoPrestacion(PagoPrestacionRequest request);
    }
}
