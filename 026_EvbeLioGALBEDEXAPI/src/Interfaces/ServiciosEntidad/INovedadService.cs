/*
 * Declares asynchronous operations on periodic novedades, each answering with IResponseService.
 * Create and edit take the NovPeriodica_MFM entity plus a separate string valor. The pension
 * vinculacion members are keyed by a novedad code together with a vinculacion number.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.FM;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface INovedadService
    {
        Task<IResponseService> AgregarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion);
        Task<IResponseService> CargarFiltroAsync(NovedadFiltro filtro);
        Task<IResponseService> CargarNovedadAsync(decimal codNovedad);
        Task<IResponseService> CrearNovedadAsync(NovPeriodica_MFM novedad, string valor);
        Task<IResponseService> EditarNovedadAsync(NovPeriodica_MFM novedad, string valor);
        Task<IResponseService> EliminarNovedadAsync(decimal codNovedad);
        Task<IResponseService> EliminarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion);
        Task<IResponseService> SeleccionarAsync(decimal codNovedad);
        Task<IResponseService> SeleccionarNovedadVinculacionPensionLista(decimal codNovedad);
    }
}
