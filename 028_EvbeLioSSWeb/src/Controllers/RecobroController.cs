/*
 * Serves the absence filter page, the edit page for recovery payments recorded against one
 * absence, and the AJAX endpoints that page calls. Every action opens its own RecobroPrc over
 * this.Motor inside a using block and closes it before moving on, so GET Editar and
 * ObtenerAcumuladosNomina open several services one after another. Page actions show errors
 * through this.Mensajes and either redirect or re-render the view. The JSON endpoints answer
 * either { rst, datos } or { rst = 0, msj }, or they return raw payment lists with HTTP 500 and
 * false on failure. The date format comes from the FormatoFechaCorto app setting, read again on
 * each use.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;

using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.SS.Modelo;
using EvbeLio.SS.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace EvbeLio.SS.Web.Controllers
{
    /// <summary>
    /// Every action runs through the HGBaseController pipeline, and the button setup in
    /// OnActionExecuting runs before each of them.
    /// </summary>
    public class RecobroController : HGBaseController
    {
        #region Configuracion de Botones

        /// <summary>
        /// Calls the base first so its per-request setup is done, then sets the toolbar buttons
        /// with the same five flags for every action in this controller.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext) {
            base.OnActionExecuting(filterContext);
            base.ConfigurarBotones(true, false, false, true, true);
        }

        #endregion

        /// <summary>
        /// Shows the empty filter form. Results appear only after the POST below.
        /// </summary>
        public ActionResult Filtro()
        {
            return View("Filtro");
        }

        /// <summary>
        /// Runs the search and, when the form's export flag is set, also sends the rows to the base
        /// export. The filters go back to the view so the form keeps what the user typed.
        /// </summary>
        [HttpPost]
        public async System.Threading.Tasks.Task<ActionResult> Filtro(RecobroFiltro filtros, bool HG_Exportar = false)
        {
            try
            {
                using (var servicio = new RecobroPrc(this.Motor))
                {
                    // The result list goes through ViewBag rather than the model, so the view must
                    // read ViewBag.ListadoRecobro. If the call throws, the key is never set.
                    ViewBag.ListadoRecobro = await servicio.ObtenerAusencias(filtros);

                    if (HG_Exportar)
                    {
                        // The export uses its own query from the service, separate from the
                        // awaited list above. The key and module strings are passed to Exportar as
                        // they stand.
                        var query = servicio.ObtenerAusenciasParaExportar(filtros);
                        this.Exportar("AUSENCIARECOBROFILTRO_VSS", "SS", query);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages are added as user-facing messages. Any other
                // exception goes to the overload that takes the exception itself.
                this.Mensajes.Agregar(ex.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            // Reached on success and on error alike, so a failed search still shows the filter
            // form with its values.
            return View("Filtro", filtros);

        }


        /// <summary>
        /// Builds the edit model for one absence from three separate service calls: the absence
        /// with its per-payroll data, its payments, and its state history. It then adds derived
        /// totals, a default-interest date and a payroll dropdown. Any failure redirects to Filtro
        /// with the IDMM value kept in TempData.
        /// </summary>
        public async System.Threading.Tasks.Task<ActionResult> Editar(decimal numVinculacion, decimal secuenciaAusencia, decimal? CodEmpleado = null)
        {
            var recobroPagos = new List<RecobroPagoModelView>();
            RecobroEditarModelView model;
            try
            {
                // Read once here and used both by the interest-date call and by the view through
                // model.FormatoFecha.
                var formatoFecha = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");
                using (var servicio = new RecobroPrc(this.Motor))
                {
                    // The false flag here differs from the true passed by Actualizar and
                    // ObtenerAcumuladosNomina for the same absence.
                    model = await servicio.ObtenerAusenciaRecobroPorVinculacionySecuencia(numVinculacion, secuenciaAusencia, false);

                    int _tipoEstadoCorpSJ;
                    // When the setting is missing the default string is parsed. When it holds text
                    // that is not a number, TryParse fails and the model gets 0 instead.
                    var existeTipoEstadoCorpSJ = int.TryParse(UtilHG.LeerAppSettings("TipoEstadoRequerimientoCorporativo", "24"), out _tipoEstadoCorpSJ);
                    model.TipoEstadoReqCorpSJ = existeTipoEstadoCorpSJ ? _tipoEstadoCorpSJ : 0;

                }

                // When no employee code is given, for example after the redirect from POST Editar,
                // which does not pass one, the model gets 0.
                model.CodEmpleado = CodEmpleado.HasValue ? CodEmpleado.Value : 0;

                // Sets an empty list first, so the view has a non-null collection even when the
                // payment query below returns nothing.
                model.RecobroPagos = recobroPagos;

                using (var servicio = new RecobroPrc(this.Motor))
                {
                    recobroPagos = await servicio.ObtenerTodosPorAusenciayVinculacion(secuenciaAusencia, numVinculacion);
                }

                if (recobroPagos.Any())
                {
                    model.RecobroPagos = recobroPagos;
                    // Only the first payment's ValorPagoTotal and EsPagoTotal are used. A null
                    // total becomes 0, so the rounding below can take .Value without throwing.
                    model.ValorPagoTotal = recobroPagos.FirstOrDefault().ValorPagoTotal == null ? 0 : recobroPagos.FirstOrDefault().ValorPagoTotal;
                    model.EsPagoTotal = recobroPagos.FirstOrDefault().EsPagoTotal;
                    // Math.Round with 0 digits rounds half to even, so 1234.5 becomes 1234 and
                    // 1235.5 becomes 1236.
                    model.ValorPagoTotal = Math.Round(model.ValorPagoTotal.Value, 0);
                }
                else
                {
                    // With no payments, the total and the full-payment flag are reset to their
                    // zero values.
                    model.ValorPagoTotal = 0;
                    model.EsPagoTotal = false;
                }

                RecobroEvolucionModelView ultimoEstadoRadicado;

                using (var servicio = new RecobroPrc(this.Motor))
                {
                    var evolucionesResult = await servicio.ObtenerTodosPorAusenciayVinculacionEvolucion(secuenciaAusencia, numVinculacion);

                    // Picks the most recent history entry, by SecuenciaEvolucion, whose state code
                    // is 7. A row with a null CodEstadoRecobro makes .Value throw, which ends in
                    // the redirect to Filtro.
                    ultimoEstadoRadicado = evolucionesResult.Where(r => (int)r.CodEstadoRecobro.Value == 7).OrderByDescending(t => t.SecuenciaEvolucion).FirstOrDefault();

                }

                if (ultimoEstadoRadicado != null)
                {
                    DateTime? fechaFinalLiquidacionMora = null;
                    // Rebuilds the state date as a dd-MM-yyyy string and parses it back, which
                    // drops the time part. A state recorded on day 5 of month 3 at 14:30 becomes
                    // "05-03-" plus the year, and parses to midnight of that day.
                    var stringFechaInicial = $"{ultimoEstadoRadicado.FechaEstado.Value.Day.ToString().PadLeft(2, '0')}-{ultimoEstadoRadicado.FechaEstado.Value.Month.ToString().PadLeft(2, '0')}-{ultimoEstadoRadicado.FechaEstado.Value.Year.ToString()}";
                    var pFechaInicial = System.DateTime.ParseExact(stringFechaInicial, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);

                    using (var servicio = new RecobroPrc(this.Motor))
                    {
                        int _diasHabiles;
                        // The number of business days defaults to 21 when the setting is missing.
                        // If the setting cannot be parsed, no date is computed and
                        // FechaLiquidacionMora keeps whatever the service loaded.
                        var ValidDiasHabiles = int.TryParse(UtilHG.LeerAppSettings("DiasHabilesLiquidacionMora", "21"), out _diasHabiles);

                        if (ValidDiasHabiles)
                        {
                            // The synchronous service call runs on a pool thread and is awaited
                            // inside the using block, so the service is not disposed while it
                            // runs.
                            await System.Threading.Tasks.Task.Run(() =>
                            {
                                fechaFinalLiquidacionMora = servicio.FechaLiquidacionMora(pFechaInicial, _diasHabiles, formatoFecha);
                            });
                        }
                    }

                    // The computed date replaces the loaded one only when the service returned a
                    // value.
                    if (fechaFinalLiquidacionMora.HasValue)
                    {
                        model.FechaLiquidacionMora = fechaFinalLiquidacionMora.Value;
                    }
                }
                

                model.FormatoFecha = formatoFecha;

                // Builds the payroll dropdown from model.RecobroDatos with duplicates and null
                // codes removed, keeping first-seen order. Codes A, null, A, B give the items A
                // and B.
                var lst = new List<SelectListItem>();
                foreach (var recobroDato in model.RecobroDatos)
                {
                    var newItem = new SelectListItem() { Text = recobroDato.CodNomina, Value = recobroDato.CodNomina };
                    if (!lst.Any(n => n.Value == newItem.Value) && newItem.Value != null)
                    {
                        lst.Add(new SelectListItem() { Text = recobroDato.CodNomina, Value = recobroDato.CodNomina });
                    }
                }
                model.ListNominas = lst;

            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message);
                this.MostrarMensajes(this.Mensajes);
                // The redirect carries IDMM from TempData, so the filter page gets the same value
                // this request received.
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
            }
            return View("Editar", model);
        }


        /// <summary>
        /// Turns the posted model into a payment record, overrides its dates with values parsed
        /// from the raw form, stamps the current user and saves it. On success it redirects to GET
        /// Editar, which reloads all the data. On failure it re-renders the view with the posted
        /// model as it is.
        /// </summary>
        [HttpPost]
        public async System.Threading.Tasks.Task<ActionResult> Editar(RecobroEditarModelView model, FormCollection form)
        {
            try
            {

                // Copies the posted fields into a new payment object. Nothing is saved yet.
                var objetoPago = AgregarPago(model);

                // Must run after AgregarPago, because any date field present and non-empty in the
                // form overwrites the value that came from model binding.
                ObtenerFechas(objetoPago, form);

                using (var servicio = new RecobroPrc(this.Motor))
                {
                    // The user is taken from the server-side certificate rather than from the
                    // posted form.
                    objetoPago.Usuario = Motor.Certificado.Usuario;

                    await servicio.Guardar(objetoPago);
                }

                this.Mensajes.AgregarExitoso("U");
                this.MostrarMensajes(this.Mensajes);

                // Redirecting after the save means a browser refresh does not post the payment
                // again. CodEmpleado is not passed, so the GET action sets it to 0.
                return RedirectToAction("Editar", new { numVinculacion = model.NumVinculacion, secuenciaAusencia = model.SecuenciaAusencia, IDMM = TempData["IDMM"] });
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            // Only reached after an exception. The messages were queued by the catch blocks above.
            return View("Editar", model);
        }


        /// <summary>
        /// AJAX lookup of days and amounts for one payroll code of an absence. It returns that
        /// code's row from RecobroDatos if one exists, and otherwise the absence-level values. Any
        /// exception is returned as rst 0 with the exception text.
        /// </summary>
        public async System.Threading.Tasks.Task<JsonResult> Actualizar(decimal numVinculacion, decimal secuenciaAusencia, string codNomina)
        {
            try
            {
                using (var servicio = new RecobroPrc(this.Motor))
                {
                    // The true flag matches ObtenerAcumuladosNomina and differs from the false
                    // used by GET Editar.
                    var model = await servicio.ObtenerAusenciaRecobroPorVinculacionySecuencia(numVinculacion, secuenciaAusencia, true);

                    // Compares codes exactly and case-sensitively. The first matching row wins.
                    var datosRecobro = model.RecobroDatos.Where(r => r.CodNomina != null && r.CodNomina.Equals(codNomina)).FirstOrDefault();

                    if (datosRecobro != null)
                    {
                        var datos = new {
                            DiasIncapacidad = datosRecobro.DiasIncapacidadNomina,
                            DiasPendientes = datosRecobro.DiasPendientesNomina,
                            ValorLiquidado = datosRecobro.ValorLiquidadoNomina
                        };
                        return Json(new { rst = 1, datos }, JsonRequestBehavior.AllowGet);
                    }
                    else if (model != null)
                    {
                        // No row for the requested code, including a null or empty code, so the
                        // absence-level totals from the model are returned instead.
                        var datos = new
                        {
                            DiasIncapacidad = model.DiasIncapacidadNomina,
                            DiasPendientes = model.DiasPendientesNomina,
                            ValorLiquidado = model.ValorLiquidadoNomina
                        };
                        return Json(new { rst = 1, datos }, JsonRequestBehavior.AllowGet);
                    }

                    // The client script is expected to check rst and show msj when it is 0.
                    return Json(new { rst = 0, msj = "No se encontraron datos de recobro asociados a la nomina seleccionada" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Every exception type, including ApplicationException, is reported the same way,
                // with the raw message.
                return Json(new { rst = 0, msj = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// AJAX endpoint that returns the days, amounts, capital share and refund details for one
        /// payroll code, or for the whole absence when codNomina is empty. It reads the payments
        /// first to find which payroll codes have payments, then loads the absence and total days,
        /// and picks one of several response shapes. Each shape returns rst 1 with datos, or rst 0
        /// with a message.
        /// </summary>
        public async System.Threading.Tasks.Task<JsonResult> ObtenerAcumuladosNomina(decimal numVinculacion, decimal secuenciaAusencia, string codNomina)
        {
            try
            {
                var recobroPagos = new List<RecobroPagoModelView>();
                var listNominas = new List<string>();
                // These defaults are what the response carries when there are no payments or the
                // full-payment branch below does not run.
                decimal? valorPagoTotal = 0;
                var esPagoTotal = false;
                decimal? valorPagadoCapital = 0;
                string NoDocumentoReintegro = string.Empty;
                DateTime? FechaDocumentoReintegro = null;
                DateTime? FechaPagoEPSArl = null;
                using (var servicio = new RecobroPrc(this.Motor))
                {
                    recobroPagos = await servicio.ObtenerTodosPorAusenciayVinculacion(secuenciaAusencia, numVinculacion);
                }

                if (recobroPagos.Any())
                {
                    // Collects the distinct payroll codes that have payments, mapping null to "".
                    // Codes A, A, B, null give A, B and "". With codNomina "B" the list becomes
                    // just B.
                    listNominas = recobroPagos.Select(p => p.CodNomina ?? "").Distinct().ToList();

                    listNominas = !string.IsNullOrEmpty(codNomina) ? listNominas.Where(n => n.Equals(codNomina)).ToList() : listNominas;
                }

                using (var servicio = new RecobroPrc(this.Motor))
                {
                    var totalDias = await servicio.ObtenerTodosDiasAusencia(numVinculacion, secuenciaAusencia);

                    var model = await servicio.ObtenerAusenciaRecobroPorVinculacionySecuencia(numVinculacion, secuenciaAusencia, true);

                    var diasCalendario = model.DiasCalendario;

                    // A deferred LINQ query, so it is evaluated again at each Any or
                    // FirstOrDefault below. With no payments, listNominas is empty and this yields
                    // nothing.
                    var datosRecobro = model.RecobroDatos.Where(r => r.CodNomina != null && listNominas.Contains(r.CodNomina));

                    if (recobroPagos.Any())
                    {
                        var primerPago = recobroPagos.FirstOrDefault();

                        // As in GET Editar, only the first payment's total and full-payment flag
                        // are used, and a null total becomes 0.
                        valorPagoTotal = primerPago.ValorPagoTotal == null ? 0 : primerPago.ValorPagoTotal;

                        esPagoTotal = recobroPagos.FirstOrDefault().EsPagoTotal;

                        valorPagadoCapital = 0;

                        // The capital share and the refund fields are filled only for a full
                        // payment with a specific payroll code. Otherwise capital stays 0 and the
                        // refund fields keep their empty defaults.
                        if (esPagoTotal && !string.IsNullOrEmpty(codNomina))
                        {
                            var pagoNominaActual = recobroPagos.Where(p => p.CodNomina.Equals(codNomina)).FirstOrDefault();

                            var datosNominaSinPago = model.RecobroDatos.Where(r => r.CodNomina != null && r.CodNomina.Equals(codNomina)).FirstOrDefault();

                            // Prefers the days stored on that code's payment and falls back to the
                            // code's RecobroDatos row when no payment exists for it.
                            var diasIncapacidadNominaSeleccionada = pagoNominaActual != null ? pagoNominaActual.DiasIncapacidadNomina : datosNominaSinPago.DiasIncapacidadNomina;

                            // Prorates the total by the code's share of calendar days. A total of
                            // 900000 with 10 days out of 30 gives 900000 × 0.333… = 299999.99…,
                            // which the rounding on the next line turns into 300000.
                            valorPagadoCapital = valorPagoTotal * (diasIncapacidadNominaSeleccionada / diasCalendario);

                            valorPagadoCapital = Math.Round(valorPagadoCapital.Value, 0);

                            // The refund document number, its date and the EPS payment date all
                            // come from the first payment, whichever payroll code it belongs to.
                            NoDocumentoReintegro = primerPago.NoDocumentoReintegro;
                            FechaDocumentoReintegro = primerPago.FechaDocumentoReintegro;
                            FechaPagoEPSArl = primerPago.FechaPagoEPS;

                        }
                    }

                    // A code was requested but no row of RecobroDatos matches both it and a code
                    // that has payments. This also covers absences with no payments at all. The
                    // response is prorated from the code's RecobroDatos row. With no payments the
                    // total is 0, so the capital is 0 too.
                    if (!string.IsNullOrWhiteSpace(codNomina) && !datosRecobro.Any())
                    {
                        var datosNominaSinPago = model.RecobroDatos.Where(r => r.CodNomina != null && r.CodNomina.Equals(codNomina)).FirstOrDefault();
                        // Uses the same days / DiasCalendario ratio as the full-payment branch,
                        // but always takes the days from RecobroDatos and runs whether or not the
                        // payment is total.
                        valorPagadoCapital = valorPagoTotal * (datosNominaSinPago.DiasIncapacidadNomina / diasCalendario);
                        valorPagadoCapital = Math.Round(valorPagadoCapital.Value, 0);

                        var datos = new
                        {
                            DiasIncapacidad = datosNominaSinPago.DiasIncapacidadNomina,
                            DiasPendientes = datosNominaSinPago.DiasPendientesNomina,
                            ValorLiquidado = datosNominaSinPago.ValorLiquidadoNomina,
                            ValorPagadoCapital = valorPagadoCapital,
                            ValorPagoTotal = valorPagoTotal,
                            EsPagoTotal = esPagoTotal,
                            DiasTotal = totalDias.Dias,
                            FechaReintegro = FechaDocumentoReintegro,
                            FechaPagoEpsArl = FechaPagoEPSArl,
                            NoDocumentoReintegro = NoDocumentoReintegro
                        };
                        return Json(new { rst = 1, datos }, JsonRequestBehavior.AllowGet);
                    }
                    else if (datosRecobro != null && datosRecobro.Any())
                    {
                        // No code requested, so the response uses the absence-level totals from
                        // the model together with the payment figures worked out above.
                        if (string.IsNullOrWhiteSpace(codNomina))
                        {
                            var datos = new
                            {
                                DiasIncapacidad = model.DiasIncapacidadNomina,
                                DiasPendientes = model.DiasPendientesNomina,
                                ValorLiquidado = model.ValorLiquidadoNomina,
                                ValorPagadoCapital = valorPagadoCapital,
                                ValorPagoTotal = valorPagoTotal,
                                EsPagoTotal = esPagoTotal,
                                DiasTotal = totalDias.Dias,
                                FechaReintegro = FechaDocumentoReintegro,
                                FechaPagoEpsArl = FechaPagoEPSArl,
                                NoDocumentoReintegro = NoDocumentoReintegro
                            };

                            return Json(new { rst = 1, datos }, JsonRequestBehavior.AllowGet);
                        }
                        else
                        {
                            if (listNominas.Count > 1)
                            {
                                // Adds up days, liquidated value and pending days over every code
                                // in listNominas. DiasPendientes is reported as the absence's
                                // total days minus the summed pending days: 30 total days with 5
                                // and 7 pending gives 18.
                                decimal totalDiasXNomina = 0;
                                decimal totalValoXNomina = 0;
                                decimal totalDiasPendientesXNomina = 0;

                                foreach (var nomina in listNominas)
                                {
                                    var datoRecobro = datosRecobro.Where(r => r.CodNomina.Equals(nomina)).FirstOrDefault();

                                    if (datosRecobro != null)
                                    {
                                        totalDiasXNomina += datoRecobro.DiasIncapacidadNomina;
                                        totalValoXNomina += datoRecobro.ValorLiquidadoNomina;
                                        totalDiasPendientesXNomina += datoRecobro.DiasPendientesNomina;
                                    }
                                }

                                var datos = new
                                {
                                    DiasIncapacidad = totalDiasXNomina,
                                    DiasPendientes = totalDias.Dias - totalDiasPendientesXNomina,
                                    ValorLiquidado = totalValoXNomina,
                                    ValorPagadoCapital = valorPagadoCapital,
                                    ValorPagoTotal = valorPagoTotal,
                                    EsPagoTotal = esPagoTotal,
                                    DiasTotal = totalDias.Dias,
                                    FechaReintegro = FechaDocumentoReintegro,
                                    FechaPagoEpsArl = FechaPagoEPSArl,
                                    NoDocumentoReintegro = NoDocumentoReintegro
                                };

                                return Json(new { rst = 1, datos }, JsonRequestBehavior.AllowGet);
                            }
                            else {
                                // A single payroll code, so that code's row supplies the days and
                                // values as they are.
                                var primerDatoRecobro = datosRecobro.FirstOrDefault();

                                if (primerDatoRecobro != null)
                                {
                                    var datos = new
                                    {
                                        DiasIncapacidad = primerDatoRecobro.DiasIncapacidadNomina,
                                        DiasPendientes = primerDatoRecobro.DiasPendientesNomina,
                                        ValorLiquidado = primerDatoRecobro.ValorLiquidadoNomina,
                                        ValorPagadoCapital = valorPagadoCapital,
                                        ValorPagoTotal = valorPagoTotal,
                                        EsPagoTotal = esPagoTotal,
                                        DiasTotal = totalDias.Dias,
                                        FechaReintegro = FechaDocumentoReintegro,
                                        FechaPagoEpsArl = FechaPagoEPSArl,
                                        NoDocumentoReintegro = NoDocumentoReintegro
                                    };

                                    return Json(new { rst = 1, datos }, JsonRequestBehavior.AllowGet);
                                }
                                else
                                {
                                    return Json(new { rst = 0, msj = "No se encontraron datos de recobro asociados a la nomina seleccionada" }, JsonRequestBehavior.AllowGet);
                                }
                            }
                        }
                    }
                    else
                    {
                        // No matching payroll rows and no code requested: the absence-level totals
                        // are returned, as in the earlier branch.
                        if (string.IsNullOrWhiteSpace(codNomina))
                        {
                            var datos = new
                            {
                                DiasIncapacidad = model.DiasIncapacidadNomina,
                                DiasPendientes = model.DiasPendientesNomina,
                                ValorLiquidado = model.ValorLiquidadoNomina,
                                ValorPagadoCapital = valorPagadoCapital,
                                ValorPagoTotal = valorPagoTotal,
                                EsPagoTotal = esPagoTotal,
                                DiasTotal = totalDias.Dias,
                                FechaReintegro = FechaDocumentoReintegro,
                                FechaPagoEpsArl = FechaPagoEPSArl,
                                NoDocumentoReintegro = NoDocumentoReintegro
                            };

                            return Json(new { rst = 1, datos }, JsonRequestBehavior.AllowGet);
                        }
                        else
                        {
                            // A code was requested with nothing to match it, so rst 0 with the
                            // not-found message.
                            return Json(new { rst = 0, msj = "No se encontraron datos de recobro asociados a la nomina seleccionada" }, JsonRequestBehavior.AllowGet);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // As in Actualizar, every exception becomes rst 0 with the raw message.
                return Json(new { rst = 0, msj = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Deletes one payment and returns the absence's remaining payments, filtered to codNomina
        /// when one is given. It requires POST with a valid anti-forgery token. It shares the
        /// list-and-filter response shape with FiltrarPagos, so the page can redraw its grid either
        /// way.
        /// </summary>
        [System.Web.Mvc.HttpPost]
        [ValidateAntiForgeryToken]
        public async System.Threading.Tasks.Task<JsonResult> EliminarPago(decimal secuenciaAusencia, decimal numVinculacion, decimal secuenciaPago, string codNomina)
        {
            try
            {
                var recobroPagos = new List<RecobroPagoModelView>();

                using (var servicio = new RecobroPrc(this.Motor))
                {
                    var result = await servicio.Eliminar(secuenciaAusencia, numVinculacion, secuenciaPago);
                    // The list is reloaded only when the service reports the delete succeeded.
                    // Otherwise an empty list is returned.
                    if (result)
                    {
                        recobroPagos = await servicio.ObtenerTodosPorAusenciayVinculacion(secuenciaAusencia, numVinculacion);
                    }

                    if (string.IsNullOrEmpty(codNomina))
                    {
                        return Json(recobroPagos, JsonRequestBehavior.AllowGet);
                    }

                    // Filters by calling Equals on each payment's CodNomina, so a payment with a
                    // null code throws here, which ends in the 500 response.
                    var recobroPagosFiltrado = recobroPagos.Where(r => r.CodNomina.Equals(codNomina));

                    return Json(recobroPagosFiltrado, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception)
            {
                // Sets HTTP 500 so the client's error handler runs. The body is just false, with
                // no message.
                Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Read-only version of the list returned after a delete: all payments for the absence, or
        /// only those whose code equals codNomina.
        /// </summary>
        [System.Web.Mvc.HttpGet]
        public async System.Threading.Tasks.Task<JsonResult> FiltrarPagos(decimal secuenciaAusencia, decimal numVinculacion, string codNomina)
        {
            try
            {
                var recobroPagos = new List<RecobroPagoModelView>();

                using (var servicio = new RecobroPrc(this.Motor))
                {
                    recobroPagos = await servicio.ObtenerTodosPorAusenciayVinculacion(secuenciaAusencia, numVinculacion);

                    if (string.IsNullOrEmpty(codNomina))
                    {
                        return Json(recobroPagos, JsonRequestBehavior.AllowGet);
                    }

                    var recobroPagosFiltrado = recobroPagos.Where(r => r.CodNomina.Equals(codNomina));

                    return Json(recobroPagosFiltrado, JsonRequestBehavior.AllowGet);

                }
            }
            catch (Exception)
            {
                Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns one payment, found by absence, link and payment sequence, as JSON for the edit
        /// form to fill in. It answers GET, and any failure gives 500 with false.
        /// </summary>
        [System.Web.Mvc.HttpGet]
        public async System.Threading.Tasks.Task<JsonResult> ModificarPago(decimal numVinculacion, decimal secuenciaAusencia, decimal secuenciaPago)
        {
            try
            {
                var recobroPagos = new RecobroPagoModelView();
                using (var servicio = new RecobroPrc(this.Motor))
                {
                    recobroPagos = await servicio.ObtenerRecobroPago(secuenciaAusencia, numVinculacion, secuenciaPago);
                    return Json(recobroPagos, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception)
            {
                Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Parses five optional date fields straight from the form using the configured short
        /// format, InvariantCulture and AssumeLocal. A key that is missing or empty leaves the
        /// value copied from the model. With dd/MM/yyyy, "07/02/" plus a year means day 7 of month
        /// 2. A value in any other shape throws FormatException, which POST Editar catches.
        /// </summary>
        private void ObtenerFechas(RecobroPagoModelView objetoPago, FormCollection form)
        {
            var formatoFecha = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");

            if (form.AllKeys.Contains("FechaDocumentoReintegro") && !string.IsNullOrEmpty(form["FechaDocumentoReintegro"].ToString()))
            {
                // ParseExact rejects any input that does not fully match the format, so a value
                // with a time part attached fails as well.
                var fechaDocumentoReintegro = DateTime.ParseExact(form["FechaDocumentoReintegro"].ToString(), formatoFecha, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal);

                objetoPago.FechaDocumentoReintegro = fechaDocumentoReintegro;
            }

            if (form.AllKeys.Contains("FechaLiquidacionMora") && !string.IsNullOrEmpty(form["FechaLiquidacionMora"].ToString()))
            {
                var fechaLiquidacionMora = DateTime.ParseExact(form["FechaLiquidacionMora"].ToString(), formatoFecha, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal);

                objetoPago.FechaLiquidacionMora = fechaLiquidacionMora;
            }

            if (form.AllKeys.Contains("FechaDocumentoAjuste") && !string.IsNullOrEmpty(form["FechaDocumentoAjuste"].ToString()))
            {
                var fechaDocumentoAjuste = DateTime.ParseExact(form["FechaDocumentoAjuste"].ToString(), formatoFecha, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal);

                objetoPago.FechaDocumentoAjuste = fechaDocumentoAjuste;
            }

            if (form.AllKeys.Contains("FechaOficioDescuento") && !string.IsNullOrEmpty(form["FechaOficioDescuento"].ToString()))
            {
                var fechaOficioDescuento = DateTime.ParseExact(form["FechaOficioDescuento"].ToString(), formatoFecha, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal);

                objetoPago.FechaOficioDescuento = fechaOficioDescuento;
            }

            if (form.AllKeys.Contains("FechaPagoEPS") && !string.IsNullOrEmpty(form["FechaPagoEPS"].ToString()))
            {
                var fechaPagoEPS = DateTime.ParseExact(form["FechaPagoEPS"].ToString(), formatoFecha, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal);

                objetoPago.FechaPagoEPS = fechaPagoEPS;
            }
        }

        /// <summary>
        /// Makes a new payment object by copying fields one by one from the edit model. The copy
        /// includes SecuenciaPago from the model, and GET Editar sets EsPagoTotal and
        /// ValorPagoTotal on that model. The user and the form-parsed dates are set afterwards by
        /// the caller.
        /// </summary>
        public RecobroPagoModelView AgregarPago(RecobroEditarModelView model)
        {
            var objetoPago = new RecobroPagoModelView
            {
                CodNomina = model.CodNomina,
                SecuenciaPago = model.SecuenciaPago,
                SecuenciaAusencia = model.SecuenciaAusencia,
                NumVinculacion = model.NumVinculacion,
                DiasIncapacidadNomina = model.DiasIncapacidadNomina == null ? null : (decimal?)model.DiasIncapacidadNomina,
                Diferencia = model.Diferencia,
                DiferenciaMora = model.DiferenciaMora,
                EsPagoTotal = model.EsPagoTotal,
                FechaLiquidacionMora = model.FechaLiquidacionMora,
                FechaDocumentoAjuste = model.FechaDocumentoAjuste,
                FechaDocumentoReintegro = model.FechaDocumentoReintegro,
                FechaOficioDescuento = model.FechaOficioDescuento,
                FechaPagoEPS = model.FechaPagoEPS,
                NoDocumentoAjuste = model.NoDocumentoAjuste,
                NoDocumentoReintegro = model.NoDocumentoReintegro,
                NoOficioDescuento = model.NoOficioDescuento,
                ValorAjusteDiferencia = model.ValorAjusteDiferencia,
                ValorLiquidadoMora = model.ValorLiquidadoMora,
                ValorLiquidadoNomina = model.ValorLiquidadoNomina,
                ValorPagadoCapital = model.ValorPagadoCapital,
                ValorPagadoFondo = model.ValorPagadoFondo,
                ValorPagadoInteres = model.ValorPagadoInteres,
                ValorReintegroEmpleado = model.ValorReintegroEmpleado,
                ValorReintegradoEpsPension = model.ValorReintegradoEpsPension,
                ValorPagoTotal = model.ValorPagoTotal,
            };

            return objetoPago;
        }

    }
}
