using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;

namespace EvbeLio.PP.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato del servicio PlantaActivaSe: los métodos que llama su controlador.
    /// </summary>
    public interface IPlantaActivaSe
    {
        Task<IResponseService> AusentismoDePersonal(DateTime FecInic, DateTime FecFina);
        Task<IResponseService> FuncionariosActivos(DateTime FechaCorte, string Dependencia, string CentroCosto);
        Task<IResponseService> IngresosDePersonal(DateTime FecInic, DateTime FecFina);
    }
}
