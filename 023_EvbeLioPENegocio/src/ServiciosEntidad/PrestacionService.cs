/*
 * Exposes employee benefit queries as IResponseService results. Each public method builds a
 * process or database object over _contexto.Motor inside a using block, converts most request
 * codes to whole-number decimals, runs one query, and packs the result and an element count into
 * the injected _responseService. Any exception becomes a message from _exceptionHandler that is
 * appended to Errores, and Estado is set false, so callers read Estado instead of catching. All
 * work is synchronous and is wrapped in an already completed Task. Every call returns the same
 * _responseService instance, so its state carries over between calls on one service object.
 */
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;
using HistoriaSalarial_MPE = FendaNo.Modelo.Particular.PE.HistoriaSalarial_MPE;
using ExisteResponse = FendaNo.Modelo.PE.TO.ExisteResponse_TO;

namespace EvbeLio.PE.Negocio.ServiciosEntidad
{
    /// <summary>
    /// Holds no state of its own beyond the three injected collaborators.
    /// </summary>
    public class PrestacionService : IPrestacionService
    {
        #region Local

        /// <summary>
        /// Supplies Motor, from which every method builds its own process or database object; each
        /// object is disposed by its using block before the method returns.
        /// </summary>
        private readonly Contexto _contexto;
        /// <summary>
        /// One response object, injected once and filled and returned by every method; nothing in
        /// this class clears Errores, so messages from an earlier failed call on the same instance
        /// stay in the list.
        /// </summary>
        private readonly IResponseService _responseService;
        /// <summary>
        /// Turns a caught exception into the text stored in Errores.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;

        #endregion

        #region Builder

        public PrestacionService(Contexto contexto
            , IResponseService responseService
            , IExceptionHandler exceptionHandler
            )
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        #endregion

        #region Publicos

        /// <summary>
        /// Loads the labor history for one employee under one benefit code, up to an end date.
        /// </summary>
        public async Task<IResponseService> CargarHistoraLaboral(CargarHistoriaLaboralRequest request)
        {
            try
            {
                using (var validacionInformacionPrc = new ValidacionInformacionPrc(_contexto.Motor))
                {
                    // With no end date in the request, uses the first day of the current month
                    // minus one day, which is the last day of the previous month: in March that is
                    // the last day of February, and in January it is 31 December of the previous
                    // year.
                    DateTime fechaFin = request.FechaFin ?? new DateTime(DateTime.Now.Year
                        , DateTime.Now.Month, 1).AddDays(-1);

                    // Codes go through Convert.ToInt64 before becoming decimal, so the query
                    // receives whole numbers; a value that cannot be converted or lies outside the
                    // Int64 range throws and is handled by the catch block.
                    List<HistoriaLaboral_MPE> cargarHistoriaLaboralXEntidadLocal = validacionInformacionPrc
                        .CargarHistoriaLaboralXEntidadLocal(Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionEconomica))
                        , Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado)), fechaFin);

                    _responseService.Estado = true;
                    // The count is the list length, or 0 when the process returns null, so an
                    // empty result and a missing one both report zero.
                    _responseService.EstablecerRespuesta(estado: true, respuesta: cargarHistoriaLaboralXEntidadLocal
                        , totalElementosFiltrados: cargarHistoriaLaboralXEntidadLocal != null
                        ? cargarHistoriaLaboralXEntidadLocal.Count : 0);

