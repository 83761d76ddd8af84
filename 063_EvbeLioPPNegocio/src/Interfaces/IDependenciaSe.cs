using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio DependenciaSe: los métodos que llama su controlador.
    /// </summary>
    public interface IDependenciaSe
    {
        Task<IResponseService> Actualizar(Dependencia_TEO dependencia);
        Task<IResponseService> Borrar(string codigo);
        Task<IResponseService> Insertar(Dependencia_TEO dependencia);
        Task<IResponseService> Obtener(string codigo);
    }
}
