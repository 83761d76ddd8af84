/*
 * Declares asynchronous operations over prestacion queries and their assigned documents, novedades
 * and observations, each answering with an IResponseService. Most members take a request model,
 * and several share one type: RequestConsultarAsignado for the asignado loads, AsignadoNovedad_MFM
 * for the novedad members and AsignadoDocumento_MFM for the document members.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Comun;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IConsultaPrestacionService
    {
        Task<IResponseService> CargarAsignadoIntCesantias(RequestConsultarAsignado resquest);
        Task<IResponseService> CargarFiltroAsync(ConsultaPrestacionFiltroRequest request);
        /// <summary>
        /// This member and the next share one signature over AplicarCronogramaIntCesantiasFiltro
        /// and differ only by name, so a caller must pick the intended one explicitly.
        /// </summary>
        Task<IResponseService> CargarFiltroIntCesantias(AplicarCronogramaIntCesantiasFiltro resquest);
        Task<IResponseService> CargarFiltroIntCesantiasEntidad(AplicarCronogramaIntCesantiasFiltro resquest);
        Task<IResponseService> CargarFiltroIntEntidades(FiltroConsultaEntidadInt resquest);
        Task<IResponseService> CargarPagosCesantias(RequestConsultarAsignado request);
        Task<IResponseService> CargarPrestacionEPaga(RequestConsultarAsignado request);
        Task<IResponseService> CargarProcesoAsync(ConsultaPrestacionProcesoRequest request);
        Task<IResponseService> CargarValoresCesantias(RequestConsultarAsignado request);
        Task<IResponseService> CargarVinculacionesLista(RequestVinculaciones resquest);
        Task<IResponseService> ConsultarDocumentoLista(AsignadoDocumento_MFM resquest);
        Task<IResponseService> ConsultarNovedadLista(AsignadoNovedad_MFM resquest);
        /// <summary>
        /// Takes AsignadoNovedad_MFM, while InsertarObservacion below takes AsignadoObservacionReq.
        /// </summary>
        Task<IResponseService> ConsultarObservacionLista(AsignadoNovedad_MFM resquest);
        Task<IResponseService> EliminarNovedad(AsignadoNovedad_MFM resquest);
        Task<IResponseService> InsertarDocumento(AsignadoDocumento_MFM resquest);
        Task<IResponseService> InsertarNovedad(AsignadoNovedad_MFM resquest);
        Task<IResponseService> InsertarObservacion(AsignadoObservacionReq resquest);
        Task<IResponseService> ListaUltimaVinculacion(RequestListaVinculaciones resquest);
        /// <summary>
        /// The only member keyed by a plain string, the rol value, instead of a request model.
        /// </summary>
        Task<IResponseService> ObtenerUsuarioAsignarGALBEDEX(string rol);
        Task<IResponseService> SeleccionarDocumento(AsignadoDocumento_MFM resquest);
        Task<IResponseService> SeleccionarNovedad(AsignadoNovedad_MFM resquest);
    }
}
