/*
 * Wraps calls to the PadreCotizantePrc and NovedadDocumentoPrc process classes and turns each
 * result or failure into the injected IResponseService. Every public method builds a fresh process
 * object around the shared Motor and calls one process method. Most methods first round their
 * decimal codes to whole numbers, either inline or through the protected RetirarDecimales helpers,
 * which change the passed object in place. On success each method hands a payload and a count to
 * EstablecerRespuesta. On any exception it instead appends the handler's message to Errores and
 * sets Estado to false, so callers get a response object rather than a thrown exception.
 */
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using FendaNo.Proceso.FM;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvbeLio.GALBEDEX.Negocio.ServiciosEntidad
{
    /// <summary>
    /// Stateless apart from the three injected collaborators: no results are cached between calls,
    /// and each method rebuilds its process object, so calls do not depend on one another's order.
    /// </summary>
    public class PadreCotizanteNovedadService : IPadreCotizanteNovedadService
    {
        /// <summary>
        /// Handed to every PadreCotizantePrc and NovedadDocumentoPrc built below; this service only
        /// passes it through.
        /// </summary>
        private readonly Motor _motor;
        /// <summary>
        /// One instance serves every method of this service. Each call writes Estado, payload and
        /// errors into it and returns that same object, so whatever a call adds to Errores stays on
        /// it for later calls on this service instance.
        /// </summary>
        private readonly IResponseService _responseService;
        /// <summary>
        /// Only used in the catch blocks to turn an exception into the text appended to the
        /// response's Errores.
        /// </summary>
        private readonly IExceptionHandler _exceptionHandler;

        public PadreCotizanteNovedadService(Motor motor, IResponseService responseService, IExceptionHandler exceptionHandler)
        {
            _motor = motor;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Normalises the filter's codes and document number, then returns the matching rows as the
        /// payload, with the row count as the total.
        /// </summary>
        public async Task<IResponseService> CargarFiltroAsync(PadreCotizanteFiltro filtro)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);
                // The helper changes filtro in place and returns that same reference, so filtro is
                // already normalised when it is passed below. Any exception from the helper, such
                // as a NUMERODOCUMENTO that is not a whole number, lands in the catch.
                PadreCotizanteFiltro datosRequest = RetirarDecimalesNov(filtro);

                List<PadreCotizanteFiltroItem> lista = await parametrizarProcesos.CargarFiltroAsync(filtro);
                _responseService.Estado = true;
                // A null list is still reported as a success, with a count of 0 instead of a
                // NullReferenceException.
                _responseService.EstablecerRespuesta(true, lista, lista != null ? lista.Count : 0);
                // Task.FromResult wraps an already completed task, so the await yields
                // _responseService at once; the real asynchronous work was the process call above.
                return await Task.FromResult(_responseService);
            }
            catch (Exception ex)
            {
                // Every method shares this failure path: the message goes into Errores and Estado
                // becomes false. No exception leaves the method, so callers must check Estado
                // rather than catch.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        /// <summary>
        /// Loads one record by code, also passing the caller's role list, and returns it with a
        /// fixed count of 1.
        /// </summary>
        public async Task<IResponseService> CargarNovedadAsync(RequestPC modelo)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);

                // Convert.ToInt64 on a decimal rounds to the nearest whole number, with halves
                // going to the even neighbour: 41.5 becomes 42, 42.5 becomes 42, 42.7 becomes 43.
                // A value outside the Int64 range throws OverflowException, which the catch turns
                // into an error response.
                decimal ID = Convert.ToDecimal(Convert.ToInt64(modelo.CodNovedad));

                PadreCotizanteViewModel novedad = await parametrizarProcesos.CargarNovedadAsync(ID, modelo.RolUsuarioLista);
                _responseService.Estado = true;
                // The count is 1 even when the process returns null, because no null check is made
                // here.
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
        /// Same flow as CargarNovedadAsync, but it calls the process's CargarNovedadPCAsync
        /// instead.
        /// </summary>
        public async Task<IResponseService> CargarNovedadPC(RequestPC modelo)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);

                decimal ID = Convert.ToDecimal(Convert.ToInt64(modelo.CodNovedad));

                PadreCotizanteViewModel novedad = await parametrizarProcesos.CargarNovedadPCAsync(ID, modelo.RolUsuarioLista);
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
        /// Saves the view model after rounding four codes inside modelo.Novedad. Success returns an
        /// "Ok" message with a count of 0.
        /// </summary>
        public async Task<IResponseService> GuardarNovedad(PadreCotizanteViewModel modelo)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);
                // These assignments write back into the caller's object. A null modelo or
                // modelo.Novedad raises NullReferenceException here, before anything is saved, and
                // the catch reports it.
                modelo.Novedad.CODEMPLEADO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODEMPLEADO));
                modelo.Novedad.CODENTIDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODENTIDAD));
                modelo.Novedad.CODESTADONOVEDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODESTADONOVEDAD));
                modelo.Novedad.CODNOVEDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODNOVEDAD));

                await parametrizarProcesos.GuardarNovedad(modelo);
                _responseService.Estado = true;
                // The count of 0 goes with a fixed confirmation object, not with data read back
                // from the store.
                _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 0);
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
        /// Lists the monthly-payment rows for a novedad after rounding the four codes that the
        /// filter model carries.
        /// </summary>
        public async Task<IResponseService> CargarFiltroPagoMensual(PadreCotizanteFiltroPagoMensual modelo)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);
                // The filter object is changed in place, so the caller sees the rounded codes
                // after the call.
                modelo.CODENTIDAD = Convert.ToDecimal(Convert.ToInt64(modelo.CODENTIDAD));
                modelo.CODNOVEDAD = Convert.ToDecimal(Convert.ToInt64(modelo.CODNOVEDAD));
                modelo.CODEMPLEADO = Convert.ToDecimal(Convert.ToInt64(modelo.CODEMPLEADO));
                modelo.CODTIPOSOLICITANTE = Convert.ToDecimal(Convert.ToInt64(modelo.CODTIPOSOLICITANTE));

                List<PadreCotizanteFiltroPagoMensualItem> lista = await parametrizarProcesos.CargarFiltroPagoMensual(modelo);
                // Unlike most methods here, this one does not assign Estado before
                // EstablecerRespuesta.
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
        /// Looks up one monthly-payment detail by novedad code, document number and consecutive
        /// number.
        /// </summary>
        public async Task<IResponseService> CargarPagoMensualDetalle(RequestPC datosRequest)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);
                // CodNovedad and Consecutivo are rounded to whole numbers on the way in.
                // NumDocumento passes through unchanged.
                PadreCotizantePagoMensualDetalle response = await parametrizarProcesos.CargarPagoMensualDetalle(Convert.ToDecimal(Convert.ToInt64(datosRequest.CodNovedad)), datosRequest.NumDocumento, Convert.ToDecimal(Convert.ToInt64(datosRequest.Consecutivo)));
                _responseService.Estado = true;
                // Here a null result is reported as a success with a count of 0, so callers can
                // tell an empty lookup from a failure only by that count.
                _responseService.EstablecerRespuesta(true, response, response == null ? 0 : 1);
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
        /// Alternative lookup of the same detail type, keyed by entity code, novedad code and
        /// document number, with no consecutive number.
        /// </summary>
        public async Task<IResponseService> CargarPagoMensualDetalleAlterno(RequestPC datosRequest)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);
                PadreCotizantePagoMensualDetalle response = await parametrizarProcesos.CargarPagoMensualDetalleAlterno(Convert.ToDecimal(Convert.ToInt64(datosRequest.CodEntidad)), Convert.ToDecimal(Convert.ToInt64(datosRequest.CodNovedad)), datosRequest.NumDocumento);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, response, response == null ? 0 : 1);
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
        /// Updates a monthly-payment detail after rounding its five numeric codes in place, then
        /// returns the fixed "Ok" confirmation.
        /// </summary>
        public async Task<IResponseService> ActualizarDetallePagoMensual(PadreCotizantePagoMensualDetalle datosRequest)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);

                // A null datosRequest throws NullReferenceException on this first access, before
                // the process is called, and the catch reports it.
                datosRequest.CodEntidad = Convert.ToDecimal(Convert.ToInt64(datosRequest.CodEntidad));
                datosRequest.CodEstado = Convert.ToDecimal(Convert.ToInt64(datosRequest.CodEstado));
                datosRequest.CodNovedad = Convert.ToDecimal(Convert.ToInt64(datosRequest.CodNovedad));
                datosRequest.Consecutivo = Convert.ToDecimal(Convert.ToInt64(datosRequest.Consecutivo));
                datosRequest.CodMotivoDevolucion = Convert.ToDecimal(Convert.ToInt64(datosRequest.CodMotivoDevolucion));

                await parametrizarProcesos.ActualizarDetallePagoMensual(datosRequest);
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 0);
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
        /// Approves one monthly-payment detail identified by novedad code, document number, payment
        /// period and consecutive number. Only the two decimal codes are rounded.
        /// </summary>
        public async Task<IResponseService> AprobarDetallePagoMensual(RequestPC datosRequest)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);
                await parametrizarProcesos.AprobarDetallePagoMensual(Convert.ToDecimal(Convert.ToInt64(datosRequest.CodNovedad)), datosRequest.NumDocumento, datosRequest.PeriodoPago, Convert.ToDecimal(Convert.ToInt64(datosRequest.Consecutivo)));
                _responseService.Estado = true;
                _responseService.EstablecerRespuesta(true, new ResponseOk_M() { Mensaje = "Ok" }, 0);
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
        /// Updates a novedad through the reduced normaliser, which leaves MensualidadPago
        /// untouched, so this path works even if the model has no payment section.
        /// </summary>
        public async Task<IResponseService> ActualizarNovedad(PadreCotizanteViewModel novedad)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);
                PadreCotizanteViewModel datos = RetirarDecimalesNovAcDat(novedad);

                await parametrizarProcesos.ActualizarNovedad(datos);
                _responseService.Estado = true;
                // Success carries a null payload with a count of 1.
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
        /// Lists the documents of a novedad for one phase and entity. All three keys are rounded to
        /// whole numbers before the call.
        /// </summary>
        public async Task<IResponseService> CargarDocumentosNovedadPC(RequestPC datosRequest)
        {
            try
            {

                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);

                List<NovedadDocumentoPC> lista =
                    await parametrizarProcesos.CargarDocumentosNovedadPCAsync(
                        Convert.ToDecimal(Convert.ToInt64(datosRequest.CodNovedad)),
                        Convert.ToDecimal(Convert.ToInt64(datosRequest.Fase)),
                        Convert.ToDecimal(Convert.ToInt64(datosRequest.CodEntidad)));
                _responseService.Estado = true;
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
        /// Same as CargarDocumentosNovedadPC but with no phase key.
        /// </summary>
        public async Task<IResponseService> CargarDocumentosNovedadPCSinFase(RequestPC datosRequest)
        {
            try
            {

                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);

                // CodEntidad is passed here as a rounded Int64 rather than converted back to
                // decimal as the other keys are.
                List<NovedadDocumentoPC> lista =
                    await parametrizarProcesos.CargarDocumentosNovedadPCSinFaseAsync(
                        Convert.ToDecimal(Convert.ToInt64(datosRequest.CodNovedad)),
                        Convert.ToInt64(datosRequest.CodEntidad));
                _responseService.Estado = true;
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
        /// Saves a monthly payment through the full normaliser, which also rounds the
        /// MensualidadPago codes and amount, so the model must carry both Novedad and
        /// MensualidadPago.
        /// </summary>
        public async Task<IResponseService> GuardarMensualidadPago(PadreCotizanteViewModel modelo)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);
                // The full normaliser, not the AcDat one, is needed here because it is the one
                // that touches MensualidadPago.
                PadreCotizanteViewModel datos = RetirarDecimalesNov(modelo);
                ClaseAfiliacionMultiplataforma<Afiliado_MFM> response = await parametrizarProcesos.GuardarMensualidadPago(datos);
                _responseService.Estado = true;
                // The count is 1 when the process returns an affiliation object and 0 when it
                // returns null; both cases are successes.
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
        /// Saves a data-update novedad after the reduced normalisation, then returns the
        /// affiliation object the process produces.
        /// </summary>
        public async Task<IResponseService> GuardarNovedadAcDat(PadreCotizanteViewModel modelo)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);
                PadreCotizanteViewModel datos = RetirarDecimalesNovAcDat(modelo);

                ClaseAfiliacionMultiplataforma<Afiliado_MFM> response = await parametrizarProcesos.GuardarNovedadAcDatAsync(datos);
                _responseService.Estado = true;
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
        /// Fetches one stored document for a novedad and document type, with no rounding of either
        /// key.
        /// </summary>
        public async Task<IResponseService> SeleccionarNovedadDocumento(NovBenApiRequest request)
        {
            try
            {
                NovedadDocumentoPrc parametrizarProcesos = new NovedadDocumentoPrc(_motor);

                // Both keys are nullable; .Value throws InvalidOperationException when either is
                // null, and that ends in the catch as an error response.
                NovedadDocumento_MFM modelo = await parametrizarProcesos.SeleccionarAsync(request.CodNovedad.Value, request.CodTipodocumento.Value);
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
        /// Lists the observations recorded for a novedad's document type.
        /// </summary>
        public async Task<IResponseService> SeleccionarDocumentoObservacion(NovBenApiRequest request)
        {
            try
            {
                NovedadDocumentoPrc parametrizarProcesos = new NovedadDocumentoPrc(_motor);

                // The third filter argument is passed as null.
                List<NovedadDocumentoObs_MFM> modelo = await parametrizarProcesos.SeleccionarObservacionListaAsync(request.CodNovedad.Value, request.CodTipodocumento.Value, null);
                _responseService.Estado = true;
                // The count sent is 1 whatever the number of observations in the list.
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
        /// Fetches the document for a monthly payment by novedad, document type and payment period.
        /// </summary>
        public async Task<IResponseService> SeleccionarMensPag(RequestPC request)
        {
            try
            {
                NovedadDocumentoPrc parametrizarProcesos = new NovedadDocumentoPrc(_motor);

                // CodNovedad is passed as it stands, without the rounding other methods apply,
                // while CodTipoDocumento must be non-null or .Value throws into the catch.
                DocumentoNovMensPago_MFM modelo = await parametrizarProcesos.SeleccionarMensPagAsync(request.CodNovedad, request.CodTipoDocumento.Value, request.PeriodoPago);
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
        /// Sets the validity flag of one novedad document. The two keys are already decimals, but
        /// they are still rounded, so 7.5 is sent as 8.
        /// </summary>
        public async Task<IResponseService> ActualizarEsValidoApi(decimal codNovedad, decimal codTipoDocumento, string esValido, decimal codEntidad)
        {
            try
            {
                NovedadDocumentoPrc parametrizarProcesos = new NovedadDocumentoPrc(_motor);

                await parametrizarProcesos.ActualizarEsValido(Convert.ToDecimal(Convert.ToInt64(codNovedad)), Convert.ToDecimal(Convert.ToInt64(codTipoDocumento)), esValido);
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
        /// Stores an observation object as received, with no normalisation, and reports success
        /// with a null payload.
        /// </summary>
        public async Task<IResponseService> InsertarObservacionApiAsync(DocumentoObservacionNovedad documentoObservacion)
        {
            try
            {
                NovedadDocumentoPrc parametrizarProcesos = new NovedadDocumentoPrc(_motor);

                await parametrizarProcesos.InsertarObservacionesAsync(documentoObservacion);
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
        /// Edits an affiliate after rounding the type-of-novedad and document-type codes both on
        /// the request and on its nested Novedad.
        /// </summary>
        public async Task<IResponseService> EditarAfiliadoMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            try
            {
                PadreCotizantePrc parametrizarProcesos = new PadreCotizantePrc(_motor);

                // The codes are rounded on both the request and request.Novedad, and the nested
                // object must be non-null or the catch reports a NullReferenceException.
                request.codTipoNovedad = Convert.ToDecimal(Convert.ToInt64(request.codTipoNovedad));
                request.CodTipoDocumento = Convert.ToDecimal(Convert.ToInt64(request.CodTipoDocumento));
                request.Novedad.CODTIPODOCUMENTO = Convert.ToDecimal(Convert.ToInt64(request.Novedad.CODTIPODOCUMENTO));
                request.Novedad.CODTIPONOVEDAD = Convert.ToDecimal(Convert.ToInt64(request.Novedad.CODTIPONOVEDAD));
                // The call is not awaited, so this method builds the success response as soon as
                // EditarAfiliado returns control.
                parametrizarProcesos.EditarAfiliado(request);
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
        /// Fetches the coupon document for a monthly-payment detail, then rounds the keys of the
        /// returned record.
        /// </summary>
        public async Task<IResponseService> SeleccionarNovedadDocumentoCupon(PadreCotizantePagoMensualDetalle datosRequest)
        {
            try
            {
                NovedadDocumentoPrc parametrizarProcesos = new NovedadDocumentoPrc(_motor);

                DocumentoNovMensPago_MFM response = await parametrizarProcesos.SeleccionarNovedadDocumentoCuponAsync(datosRequest);

                // Rounding only happens when a record came back and its CODNOVEDAD is positive. A
                // null result, or a zero or negative code, is returned as read.
                if(response != null && response.CODNOVEDAD > 0)
                {
                    response.CODNOVEDAD = Convert.ToDecimal(Convert.ToInt64(response.CODNOVEDAD));
                    response.CODTIPODOCUMENTO = Convert.ToDecimal(Convert.ToInt64(response.CODTIPODOCUMENTO));
                }

                _responseService.Estado = true;
                // A null result is a success with a count of 0, as in the other single-record
                // lookups.
                _responseService.EstablecerRespuesta(true, response, response == null ? 0 : 1);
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
        /// Full in-place normaliser for a view model: it rounds the action, affiliate and phase
        /// codes, every listed MensualidadPago field and the Novedad codes. It returns the same
        /// object it received, so callers may use either reference.
        /// </summary>
        protected PadreCotizanteViewModel RetirarDecimalesNov(PadreCotizanteViewModel modelo)
        {
            // datos is always just another reference to modelo, so reading from modelo and writing
            // to datos act on the same object.
            PadreCotizanteViewModel datos = null;
            datos = modelo;
            // Uses the same decimal rounding as the rest of the class: the nearest whole number,
            // with halves going to the even neighbour.
            datos.ACCION = Convert.ToDecimal(Convert.ToInt64(datos.ACCION));
            datos.MensualidadPago.Consecutivo = Convert.ToDecimal(Convert.ToInt64(modelo.MensualidadPago.Consecutivo));
            datos.MensualidadPago.CodMedioPago = Convert.ToDecimal(Convert.ToInt64(modelo.MensualidadPago.CodMedioPago));
            datos.MensualidadPago.CodEmpleado = Convert.ToDecimal(Convert.ToInt64(modelo.MensualidadPago.CodEmpleado));
            datos.MensualidadPago.CodEstadoPago = Convert.ToDecimal(Convert.ToInt64(modelo.MensualidadPago.CodEstadoPago));
            datos.MensualidadPago.CodMedioPago = Convert.ToDecimal(Convert.ToInt64(modelo.MensualidadPago.CodMedioPago));
            datos.MensualidadPago.CodTipoDocumentoCot = Convert.ToDecimal(Convert.ToInt64(modelo.MensualidadPago.CodTipoDocumentoCot));
            datos.MensualidadPago.CodTipoDocumentoPadreCot = Convert.ToDecimal(Convert.ToInt64(modelo.MensualidadPago.CodTipoDocumentoPadreCot));
            datos.MensualidadPago.Consecutivo = Convert.ToDecimal(Convert.ToInt64(modelo.MensualidadPago.Consecutivo));
            // The paid amount is rounded too, so cents are lost: 1234.5 becomes 1234, 1235.5
            // becomes 1236 and 99.99 becomes 100.
            datos.MensualidadPago.ValorPagado = Convert.ToDecimal(Convert.ToInt64(modelo.MensualidadPago.ValorPagado));
            datos.CODAFILIADO = Convert.ToDecimal(Convert.ToInt64(modelo.CODAFILIADO));
            datos.FASE = Convert.ToDecimal(Convert.ToInt64(modelo.FASE));
            // From here on modelo.Novedad must be non-null; a null one throws after the earlier
            // fields have already been changed.
            datos.Novedad.CODCIUDADNACIMIENTO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODCIUDADNACIMIENTO));
            datos.Novedad.CODCIUDADRESIDENCIA = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODCIUDADRESIDENCIA));
            datos.Novedad.CODEMPLEADO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODEMPLEADO));
            datos.Novedad.CODENTIDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODENTIDAD));
            datos.Novedad.CODESTADOCIVIL = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODESTADOCIVIL));
            datos.Novedad.CODESTADONOVEDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODESTADONOVEDAD));
            datos.Novedad.CODESTADOTRAMITE = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODESTADOTRAMITE));
            datos.Novedad.CODGRADODISCAPACIDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODGRADODISCAPACIDAD));
            datos.Novedad.CODMOTIVO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODMOTIVO));
            datos.Novedad.CODMOTIVODEVOLUCION = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODMOTIVODEVOLUCION));
            datos.Novedad.CODMOTIVORETIROBENEFICIARIO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODMOTIVORETIROBENEFICIARIO));
            datos.Novedad.CODNOVEDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODNOVEDAD));
            datos.Novedad.CODPARENTESCO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODPARENTESCO));
            datos.Novedad.CODCIUDADRESIDENCIA = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODCIUDADRESIDENCIA));
            datos.Novedad.CODCIUDADRESIDENCIA = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODCIUDADRESIDENCIA));
            datos.Novedad.CODTIPONOVEDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODTIPONOVEDAD));
            datos.Novedad.CODTIPODOCUMENTO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODTIPODOCUMENTO));
            return datos;
        }

        /// <summary>
        /// Reduced form of RetirarDecimalesNov that leaves MensualidadPago untouched. Update paths
        /// that may lack payment data use it.
        /// </summary>
        protected PadreCotizanteViewModel RetirarDecimalesNovAcDat(PadreCotizanteViewModel modelo)
        {
            PadreCotizanteViewModel datos = null;
            datos = modelo;
            // Like the full version, it changes modelo in place and returns the same reference.
            datos.ACCION = Convert.ToDecimal(Convert.ToInt64(datos.ACCION));
            datos.CODAFILIADO = Convert.ToDecimal(Convert.ToInt64(modelo.CODAFILIADO));
            datos.FASE = Convert.ToDecimal(Convert.ToInt64(modelo.FASE));
            // Requires modelo.Novedad to be non-null; otherwise a NullReferenceException is thrown
            // after ACCION, CODAFILIADO and FASE have been rounded.
            datos.Novedad.CODCIUDADNACIMIENTO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODCIUDADNACIMIENTO));
            datos.Novedad.CODCIUDADRESIDENCIA = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODCIUDADRESIDENCIA));
            datos.Novedad.CODEMPLEADO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODEMPLEADO));
            datos.Novedad.CODENTIDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODENTIDAD));
            datos.Novedad.CODESTADOCIVIL = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODESTADOCIVIL));
            datos.Novedad.CODESTADONOVEDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODESTADONOVEDAD));
            datos.Novedad.CODESTADOTRAMITE = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODESTADOTRAMITE));
            datos.Novedad.CODGRADODISCAPACIDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODGRADODISCAPACIDAD));
            datos.Novedad.CODMOTIVO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODMOTIVO));
            datos.Novedad.CODMOTIVODEVOLUCION = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODMOTIVODEVOLUCION));
            datos.Novedad.CODMOTIVORETIROBENEFICIARIO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODMOTIVORETIROBENEFICIARIO));
            datos.Novedad.CODNOVEDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODNOVEDAD));
            datos.Novedad.CODPARENTESCO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODPARENTESCO));
            datos.Novedad.CODCIUDADRESIDENCIA = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODCIUDADRESIDENCIA));
            datos.Novedad.CODCIUDADRESIDENCIA = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODCIUDADRESIDENCIA));
            datos.Novedad.CODTIPONOVEDAD = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODTIPONOVEDAD));
            datos.Novedad.CODTIPODOCUMENTO = Convert.ToDecimal(Convert.ToInt64(modelo.Novedad.CODTIPODOCUMENTO));
            return datos;
        }

        /// <summary>
        /// Overload for the filter: rounds its four codes and rewrites the document number as a
        /// plain integer string. It changes the filter in place and returns the same reference.
        /// </summary>
        protected PadreCotizanteFiltro RetirarDecimalesNov(PadreCotizanteFiltro modelo)
        {
            PadreCotizanteFiltro datosRequest = null;
            datosRequest = modelo;
            datosRequest.CODSOLICITANTE = Convert.ToDecimal(Convert.ToInt64(datosRequest.CODSOLICITANTE));
            datosRequest.CODESTADONOVEDAD = Convert.ToDecimal(Convert.ToInt64(datosRequest.CODESTADONOVEDAD));
            datosRequest.CODTIPONOVEDAD = Convert.ToDecimal(Convert.ToInt64(datosRequest.CODTIPONOVEDAD));
            datosRequest.CODTIPOSOLICITANTE = Convert.ToDecimal(Convert.ToInt64(datosRequest.CODTIPOSOLICITANTE));
            // A null or empty document number becomes string.Empty. Otherwise the text is parsed
            // as a whole number and printed back, so " 000456 " becomes "456". Text that is not a
            // whole number, such as "12A" or "4.5", throws, and the calling method reports it as
            // an error.
            datosRequest.NUMERODOCUMENTO = !string.IsNullOrEmpty(modelo.NUMERODOCUMENTO) ? Convert.ToDecimal(Convert.ToInt64(datosRequest.NUMERODOCUMENTO)).ToString() : string.Empty;
            return datosRequest;
        }
    }
}
