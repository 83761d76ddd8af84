using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;

namespace EvbeLio.PP.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato del servicio DocentesDirectivosDocentesInactivosSe: los métodos que llama su controlador.
    /// </summary>
    public interface IDocentesDirectivosDocentesInactivosSe
    {
        Task<IResponseService> ObtenerDocentesInactivos(string entidadInicio, string entidadFinal, DateTime fechaIni, DateTime fechaFin);
    }
}
