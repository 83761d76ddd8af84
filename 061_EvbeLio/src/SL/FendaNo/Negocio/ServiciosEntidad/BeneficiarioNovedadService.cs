/*
 * Exposes operations on beneficiary novelties, appointments and affiliate synchronisation, and
 * each one returns the same injected IResponseService. Every public method builds a new process
 * object around the shared Motor: NovedadPrc, NovedadDocumentoPrc, NombramientoPrc or
 * SincronizarAfiliadoPrc. It passes the request values on and stores the result with
 * EstablecerRespuesta. Many methods first round decimal identifiers to whole numbers with
 * Convert.ToInt64 and write them back into the request. RetirarDecimalesNov does the same for a
 * whole novelty model before it is saved. An exception raised inside a try block becomes a message
 * in Errores, and Estado is set to false.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.BD.PE;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using System;
using System.Threading.Tasks;

namespace SL.FendaNo.Negocio.ServiciosEntidad
{
    /// <summary>
    /// Each method follows one pattern: on success it sets Estado to true and calls
    /// EstablecerRespuesta(true, payload, count), and on failure it appends a message and sets
    /// Estado to false. Callers tell the two cases apart by Estado, not by catching exceptions.
    /// </summary>
    public class BeneficiarioNovedadService : IBeneficiarioNovedadService
    {
        /// <summary>
        /// Shared by every process object this class creates; each method builds a new Prc instance
        /// around it rather than keeping one in a field.
        /// </summary>
        private readonly Motor _motor;
        /// <summary>
        /// One response instance serves every call on this service object. Estado and the payload
        /// are overwritten on each call, while Errores is only added to here and never cleared.
        /// </summary>
        private readonly IResponseService _responseService;
        /// <summary>
        /// Turns a caught exception into the text stored in Errores.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;
        /// <summary>
        /// Stores the three dependencies as given; nothing is checked for null here, so a missing
        /// dependency surfaces later as an exception inside a method's try block.
        /// </summary>
        public BeneficiarioNovedadService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _motor = motor;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Runs the novelty filter and returns the list as the payload, with the list's element
        /// count as the record count.
        /// </summary>
        public async Task<IResponseService> CargarFiltroAsync(NovedadBeneficiarioViewModel filtro)
        {
            try
            {
                NovedadPrc novedadPrc = new NovedadPrc(_motor);

                var lista = await novedadPrc.CargarFiltroAsync(filtro);

                _responseService.Estado = true;

                // A null list still counts as success, with a count of 0; a list of 5 items gives
                // a count of 5.
                _responseService.EstablecerRespuesta(true, lista, lista != null ? lista.Count : 0);

                // Task.FromResult is already completed, so awaiting it just yields the same
                // response instance that the other branch returns directly.
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                // The message is appended to whatever Errores already holds from earlier calls on
                // the same response object.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));

                _responseService.Estado = false;

                return _responseService;
            }

        }

        /// <summary>
        /// Loads one novelty by its code and always reports a count of 1, even if the process
        /// returns null.
        /// </summary>
        public async Task<IResponseService> CargarNovedadAsync(decimal codNnovedad)
        {
            try
            {
                NovedadPrc novedadPrc = new NovedadPrc(_motor);

                var novedad = await novedadPrc.CargarNovedadBeneficiarioAsync(codNnovedad);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, novedad, 1);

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
        /// Saves a novelty, first normalising the model's identifier fields to whole numbers.
        /// </summary>
        public async Task<IResponseService> GuardarNovedad(NovedadBeneficiarioRequest datosRequest)
        {
            try
            {
                NovedadPrc novedadPrc = new NovedadPrc(_motor);



                // This changes datosRequest.NovedadBeneficiario in place, so the caller's object
                // holds the rounded values afterwards, even if the save later fails.
                var modelo = RetirarDecimalesNov(datosRequest.NovedadBeneficiario);

                // ValorString1 and ValorString2 are passed through unchanged as the second and
                // third arguments.
                ClaseAfiliacionMultiplataforma<Afiliado_MFM> response = await novedadPrc.GuardarNovedad(modelo, datosRequest.ValorString1,
                    datosRequest.ValorString2);

                _responseService.Estado = true;

                // Unlike the lookup methods, the count here reflects the outcome: 1 when an
                // affiliation result came back and 0 when it is null.
                _responseService.EstablecerRespuesta(true, response, response != null ? 1 : 0);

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
        /// Returns the observations of one novelty through NovedadPrc; the overload of
        /// SeleccionarDocumentoObservacion taking a decimal makes the same call.
        /// </summary>
        public async Task<IResponseService> SeleccionarNovedadObservacion(decimal codNovedad)
        {
            try
            {
                NovedadPrc novedadPrc = new NovedadPrc(_motor);

                var modelo = await novedadPrc.SeleccionarNovedadObservacionAsync(codNovedad);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Looks up the document of one type attached to a novelty.
        /// </summary>
        public async Task<IResponseService> SeleccionarNovedadDocumento(NovBenApiRequest request)
        {
            try
            {
                NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(_motor);

                // Both codes are nullable and read with .Value without rounding, so a null value
                // throws InvalidOperationException and ends in the catch block.
                var modelo = await novedadDocumentoPrc.SeleccionarAsync(request.CodNovedad.Value, request.CodTipodocumento.Value);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Lists the observations for one document type of a novelty, using NovedadDocumentoPrc
        /// rather than the NovedadPrc call used by the decimal overload.
        /// </summary>
        public async Task<IResponseService> SeleccionarDocumentoObservacion(NovBenApiRequest request)
        {
            try
            {
                NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(_motor);

                // Like the previous method, this needs both CodNovedad and CodTipodocumento to be
                // non-null or the call fails in the catch block.
                var modelo = await novedadDocumentoPrc.SeleccionarObservacionListaAsync(request.CodNovedad.Value, request.CodTipodocumento.Value);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Adds a free-text observation to a novelty; no payload is returned.
        /// </summary>
        public async Task<IResponseService> InsertarNovedadObservacionApiAsync(NovBenApiRequest request)
        {
            try
            {
                NovedadPrc novedadPrc = new NovedadPrc(_motor);

                // Convert.ToInt64 on a boxed nullable returns 0 for null, so a missing CodNovedad
                // becomes 0 instead of throwing. A fractional value is rounded half to even: 41.5
                // becomes 42 and 42.5 becomes 42. Values beyond the Int64 range throw
                // OverflowException.
                await novedadPrc.InsertarNovedadObservacionAsync(Convert.ToDecimal(Convert.ToInt64(request.CodNovedad)), request.Observacion);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, null, 1);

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
        /// Assigns the given sustanciador to a novelty; the code is passed on without rounding.
        /// </summary>
        public async Task<IResponseService> AsignarSustanciadorAsync(decimal codNovedad, string sustanciador)
        {
            try
            {
                NovedadPrc novedadPrc = new NovedadPrc(_motor);

                await novedadPrc.AsignarSustanciadorAsync(codNovedad, sustanciador);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, null, 1);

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
        /// Sets the esValido flag of one document type on a novelty; only the novelty code,
        /// document type and flag reach the process object.
        /// </summary>
        public async Task<IResponseService> ActualizarEsValidoApi(decimal codNovedad, decimal codTipoDocumento, string esValido, decimal codEntidad)
        {
            try
            {
                NovedadDocumentoPrc novedadPrc = new NovedadDocumentoPrc(_motor);

                // Rounding both codes also drops trailing decimal places, so 7.00m is passed as
                // 7m.
                await novedadPrc.ActualizarEsValido(Convert.ToDecimal(Convert.ToInt64(codNovedad)),
                    Convert.ToDecimal(Convert.ToInt64(codTipoDocumento)), esValido);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, null, 1);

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
        /// Stores document observations through NovedadDocumentoPrc; the object is passed as
        /// received.
        /// </summary>
        public async Task<IResponseService> InsertarObservacionApiAsync(DocumentoObservacionNovedad documentoObservacion)
        {
            try
            {
                NovedadDocumentoPrc novedadPrc = new NovedadDocumentoPrc(_motor);

                await novedadPrc.InsertarObservacionesAsync(documentoObservacion);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, null, 1);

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
        /// Edits a multiplatform affiliate record; success carries no payload and a count of 1.
        /// </summary>
        public async Task<IResponseService> EditarAfiliadoMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            try
            {
                NovedadPrc novedadPrc = new NovedadPrc(_motor);

                // The call's return value is not awaited or inspected, so Estado becomes true as
                // soon as the call returns without throwing.
                novedadPrc.EditarAfiliado(request);



                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, null, 1);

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
        /// Updates labour-protection data for a multiplatform affiliate, with the same response
        /// shape as EditarAfiliadoMP.
        /// </summary>
        public async Task<IResponseService> ActualizarProteccionLaboral(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            try
            {
                NovedadPrc novedadPrc = new NovedadPrc(_motor);

                // As in EditarAfiliadoMP, only an exception thrown synchronously by this call is
                // caught; its return value is ignored.
                novedadPrc.ActualizarProteccionLaboral(request);



                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, null, 1);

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
        /// Overload taking only a novelty code; it returns the same data as
        /// SeleccionarNovedadObservacion, not the per-document list of the NovBenApiRequest
        /// overload.
        /// </summary>
        public async Task<IResponseService> SeleccionarDocumentoObservacion(decimal codNovedad)
        {
            try
            {
                NovedadPrc novedadPrc = new NovedadPrc(_motor);

                var modelo = await novedadPrc.SeleccionarNovedadObservacionAsync(codNovedad);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Filters appointments for an employee and entity after rounding both codes in the
        /// caller's filter object.
        /// </summary>
        public async Task<IResponseService> CargarFiltroNombramientos(NombramientosFiltroViewModel filtro)
        {
            try
            {
                var nombramientoPrc = new NombramientoPrc(_motor);

                // Rounding happens in place before the query, so the filter the caller passed in
                // keeps the rounded values.
                filtro.CodEmpleado = Convert.ToDecimal(Convert.ToInt64(filtro.CodEmpleado));
                filtro.CodEntidad = Convert.ToDecimal(Convert.ToInt64(filtro.CodEntidad));

                // The result is used directly as a collection with Count, not awaited.
                var lista = nombramientoPrc.CargarFiltroApiAsync(filtro);

                _responseService.Estado = true;

                // A null result gives a count of 0; otherwise the count is the number of returned
                // items.
                _responseService.EstablecerRespuesta(true, lista, lista != null ? lista.Count : 0);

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
        /// Returns basic employee data for an appointment query after normalising the employee and
        /// entity codes in the request.
        /// </summary>
        public async Task<IResponseService> DatosBasicos(RequestNombramientos request)
        {
            try
            {
                // Null codes become 0 here, which is what makes the later CodEmpleado.Value safe;
                // 15.5 would become 16 and 16.5 would become 16.
                request.CodEmpleado = Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado));
                request.CodEntidad = Convert.ToDecimal(Convert.ToInt64(request.CodEntidad));
                var nombramientoPrc = new NombramientoPrc(_motor);

                // CodEntidad is passed as it is after rounding, while CodEmpleado is unwrapped
                // with .Value.
                var modelo = nombramientoPrc.DatosBasicos(request.CodEmpleado.Value,request.CodEntidad);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Returns one employment link (vinculación) for the employee and entity, with the link
        /// number rounded too.
        /// </summary>
        public async Task<IResponseService> DatosVinculacion(RequestNombramientos request)
        {
            try
            {
                request.CodEmpleado = Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado));
                request.CodEntidad = Convert.ToDecimal(Convert.ToInt64(request.CodEntidad));
                // All three identifiers are rounded before use, so none of the .Value reads below
                // can fail on null.
                request.NumVinculacion = Convert.ToDecimal(Convert.ToInt64(request.NumVinculacion));
                var nombramientoPrc = new NombramientoPrc(_motor);

                // Argument order here is employee, entity, link number; the detail methods below
                // take employee, link number, entity.
                var modelo = nombramientoPrc.DatosVinculacion(request.CodEmpleado.Value, request.CodEntidad,request.NumVinculacion.Value);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Returns the detail of one employment link; request.Entidad is passed through without
        /// conversion.
        /// </summary>
        public async Task<IResponseService> DetalleVinculacion(RequestNombramientos request)
        {
            try
            {
                request.CodEmpleado = Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado));
                request.CodEntidad = Convert.ToDecimal(Convert.ToInt64(request.CodEntidad));
                request.NumVinculacion = Convert.ToDecimal(Convert.ToInt64(request.NumVinculacion));
                var nombramientoPrc = new NombramientoPrc(_motor);

                // Note the order: the link number comes second and the entity code third, which
                // differs from DatosVinculacion.
                var modelo = nombramientoPrc.DetalleVinculacion(request.CodEmpleado.Value, request.NumVinculacion.Value,request.CodEntidad,request.Entidad);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Returns the absences recorded for one employment link, with the same argument order and
        /// normalisation as DetalleVinculacion.
        /// </summary>
        public async Task<IResponseService> DetalleAusenciasVinculacion(RequestNombramientos request)
        {
            try
            {
                request.CodEmpleado = Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado));
                request.CodEntidad = Convert.ToDecimal(Convert.ToInt64(request.CodEntidad));
                request.NumVinculacion = Convert.ToDecimal(Convert.ToInt64(request.NumVinculacion));
                var nombramientoPrc = new NombramientoPrc(_motor);

                var modelo = nombramientoPrc.DetalleAusenciasVinculacion(request.CodEmpleado.Value, request.NumVinculacion.Value, request.CodEntidad,request.Entidad);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Returns one detail row of an employment link, identified by four rounded codes.
        /// </summary>
        public async Task<IResponseService> DatosVinculacionDet(RequestNombramientos request)
        {
            try
            {
                request.CodEmpleado = Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado));
                request.CodEntidad = Convert.ToDecimal(Convert.ToInt64(request.CodEntidad));
                request.NumVinculacion = Convert.ToDecimal(Convert.ToInt64(request.NumVinculacion));
                // CodVinculacionDet is rounded in place as well; null becomes 0 before the .Value
                // read.
                request.CodVinculacionDet = Convert.ToDecimal(Convert.ToInt64(request.CodVinculacionDet));
                var nombramientoPrc = new NombramientoPrc(_motor);

                var modelo = nombramientoPrc.DatosVinculacionDet(request.CodEmpleado.Value, request.CodEntidad, request.NumVinculacion.Value,request.CodVinculacionDet.Value);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Returns one absence of an employment link, selected by its sequence number.
        /// </summary>
        public async Task<IResponseService> DatosAusencias(RequestNombramientos request)
        {
            try
            {
                request.CodEmpleado = Convert.ToDecimal(Convert.ToInt64(request.CodEmpleado));
                request.CodEntidad = Convert.ToDecimal(Convert.ToInt64(request.CodEntidad));
                request.NumVinculacion = Convert.ToDecimal(Convert.ToInt64(request.NumVinculacion));
                var nombramientoPrc = new NombramientoPrc(_motor);

                // Secuencia is not rounded first, so a null Secuencia throws here and the failure
                // is reported through Errores.
                var modelo = nombramientoPrc.DatosAusencias(request.CodEmpleado.Value, request.NumVinculacion.Value, request.Secuencia.Value, request.CodEntidad);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Returns the origin data of an employment link; only the entity and link codes are
        /// rounded, and CodEmpleado is left untouched.
        /// </summary>
        public async Task<IResponseService> DatosOrigenVinculacion(RequestNombramientos request)
        {
            try
            {
                request.CodEntidad = Convert.ToDecimal(Convert.ToInt64(request.CodEntidad));
                request.NumVinculacion = Convert.ToDecimal(Convert.ToInt64(request.NumVinculacion));
                var nombramientoPrc = new NombramientoPrc(_motor);

                var modelo = nombramientoPrc.DatosOrigenVinculacion(request.CodEntidad, request.NumVinculacion.Value);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Lists the documents of an employment link; the link number is the first argument and the
        /// entity the second.
        /// </summary>
        public async Task<IResponseService> CargarDocumentos(RequestNombramientos request)
        {
            try
            {
                request.CodEntidad = Convert.ToDecimal(Convert.ToInt64(request.CodEntidad));
                request.NumVinculacion = Convert.ToDecimal(Convert.ToInt64(request.NumVinculacion));
                var nombramientoPrc = new NombramientoPrc(_motor);

                var modelo = nombramientoPrc.CargarDocumentos(request.NumVinculacion.Value,request.CodEntidad);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Fetches one document of a link, selected by OrigenDocumento, which is passed without
        /// conversion.
        /// </summary>
        public async Task<IResponseService> DescargarDocumento(RequestNombramientos request)
        {
            try
            {
                request.CodEntidad = Convert.ToDecimal(Convert.ToInt64(request.CodEntidad));
                request.NumVinculacion = Convert.ToDecimal(Convert.ToInt64(request.NumVinculacion));
                var nombramientoPrc = new NombramientoPrc(_motor);

                var modelo = nombramientoPrc.DescargarDocumento(request.NumVinculacion.Value, request.OrigenDocumento, request.CodEntidad);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Selects a document by link number, document type and entity, awaiting the asynchronous
        /// process call.
        /// </summary>
        public async Task<IResponseService> SeleccionarDoc(RequestNombramientos request)
        {
            try
            {
                request.CodEntidad = Convert.ToDecimal(Convert.ToInt64(request.CodEntidad));
                request.NumVinculacion = Convert.ToDecimal(Convert.ToInt64(request.NumVinculacion));
                // The document type is rounded too, so a null CodTipoDoc becomes 0 instead of
                // failing on .Value.
                request.CodTipoDoc = Convert.ToDecimal(Convert.ToInt64(request.CodTipoDoc));
                var nombramientoPrc = new NombramientoPrc(_motor);

                var modelo = await nombramientoPrc.SeleccionarAsync(request.NumVinculacion.Value, request.CodTipoDoc.Value, request.CodEntidad);

                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, modelo, 1);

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
        /// Returns the latest affiliates for the request, passed to SincronizarAfiliadoPrc without
        /// changes.
        /// </summary>
        public async Task<IResponseService> SeleccionarUltimosAfiliados(ValidarAfiliacionRequest_M request)
        {
            try
            {
                var sincronizarAfiliadoPrc = new SincronizarAfiliadoPrc(_motor);

                var lista = sincronizarAfiliadoPrc.SeleccionarUltimosAfiliados(request);
                _responseService.Estado = true;

                // The count is fixed at 1 whatever the result holds, so clients must read the
                // payload itself to learn how many items came back.
                _responseService.EstablecerRespuesta(true, lista, 1);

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
        /// Looks up an affiliation for the request; as above, the count is always 1 on success.
        /// </summary>
        public async Task<IResponseService> SeleccionarAfiliacion(ValidarAfiliacionRequest_M request)
        {
            try
            {
                var sincronizarAfiliadoPrc = new SincronizarAfiliadoPrc(_motor);

                var lista = sincronizarAfiliadoPrc.SeleccionarAfiliacion(request);
                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, lista, 1);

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
        /// Creates an affiliate during synchronisation and returns the process result as the
        /// payload with a count of 1.
        /// </summary>
        public async Task<IResponseService> CrearAfiliadoSincronizacion(Afiliado_MFM request)
        {
            try
            {
                var sincronizarAfiliadoPrc = new SincronizarAfiliadoPrc(_motor);

                var lista = sincronizarAfiliadoPrc.CrearAfiliadoSincronizacion(request);
                _responseService.Estado = true;

                _responseService.EstablecerRespuesta(true, lista, 1);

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
        /// Rounds every identifier field of the novelty model to a whole number, half to even,
        /// which also clears any trailing scale such as 3.000m becoming 3m. Each conversion throws
        /// OverflowException if a value is outside the Int64 range. A null model throws at the
        /// first field access.
        /// </summary>
        protected NovedadBeneficiarioViewModel RetirarDecimalesNov(NovedadBeneficiarioViewModel modelo)
        {
            NovedadBeneficiarioViewModel NovedadRetirada = null;
            // No copy is made: the variable refers to the caller's model, so every assignment
            // below changes that object directly.
            NovedadRetirada = modelo;
            NovedadRetirada.ACCION = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.ACCION));
            NovedadRetirada.CODNOVEDAD = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODNOVEDAD));
            NovedadRetirada.TIPODOCEMPLEADO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.TIPODOCEMPLEADO));
            NovedadRetirada.CODFAMILIAR = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODFAMILIAR));
            NovedadRetirada.CODESTADONOVEDAD= Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODESTADONOVEDAD));
            NovedadRetirada.CODPARENTESCO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODPARENTESCO));
            NovedadRetirada.NUEVOTIPODOCUMENTO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.NUEVOTIPODOCUMENTO));
            NovedadRetirada.TIPODOCUMENTO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.TIPODOCUMENTO));
            NovedadRetirada.CODCIUDADNACIMIENTO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODCIUDADNACIMIENTO));
            NovedadRetirada.CODCIUDADRESIDENCIA = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODCIUDADRESIDENCIA));
            NovedadRetirada.CODTIPODISCAPACIDAD = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODTIPODISCAPACIDAD));
            NovedadRetirada.CODGRADODISCAPACIDAD = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODGRADODISCAPACIDAD));
            NovedadRetirada.CODMOTIVO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODMOTIVO));
            NovedadRetirada.CODMOTIVODEVOLUCION = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODMOTIVODEVOLUCION));
            NovedadRetirada.CODAFILIADO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODAFILIADO));
            NovedadRetirada.CODPROCESONOVEDAD = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODPROCESONOVEDAD));
            NovedadRetirada.CODESTADOPROCESOPOSIBLE = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODESTADOPROCESOPOSIBLE));
            NovedadRetirada.CODESTADOCIVIL = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODESTADOCIVIL));
            NovedadRetirada.CODEMPLEADO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODEMPLEADO));
            NovedadRetirada.CODESTADONOVEDAD = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODESTADONOVEDAD));
            NovedadRetirada.CODTERCERO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODTERCERO));
            NovedadRetirada.CODESTADOTRAMITE = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODESTADOTRAMITE));
            NovedadRetirada.CODTIPOSOLICITANTE = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODTIPOSOLICITANTE));
            NovedadRetirada.CODSOLICITANTE = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODSOLICITANTE));
            NovedadRetirada.CODTIPODOCUMENTOREF = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODTIPODOCUMENTOREF));
            NovedadRetirada.CODTIPONOVEDAD = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODTIPONOVEDAD));
            NovedadRetirada.CODTIPOFALLO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODTIPOFALLO));
            NovedadRetirada.CODMOTIVORETIRO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODMOTIVORETIRO));
            NovedadRetirada.CODENTIDAD = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODENTIDAD));
            NovedadRetirada.CODTERCERO = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.CODTERCERO));
            NovedadRetirada.NUEVOCODTIPOAFILIACION = Convert.ToDecimal(Convert.ToInt64(NovedadRetirada.NUEVOCODTIPOAFILIACION));

            // The returned reference is the same object that was passed in.
            return NovedadRetirada;
        }
    }
}
