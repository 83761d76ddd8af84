using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio TrasladoSe: los métodos que llama su controlador.
    /// </summary>
    public interface ITrasladoSe
    {
        Task<IResponseService> ExisteEmpleadoPorNumDocumento(string numDocumento);
        Task<IResponseService> ObtenerInformacionDeUsuariosParaPermuta();
        Task<IResponseService> ObtenerInformacionPorCodEmpleado(decimal CodEmpleado);
        Task<IResponseService> ObtenerInformacionPorNumDocumento(string numDocumento);
    }
}
