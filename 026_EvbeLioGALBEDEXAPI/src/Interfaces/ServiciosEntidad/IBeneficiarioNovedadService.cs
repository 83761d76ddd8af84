/*
 * Declares asynchronous operations over beneficiary novedades, each answering with an
 * IResponseService, so callers read success, result and errors from one object. Inputs are a
 * decimal code or a request model. Many members share RequestNombramientos, and the afiliado
 * members take Afiliado_MFM, either alone or wrapped in ClaseAfiliacionMultiplataforma.
 */
using System.Threading.Tasks;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IBeneficiarioNovedadService
    {
        /// <summary>
        /// The validity flag is a string, not a bool, and it comes with a decimal entity code;
        /// IPadreCotizanteNovedadService declares the same signature.
        /// </summary>
        Task<IResponseService> ActualizarEsValidoApi(decimal codNovedad, decimal codTipoDocumento, string esValido, decimal codEntidad);
        Task<IResponseService> ActualizarProteccionLaboral(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request);
        Task<IResponseService> AsignarSustanciadorAsync(decimal codNovedad, string sustanciador);
        Task<IResponseService> CargarDocumentos(RequestNombramientos request);
        Task<IResponseService> CargarFiltroAsync(NovedadBeneficiarioViewModel filtro);
        Task<IResponseService> CargarFiltroNombramientos(NombramientosFiltroViewModel filtro);
        Task<IResponseService> CargarNovedadAsync(decimal codNnovedad);
        Task<IResponseService> CrearAfiliadoSincronizacion(Afiliado_MFM request);
        /// <summary>
        /// From here to DetalleVinculacion every member takes the same RequestNombramientos model,
        /// so one request object can feed several of these calls.
        /// </summary>
        Task<IResponseService> DatosAusencias(RequestNombramientos request);
        Task<IResponseService> DatosBasicos(RequestNombramientos request);
        Task<IResponseService> DatosOrigenVinculacion(RequestNombramientos request);
        Task<IResponseService> DatosVinculacion(RequestNombramientos request);
        Task<IResponseService> DatosVinculacionDet(RequestNombramientos request);
        Task<IResponseService> DescargarDocumento(RequestNombramientos request);
        Task<IResponseService> DetalleAusenciasVinculacion(RequestNombramientos request);
        Task<IResponseService> DetalleVinculacion(RequestNombramientos request);
        Task<IResponseService> EditarAfiliadoMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request);
        Task<IResponseService> GuardarNovedad(NovedadBeneficiarioRequest datosRequest);
        Task<IResponseService> InsertarNovedadObservacionApiAsync(NovBenApiRequest request);
        Task<IResponseService> InsertarObservacionApiAsync(DocumentoObservacionNovedad documentoObservacion);
        Task<IResponseService> SeleccionarAfiliacion(ValidarAfiliacionRequest_M request);
        Task<IResponseService> SeleccionarDoc(RequestNombramientos request);
        /// <summary>
        /// Overloaded with the next member: one form takes a NovBenApiRequest and the other only a
        /// decimal novedad code, so the argument type picks the overload.
        /// </summary>
        Task<IResponseService> SeleccionarDocumentoObservacion(NovBenApiRequest request);
        Task<IResponseService> SeleccionarDocumentoObservacion(decimal codNovedad);
        Task<IResponseService> SeleccionarNovedadDocumento(NovBenApiRequest request);
        Task<IResponseService> SeleccionarNovedadObservacion(decimal codNovedad);
        Task<IResponseService> SeleccionarUltimosAfiliados(ValidarAfiliacionRequest_M request);
    }
}
