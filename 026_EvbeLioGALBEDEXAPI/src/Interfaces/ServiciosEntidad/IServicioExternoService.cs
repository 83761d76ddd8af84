/*
 * Declares one asynchronous query that takes PrestacionesConsultarApi_M and answers with an
 * IResponseService.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.PE;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IServicioExternoService
    {
        Task<IResponseService> ConsultarPrestacionesRegistraduria(PrestacionesConsultarApi_M prestaciones);
    }
}
