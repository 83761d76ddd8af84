/*
 * Declares two asynchronous searches answering with IResponseService: one takes a
 * BuscarDescripcionRequest, the other a BuscarListaRequest.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.AH;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IBuscarService
    {
        Task<IResponseService> ObtenerDescripcionAsync(BuscarDescripcionRequest buscarDescripcion);
        Task<IResponseService> ObtenerListaAsync(BuscarListaRequest buscarRequest);
    }
}
