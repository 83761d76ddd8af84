using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio CargoEmpresaValorSe: los métodos que llama su controlador.
    /// </summary>
    public interface ICargoEmpresaValorSe
    {
        Task<IResponseService> Actualizar(Cargo_TPP entidad);
        Task<IResponseService> Borrar(string codigo);
        Task<IResponseService> Insertar(Cargo_TPP entidad);
    }
}
