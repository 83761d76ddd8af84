/*
 * Exposes escalation operations as service calls, each of which builds a fresh EscalamientoPrc or
 * EscalamientoDocumentoPrc on the shared _motor, runs one operation and reports the outcome
 * through the injected response object. On success a method sets Estado to true and calls
 * EstablecerRespuesta with a payload and a count; on any exception it appends a message to Errores
 * and sets Estado to false. The same response instance is mutated and returned by every method, so
 * what one call sets stays visible to later calls on this object, and Errores is only ever
 * appended to here.
 */
using System;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.Proceso.PE;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad
{
    public class EscalamientoService : IEscalamientoService
    {
        /// <summary>
        /// Handed to every process object these methods create, so all operations share this one
        /// instance.
        /// </summary>
        private readonly Motor _motor;
        /// <summary>
        /// Single response object that every method fills in and returns, rather than a new one per
        /// call.
        /// </summary>
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public EscalamientoService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _motor = motor;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Returns the filtered list, with its size as the count, or 0 when the process returns
        /// null.
        /// </summary>
        public async Task<IResponseService> CargarFiltro(FendaNo.Modelo.PE.FiltroEscalamientoViewModel request)
        {
            try
            {
                var prc = new EscalamientoPrc(_motor);
                var lista = await prc.CargarListaFiltroApi(request);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                // Only CargarFiltro and CargarEditar pass the exception through the handler; the
                // other methods report ex.Message as it stands.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> CargarEditar(decimal codEscalamiento)
        {
            try
            {
                var prc = new EscalamientoPrc(_motor);
                // Convert.ToInt64 rounds a decimal to the nearest whole number, with halves going
                // to the even neighbour (12.5 gives 12, 13.5 gives 14). A value outside the long
                // range throws OverflowException, which the catch below reports.
                var modelo = await prc.CargarEditar(Convert.ToInt64(codEscalamiento), true);
                _responseService.Estado = true;
                // The count is 1 when a model comes back and 0 when it is null, so callers can
                // tell "not found" apart from an error, which sets Estado to false.
                _responseService.EstablecerRespuesta(true, modelo, modelo == null ? 0 : 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> Editar(FendaNo.Modelo.PE.Escalamiento_MTH request)
        {
            try
            {
                var prc = new EscalamientoPrc(_motor);
                await prc.EditarApi(request);
                _responseService.Estado = true;
                // A write has no data to return, so decimal.One with a count of 1 marks success
                // once EditarApi completes without throwing.
                _responseService.EstablecerRespuesta(true, decimal.One, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> CargarDocumentos(decimal codEscalamiento)
        {
            try
            {
                var prc = new EscalamientoDocumentoPrc(_motor);
                // CargarDocumentos is called without await and its result is used directly; a null
                // list gives a count of 0.
                var lista = prc.CargarDocumentos(Convert.ToInt64(codEscalamiento));
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> CargarDocumento(FendaNo.Modelo.PE.EscalamientoDocConsulta_M request)
        {
            try
            {
                var prc = new EscalamientoDocumentoPrc(_motor);
                var documento = await prc.CargarDocumento(request);
                _responseService.Estado = true;
                // As in CargarEditar, the count is 1 for a found document and 0 for null.
                _responseService.EstablecerRespuesta(true, documento, documento == null ? 0 : 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> EliminarDocumento(FendaNo.Modelo.PE.EscalamientoDocEliminar_M request)
        {
            try
            {
                var prc = new EscalamientoDocumentoPrc(_motor);
                await prc.Eliminar(request);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, decimal.One, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> InsertarDocumento(FendaNo.Modelo.PE.EscalamientoDocumento_MTH request)
        {
            try
            {
                var prc = new EscalamientoDocumentoPrc(_motor);
                // Insertar is not awaited, so success is reported as soon as the call returns
                // without throwing.
                prc.Insertar(request);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, decimal.One, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(ex.Message);
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> ValidarUsuarioAsignado(FendaNo.Modelo.PE.EscalamientoValidarUsuarioRequest request)
        {
            try
            {
                var prc = new EscalamientoPrc(_motor);
                // CodEscalamiento goes through the same decimal-to-long rounding as in
                // CargarEditar.
                var puede = await prc.PuedeGestionarEscalamientoGalbedex(Convert.ToInt64(request.CodEscalamiento), request.Usuario);
                _responseService.Estado = true;
                // The boolean is sent as a decimal, 1 when the user may manage the escalation and
                // 0 otherwise, and the count is always 1, so a 0 payload still means the check
                // ran.
                _responseService.EstablecerRespuesta(true, puede ? decimal.One : decimal.Zero, 1);
                return await Task.FromResult(_responseService);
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