                    // Task.FromResult only wraps the response filled above in a completed task;
                    // nothing here runs asynchronously.
                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                // The message is added after any earlier entries, and Estado false tells the
                // caller to read Errores.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Same flow as CargarHistoraLaboral, but for salary history, with no end-date argument.
        /// </summary>
        public async Task<IResponseService> CargarHistoraSalarial(CargarHistoriaLaboralRequest request)
        {
            try
            {
                using (var validacionInformacionPrc = new ValidacionInformacionPrc(_contexto.Motor))
                {
                    List<HistoriaSalarial_MPE> cargarHistoriaSalarialXEntidadLocal = validacionInformacionPrc
                        .CargarHistoriaSalarialXEntidadLocal(Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionEconomica))
                        , Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado)));

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(estado: true, respuesta: cargarHistoriaSalarialXEntidadLocal
                        , totalElementosFiltrados: cargarHistoriaSalarialXEntidadLocal != null 
                            ? cargarHistoriaSalarialXEntidadLocal.Count : 0);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads employment periods; request.FechaFin is forwarded as received, without the
        /// previous-month default used for labor history, and request.CargarVinculacionesInactivas
        /// is passed unchanged.
        /// </summary>
        public async Task<IResponseService> CargarTiempoVinculacion(CargarTiempoVinculacionRequest request)
        {
            try
            {
                using (var tiempoServicioPrc = new TiempoServicioPrc(_contexto.Motor))
                {
                    List<TiempoVinculacion> cargarVinculacionesXEntidadLocal = tiempoServicioPrc
                        .CargarVinculacionesXEntidadLocal(Convert.ToDecimal(Convert.ToInt64(request.CodPrestacionEconomica))
                        , Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado)), request.CargarVinculacionesInactivas
                        , request.FechaFin, false);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(estado: true, respuesta: cargarVinculacionesXEntidadLocal
                        , totalElementosFiltrados: cargarVinculacionesXEntidadLocal != null
                        ? cargarVinculacionesXEntidadLocal.Count : 0);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> CesantiasAnualizadas(LiquidacionFactorRequest request)
        {
            try
            {
                using (var liquidacionFactorDetallePrc = new LiquidacionFactorDetallePrc(_contexto.Motor))
                {
                    // The response body is an anonymous object with a single Valor property; here
                    // Valor is default(decimal), which is 0, and the count is fixed at 1.
                    var valor = default(decimal);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(estado: true, respuesta: new { Valor = valor }
                        , totalElementosFiltrados: 1);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Builds the same response shape as CesantiasAnualizadas, with Valor equal to 0 and a
        /// count of 1.
        /// </summary>
        public async Task<IResponseService> Anticipos(LiquidacionFactorRequest request)
        {
            try
            {
                using (var liquidacionFactorDetallePrc = new LiquidacionFactorDetallePrc(_contexto.Motor))
                {
                    var valor = default(decimal);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(estado: true, respuesta: new { Valor = valor }
                        , totalElementosFiltrados: 1);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Looks up an employee's discount by employee code plus document type and number, with
        /// UsaBDFOMAG forwarded as is.
        /// </summary>
        public async Task<IResponseService> CargarDescuentoEntidad(CargarDescuentoEntidadRequest request)
        {
            try
            {
                using (var descuentosPrestacionPrc = new DescuentosPrestacionPrc(_contexto.Motor))
                {
                    var respuesta = descuentosPrestacionPrc.CargarDescuentoEmpleado(
                        Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado))
                        , Convert.ToDecimal(Convert.ToInt64(request.CodTipoDocumento)), request.NumDocumento
                        , request.UsaBDFOMAG);

                    _responseService.Estado = true;
                    // The count is fixed at 1 for this single-object result, even when respuesta
                    // is null.
                    _responseService.EstablecerRespuesta(estado: true, respuesta: respuesta
                        , totalElementosFiltrados: 1);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Request values go to ConsultarPrestacion as received, without the Int64 normalization
        /// used elsewhere, together with a fixed false argument.
        /// </summary>
        public async Task<IResponseService> CargarAnticiposPagosCesantias(CargarAnticiposPagosCesantiasRequest request)
        {
            try
            {
                using (var validacionInformacionPrc = new ValidacionInformacionPrc(_contexto.Motor))
                {
                    PrestacionExterna_M respuesta = validacionInformacionPrc.ConsultarPrestacion(request.CodEmpleado
                        , request.CodTipoDocumento, request.NumeroDocumento, false);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(estado: true, respuesta: respuesta
                        , totalElementosFiltrados: 1);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Passes the whole request to CargarPrestacionNovPeriodica.
        /// </summary>
        public async Task<IResponseService> NovedadGalbedex(PrestacionEmbargoRequest_M request)
        {
            try
            {
                using (var prestacionPrc = new PrestacionPrc(_contexto.Motor))
                {
                    EvbeLio.FM.Modelo.PrestacionNovPeriodica_M prestacionNovPeriodica_M
                        = prestacionPrc.CargarPrestacionNovPeriodica(request);

                    _responseService.Estado = true;
                    // The count is 1 when a record comes back and 0 when the result is null, so
                    // callers can tell a found record from a missing one.
                    _responseService.EstablecerRespuesta(estado: true
                        , respuesta: prestacionNovPeriodica_M, totalElementosFiltrados: prestacionNovPeriodica_M == null ? 0 : 1);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Wraps the boolean from TieneVinculacionInactiva in an ExisteResponse so the answer
        /// travels as an object; the count is 1 whether the answer is true or false.
        /// </summary>
        public async Task<IResponseService> TieneVinculacionInactiva(TieneVinculacionInactivaRequest request)
        {
            try
            {
                using (var procesoPrestacionPrc = new ProcesoPrestacionPrc(_contexto.Motor))
                {
                    ExisteResponse respuesta = new ExisteResponse();

                    respuesta.Existe = procesoPrestacionPrc.TieneVinculacionInactiva(
                        Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado)));

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(estado: true, respuesta: respuesta
                        , totalElementosFiltrados: 1);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Certification variant that uses ValidacionInformacionCertificacionPrc keyed only by
        /// employee code; FechaFin is forwarded without the previous-month default.
        /// </summary>
        public async Task<IResponseService> CargarHistoraLaboralCert(CargarHistoriaLaboralCertRequest request)
        {
            try
            {
                using (var validacionInformacionPrc = new ValidacionInformacionCertificacionPrc(_contexto.Motor))
                {
                    List<HistoriaLaboral_MPP> cargarHistoriaLaboralXEntidadLocal = validacionInformacionPrc
                        .CargarHistoriaLaboralXEntidadLocal(Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado))
                        , request.FechaFin);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(estado: true, respuesta: cargarHistoriaLaboralXEntidadLocal
                        , totalElementosFiltrados: cargarHistoriaLaboralXEntidadLocal != null
                        ? cargarHistoriaLaboralXEntidadLocal.Count : 0);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Certification salary history, keyed by employee code; AcotarHistoria is forwarded
        /// unchanged.
        /// </summary>
        public async Task<IResponseService> CargarHistoraSalarialCert(CargarHistoriaLaboralCertRequest request)
        {
            try
            {
                using (var validacionInformacionPrc = new ValidacionInformacionCertificacionPrc(_contexto.Motor))
                {
                    List<HistoriaSalarial_MPP> cargarHistoriaSalarialXEntidadLocal = validacionInformacionPrc
                        .CargarHistoriaSalarialXEntidadLocal(Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado)),
                        request.AcotarHistoria);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(estado: true, respuesta: cargarHistoriaSalarialXEntidadLocal
                        , totalElementosFiltrados: cargarHistoriaSalarialXEntidadLocal != null
                            ? cargarHistoriaSalarialXEntidadLocal.Count : 0);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Passes the filter view model straight to CargarConsolidadoSEDLista; the count is the
        /// list length, or 0 on null.
        /// </summary>
        public async Task<IResponseService> CargarConsolidadoCertificacionIngRet(CertificadoIngRetFiltroViewModel request)
        {
            try
            {
                using (var certificadoIngRetPrc = new CertificacionIngRetGalbedexPrc(_contexto.Motor))
                {
                    List<CertificadoIRGalbedex_MFM> cargarConsolidadoSEDLista = certificadoIngRetPrc
                        .CargarConsolidadoSEDLista(request);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(estado: true, respuesta: cargarConsolidadoSEDLista
                        , totalElementosFiltrados: cargarConsolidadoSEDLista != null
                        ? cargarConsolidadoSEDLista.Count : 0);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Queries the database class directly instead of a process class; Motor is given both to
        /// its constructor and to ObtenerAfiliadosAPI.
        /// </summary>
        public async Task<IResponseService> CargarReporteRUAF(ReporteRuafRequest request)
        {
            try
            {
                using (var reporteRuafBD = new ReporteRuafBD(_contexto.Motor))
                {
                   List<ReporteRuaf_M> cargarReporteRUAF = reporteRuafBD
                        .ObtenerAfiliadosAPI(_contexto.Motor, request);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(estado: true, respuesta: cargarReporteRUAF
                        , totalElementosFiltrados: cargarReporteRUAF != null
                        ? cargarReporteRUAF.Count : 0);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads the service-time discount through PrestacionOTPrc, held in a variable named
        /// reporteRuafBD.
        /// </summary>
        public async Task<IResponseService> CargarDescuentoTiempoServicio(TiempoServicioRequest request)
        {
            try
            {
                using (var reporteRuafBD = new PrestacionOTPrc(_contexto.Motor))
                {
                    // Normalizes CodTipoDocumento in place on the caller's request object, so the
                    // caller also sees the whole-number value after this call.
                    request.CodTipoDocumento = Convert.ToDecimal(Convert.ToInt64(request.CodTipoDocumento));

                    // The modified request is passed with a null second argument, and the single
                    // result is reported with a count of 1.
                    FendaNo.Modelo.PE.DescuentoPrestacionViewModel cargarDescuentoTiempoServicio 
                        = reporteRuafBD.CargarDescuento(request, null);

                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(estado: true, respuesta: cargarDescuentoTiempoServicio
                        , totalElementosFiltrados: 1);

                    return await Task.FromResult(_responseService); ;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        #endregion
    }
}
