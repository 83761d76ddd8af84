/*
 * Declares two asynchronous lookups answering with IResponseService: one takes a decimal code and
 * the other a free string filter.
 */
using System.Threading.Tasks;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IAfiliadoService
    {
        Task<IResponseService> SeleccionarAfiliadoAsync(decimal codAfiliado);
        Task<IResponseService> SeleccionarAfiliadosAsync(string filtro);
    }
}
