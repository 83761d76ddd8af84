/*
 * Declares four asynchronous pension operations, each returning an IResponseService; the
 * last-affiliation request is an alias of a FendaNo transfer type.
 */
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using UltimaAfiliacionRequest = FendaNo.Modelo.PE.TO.UltimaAfiliacionRequest_TO;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de PensionService que el controlador recibe por inyección.
    /// </summary>
    public interface IPensionService
    {
        Task<IResponseService> UltimaAfiliacion(UltimaAfiliacionRequest request);
        /// <summary>
        /// The request pairs an int AccionEsquemaPensionados with an AccionEsquemaPensionados_M in
        /// Parametros.
        /// </summary>
        Task<IResponseService> AccionEsquemaPensionados(AccionEsquemaPensionadosRequest request);
        Task<IResponseService> PasoANominaAccion(PasoANominaRequest_M request);
        Task<IResponseService> PensionadoConsultaAccion(PensionadoConsultaApiRequest_M request);
    }
}
