/*
 * Each member is asynchronous and yields an IResponseService; Validar takes no argument.
 */
using EVROLIN.HG.BD;
using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.FM.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de UtilService que el controlador recibe por inyección.
    /// </summary>
    public interface IUtilService
    {
        Task<IResponseService> Validar();
        /// <summary>
        /// Both affiliation members take the same ValidarAfiliacionRequest_M, so one request object
        /// serves either.
        /// </summary>
        Task<IResponseService> ValidarAfiliacionEstadisticas(ValidarAfiliacionRequest_M request);
        Task<IResponseService> ValidarAfiliacionComparar(ValidarAfiliacionRequest_M request);
    }
}
