using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio RetiroEmpleadoSe: los métodos que llama su controlador.
    /// </summary>
    public interface IRetiroEmpleadoSe
    {
        Task<IResponseService> Actualizar(Vinculacion_TPP vinculacion);
        Task<IResponseService> Obtener(decimal? codigo, DateTime? fechaInicio, DateTime? fechaFin);
    }
}
