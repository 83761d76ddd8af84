using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio PosicionContratacionSe: los métodos que llama su controlador.
    /// </summary>
    public interface IPosicionContratacionSe
    {
        Task<IResponseService> Actualizar(PosicionContratacion_TEO posicion);
        Task<IResponseService> Borrar(string codigo);
        Task<IResponseService> Insertar(PosicionContratacion_TEO posicion);
        Task<IResponseService> Obtener(string codigo);
    }
}
