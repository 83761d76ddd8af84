using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio FondoTramiteSe: los métodos que llama su controlador.
    /// </summary>
    public interface IFondoTramiteSe
    {
        Task<IResponseService> InsertarTramite(decimal codTramite);
    }
}
