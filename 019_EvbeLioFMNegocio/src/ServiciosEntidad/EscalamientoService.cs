/*
 * Exposes escalation operations and the documents attached to them as IResponseService results.
 * Each method opens EscalamientoPrc or EscalamientoDocumentoPrc on _contexto.Motor in a using
 * block, makes one call, and reports through the injected _responseService that all methods share.
 * Editar, EliminarDocumento and InsertarDocumento return decimal.One with a count of 1 once their
 * call returns without throwing. On failure a message is appended to Errores and Estado is set to
 * false; CargarFiltro and CargarEditar take that message from _exceptionHandler.GetMessage, while
 * the others store ex.Message. Results are wrapped in Task.FromResult, so every call runs
 * synchronously.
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

namespace EvbeLio.FM.Negocio.ServiciosEntidad
{
    public class EscalamientoService : IEscalamientoService
    {
        private readonly Contexto _contexto;
        /// <summary>
        /// This is the same response object for every call on the instance. Errores is only
        /// appended to here, so messages from earlier failures on the instance remain in it.
        /// </summary>
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public EscalamientoService(Contexto contexto, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        public async Task<IResponseService> CargarFiltro(FiltroEscalamientoViewModel request)
        {
            try
            {
                using (EscalamientoPrc prc = new EscalamientoPrc(_contexto.Motor))
                {
                    var lista = prc.CargarListaFiltro(request);
                    _responseService.Estado = true;
                    // lista?.Count ?? 0 gives a count of 0 for a null list, just as for an empty
                    // one.
                    _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> CargarEditar(EscalamientoEditarRequest request)
        {
            try
            {
                using (EscalamientoPrc prc = new EscalamientoPrc(_contexto.Motor))
                {
                    // Loads the escalation for editing by code and user, passing true as the third
                    // argument. The model counts as 1 when it is not null.
                    var modelo = prc.CargarEditarApi(request.CodEscalamiento, request.Usuario, true);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> Editar(EscalamientoRespuestaRequest request)
        {
            try
            {
                using (EscalamientoPrc prc = new EscalamientoPrc(_contexto.Motor))
                {
                    // Saves the edited escalation for the given user. The payload decimal.One only
                    // signals that EditarApi returned without throwing.
                    prc.EditarApi(request.Escalamiento, request.Usuario);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, decimal.One, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                // From here on the methods store ex.Message directly rather than going through
                // _exceptionHandler as the first two methods do.
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> CargarDocumentos(decimal codEscalamiento)
        {
            try
            {
                using (EscalamientoDocumentoPrc prc = new EscalamientoDocumentoPrc(_contexto.Motor))
                {
                    // Lists the documents of one escalation by its code, and the count is 0 when
                    // the list is null.
                    var lista = prc.CargarDocumentosApi(codEscalamiento);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> CargarDocumento(EscalamientoDocConsulta_M request)
        {
            try
            {
                using (EscalamientoDocumentoPrc prc = new EscalamientoDocumentoPrc(_contexto.Motor))
                {
                    // Selects one document matching the request. A null result is still a success,
                    // with Estado true and a count of 0.
                    var documento = prc.Seleccionar(request);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, documento, documento != null ? 1 : 0);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> EliminarDocumento(EscalamientoDocEliminar_M request)
        {
            try
            {
                using (EscalamientoDocumentoPrc prc = new EscalamientoDocumentoPrc(_contexto.Motor))
                {
                    // Deletes the document described by the request. decimal.One with a count of 1
                    // means that Eliminar completed without an exception.
                    prc.Eliminar(request);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, decimal.One, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }      

        public async Task<IResponseService> InsertarDocumento(EscalamientoDocumento_MTH request)
        {
            try
            {
                using (EscalamientoDocumentoPrc prc = new EscalamientoDocumentoPrc(_contexto.Motor))
                {
                    // Inserts the document model as given, and reports success the same way as
                    // EliminarDocumento.
                    prc.Insertar(request);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, decimal.One, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> ObtenerUsuarioAsignacion(EscalamientoAsignacion_M request)
        {
            try
            {
                using (EscalamientoPrc prc = new EscalamientoPrc(_contexto.Motor))
                {                  
                    // An escalation code of 0 is passed on as null, and any other code is passed
                    // unchanged; for example, 0 gives null and 15 gives 15. The area, subarea and
                    // entity codes go through as they are, with true as the last argument.
                    var usuario = prc.ObtenerUsuarioAsignacion(request.CodAreaEscalamiento, request.CodSubAreaEscalamiento, request.CodEscalamiento == 0 ? null : request.CodEscalamiento, request.CodEntidad, true);
                    _responseService.Estado = true;
                    _responseService.EstablecerRespuesta(true, usuario, usuario !=null ? 1 : 0);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> ValidarUsuarioInactivo(EscalamientoValUsuarioRequest request)
        {
            try
            {
                using (EscalamientoPrc prc = new EscalamientoPrc(_contexto.Motor))
                {
                    var usuarioInactivo = prc.ValidarUsuarioInactivo(request.CodEscalamiento, request.CodAreaEscalado, false);
                    _responseService.Estado = true;
                    // The boolean result is sent as data in the form 1 for true and 0 for false,
                    // and the count is always 1.
                    _responseService.EstablecerRespuesta(true, usuarioInactivo ? 1 : 0, 1);
                    return await Task.FromResult(_responseService);
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }
    }
}
