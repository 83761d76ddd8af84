/*
 * Declares four asynchronous proceso novedad operations, each answering with IResponseService. The
 * insert takes the ProcesoNovedad_MFM entity, and every other member takes its own request model.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.Particular.FM;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IProcesoNovedadService
    {
        Task<IResponseService> ActualizarEstadoProcesoNovedadAsync(ActualizarProcesoNovedadRequest request);
        Task<IResponseService> InsertarProcesoNovedadAsync(ProcesoNovedad_MFM request);
        Task<IResponseService> SeleccionarProcesoAccion(SeleccionarProcesoAccionRequest request);
        Task<IResponseService> SeleccionarProcesoNovedad(SeleccionarProcesoNovedadRequest request);
    }
}
