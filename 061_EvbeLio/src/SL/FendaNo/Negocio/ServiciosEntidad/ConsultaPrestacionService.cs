/*
 * Exposes benefit-claim lookups and cesantías-interest operations as async calls that each build a
 * fresh process object over the shared Motor, run one lookup or write, and wrap the outcome in the
 * injected IResponseService. Every method has the same shape: on success it sets Estado true and
 * hands the payload and a count to EstablecerRespuesta. On any exception it appends a message from
 * IExceptionHandler to Errores and sets Estado false. Methods that read an entity's own data first
 * resolve that entity's connection through PrestacionConsultaPrc.CargarConexiones, then run their
 * query with it.
 */
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using FendaNo.BD;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Comun;

namespace SL.FendaNo.Negocio.ServiciosEntidad
{
    /// <summary>
    /// The only state shared between calls is _responseService, which every method mutates and then
    /// returns, so one object carries both results and errors back to the caller.
    /// </summary>
    public class ConsultaPrestacionService : IConsultaPrestacionService
    {
        /// <summary>
        /// Every process object this service creates is built on this Motor, and its Settings also
        /// configure the multi-entity process used for employment-link queries.
        /// </summary>
        private readonly Motor _motor;
        /// <summary>
        /// Each method returns this same instance after changing it, and Errores is only appended
        /// to here, never cleared, so messages from earlier failed calls on this service stay in
        /// the list.
        /// </summary>
        private readonly IResponseService _responseService;
        /// <summary>
        /// Converts each caught exception into the text that is added to Errores.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;
        public ConsultaPrestacionService(Motor motor, IResponseService responseService,
                    IExceptionHandler exceptionHandler)
        {
            _motor = motor;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Finds benefit claims matching a document type, document number and benefit code. The
        /// list is read back from the same modelo object after CargarFiltroLocal runs, so that call
        /// has to fill FiltroLista in place. The count sent is the list size, or 0 when FiltroLista
        /// is null; three matches give a count of 3.
        /// </summary>
        public async Task<IResponseService> CargarFiltroAsync(ConsultaPrestacionFiltroRequest request)
        {
            try
            {
                var modelo = new ConsultaPrestacionFiltro_M
                {
                    CodTipoDocumento = request.CodTipoDocumento,
                    NumeroDocumento = request.NumeroDocumento,
                    CodPrestacionEconomica = request.CodPrestacionEconomica
                };

                var prestacionConsultaPrc = new PrestacionConsultaPrc(_motor);
                // Awaited before the response is built, because the response copies its values out
                // of modelo.
                await prestacionConsultaPrc.CargarFiltroLocal(modelo);

                var response = new ConsultaPrestacionFiltroResponse();
                if (modelo != null)
                {
                    response.FiltroLista = modelo.FiltroLista;
                }
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, response.FiltroLista != null ? response.FiltroLista.Count : 0);
                // Task.FromResult wraps a value that is already known, so nothing further runs
                // asynchronously here; the caller receives the shared _responseService.
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                // Any exception from building the model, running the process or copying fields
                // lands here; no payload is set, only the error text and Estado false.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads the processing detail of one economic benefit, identified only by its code. Key
        /// dates, applicant identity, radicado and act numbers, and the step and benefit lists are
        /// copied from modelo once CargarProcesoLocal has filled it.
        /// </summary>
        public async Task<IResponseService> CargarProcesoAsync(ConsultaPrestacionProcesoRequest request)
        {
            try
            {
                var modelo = new ConsultaPrestacionProceso_M
                {
                    CodPrestacionEconomica = request.CodPrestacionEconomica
                };

                var prestacionConsultaPrc = new PrestacionConsultaPrc(_motor);
                await prestacionConsultaPrc.CargarProcesoLocal(modelo);

                var response = new ConsultaPrestacionProcesoResponse();
                if (modelo != null)
                {
                    response.FechaRadicacion = modelo.FechaRadicacion;
                    response.FechaActoAdministrativo = modelo.FechaActoAdministrativo;
                    response.FechaRecepcionGALBEDEX = modelo.FechaRecepcionGALBEDEX;
                    response.FechaPago = modelo.FechaPago;
                    response.ProcesoPasoLista = modelo.ProcesoPasoLista;
                    response.Nombres = modelo.Nombres;
                    response.TipoDocumento = modelo.TipoDocumento;
                    response.NumeroDocumento = modelo.NumeroDocumento;
                    response.TipoPrestacion = modelo.TipoPrestacion;
                    response.NumeroActoAdministrativo = modelo.NumeroActoAdministrativo;
                    response.NumeroRadicado = modelo.NumeroRadicado;
                    response.ProcesoPrestacionLista = modelo.ProcesoPrestacionLista;
                }
                _responseService.Estado = true;
                // The count is fixed at 1 regardless of how many items the step or benefit lists
                // hold.
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Returns the latest employment-link records for an entity. The entity code selects a
        /// connection first, and that connection, together with Motor and its Settings, builds the
        /// PrestacionEconomicaEntidadPrc that runs the query, so the await has to finish before the
        /// process object exists.
        /// </summary>
        public async Task<IResponseService> ListaUltimaVinculacion(RequestListaVinculaciones resquest)
        {
            try
            {
                var responseLista = new List<EmpleadoEntidadActiva>();
                var prestacionConsultaPrc = new PrestacionConsultaPrc(_motor);
                var conexion = await prestacionConsultaPrc.CargarConexiones(resquest.CodEntidad);
                var multientidad = new PrestacionEconomicaEntidadPrc(_motor, conexion, _motor.Settings);
                // The request is passed through unchanged with a null second argument, and the
                // list goes out with a fixed count of 1 rather than its length.
                responseLista = multientidad.ListaUltimaVinculacion(resquest, null);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, responseLista, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Follows the same connection-then-query order as ListaUltimaVinculacion and returns the
        /// entity's VinculacionIntCesantias list, again with a count of 1.
        /// </summary>
        public async Task<IResponseService> CargarVinculacionesLista(RequestVinculaciones resquest)
        {
            try
            {
                var response = new List<VinculacionIntCesantias>();
                var prestacionConsultaPrc = new PrestacionConsultaPrc(_motor);
                var conexion = await prestacionConsultaPrc.CargarConexiones(resquest.CodEntidad);
                var multientidadPrc = new PrestacionEconomicaEntidadPrc(_motor, conexion, _motor.Settings);
                response = multientidadPrc.CargarVinculacionLista(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Runs the cesantías-interest schedule filter through IntCesantiasPrc with a null second
        /// argument, without resolving any entity connection first.
        /// </summary>
        public async Task<IResponseService> CargarFiltroIntCesantias(AplicarCronogramaIntCesantiasFiltro resquest)
        {
            try
            {
                var response = new List<AplicarCronogramaIntCesantiasItem>();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                response = intCesantiasPrc.CargarFiltroIntCesantiasLocal(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Takes the same filter request as CargarFiltroIntCesantias but returns per-entity rows of
        /// type AplicarCronogramaIntCesantiasEntidad instead of item rows.
        /// </summary>
        public async Task<IResponseService> CargarFiltroIntCesantiasEntidad(AplicarCronogramaIntCesantiasFiltro resquest)
        {
            try
            {
                var response = new List<AplicarCronogramaIntCesantiasEntidad>();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                response = intCesantiasPrc.CargarFiltroIntCesantiasEntidadLocal(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Returns one assigned record for the request; the count is 1 even when the process
        /// returns null, so callers must check the payload itself.
        /// </summary>
        public async Task<IResponseService> CargarAsignadoIntCesantias(RequestConsultarAsignado resquest)
        {
            try
            {
                var response = new AsignadoIntCesantias_MFM();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                response = intCesantiasPrc.SeleccionarAsignadoIntCesantiasLocal(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Unlike the filter methods, this passes _motor as the second argument of the process
        /// call; the result is the list of paid economic benefits matching the request.
        /// </summary>
        public async Task<IResponseService> CargarPrestacionEPaga(RequestConsultarAsignado request)
        {
            try
            {
                var response = new List<PrestacionEconomica_M>();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                response = intCesantiasPrc.SeleccionarPrestacionPagadaLocal(request, _motor);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Passes _motor as the second argument, as CargarPrestacionEPaga does, and returns the
        /// cesantía payment records for the request with a fixed count of 1.
        /// </summary>
        public async Task<IResponseService> CargarPagosCesantias(RequestConsultarAsignado request)
        {
            try
            {
                var response = new List<PagoCesantia_MCL>();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                response = intCesantiasPrc.SeleccionarPagoCesantiaLocal(request, _motor);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// This is the only IntCesantiasPrc call that needs an entity connection.
        /// CargarConexiones(request.CodEntidad) is stored on request.Conexion before
        /// SeleccionarValoresCesantiasLocal runs, so the query receives the connection through the
        /// request; running the query first would hand it a request without one.
        /// </summary>
        public async Task<IResponseService> CargarValoresCesantias(RequestConsultarAsignado request)
        {
            try
            {
                var response = new List<ValoresCesantias_MPE>();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                var prestacionConsultaPrc = new PrestacionConsultaPrc(_motor);
                request.Conexion = await prestacionConsultaPrc.CargarConexiones(request.CodEntidad);
                response = intCesantiasPrc.SeleccionarValoresCesantiasLocal(request, _motor);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Filters entities for the interest process with a null second argument; the count stays 1
        /// whatever the list length.
        /// </summary>
        public async Task<IResponseService> CargarFiltroIntEntidades(FiltroConsultaEntidadInt resquest)
        {
            try
            {
                var response = new List<ConsultaEntidadInt>();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                response = intCesantiasPrc.FiltroConsultaEntidadesLocal(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Write operation: success is reported with a ResponseOk_M whose Mensaje is "Ok" and a
        /// count of 1; the process call's own result, if any, is not used.
        /// </summary>
        public async Task<IResponseService> InsertarNovedad(AsignadoNovedad_MFM resquest)
        {
            try
            {
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                intCesantiasPrc.InsertarNovedad(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new ResponseOk_M { Mensaje = "Ok" }, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Lists the novelties matching the given novelty model, which serves here as the query
        /// filter rather than as a record to save.
        /// </summary>
        public async Task<IResponseService> ConsultarNovedadLista(AsignadoNovedad_MFM resquest)
        {
            try
            {
                var response = new List<AsignadoNovedad_MFM>();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                response = intCesantiasPrc.ConsultarNovedadLista(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Returns a single novelty for the given model; the count is 1 even if no record comes
        /// back.
        /// </summary>
        public async Task<IResponseService> SeleccionarNovedad(AsignadoNovedad_MFM resquest)
        {
            try
            {
                var response = new AsignadoNovedad_MFM();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                response = intCesantiasPrc.SeleccionarNovedadLocal(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Deletes the novelty described by the request and, like the other writes, answers with a
        /// ResponseOk_M "Ok" when no exception is thrown.
        /// </summary>
        public async Task<IResponseService> EliminarNovedad(AsignadoNovedad_MFM resquest)
        {
            try
            {
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                intCesantiasPrc.EliminarNovedadLocal(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new ResponseOk_M { Mensaje = "Ok" }, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Inserts an observation from an AsignadoObservacionReq; success is only the absence of an
        /// exception, reported as "Ok".
        /// </summary>
        public async Task<IResponseService> InsertarObservacion(AsignadoObservacionReq resquest)
        {
            try
            {
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                intCesantiasPrc.InsertarObservacion(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new ResponseOk_M { Mensaje = "Ok" }, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Takes a novelty model as its filter but returns observation records of type
        /// AsignadoObservacion_MFM.
        /// </summary>
        public async Task<IResponseService> ConsultarObservacionLista(AsignadoNovedad_MFM resquest)
        {
            try
            {
                var response = new List<AsignadoObservacion_MFM>();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                response = intCesantiasPrc.ConsultarObservacionListaLocal(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Inserts a document record and reports "Ok" with count 1 when the process call returns
        /// without throwing.
        /// </summary>
        public async Task<IResponseService> InsertarDocumento(AsignadoDocumento_MFM resquest)
        {
            try
            {
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                intCesantiasPrc.InsertarDocumentoLocal(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new ResponseOk_M { Mensaje = "Ok" }, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// The same document model type serves as the filter and as the element type of the
        /// returned list.
        /// </summary>
        public async Task<IResponseService> ConsultarDocumentoLista(AsignadoDocumento_MFM resquest)
        {
            try
            {
                var response = new List<AsignadoDocumento_MFM>();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                response = intCesantiasPrc.ConsultarDocumentoListaLocal(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Returns a single document for the given model with a count of 1, even when the result is
        /// null.
        /// </summary>
        public async Task<IResponseService> SeleccionarDocumento(AsignadoDocumento_MFM resquest)
        {
            try
            {
                var response = new AsignadoDocumento_MFM();
                var intCesantiasPrc = new IntCesantiasPrc(_motor);
                response = intCesantiasPrc.SeleccionarDocumentoLocal(resquest, null);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Looks up the user to assign for a role through PrestacionSXMPrc. The count is 1 when a
        /// user is found and 0 when the lookup returns null, while Estado stays true in both cases,
        /// so only Estado false marks a failure.
        /// </summary>
        public async Task<IResponseService> ObtenerUsuarioAsignarGALBEDEX(string rol)
        {
            try
            {
                var sxmPrc = new PrestacionSXMPrc(_motor);
                var usuario = sxmPrc.ObtenerUsuarioAsignarGALBEDEXLocal(rol);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, usuario, usuario != null ? 1 : 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
    }
}
