/*
 * Each member is asynchronous and yields an IResponseService; four of them take only codes, flags
 * or strings, not a model.
 */
using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PP.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.FM.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de ProcesoNovedadService que el controlador recibe por inyección.
    /// </summary>
    public interface IProcesoNovedadService
    {
        Task<IResponseService> CargarProcesoNovedadFiltro(ProcesoNovedadFiltroViewModel procesoNovedadFiltro);
        /// <summary>
        /// CrearProcesoNovedad and ValidarCrearProceso take the same CrearViewModel, so one filled
        /// instance can be passed to either.
        /// </summary>
        Task<IResponseService> CrearProcesoNovedad(CrearViewModel crearViewModel);
        Task<IResponseService> ValidarCrearProceso(CrearViewModel crearViewModel);
        Task<IResponseService> CancelarNovedad(decimal codNovedad);
        Task<IResponseService> CargarInformacionGeneral(decimal codNovedad);
        /// <summary>
        /// Both employee members also take the entidad string as a plain argument.
        /// </summary>
        Task<IResponseService> ContinuidadConCesantias(decimal codEmpleado, bool traerInformacionDocente, string entidad);
        Task<IResponseService> EmpleadoActivoListaEntidad(decimal codEmpleado, decimal numVinculacion, string entidad);
    }
}
