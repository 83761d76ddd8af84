/*
 * Declares the asynchronous cargo operations the controller calls. Each result comes back in an
 * IResponseService, where Estado marks success and Resultado carries the data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio CargoSe: los métodos que llama su controlador.
    /// </summary>
    public interface ICargoSe
    {
        Task<IResponseService> Actualizar(Cargo_TPP entidad);
        Task<IResponseService> Borrar(string codigo);
        Task<IResponseService> Insertar(Cargo_TPP entidad);
        /// <summary>
        /// Every filter arrives as text except the creation date, which can be null.
        /// </summary>
        Task<IResponseService> ListarRegistros(string pCargo, DateTime? pFechaCreacion, string pCargoNivel, string pGrado, string pActivo, string pCargoClase, string pCargoTipo, string pCodCargoOficial, string pCargoEstandar);
        Task<IResponseService> Obtener(string codigo);
    }
}
