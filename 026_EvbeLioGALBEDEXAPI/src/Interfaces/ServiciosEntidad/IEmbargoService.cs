/*
 * Declares asynchronous embargo operations, each answering with IResponseService. Most are keyed
 * by a decimal embargo code. Create and edit take the Embargo_MFM entity together with an
 * EmbargoEditar model, and the document members take DocumentoEmbargo_MFM.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.FM;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IEmbargoService
    {
        Task<IResponseService> CargarDocumentoEmbargoLista(decimal codEmbargo);
        Task<IResponseService> CargarEmbargoAsync(decimal codEmbargo);
        Task<IResponseService> CargarFiltroAsync(EmbargoFiltro filtro);
        /// <summary>
        /// Overload of the previous filter load that adds a decimal prestacion code to the same
        /// EmbargoFiltro.
        /// </summary>
        Task<IResponseService> CargarFiltroAsync(EmbargoFiltro filtro, decimal codPrestacionEconomica);
        Task<IResponseService> CrearEmbargoAsync(Embargo_MFM embargo, EmbargoEditar embargoEditar);
        Task<IResponseService> EditarEmbargoAsync(Embargo_MFM embargo, EmbargoEditar embargoEditar);
        Task<IResponseService> EliminarDocumentoEmbargo(DocumentoEmbargo_MFM modeloIn);
        Task<IResponseService> EliminarEmbargoAsync(decimal codEmbargo);
        Task<IResponseService> InsertarDocumentoEmbargo(DocumentoEmbargo_MFM modeloIn);
        Task<IResponseService> InsertarDocumentoEmbargoObs(InsertarDocumentoEmbargoObsIn_M modeloIn);
        Task<IResponseService> ObtenerConsecutivoDocumentoEmbargo(decimal codEmbargo);
        /// <summary>
        /// The only member keyed by a document number passed as a string.
        /// </summary>
        Task<IResponseService> ObtenerEmbargosSXM(string numDocumento);
        Task<IResponseService> SeleccionarAsync(decimal codEmbargo);
        Task<IResponseService> SeleccionarDocumentoEmbargoObsLista(decimal codEmbargo, decimal consecutivo);
    }
}
