using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.API;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio CentroCostoSe: los métodos que llama su controlador.
    /// </summary>
    public interface ICentroCostoSe
    {
        Task<IResponseService> Actualizar(CentroCostoModel posicion);
        Task<IResponseService> Borrar(string codigo);
        Task<IResponseService> Insertar(CentroCostoModel posicion);
        Task<IResponseService> Obtener(string codigo);
        Task<IResponseService> ObtenerFechas(DateTime fecInicio, DateTime fecFinal);
    }
}
