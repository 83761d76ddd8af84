using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio CargoEmpresaSe: los métodos que llama su controlador.
    /// </summary>
    public interface ICargoEmpresaSe
    {
        Task<IResponseService> ListarRegistros(string pCargoEmpresa, string pCargo, DateTime? pFechaCreacion, string pCargoNivel, string pGrado, string pActivo, string pCargoClase, string pCargoTipo, string pCodCargoOficial, string pCargoEstandar);
        Task<IResponseService> Obtener(string codigo);
    }
}
