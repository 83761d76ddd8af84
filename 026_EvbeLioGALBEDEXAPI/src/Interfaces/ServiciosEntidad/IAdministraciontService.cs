/*
 * Declares one asynchronous operation that takes a ReplicarUsuario_M model and answers with an
 * IResponseService.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.HG;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IAdministraciontService
    {
        Task<IResponseService> ReplicarUsuario(ReplicarUsuario_M modelo);
    }
}
