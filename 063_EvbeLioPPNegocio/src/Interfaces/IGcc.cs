using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Interfaces
{
    /// <summary>
    /// Contrato del servicio Gcc: los métodos que llama su controlador.
    /// </summary>
    public interface IGcc
    {
        Task<IResponseService> DatosBasicoServidor(decimal CODEMPLEADO);
        Task<IResponseService> HistoriaLaboralServidor(decimal CODEMPLEADO);
        Task<IResponseService> InformacionFamiliarServidor(decimal CODEMPLEADO);
        Task<IResponseService> UltimaVinculacionServidor(decimal CODEMPLEADO);
    }
}
