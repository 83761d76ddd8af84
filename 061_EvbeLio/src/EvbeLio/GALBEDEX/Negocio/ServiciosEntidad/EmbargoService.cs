/*
 * Exposes garnishment (embargo) operations as asynchronous calls that report through the injected
 * IResponseService. The operations are: filtered listing, create, edit, delete and load of an
 * embargo; its documents and their consecutive numbers; document observations; and an SXM lookup
 * by document number. Each method builds a fresh EmbargoPrc (or PrestacionSXMPrc for the SXM
 * lookup) over the shared Motor and makes one call. On success it sets Estado to true and stores a
 * payload with a count: a list and its length, a single model with 1, or the literal 1 for
 * commands that return nothing. Any exception is converted by IExceptionHandler, appended to
 * Errores, and Estado is set to false.
 */
namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using FendaNo.BD;
    using FendaNo.Modelo.FM;
    using FendaNo.Proceso.FM;
    using FendaNo.Proceso.PE;
    using FendaNo.Proceso.Particular.PE;
    using EvbeLio.GALBEDEX.Interfaces;
    using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

    /// <summary>
    /// Embargo Service
    /// </summary>
    public class EmbargoService : IEmbargoService
    {
        #region Constructor

        /// <summary>
        /// define los atributos para el constructor
        /// </summary>
        private readonly Motor _motor;

        /// <summary>
        /// The response service
        /// </summary>
        private readonly IResponseService _responseService;

        /// <summary>
        /// The exception handler
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;

        /// <summary>
        /// se crean esenciales de la clase para Embargo
        /// </summary>
        public EmbargoService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            // The three dependencies are kept as given. Motor is passed on to a new process object
            // in every method.
            _motor = motor;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        #endregion Constructor

        #region Metodos

        /// <summary>
        /// Cargar Filtro
        /// </summary>
        public async Task<IResponseService> CargarFiltroAsync(EmbargoFiltro filtro)
        {
            // This overload filters embargoes by the filter alone. A null list is reported as
            // success with count 0.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                var lista = await embargoPrc.CargarFiltro(filtro);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                // Task.FromResult wraps the finished response, so the await returns it with no
                // real asynchronous step.
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                // The exception is not rethrown. The response is returned with Estado false and
                // the handler's message added to Errores, after any messages already there.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Cargar Filtro
        /// </summary>
        public async Task<IResponseService> CargarFiltroAsync(EmbargoFiltro filtro, decimal codPrestacionEconomica)
        {
            // This overload also limits the filter to one economic benefit code, passed to
            // EmbargoPrc.CargarFiltro next to the filter.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                var lista = await embargoPrc.CargarFiltro(filtro, codPrestacionEconomica);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// CrearEmbargoAsync
        /// </summary>
        public async Task<IResponseService> CrearEmbargoAsync(Embargo_MFM embargo, EmbargoEditar embargoEditar)
        {
            // Creation takes both the embargo model and its editing data. The decimal returned by
            // CrearEmbargo becomes the payload, with count 1.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                decimal resultado = await embargoPrc.CrearEmbargo(embargo, embargoEditar);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, resultado, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// EditarEmbargoAsync
        /// </summary>
        public async Task<IResponseService> EditarEmbargoAsync(Embargo_MFM embargo, EmbargoEditar embargoEditar)
        {
            // Editing returns nothing, so the payload is the literal 1 with count 1. Callers get
            // the same reply as for delete and document commands.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                await embargoPrc.EditarEmbargo(embargo, embargoEditar);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, 1, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// EliminarEmbargoAsync
        /// </summary>
        public async Task<IResponseService> EliminarEmbargoAsync(decimal codEmbargo)
        {
            // Deletes by embargo code. Success carries only the literal 1, and a failure inside
            // EliminarEmbargo ends in the catch.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                await embargoPrc.EliminarEmbargo(codEmbargo);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, 1, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Seleccionar Async
        /// </summary>
        public async Task<IResponseService> SeleccionarAsync(decimal codEmbargo)
        {
            // Returns the embargo model for the code as a single payload with count 1. That count
            // is set even when the process returns null.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                Embargo_MFM modelo = await embargoPrc.SeleccionarAsync(codEmbargo);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// CargarEmbargo Async
        /// </summary>
        public async Task<IResponseService> CargarEmbargoAsync(decimal codEmbargo)
        {
            // Differs from SeleccionarAsync in the type returned: it loads the EmbargoEditar form
            // data for the code, not the Embargo_MFM record.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                EmbargoEditar modelo = await embargoPrc.CargarEmbargo(codEmbargo);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Insertar Documento Embargo.
        /// </summary>
        public async Task<IResponseService> InsertarDocumentoEmbargo(DocumentoEmbargo_MFM modeloIn)
        {
            // Hands the whole document model to the process. No identifier comes back, so the
            // reply is the literal 1.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                await embargoPrc.InsertarDocumentoEmbargo(modeloIn);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, 1, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// ObtenerConsecutivoDocumentoEmbargo
        /// </summary>
        public async Task<IResponseService> ObtenerConsecutivoDocumentoEmbargo(decimal codEmbargo)
        {
            // Returns the decimal consecutive number that EmbargoPrc computes for documents of
            // this embargo, as a single value with count 1.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                decimal modelo = await embargoPrc.ObtenerConsecutivoDocumentoEmbargo(codEmbargo);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Eliminar DocumentoEmbargo
        /// </summary>
        public async Task<IResponseService> EliminarDocumentoEmbargo(DocumentoEmbargo_MFM modeloIn)
        {
            // Only CODEMBARGO and CONSECUTIVO are read from the model, so together those two
            // values pick the document.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                // A null modeloIn throws a NullReferenceException when its fields are read here.
                // The catch below turns that into an error entry with Estado false.
                await embargoPrc.EliminarDocumentoEmbargo(modeloIn.CODEMBARGO, modeloIn.CONSECUTIVO);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, 1, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// CargarDocumentoEmbargoLista
        /// </summary>
        public async Task<IResponseService> CargarDocumentoEmbargoLista(decimal codEmbargo)
        {
            // Returns the document items of one embargo. The count is the list length, or 0 when
            // the list is null.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                List<DocumentoEmbargoItem_M> lista = await embargoPrc.CargarDocumentoEmbargoListaDatos(codEmbargo);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// SeleccionarDocumentoEmbargoObsLista
        /// </summary>
        public async Task<IResponseService> SeleccionarDocumentoEmbargoObsLista(decimal codEmbargo, decimal consecutivo)
        {
            // Observations belong to one document, so both the embargo code and the consecutive
            // number are needed. For example, embargo 10 with consecutive 2 returns only that
            // document's observations.
            try
            {
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
                var lista = await embargoPrc.SeleccionarDocumentoEmbargoObsLista(codEmbargo, consecutivo);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Insertar Documento Embargo Observacion.
        /// </summary>
        public async Task<IResponseService> InsertarDocumentoEmbargoObs(InsertarDocumentoEmbargoObsIn_M modeloIn)
        {
            try
            {
                // The code, consecutive number and text are unpacked from the input model and
                // passed separately. A null modeloIn fails on that read and goes to the catch.
                EmbargoPrc embargoPrc = new EmbargoPrc(_motor);
               await embargoPrc.InsertarDocumentoEmbargoObs(modeloIn.CodEmbargo, modeloIn.Consecutivo, modeloIn.Observacion);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, 1, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// ObtenerEmbargosSXM
        /// </summary>
        public async Task<IResponseService> ObtenerEmbargosSXM(string numDocumento)
        {
            try
            {
                // This lookup uses PrestacionSXMPrc instead of EmbargoPrc and searches by document
                // number rather than by embargo code.
                PrestacionSXMPrc sxmPrc = new PrestacionSXMPrc(_motor);
                // The call is not awaited. Its result is used directly as the list, and its
                // length, or 0 when null, is the count.
                var lista = sxmPrc.ObtenerEmbargosXNumDocumento(numDocumento);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception exception)
            {
                // Error handling matches the other methods: the message is appended to the shared
                // Errores, and Estado false marks the failure.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        #endregion Metodos
    }
}
