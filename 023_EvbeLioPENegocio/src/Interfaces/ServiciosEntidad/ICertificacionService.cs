/*
 * Declares the asynchronous certification operations, each returning an IResponseService whose
 * Estado, Resultado and Errores carry the outcome. Each operation takes one request object, except
 * CargarHistoriaSalarial, which takes a bare employee code. Labor (Lab) and salary (Sal)
 * operations come in matching pairs: single-history management, bulk automatic management, state
 * update and file update.
 */
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.Interfaces.ServiciosEntidad
{
    /// <summary>
    /// Contrato de CertificacionService que el controlador recibe por inyección.
    /// </summary>
    public interface ICertificacionService
    {
        Task<IResponseService> CargarFiltroRespuesta(CargarFiltroRespuestaCertRequest request);
        Task<IResponseService> CargarEditarRespuesta(CargarEditarRespuestaCertRequest request);
        Task<IResponseService> GestionarHistoriaLabSolicitud(GestionarHistoriaLabCertRequest request);
        Task<IResponseService> GestionarHistoriaSalSolicitud(GestionarHistoriaSalCertRequest request);
        /// <summary>
        /// The bulk variants take a list of history codes plus the requesting entity, user and
        /// entity in one request.
        /// </summary>
        Task<IResponseService> ActualizarGestionMasivoAutomaticoLab(GestionMasivaLabCertRequest request);
        Task<IResponseService> ActualizarGestionMasivoAutomaticoSal(GestionMasivaSalCertRequest request);
        Task<IResponseService> ActualizarGestionLab(ActualizarGestionLabCertRequest request);
        Task<IResponseService> ActualizarGestionSal(ActualizarGestionSalCertRequest request);
        /// <summary>
        /// File updates are keyed by the management code, not by the consolidated history code.
        /// </summary>
        Task<IResponseService> ActualizarGestionArchivoLab(ActualizarGestionArchivoLabCertRequest request);
        Task<IResponseService> ActualizarGestionArchivoSal(ActualizarGestionArchivoSalCertRequest request);
        Task<IResponseService> EliminarHisoriaSalarial(EliminarSalCertRequest request);
        Task<IResponseService> AgregarHistoriaSalarial(AgregarSalCertRequest request);
        Task<IResponseService> CargarHistoriaSalarial(decimal codEmpleado);
    }
}
