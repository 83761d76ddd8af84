/*
 * Declares asynchronous escalamiento operations answering with IResponseService, with model types
 * written in full under FendaNo.Modelo.PE because the file imports none of them. The document list
 * and the edit form load by a decimal escalamiento code. Filter, edit, document insert and delete,
 * and user validation each take their own model.
 */
using System.Threading.Tasks;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IEscalamientoService
    {
        Task<IResponseService> CargarDocumento(FendaNo.Modelo.PE.EscalamientoDocConsulta_M request);
        Task<IResponseService> CargarDocumentos(decimal codEscalamiento);
        Task<IResponseService> CargarEditar(decimal codEscalamiento);
        Task<IResponseService> CargarFiltro(FendaNo.Modelo.PE.FiltroEscalamientoViewModel request);
        Task<IResponseService> Editar(FendaNo.Modelo.PE.Escalamiento_MTH request);
        Task<IResponseService> EliminarDocumento(FendaNo.Modelo.PE.EscalamientoDocEliminar_M request);
        Task<IResponseService> InsertarDocumento(FendaNo.Modelo.PE.EscalamientoDocumento_MTH request);
        Task<IResponseService> ValidarUsuarioAsignado(FendaNo.Modelo.PE.EscalamientoValidarUsuarioRequest request);
    }
}
