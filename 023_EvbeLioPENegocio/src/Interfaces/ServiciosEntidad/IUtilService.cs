using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de UtilService que el controlador recibe por inyección.
    /// </summary>
    public interface IUtilService
    {
        Task<IResponseService> Validar();
    }
}
