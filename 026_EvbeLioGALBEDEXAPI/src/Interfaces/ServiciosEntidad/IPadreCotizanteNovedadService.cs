/*
 * Declares asynchronous padre cotizante novedad operations, each answering with IResponseService.
 * Most take RequestPC or PadreCotizanteViewModel, the monthly payment detail members take
 * PadreCotizantePagoMensualDetalle, and the filter loads take their own filter models.
 */
using System.Threading.Tasks;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using EvbeLio.GALBEDEX.Interfaces;

namespace EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad
{
    public interface IPadreCotizanteNovedadService
    {
        Task<IResponseService> ActualizarDetallePagoMensual(PadreCotizantePagoMensualDetalle datosRequest);
        /// <summary>
        /// Same signature as in IBeneficiarioNovedadService: the validity flag is a string and the
        /// entity code a decimal.
        /// </summary>
        Task<IResponseService> ActualizarEsValidoApi(decimal codNovedad, decimal codTipoDocumento, string esValido, decimal codEntidad);
        Task<IResponseService> ActualizarNovedad(PadreCotizanteViewModel novedad);
        Task<IResponseService> AprobarDetallePagoMensual(RequestPC datosRequest);
        Task<IResponseService> CargarDocumentosNovedadPC(RequestPC datosRequest);
        /// <summary>
        /// Takes the same RequestPC as CargarDocumentosNovedadPC above and differs only by name.
        /// </summary>
        Task<IResponseService> CargarDocumentosNovedadPCSinFase(RequestPC datosRequest);
        Task<IResponseService> CargarFiltroAsync(PadreCotizanteFiltro filtro);
        Task<IResponseService> CargarFiltroPagoMensual(PadreCotizanteFiltroPagoMensual modelo);
        Task<IResponseService> CargarNovedadAsync(RequestPC modelo);
        Task<IResponseService> CargarNovedadPC(RequestPC modelo);
        Task<IResponseService> CargarPagoMensualDetalle(RequestPC datosRequest);
        Task<IResponseService> CargarPagoMensualDetalleAlterno(RequestPC datosRequest);
        /// <summary>
        /// Same signature as EditarAfiliadoMP in IBeneficiarioNovedadService: Afiliado_MFM wrapped
        /// in ClaseAfiliacionMultiplataforma.
        /// </summary>
        Task<IResponseService> EditarAfiliadoMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request);
        Task<IResponseService> GuardarMensualidadPago(PadreCotizanteViewModel modelo);
        Task<IResponseService> GuardarNovedad(PadreCotizanteViewModel modelo);
        Task<IResponseService> GuardarNovedadAcDat(PadreCotizanteViewModel modelo);
        Task<IResponseService> SeleccionarMensPag(RequestPC request);
        Task<IResponseService> SeleccionarNovedadDocumentoCupon(PadreCotizantePagoMensualDetalle datosRequest);
    }
}
