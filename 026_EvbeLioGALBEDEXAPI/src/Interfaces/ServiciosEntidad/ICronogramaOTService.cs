/*
 * Declares asynchronous operations on OT cronogramas, each answering with IResponseService. The
 * filter load takes AplicarCronogramaOTFiltro, while the total load takes the general
 * AplicarCronogramaFiltro. The payment result is keyed by a cronograma code passed as text plus a
 * decimal entity code.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface ICronogramaOTService
    {
        Task<IResponseService> AsignarPagoOT(CronogramaOTRequest request);
        Task<IResponseService> CargarFiltroAsync(AplicarCronogramaOTFiltro filtro);
        Task<IResponseService> CargarTotalFiltroAsync(AplicarCronogramaFiltro filtro);
        Task<IResponseService> RemoverPagoOT(CronogramaOTRequest request);
        Task<IResponseService> ResultadoPagoPrestacionAsync(string codCronogramaTexto, decimal codEntidad);
        Task<IResponseService> ReversarCronograma(ReversarCronogramaRequest request);
    }
}
