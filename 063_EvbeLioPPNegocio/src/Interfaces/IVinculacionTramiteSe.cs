using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio VinculacionTramiteSe: los métodos que llama su controlador.
    /// </summary>
    public interface IVinculacionTramiteSe
    {
        Task<IResponseService> InsertarTramite(decimal codTramite);
    }
}
