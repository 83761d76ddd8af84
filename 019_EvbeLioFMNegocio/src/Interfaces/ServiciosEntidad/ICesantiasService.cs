/*
 * Each member is asynchronous and yields an IResponseService, so results come back through that
 * object and not as typed returns. Several members share a request type: six take
 * RequesAsignarCronogramaIntereses, two take AsignadoIntCesantias_MFM, two take
 * RequestPagoCesantias and two take RequestCandidatosAsigIntereses. A change to one of those types
 * reaches every member that uses it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using System.Linq;
using System.Threading.Tasks;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PE.Proceso;
using System.Linq;

namespace EvbeLio.FM.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de CesantiasService que el controlador recibe por inyección.
    /// </summary>
    public interface ICesantiasService
    {
        Task<IResponseService> CargarVinculacionLista(CargarVinculacionListaRequest request);
        Task<IResponseService> SeleccionarCesantias(SeleccionarCesantiasRequest request);
        Task<IResponseService> ListaUltimaVinculacion(RequestListaVinculaciones request);
        Task<IResponseService> CargarCandidatos(RequestCandidatosAsigIntereses request);
        Task<IResponseService> ObtenerPagoCesantiasEmpleado(RequestPagoCesantias request);
        Task<IResponseService> ObtenerValoresCesantiasEmpleado(RequestPagoCesantias request);
        /// <summary>
        /// The three cronograma members, both Liquidar members and SelecBeneficiariosIntCes take
        /// the same request type, so one built request object can be passed to any of them.
        /// </summary>
        Task<IResponseService> AsignarCronogramaIntCesantias(RequesAsignarCronogramaIntereses request);
        Task<IResponseService> AsignarCronogramaEntidadIntCesantias(RequesAsignarCronogramaIntereses request);
        Task<IResponseService> RemoverCronogramaEntidadIntCesantias(RequesAsignarCronogramaIntereses request);
        Task<IResponseService> LiquidarIntCesantias(RequesAsignarCronogramaIntereses request);
        Task<IResponseService> LiquidarIntCesantiasEntidad(RequesAsignarCronogramaIntereses request);
        Task<IResponseService> LiquidarSaldoIntCesantias(AsignadoIntCesantias_MFM request);
        Task<IResponseService> ObtenerCandidatosIntCesantias(RequestCandidatosAsigIntereses request);
        /// <summary>
        /// ArchivoPagoIntCes and SeleccionarPagoPres take a bare string and a bare decimal instead
        /// of a request model.
        /// </summary>
        Task<IResponseService> ArchivoPagoIntCes(string request);
        Task<IResponseService> ActualizarEstadoReportado(AsignadoIntCesantias_MFM request);
        Task<IResponseService> SeleccionarPagoPres(decimal request);
        Task<IResponseService> SelecBeneficiariosIntCes(RequesAsignarCronogramaIntereses request);
    }
}
