/*
 * Declares four asynchronous queries, each bounded by an initial and a final entidad. Each answer
 * comes back in an IResponseService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio ConsultasCNSCSe: los métodos que llama su controlador.
    /// </summary>
    public interface IConsultasCNSCSe
    {
        /// <summary>
        /// Takes only the entity range, with no dates.
        /// </summary>
        Task<IResponseService> CargosEntidadesTerritoriales(string entidadInicio, string EntidadFinal);
        /// <summary>
        /// Unlike the other three, it adds an identificacion filter to the entity and date ranges.
        /// </summary>
        Task<IResponseService> NovedadRegistroPublicoCarreraAdministrativa(string entidadInicio, string entidadFinal, DateTime fechaInicio, DateTime fechaFin, string identificacion);
        Task<IResponseService> NuevasVacantes(string entidadInicio, string EntidadFinal, DateTime FechaInicio, DateTime FechaFin);
        Task<IResponseService> NuevasVinculacionesPruebaPropiedad(string entidadInicio, string EntidadFinal, DateTime FechaInicio, DateTime FechaFin);
    }
}
