/*
 * Each member is asynchronous and yields an IResponseService. Three model types come from another
 * namespace through the using aliases above, so those short names resolve there and not to an
 * EvbeLio type of the same name.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.HG.Modelo;
using System;
using System.Threading.Tasks;
using FiltroEscalamientoViewModel = FendaNo.Modelo.PE.FiltroEscalamientoViewModel;
using EscalamientoDocConsulta_M = FendaNo.Modelo.PE.EscalamientoDocConsulta_M;
using EscalamientoDocEliminar_M = FendaNo.Modelo.PE.EscalamientoDocEliminar_M;

namespace EvbeLio.FM.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de EscalamientoService que el controlador recibe por inyección.
    /// </summary>
    public interface IEscalamientoService
    {
        Task<IResponseService> CargarFiltro(FiltroEscalamientoViewModel request);
        /// <summary>
        /// The edit pair carries a Usuario string beside either the escalation code or the whole
        /// escalation record.
        /// </summary>
        Task<IResponseService> CargarEditar(EscalamientoEditarRequest request);
        Task<IResponseService> Editar(EscalamientoRespuestaRequest request);
        /// <summary>
        /// CargarDocumentos takes only the escalation code, while the single-document members use
        /// the aliased consultation and deletion models.
        /// </summary>
        Task<IResponseService> CargarDocumentos(decimal codEscalamiento);
        Task<IResponseService> CargarDocumento(EscalamientoDocConsulta_M request);
        Task<IResponseService> EliminarDocumento(EscalamientoDocEliminar_M request);
        Task<IResponseService> InsertarDocumento(EscalamientoDocumento_MTH request);
        Task<IResponseService> ObtenerUsuarioAsignacion(EscalamientoAsignacion_M request);
        Task<IResponseService> ValidarUsuarioInactivo(EscalamientoValUsuarioRequest request);
    }
}
