/*
 * Declares a single asynchronous filter load that takes AuxiliosPagoFiltroViewModel and answers
 * with an IResponseService.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.PE;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface ICronogramaAuxiliosService
    {
        Task<IResponseService> CargarFiltroAsync(AuxiliosPagoFiltroViewModel filtro);
    }
}
