/*
 * Exposes the benefit-file ("expediente") operations as one service, with each public method
 * returning the same injected IResponseService instance filled with either a payload or an error.
 * Every method creates a fresh processing object from the shared Motor: PrestacionEconomicaPrc,
 * PrestacionAuxilioPrc, PrestacionPensionPrc, PrestacionSXMPrc, PrestacionOTPrc or
 * CertificacionPrc. It awaits that object's call and reports the outcome through Estado,
 * EstablecerRespuesta or Errores. Three methods take a request with a numeric method code and
 * switch on it to pick one processing call, filling one sub-response of a preset result object.
 * Any exception, including an unknown code, is caught in the same method and turned into an error
 * message.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso.PE;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad
{
    /// <summary>
    /// Every public method follows the same shape: build a processing object, await it, mark
    /// success and hand over the result with an item count; on any exception, add a message and
    /// mark failure. Because the response object is a field and not created per call, any values
    /// already set on it remain unless a later call overwrites them.
    /// </summary>
    public class ExpedienteService : IExpedienteService
    {

        /// <summary>
        /// Shared Motor handed to every processing object this class creates; the class never uses
        /// it directly.
        /// </summary>
        private readonly Motor _motor;
        /// <summary>
        /// Response object that every method fills and returns, so callers receive this same
        /// instance back rather than a new one per call.
        /// </summary>
        private readonly IResponseService _responseService;
        /// <summary>
        /// Turns a caught exception into the text added to the response's Errores list in every
        /// catch block.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;

        /// <summary>
        /// Stores the three dependencies as given; nothing is checked here, so a null Motor only
        /// shows up later, when a processing object uses it.
        /// </summary>
        public ExpedienteService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _motor = motor;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Loads the economic-benefit rows matching the filter and returns them with their count.
        /// </summary>
        public async Task<IResponseService> CargarFiltroAsync(ExpedienteFiltroViewModel filtro)
        {
            try
            {
                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_motor);
                var lista = await prestacionEconomicaPrc.CargarFiltroAsync(filtro);

                _responseService.Estado = true;
                // The count is the list length, or 0 when the loader returns null: a list of 25
                // rows is reported as 25, and a null list is still a success with a count of 0.
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                // Task.FromResult wraps a value that is already at hand, so awaiting it completes
                // at once and returns the same response instance.
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                // Failure path shared by all methods: the exception is not rethrown, so callers
                // must inspect Estado or Errores. Errores is appended to and not cleared here, so
                // messages already in the list stay alongside the new one.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Returns only the total number of rows the filter matches, so that paging can pair it
        /// with CargarFiltroAsync on the same filter.
        /// </summary>
        public async Task<IResponseService> CargarTotalFiltroAsync(ExpedienteFiltroViewModel filtro)
        {
            try
            {
                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_motor);
                var total = await prestacionEconomicaPrc.CargarTotalFiltroAsync(filtro);

                _responseService.Estado = true;
                // The count argument is fixed at 1 because the payload is a single total value,
                // not a list; a total of 0 still reports 1.
                _responseService.EstablecerRespuesta(true, total, 1);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads the full file for one economic benefit; the count is 1 when a model comes back and
        /// 0 when the loader returns null, which is still a success.
        /// </summary>
        public async Task<IResponseService> CargarDetalleAsync(decimal codPrestacionEconomica)
        {
            try
            {
                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_motor);
                var modelo = await prestacionEconomicaPrc.CargarExpedienteAsync(codPrestacionEconomica);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Same null-to-0 count rule as CargarDetalleAsync, but fetched through the processing
        /// object's SeleccionarAsync rather than its file loader.
        /// </summary>
        public async Task<IResponseService> SeleccionarAsync(decimal codPrestacionEconomica)
        {
            try
            {
                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_motor);
                var modelo = await prestacionEconomicaPrc.SeleccionarAsync(codPrestacionEconomica);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Fetches only the header part of an economic benefit by its code, with the same 1-or-0
        /// count.
        /// </summary>
        public async Task<IResponseService> SeleccionarEncabezadoAsync(decimal codPrestacionEconomica)
        {
            try
            {
                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_motor);
                var modelo = await prestacionEconomicaPrc.SeleccionarPrestacionEncabezadoAsync(codPrestacionEconomica);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads one document of a benefit, identified by the pair of benefit code and document
        /// type code; a missing document gives a null payload with count 0.
        /// </summary>
        public async Task<IResponseService> SeleccionarDocumentoAsync(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_motor);
                var modelo = await prestacionEconomicaPrc.CargarDocumentoAsync(codPrestacionEconomica, codTipoDocumento);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads the document tied to one act of a benefit through CargarDocumentoActoAsync, keyed
        /// by benefit code and act code.
        /// </summary>
        public async Task<IResponseService> SeleccionarActoAsync(decimal codPrestacionEconomica, decimal codPrestacionActo)
        {
            try
            {
                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_motor);
                var modelo = await prestacionEconomicaPrc.CargarDocumentoActoAsync(codPrestacionEconomica, codPrestacionActo);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Writes the confirmed value for a benefit; the processing call returns nothing here, so a
        /// fixed "Ok" payload with count 1 signals that it finished without throwing.
        /// </summary>
        public async Task<IResponseService> ActualizarValorConfirmado(decimal codPrestacionEconomica, string valorConfirmado)
        {
            try
            {
                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_motor);
                await prestacionEconomicaPrc.ActualizarValorConfirmado(codPrestacionEconomica, valorConfirmado);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 1);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Asks the processing object to produce the severance certificate and answers with the
        /// fixed "Ok" payload; the certificate itself is fetched separately through
        /// DescargarCertificadoCesantias.
        /// </summary>
        public async Task<IResponseService> GenerarCertificadoCesantias(decimal codPrestacionEconomica)
        {
            try
            {
                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_motor);
                await prestacionEconomicaPrc.GenerarCertificadoCesantias(codPrestacionEconomica);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 1);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Returns the severance certificate model for the benefit; a null result gives count 0
        /// without being treated as an error.
        /// </summary>
        public async Task<IResponseService> DescargarCertificadoCesantias(decimal codPrestacionEconomica)
        {
            try
            {
                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_motor);
                var modelo = await prestacionEconomicaPrc.DescargarCertificadoCesantias(codPrestacionEconomica);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Selects a benefit record by code through PrestacionEconomicaPrc, using the same
        /// null-to-0 count rule.
        /// </summary>
        public async Task<IResponseService> SeleccionarPrestacion(decimal codPrestacion)
        {
            try
            {
                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(_motor);
                var modelo = await prestacionEconomicaPrc.SeleccionarPrestacion(codPrestacion);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Lists aid ("auxilio") benefits matching the filter; the loader also receives a command
        /// name that selects which query it runs.
        /// </summary>
        public async Task<IResponseService> FiltroAuxilio(AuxiliosFiltroViewModel filtro)
        {
            try
            {
                // This literal is the only difference from FiltroAuxilioReparto, which passes
                // "PREAUXLIFIESRE" to the same loader.
                string comandoTransaccionSql = "PREAUXLIFIES";
                PrestacionAuxilioPrc prestacionAuxilioPrc = new PrestacionAuxilioPrc(_motor);
                List<AuxiliosFiltroItem> lista = await prestacionAuxilioPrc.CargarFiltroAuxiliosAsync(filtro, comandoTransaccionSql);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Same filter loader as FiltroAuxilio with a different command name, so both return
        /// AuxiliosFiltroItem lists counted the same way.
        /// </summary>
        public async Task<IResponseService> FiltroAuxilioReparto(AuxiliosFiltroViewModel filtro)
        {
            try
            {
                string comandoTransaccionSql = "PREAUXLIFIESRE";
                PrestacionAuxilioPrc prestacionAuxilioPrc = new PrestacionAuxilioPrc(_motor);
                List<AuxiliosFiltroItem> lista = await prestacionAuxilioPrc.CargarFiltroAuxiliosAsync(filtro, comandoTransaccionSql);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads the full aid file for one benefit code, reporting 1 or 0 depending on whether a
        /// model comes back.
        /// </summary>
        public async Task<IResponseService> ExpedienteAuxilio(decimal codPrestacion)
        {
            try
            {
                PrestacionAuxilioPrc prestacionAuxilioPrc = new PrestacionAuxilioPrc(_motor);
                var modelo = await prestacionAuxilioPrc.CargarExpedienteAuxilio(codPrestacion);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Lists aid responses matching a response filter; a null list is reported as 0 items, not
        /// as a failure.
        /// </summary>
        public async Task<IResponseService> FiltroAuxilioRespuesta(RespuestaAuxiliosFiltroViewModel filtro)
        {
            try
            {
                PrestacionAuxilioPrc prestacionAuxilioPrc = new PrestacionAuxilioPrc(_motor);
                List<RespuestaAuxiliosFiltroItem> lista = await prestacionAuxilioPrc.CargarFiltroRespuestaAuxiliosAsync(filtro);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Saves an edited aid response; success is reported with a fixed "Guardado Exitosamente"
        /// message, since the edit call yields no value.
        /// </summary>
        public async Task<IResponseService> EditarAuxilioRespuesta(RespuestaAuxilio respuesta)
        {
            try
            {
                PrestacionAuxilioPrc prestacionAuxilioPrc = new PrestacionAuxilioPrc(_motor);
                await prestacionAuxilioPrc.EditarRespuesta(respuesta);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new RespuestaEditarResponse() { Mensaje = "Guardado Exitosamente" }, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Single entry point for many aid operations: the request carries a numeric method code
        /// plus one request object per operation, and only the object for the chosen code is read.
        /// </summary>
        public async Task<IResponseService> PrestacionAuxilio(PrestacionAuxilioApiRequest modelo)
        {
            try
            {
                PrestacionAuxilioPrc prestacionAuxilioPrc = new PrestacionAuxilioPrc(_motor);
                // Result object created up front with Resultado "Ok"; each case fills at most one
                // of its sub-responses, and operations that only write leave all of them
                // untouched.
                var response = new PrestacionAuxilioApiResponse() { Resultado = "Ok" };

                // The numeric code is cast to the enum without range checks; any value without a
                // matching case, defined or not, falls to the default branch.
                switch ((EnumAuxilioApiMetodo)modelo.AuxilioApiMetodo)
                {
                    // Each case reads its own request property from the model; if that request
                    // object is null, the member access throws and the catch block turns it into
                    // an error response.
                    case EnumAuxilioApiMetodo.GuardarDocumentoCriterioAux:
                        var guardarDocumentoCriterioAux = modelo.GuardarDocumentoCriterioAuxRequest;
                        prestacionAuxilioPrc.GuardarDocumentoCriterio(guardarDocumentoCriterioAux.CodPrestacion, guardarDocumentoCriterioAux.CodTipoDocumento, guardarDocumentoCriterioAux.CodCriterio, guardarDocumentoCriterioAux.Fase, guardarDocumentoCriterioAux.Cumple);

                        break;
                    // These calls are not awaited, so their return values are assigned straight to
                    // the sub-response; the awaited cases further down go through asynchronous
                    // processing calls.
                    case EnumAuxilioApiMetodo.CargarDocumentosAuxilio:
                        var cargarDocumentosAuxilio = modelo.CargarDocumentosAuxilioRequest;
                        response.CargarDocumentosAuxilioResponse.Lista = prestacionAuxilioPrc.CargarDocumentosAuxilios(cargarDocumentosAuxilio.CodPrestacion, cargarDocumentosAuxilio.Fase);

                        break;
                    // The step state arrives as a number and is cast to EnumEstadoPaso before
                    // being passed on, along with the benefit code and observation text.
                    case EnumAuxilioApiMetodo.GestionarSolicitudYLiquidacionAux:
                        var gestionarSolicitudYLiquidacionAux = modelo.GestionarSolicitudYLiquidacionAuxRequest;
                        await prestacionAuxilioPrc.GestionarSolicitudYLiquidacion(gestionarSolicitudYLiquidacionAux.CodPrestacion, gestionarSolicitudYLiquidacionAux.Obs, (EnumEstadoPaso)gestionarSolicitudYLiquidacionAux.EstadoPaso);

                        break;
                    case EnumAuxilioApiMetodo.BuscarDocumentoAux:
                        var buscarDocumentoAux = modelo.BuscarDocumentoAuxRequest;
                        response.BuscarDocumentoAuxResponse.Modelo = prestacionAuxilioPrc.BuscarDocumento(buscarDocumentoAux.CodPrestacion, buscarDocumentoAux.CodTipoDocumento);

                        break;
                    case EnumAuxilioApiMetodo.GestionarActoAdministrativoAux:
                        var gestionarActoAdministrativoAux = modelo.GestionarActoAdministrativoAuxRequest;
                        await prestacionAuxilioPrc.GestionarActoAdministrativo(gestionarActoAdministrativoAux.CodPrestacion, gestionarActoAdministrativoAux.Obs, (EnumEstadoPaso)gestionarActoAdministrativoAux.EstadoPaso);

                        break;
                    case EnumAuxilioApiMetodo.SeleccionarAuxilioActo:
                        var seleccionarAuxilioActo = modelo.SeleccionarAuxilioActoRequest;
                        response.SeleccionarAuxilioActoResponse.Modelo = prestacionAuxilioPrc.SeleccionarAuxilioActo(seleccionarAuxilioActo.CodAuxilioActo);

                        break;
                    case EnumAuxilioApiMetodo.CargarObservacionesAux:
                        var cargarObservacionesAux = modelo.CargarObservacionesAuxRequest;
                        response.CargarObservacionesAuxResponse.Modelo = await prestacionAuxilioPrc.CargarObservaciones(cargarObservacionesAux.CodPrestacion, cargarObservacionesAux.CodTipoDocumento);

                        break;
                    case EnumAuxilioApiMetodo.InsertarObservacionesAux:
                        var insertarObservacionesAux = modelo.InsertarObservacionesAuxRequest;
                        await prestacionAuxilioPrc.InsertarObservaciones(insertarObservacionesAux.ObservacionDocumento);

                        break;
                    // Returns the list of aids available for assignment under the given
                    // distribution filter.
                    case EnumAuxilioApiMetodo.CargarFiltroRepartoAux:
                        var cargarFiltroRepartoAux = modelo.CargarFiltroRepartoRequest;
                        response.CargarFiltroRepartoResponse.Lista = await prestacionAuxilioPrc.CargarFiltroRepartoAuxiliosAsync(cargarFiltroRepartoAux.Filtro);

                        break;
                    // Reassigns a list of benefits to one user and stores whatever value the
                    // processing call returns in ValorLista.
                    case EnumAuxilioApiMetodo.ActualizarUsuarioAsignadoAux:
                        var actualizarUsuarioAsignadoAux = modelo.ActualizarUsuarioAsignadoAuxilioRequest;
                        response.ActualizarUsuarioAsignadoAuxilioResponse.ValorLista = await prestacionAuxilioPrc.ActualizarUsuarioAsignadoAuxilio(actualizarUsuarioAsignadoAux.CodPrestacionLista,  actualizarUsuarioAsignadoAux.UsuarioAsignado);

                        break;
                    case EnumAuxilioApiMetodo.ObtenerNotificacionActoAux:
                        var obtenerNotificacionActoAux = modelo.ObtenerNotificacionActoAuxRequest;
                        response.ObtenerNotificacionActoAuxResponse.Modelo = prestacionAuxilioPrc.ObtenerNotificacionActo(obtenerNotificacionActoAux.CodPrestacion, obtenerNotificacionActoAux.CodActo);

                        break;
                    case EnumAuxilioApiMetodo.CargarObservacionPEAux:
                        var cargarObservacionPEAux= modelo.CargarObservacionPEAuxRequest;
                        response.CargarObservacionPEAuxResponse.Lista = await prestacionAuxilioPrc.CargarObservacionPE(cargarObservacionPEAux.CodPrestacion);

                        break;
                    case EnumAuxilioApiMetodo.InsertarObservacionPEAux:
                        var insertarObservacionPEAux = modelo.InsertarObservacionPEAuxRequest;
                        await prestacionAuxilioPrc.InsertarObservacionPE(insertarObservacionPEAux.ObservacionPE);

                        break;
                    case EnumAuxilioApiMetodo.CargarPrestacionReconocida:
                        var cargarPrestacionReconocida = modelo.CargarPrestacionReconocidaRequest;
                        response.CargarPrestacionReconocidaResponse.Modelo = await prestacionAuxilioPrc.CargarPrestacionReconocida(cargarPrestacionReconocida.CodPrestacion);

                        break;
                    // An unknown code throws here, inside the try, so the caller gets Estado false
                    // and the message naming the code rather than an unhandled exception.
                    default:
                        throw new ApplicationException($"Método desconocido. Identificador: {modelo.AuxilioApiMetodo}");
                }

                // Reached only after one case has run without throwing; the whole result object is
                // the payload, with a fixed count of 1.
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }


        /// <summary>
        /// Runs the pension filter, passing the filter's own UsuarioApi as the user; the filter
        /// object itself is returned as the payload.
        /// </summary>
        public async Task<IResponseService> FiltroPension(FiltroPensionViewModel filtro)
        {
            try
            {
                PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(_motor);
                // The filter is dereferenced here, so a null filter throws before the count check
                // below is reached, and the call ends in the catch block.
                await prestacionPensionPrc.CargarFiltroPension(filtro, filtro.UsuarioApi);
                _responseService.Estado = true;
                // No separate result is read, so whatever the processing call sets on the filter
                // object is what reaches the caller.
                _responseService.EstablecerRespuesta(true, filtro, filtro != null ? 1 : 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads the pension file for one benefit code, with count 1 or 0 depending on whether a
        /// model comes back.
        /// </summary>
        public async Task<IResponseService> ExpedientePension(decimal codPrestacion)
        {
            try
            {
                PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(_motor);
                var modelo = await prestacionPensionPrc.CargarExpedientePension(codPrestacion);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Pension counterpart of PrestacionAuxilio: same code-driven switch, preset "Ok" result
        /// and default that throws, but calls go to PrestacionPensionPrc.
        /// </summary>
        public async Task<IResponseService> PrestacionPension(PrestacionPensionApiRequest modelo)
        {
            try
            {
                PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(_motor);
                var response = new PrestacionPensionApiResponse() { Resultado = "Ok" };

                // As with the aid dispatcher, the integer code is cast unchecked, and every
                // unmatched value ends in the default branch.
                switch ((EnumPensionApiMetodo)modelo.PensionApiMetodo)
                {
                    case EnumPensionApiMetodo.GuardarDocumentoCriterio:
                        var guardarDocumentoCriterio = modelo.GuardarDocumentoCriterioRequest;
                        // The criterion request uses upper-case property names, unlike the other
                        // requests; all five values are passed on in the order shown.
                        prestacionPensionPrc.GuardarDocumentoCriterio(guardarDocumentoCriterio.CODPRESTACION, guardarDocumentoCriterio.CODTIPODOCUMENTOPRE, guardarDocumentoCriterio.CODCRITERIODOCUMENTO, guardarDocumentoCriterio.FASE, guardarDocumentoCriterio.CUMPLE);

                        break;
                    case EnumPensionApiMetodo.CargarDocumentosPension:
                        var CargarDocumentosPension = modelo.CargarDocumentosPensionRequest;
                        // Documents are loaded by benefit code and pension type code rather than
                        // by phase, as in the aid version.
                        response.CargarDocumentosPensionResponse.Lista = prestacionPensionPrc.CargarDocumentosPension(CargarDocumentosPension.CodPrestacion, CargarDocumentosPension.CodTipoPension);

                        break;
                    case EnumPensionApiMetodo.GestionarSolicitudYLiquidacion:
                        var gestionarSolicitudYLiquidacion = modelo.GestionarSolicitudYLiquidacionRequest;
                        await prestacionPensionPrc.GestionarSolicitudYLiquidacion(gestionarSolicitudYLiquidacion.CodPrestacion, gestionarSolicitudYLiquidacion.Obs, (EnumEstadoPaso)gestionarSolicitudYLiquidacion.EstadoPaso);

                        break;
                    case EnumPensionApiMetodo.BuscarDocumento:
                        var buscarDocumento = modelo.BuscarDocumentoRequest;
                        response.BuscarDocumentoResponse.Modelo = prestacionPensionPrc.BuscarDocumento(buscarDocumento.CodPrestacion, buscarDocumento.CodTipoDocumento);

                        break;
                    case EnumPensionApiMetodo.GestionarActoAdministrativo:
                        var gestionarActoAdministrativo = modelo.GestionarActoAdministrativoRequest;
                        await prestacionPensionPrc.GestionarActoAdministrativo(gestionarActoAdministrativo.CodPrestacion, gestionarActoAdministrativo.Obs, (EnumEstadoPaso)gestionarActoAdministrativo.EstadoPaso);

                        break;
                    case EnumPensionApiMetodo.SeleccionarPensionActo:
                        var seleccionarPensionActo = modelo.SeleccionarPensionActoRequest;
                        response.SeleccionarPensionActoResponse.Modelo = prestacionPensionPrc.SeleccionarPensionActo(seleccionarPensionActo.CodPensionActo);

                        break;
                    case EnumPensionApiMetodo.CargarObservaciones:
                        var cargarObservaciones = modelo.CargarObservacionesRequest;
                        response.CargarObservacionesResponse.Modelo = await prestacionPensionPrc.CargarObservaciones(cargarObservaciones.CodPrestacion, cargarObservaciones.CodTipoDocumento);

                        break;
                    case EnumPensionApiMetodo.InsertarObservaciones:
                        var insertarObservaciones = modelo.InsertarObservacionesRequest;
                        await prestacionPensionPrc.InsertarObservaciones(insertarObservaciones.ObservacionDocumento);

                        break;
                    // Builds the consolidated salary-history model for the benefit, one of the
                    // pension-only operations.
                    case EnumPensionApiMetodo.ObtenerModeloHistoriaSalConsolidada:
                        var obtenerModeloHistoriaSalConsolidada = modelo.ObtenerModeloHistoriaSalConsolidadaRequest;
                        response.ObtenerModeloHistoriaSalConsolidadaResponse.Modelo = await prestacionPensionPrc.ObtenerModeloHistoriaSalConsolidadaViewModel(obtenerModeloHistoriaSalConsolidada.CodPrestacion);

                        break;
                    case EnumPensionApiMetodo.CargarFiltroRepartoPension:
                        var cargarFiltroRepartoPension = modelo.CargarFiltroRepartoPensionRequest;
                        response.CargarFiltroRepartoPensionResponse.Lista = await prestacionPensionPrc.CargarFiltroRepartoPensionAsync(cargarFiltroRepartoPension.PensionRepartoFiltro);

                        break;
                    case EnumPensionApiMetodo.ActualizarUsuarioAsignadoPension:
                        var actualizarUsuarioAsignadoPension = modelo.ActualizarUsuarioAsignadoPensionRequest;
                        // Like the aid version, assigns a list of benefits to one user and keeps
                        // the returned value in ValorLista.
                        response.ActualizarUsuarioAsignadoPensionResponse.ValorLista = await prestacionPensionPrc.ActualizarUsuarioAsignadoPension(actualizarUsuarioAsignadoPension.CodPrestacionLista, actualizarUsuarioAsignadoPension.UsuarioAsignado);

                        break;
                    case EnumPensionApiMetodo.ObtenerNotificacionActo:
                        var obtenerNotificacionActo = modelo.ObtenerNotificacionActoRequest;
                        response.ObtenerNotificacionActoResponse.Modelo = prestacionPensionPrc.ObtenerNotificacionActo(obtenerNotificacionActo.CodPrestacion, obtenerNotificacionActo.CodActo);

                        break;
                    case EnumPensionApiMetodo.CargarObservacionPE:
                        var cargarObservacionPE = modelo.CargarObservacionPERequest;
                        response.CargarObservacionPEResponse.Lista = await prestacionPensionPrc.CargarObservacionPE(cargarObservacionPE.CodPrestacion);

                        break;
                    case EnumPensionApiMetodo.InsertarObservacionPE:
                        var insertarObservacionPE = modelo.InsertarObservacionPERequest;
                        await prestacionPensionPrc.InsertarObservacionPE(insertarObservacionPE.ObservacionPE);

                        break;
                    // Unknown pension codes throw inside the try, giving an error response that
                    // includes the offending code.
                    default:
                        throw new ApplicationException($"Método desconocido. Identificador: {modelo.PensionApiMetodo}");
                }

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Certification dispatcher with three operations (filter, detail and document selection)
        /// handled by a fresh CertificacionPrc.
        /// </summary>
        public async Task<IResponseService> Certificacion(CertificacionApiRequest modelo)
        {
            try
            {
                CertificacionPrc certificacionPrc = new CertificacionPrc(_motor);
                var response = new CertificacionApiResponse() { Resultado = "Ok" };

                // The cast is unchecked; any code other than the three handled values throws in
                // the default branch.
                switch ((EnumCertificacionApiMetodo)modelo.CertificacionApiMetodo)
                {
                    case EnumCertificacionApiMetodo.Filtro:
                        var filtro = modelo.FiltroRequest;
                        // The filter case reads its criteria from the request's Modelo property
                        // and stores the returned list in the filter sub-response.
                        response.FiltroResponse.Lista = await certificacionPrc.FiltroAsync(filtro.Modelo);

                        break;
                    case EnumCertificacionApiMetodo.Detalle:
                        var detalle = modelo.DetalleRequest;
                        response.DetalleResponse.Modelo = await certificacionPrc.Detalle(detalle.CodCertificacion);

                        break;
                    case EnumCertificacionApiMetodo.SeleccionarDocumentoCertificacion:
                        var seleccionarDocumentoCertificacion = modelo.SeleccionarDocumentoCertificacionRequest;
                        // A certification document is identified by the certification code and
                        // document type code together.
                        response.SeleccionarDocumentoCertificacionResponse.Modelo = await certificacionPrc.SeleccionarDocumentoCertificacion(seleccionarDocumentoCertificacion.CodCertificacion, seleccionarDocumentoCertificacion.CodTipoDocumento);

                        break;

                    // The thrown message carries the raw numeric code so that an unsupported
                    // request can be identified from the error text.
                    default:
                        throw new ApplicationException($"Método desconocido. Identificador: {modelo.CertificacionApiMetodo}");
                }

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Runs the SXM filter through PrestacionSXMPrc and returns the same filter object as the
        /// payload, as FiltroPension does.
        /// </summary>
        public async Task<IResponseService> FiltroSXMOT(FiltroOTViewModel filtro)
        {
            try
            {
                PrestacionSXMPrc prestacionSXMPrc = new PrestacionSXMPrc(_motor);
                await prestacionSXMPrc.CargarFiltroSXM(filtro);

                _responseService.Estado = true;
                // The count is 1 for any non-null filter, whatever the filter now holds; a null
                // filter gives 0 unless the processing call has already thrown on it.
                _responseService.EstablecerRespuesta(true, filtro, filtro != null ? 1 : 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads the SXM file for a benefit code; a null model is still a success with count 0.
        /// </summary>
        public async Task<IResponseService> ExpedienteSXMOT(decimal codPrestacion)
        {
            try
            {
                PrestacionSXMPrc prestacionSXMPrc = new PrestacionSXMPrc(_motor);
                var modelo = await prestacionSXMPrc.CargarExpedienteSXM(codPrestacion);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Same filter-in, filter-out pattern as FiltroSXMOT, but processed by PrestacionOTPrc.
        /// </summary>
        public async Task<IResponseService> FiltroOT(FiltroOTViewModel filtro)
        {
            try
            {
                PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(_motor);
                await prestacionOTPrc.CargarFiltroOT(filtro);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, filtro, filtro != null ? 1 : 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads the OT file for a benefit code, reporting 1 or 0 depending on whether a model
        /// comes back.
        /// </summary>
        public async Task<IResponseService> ExpedienteOT(decimal codPrestacion)
        {
            try
            {
                PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(_motor);
                var modelo = await prestacionOTPrc.CargarExpedienteOT(codPrestacion);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// OT counterpart of the aid and pension dispatchers, switching on PresOTApiMetodo and
        /// filling PrestacionOTApiResponse.
        /// </summary>
        public async Task<IResponseService> PrestacionOT(PresOTApiRequest modelo)
        {
            try
            {
                PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(_motor);
                var response = new PrestacionOTApiResponse() { Resultado = "Ok" };

                switch ((EnumPresOTApiMetodo)modelo.PresOTApiMetodo)
                {
                    case EnumPresOTApiMetodo.GuardarDocumentoOTCriterio:
                        var guardarDocumentoCriterio = modelo.GuardarDocumentoOTCriterioRequest;
                        prestacionOTPrc.GuardarDocumentoCriterio(guardarDocumentoCriterio.CODPRESTACION, guardarDocumentoCriterio.CODTIPODOCUMENTOPRE, guardarDocumentoCriterio.CODCRITERIODOCUMENTO, guardarDocumentoCriterio.FASE, guardarDocumentoCriterio.CUMPLE);

                        break;
                    case EnumPresOTApiMetodo.CargarDocumentosOT:
                        var cargarDocumentosOT = modelo.CargarDocumentosOTRequest;
                        // Documents for OT are selected by four codes (benefit, parent benefit
                        // type, benefit type and procedure type) rather than the two used by the
                        // other dispatchers.
                        response.CargarDocumentosOTResponse.Lista = prestacionOTPrc.CargarDocumentos(cargarDocumentosOT.CodPrestacion, cargarDocumentosOT.CodTipoPrestacionPadre, cargarDocumentosOT.CodTipoPrestacion, cargarDocumentosOT.CodTipoTramite);

                        break;
                    case EnumPresOTApiMetodo.GestionarSolicitudYLiquidacionOT:
                        var gestionarSolicitudYLiquidacionOT = modelo.GestionarSolicitudYLiquidacionOTRequest;
                        await prestacionOTPrc.GestionarSolicitudYLiquidacion(gestionarSolicitudYLiquidacionOT.CodPrestacion, gestionarSolicitudYLiquidacionOT.Obs, (EnumEstadoPaso)gestionarSolicitudYLiquidacionOT.EstadoPaso);

                        break;
                    case EnumPresOTApiMetodo.BuscarDocumento:
                        var buscarDocumento = modelo.BuscarDocumentoRequest;
                        response.BuscarDocumentoResponse.Modelo = prestacionOTPrc.BuscarDocumento(buscarDocumento.CodPrestacion, buscarDocumento.CodTipoDocumento);

                        break;
                    case EnumPresOTApiMetodo.GestionarActoAdministrativoOT:
                        var gestionarActoAdministrativoOT = modelo.GestionarActoAdministrativoOTRequest;
                        await prestacionOTPrc.GestionarActoAdministrativo(gestionarActoAdministrativoOT.CodPrestacion, gestionarActoAdministrativoOT.Obs, (EnumEstadoPaso)gestionarActoAdministrativoOT.EstadoPaso);

                        break;
                    case EnumPresOTApiMetodo.SeleccionarOTActo:
                        var seleccionarOTActo = modelo.SeleccionarOTActoRequest;
                        response.SeleccionarOTActoResponse.Modelo = prestacionOTPrc.SeleccionarActo(seleccionarOTActo.CodPresOTActo);
                        break;

                    case EnumPresOTApiMetodo.CargarFiltroRepartoOT:
                        var cargarFiltroRepartoOT = modelo.CargarFiltroRepartoOTRequest;
                        response.CargarFiltroRepartoOTResponse.Lista = await prestacionOTPrc.CargarFiltroRepartoOTAsync(cargarFiltroRepartoOT.PresOTRepartoFiltro);

                        break;
                    case EnumPresOTApiMetodo.ActualizarUsuarioAsignadoOT:
                        var actualizarUsuarioAsignadoOT = modelo.ActualizarUsuarioAsignadoOTRequest;
                        // Unlike the aid and pension versions, this assigns a single benefit code
                        // and stores one Valor rather than a ValorLista.
                        response.ActualizarUsuarioAsignadoOTResponse.Valor = await prestacionOTPrc.ActualizarUsuarioAsignadoOT(actualizarUsuarioAsignadoOT.CodPrestacion, actualizarUsuarioAsignadoOT.UsuarioAsignado);

                        break;
                    case EnumPresOTApiMetodo.ObtenerNotificacionActoOT:
                        var obtenerNotificacionActoOT = modelo.ObtenerNotificacionActoOTRequest;
                        response.ObtenerNotificacionActoResponse.Modelo = prestacionOTPrc.ObtenerNotificacionActo(obtenerNotificacionActoOT.CodPrestacion, obtenerNotificacionActoOT.CodActo);

                        break;
                    // Unknown OT codes throw here and end up as an error response naming the code.
                    default:
                        throw new ApplicationException($"Método desconocido. Identificador: {modelo.PresOTApiMetodo}");
                }

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);

            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }
        /// <summary>
        /// Lists OT responses matching the filter and reports the list length as the count, or 0
        /// for a null list.
        /// </summary>
        public async Task<IResponseService> FiltroOTRespuesta(RespuestaOTFiltroViewModel filtro)
        {
            try
            {
                PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(_motor);
                List<RespuestaOTFiltroItem> lista = await prestacionOTPrc.CargarFiltroRespuestaOTAsync(filtro);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, lista, lista?.Count ?? 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads the detail of the OT response for a benefit code, with the 1-or-0 count rule.
        /// </summary>
        public async Task<IResponseService> DetalleOTRespuesta(decimal codPrestacion)
        {
            try
            {
                PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(_motor);
                var modelo = await prestacionOTPrc.DetalleRespuestaOTAsync(codPrestacion);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Saves an edited OT response and reports the same fixed "Guardado Exitosamente" message
        /// used for aid edits.
        /// </summary>
        public async Task<IResponseService> EditarOTRespuesta(RespuestaOT respuesta)
        {
            try
            {
                PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(_motor);
                await prestacionOTPrc.EditarRespuestaOTAsync(respuesta);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new RespuestaEditarResponse() { Mensaje = "Guardado Exitosamente" }, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Aid counterpart of DetalleOTRespuesta, loading the response detail through
        /// PrestacionAuxilioPrc.
        /// </summary>
        public async Task<IResponseService> DetalleAuxilioRespuesta(decimal codPrestacion)
        {
            try
            {
                PrestacionAuxilioPrc prestacionAuxilioPrc = new PrestacionAuxilioPrc(_motor);
                var modelo = await prestacionAuxilioPrc.DetalleRespuestaAsync(codPrestacion);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, modelo, modelo != null ? 1 : 0);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Stores an embargo observation through PrestacionSXMPrc's InsertarObservacionPE and
        /// answers with the fixed "Ok" payload on completion.
        /// </summary>
        public async Task<IResponseService> InsertarObservacionEmbargo(ObservacionEmbargoVM resquest)
        {
            try
            {
                PrestacionSXMPrc sxmPrc = new PrestacionSXMPrc(_motor);
                await sxmPrc.InsertarObservacionPE(resquest);

                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Returns the embargo observations recorded for a benefit code as loaded by
        /// PrestacionSXMPrc.
        /// </summary>
        public async Task<IResponseService> ConsultarObservacionEmbargo(decimal codPrestacion)
        {
            try
            {
                List<ObservacionEmbargoSXM_MPE> response = new List<ObservacionEmbargoSXM_MPE>();
                PrestacionSXMPrc sxmPrc = new PrestacionSXMPrc(_motor);
                // The list created just above is replaced by the loader's result, so the payload
                // is exactly what CargarObservacionEmbargo returns, including null.
                response = await sxmPrc.CargarObservacionEmbargo(codPrestacion);

                _responseService.Estado = true;
                // The count passed is 1 regardless of how many observations the list holds, unlike
                // the list methods that pass the list length.
                _responseService.EstablecerRespuesta(true, response, 1);
                return await Task.FromResult(_responseService);
            }
            catch (Exception e)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(e));
                _responseService.Estado = false;
                return _responseService;
            }
        }
    }
}
