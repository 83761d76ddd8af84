using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio InformacionBancariaSe: los métodos que llama su controlador.
    /// </summary>
    public interface IInformacionBancariaSe
    {
        Task<IResponseService> Insertar(InformacionBancaria_TPP informacionBancaria);
        Task<IResponseService> ObtenerDatos(string codEmpleadoInicial, string codEmpleadoFinal, DateTime fechaInicial, DateTime fechaFinal);
    }
}
