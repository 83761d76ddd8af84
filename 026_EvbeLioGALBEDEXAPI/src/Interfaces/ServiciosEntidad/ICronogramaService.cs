/*
 * Declares asynchronous cronograma operations answering with IResponseService. Its total,
 * payment-result and reversal members have the same signatures as in ICronogramaOTService, and
 * assignment and removal both take one RequestAsignarCronogramaIntCes model.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface ICronogramaService
    {
        Task<IResponseService> AsignarCronogramaIntCes(RequestAsignarCronogramaIntCes resquest);
        Task<IResponseService> CargarFiltroAsync(AplicarCronogramaFiltro filtro);
        Task<IResponseService> CargarTotalFiltroAsync(AplicarCronogramaFiltro filtro);
        Task<IResponseService> RemoverCronogramaIntCes(RequestAsignarCronogramaIntCes resquest);
        Task<IResponseService> ResultadoPagoPrestacionAsync(string codCronogramaTexto, decimal codEntidad);
        Task<IResponseService> ReversarCronograma(ReversarCronogramaRequest request);
    }
}
