/*
 * Declares asynchronous expediente operations, each answering with an IResponseService. The filter
 * loads each take a view model. The detail and expediente loads are keyed by a decimal prestacion
 * code, the answer edits take RespuestaAuxilio or RespuestaOT, and the prestacion members take an
 * API request model. FiltroOT and FiltroSXMOT share FiltroOTViewModel, and FiltroAuxilio and
 * FiltroAuxilioReparto share AuxiliosFiltroViewModel.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IExpedienteService
    {
        /// <summary>
        /// The confirmed value arrives as a string, not a decimal, alongside the decimal prestacion
        /// economica code.
        /// </summary>
        Task<IResponseService> ActualizarValorConfirmado(decimal codPrestacionEconomica, string valorConfirmado);
        Task<IResponseService> CargarDetalleAsync(decimal codPrestacionEconomica);
        Task<IResponseService> CargarFiltroAsync(ExpedienteFiltroViewModel filtro);
        Task<IResponseService> CargarTotalFiltroAsync(ExpedienteFiltroViewModel filtro);
        Task<IResponseService> Certificacion(CertificacionApiRequest modelo);
        Task<IResponseService> ConsultarObservacionEmbargo(decimal codPrestacion);
        /// <summary>
        /// Both this member and GenerarCertificadoCesantias below take only the decimal prestacion
        /// economica code.
        /// </summary>
        Task<IResponseService> DescargarCertificadoCesantias(decimal codPrestacionEconomica);
        Task<IResponseService> DetalleAuxilioRespuesta(decimal codPrestacion);
        Task<IResponseService> DetalleOTRespuesta(decimal codPrestacion);
        Task<IResponseService> EditarAuxilioRespuesta(RespuestaAuxilio respuesta);
        Task<IResponseService> EditarOTRespuesta(RespuestaOT respuesta);
        Task<IResponseService> ExpedienteAuxilio(decimal codPrestacion);
        Task<IResponseService> ExpedienteOT(decimal codPrestacion);
        Task<IResponseService> ExpedientePension(decimal codPrestacion);
        Task<IResponseService> ExpedienteSXMOT(decimal codPrestacion);
        Task<IResponseService> FiltroAuxilio(AuxiliosFiltroViewModel filtro);
        Task<IResponseService> FiltroAuxilioReparto(AuxiliosFiltroViewModel filtro);
        Task<IResponseService> FiltroAuxilioRespuesta(RespuestaAuxiliosFiltroViewModel filtro);
        Task<IResponseService> FiltroOT(FiltroOTViewModel filtro);
        Task<IResponseService> FiltroOTRespuesta(RespuestaOTFiltroViewModel filtro);
        Task<IResponseService> FiltroPension(FiltroPensionViewModel filtro);
        Task<IResponseService> FiltroSXMOT(FiltroOTViewModel filtro);
        Task<IResponseService> GenerarCertificadoCesantias(decimal codPrestacionEconomica);
        /// <summary>
        /// Takes ObservacionEmbargoVM, while ConsultarObservacionEmbargo takes only a decimal code.
        /// </summary>
        Task<IResponseService> InsertarObservacionEmbargo(ObservacionEmbargoVM resquest);
        Task<IResponseService> PrestacionAuxilio(PrestacionAuxilioApiRequest modelo);
        Task<IResponseService> PrestacionOT(PresOTApiRequest modelo);
        Task<IResponseService> PrestacionPension(PrestacionPensionApiRequest modelo);
        /// <summary>
        /// Needs both the prestacion economica code and a prestacion acto code;
        /// SeleccionarDocumentoAsync likewise pairs the prestacion code with a document type code.
        /// </summary>
        Task<IResponseService> SeleccionarActoAsync(decimal codPrestacionEconomica, decimal codPrestacionActo);
        Task<IResponseService> SeleccionarAsync(decimal codPrestacionEconomica);
        Task<IResponseService> SeleccionarDocumentoAsync(decimal codPrestacionEconomica, decimal codTipoDocumento);
        Task<IResponseService> SeleccionarEncabezadoAsync(decimal codPrestacionEconomica);
        Task<IResponseService> SeleccionarPrestacion(decimal codPrestacion);
    }
}
