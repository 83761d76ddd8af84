/*
 * Handles the validation step of a pension certification and the review of an employee's labor and
 * salary history records. The validation screen is served in three ways: edit (GET), save (POST)
 * and read-only query. All three load their model through ValidacionInformacionCertificacionPrc,
 * and the query reuses the ValidarDatos view. Each history section has an AJAX form post that
 * updates a review record and optionally stores one attached document, plus a partial view and a
 * JSON list of reasons. Each request creates its own processing object inside a using block. Views
 * report errors through Mensajes and MostrarMensajes; JSON actions report them as { success = 0,
 * ex }.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Linq;
using System.Web;
using System.Web.Compilation;
using System.Web.Mvc;
using System.Web.Routing;
using ValidacionInformacionViewModel = EvbeLio.PP.Modelo.ValidacionInformacionViewModel;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Takes Motor, Mensajes, MostrarMensajes and DataSourceASelectList from
    /// CertificacionBaseController; every action here builds its processing objects from that
    /// Motor.
    /// </summary>
    public class ValidacionInformacionPensionController : CertificacionBaseController
    {
        /// <summary>
        /// Shows the editable validation form. If loading fails, the view still renders with an
        /// empty model and the queued messages.
        /// </summary>
        [HttpGet]
        public ActionResult ValidarDatos(decimal codProcesoCertificacion)
        {
            ValidacionInformacionViewModel modelo = new ValidacionInformacionViewModel();

            try
            {
                // Passes the raw setting string to the view, falling back to "N" when
                // HAB_CETIL_CERT is missing. The view receives the text itself, not a boolean.
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");

                using (ValidacionInformacionCertificacionPrc proc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    modelo = proc.CargarModeloCertificacion(codProcesoCertificacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Uso);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Saves the user's answer and returns to the certification process page. On any failure it
        /// redirects back to the GET form, so the posted values are not redisplayed.
        /// </summary>
        [HttpPost]
        public ActionResult ValidarDatos(ValidacionInformacionViewModel modelo)
        {
            try
            {
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");

                using (ValidacionInformacionCertificacionPrc proc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    // The reloaded model is discarded. Because the load runs first, any exception
                    // it raises stops the state check and the save below.
                    proc.CargarModeloCertificacion(modelo.CodProcesoCertificacion);

                    // Checks the certification state against the "ACCHECER" code before anything
                    // is written. If this throws, GuardarRespuestaCertificacion is never called.
                    CertificacionPrc.ValidarEstadoEfecto(Motor, modelo.CodCertificacion, "ACCHECER", true);
                    proc.GuardarRespuestaCertificacion(modelo);

                    // The redirect is permanent (301), carrying the certification code to the
                    // ProcesoCertificacion action.
                    return RedirectToActionPermanent("ProcesoCertificacion", "ProcesoCertificacion", new { codCertificacion = modelo.CodCertificacion });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Uso);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached only after an exception, because the success path already returned inside
            // the using block.
            return RedirectToAction("ValidarDatos", new { codProcesoCertificacion = modelo.CodProcesoCertificacion });
        }

        /// <summary>
        /// Read-only version of the validation screen. It renders the ValidarDatos view with
        /// EsConsulta set, and can offer a report download.
        /// </summary>
        [HttpGet]
        public ActionResult Consultar(decimal codProcesoCertificacion)
        {
            ValidacionInformacionViewModel modelo = new ValidacionInformacionViewModel();

            try
            {
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");
                using (ValidacionInformacionCertificacionPrc proc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    modelo = proc.CargarModeloCertificacion(codProcesoCertificacion);
                    modelo.EsConsulta = true;
                    // Unlike HabilitarAplicaCetil, this setting becomes a boolean, and only the
                    // exact value "S" enables it. A missing setting falls back to "N", which gives
                    // false.
                    modelo.HabilitarDescargaReporte = Motor.LeerConfiguracion2("CER_HABDESREP", "N") == "S";
                    if (modelo.HabilitarDescargaReporte)
                    {
                        // Item1 becomes the Descargar flag and Item2 the Archivo value on the
                        // model. Both are left at their defaults when downloads are disabled.
                        Tuple<bool, string> descarga = proc.DescargarArchivo(codProcesoCertificacion);
                        modelo.Descargar = descarga.Item1;
                        modelo.Archivo = descarga.Item2;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Uso);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("ValidarDatos", modelo);
        }

        #region HISTORIA LABORAL

        /// <summary>
        /// Receives a multipart AJAX post with the labor history fields and at most one used file.
        /// It updates the review record first, then stores the document and links it to that
        /// record.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult GuardarRespuestaHistoriaLab()
        {
            try
            {
                using (var proc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    string filename = "";
                    HttpFileCollectionBase files = null;
                    HttpPostedFileBase file = null;
                    if (Request.Files.Count > 0)
                    {
                        files = Request.Files;
                        file = files[0];
                        // The limit is 5,120,000 bytes. A file of exactly that size is accepted;
                        // 5,120,001 bytes is rejected before any record is touched.
                        if (file.ContentLength > 5120000)//5 MB
                        {
                            return Json(new { success = 0, ex = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                        }
                        #region obtiene el nombre del archivo

                        // For these browser names the posted FileName is split on backslashes and
                        // only the last segment is kept. For example, "C:\docs\hl.pdf" becomes
                        // "hl.pdf".
                        if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                        {
                            string[] testfiles = file.FileName.Split(new char[] { '\\' });
                            filename = testfiles[testfiles.Length - 1];
                        }
                        else
                        {
                            filename = file.FileName;
                        }

                        #endregion
                    }

                    // Convert.ToDecimal turns a missing field (null) into 0 and throws
                    // FormatException on non-numeric text. It parses with the server's current
                    // culture, and the catch below turns any failure into success = 0.
                    decimal codHistoriaLabConsolidada = Convert.ToDecimal(Request["CodHistoriaLabConsolidada"]);
                    decimal codEstadoHistoriaLab = Convert.ToDecimal(Request["CodEstadoHistoriaLab"]);
                    decimal codMotivoHistoriaLab = Convert.ToDecimal(Request["CodMotivoHistoriaLab"]);
                    string observaciones = Request["Observaciones"];

                    // The returned gestion supplies CODGESTIONHISTORIALABORAL, which both the new
                    // stored file name and the file link below depend on. The upload therefore has
                    // to come after this update.
                    GestionHistoriaLaboral_MPP gestion = proc.ActualizarGestion(codHistoriaLabConsolidada, codEstadoHistoriaLab, codMotivoHistoriaLab, observaciones);

                    // filename is non-blank only when a file was posted, so file is never null
                    // inside this block.
                    if (!string.IsNullOrWhiteSpace(filename))
                    {
                        using (var valpc = new ValidacionInformacionCertificacionPrc(Motor))
                        {
                            GestionHistoriaDocumentosNasPrc docprc = new GestionHistoriaDocumentosNasPrc();
                            // The stored name comes from the original name, the history code and
                            // the new review code. The original filename is still kept alongside
                            // it in the record.
                            string nombarc = valpc.ObtenerNuevoNombreArchivo(filename, codHistoriaLabConsolidada, gestion.CODGESTIONHISTORIALABORAL);

                            docprc.CargarDocumento(codHistoriaLabConsolidada, EnumPPCarpeta.HistoriaLaboral, file.InputStream, nombarc, EnumTipoHistoria.HistoriaLaboral);
                            proc.ActualizarGestionArchivo(gestion.CODGESTIONHISTORIALABORAL, EnumPPSharepointCarpeta.HL.ToString(), filename, nombarc);
                        }
                    }

                    var success = 1;

                    return Json(new { success });
                }
            }
            catch (Exception ex)
            {
                // The error is logged through UtilHGPrc.EventoCatch before the message is returned
                // to the client as JSON.
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "ValidacionInformacion");
                return Json(new { success = 0, ex = ex.Message });
            }
        }

        /// <summary>
        /// CARGAR DATOS PARA GESTIONAR HISTORIA LABORAL
        /// </summary>
        public ActionResult CargarGestionHistoriaLaboral(decimal codHistoriaLaboral, decimal codEmpleado)
        {
            // If loading fails, the partial view is still returned, with an empty model and
            // ViewBag.MensajeError set.
            GestionarHistoriaLabViewModel model = new GestionarHistoriaLabViewModel();
            try
            {
                using (var proc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    model = proc.GestionarHistoriaLabSolicitudApi(codEmpleado, codHistoriaLaboral, true);

                    var ultimoEstado = proc.SeleccionarEstadoGestion(model.CodEntidadRegistro, model.CodEntidadActual, true, false, true);
                    if (ultimoEstado != null && ultimoEstado.Any())
                    {
                        // Keys are the state codes formatted with no decimals (3.00 becomes "3").
                        // ToDictionary throws on a duplicate code, which lands in the catch and
                        // leaves the state list unset.
                        var datatoset = ultimoEstado.ToDictionary(x => x.CODESTADOHISTORIALAB.ToString("#0"), x => x.ESTADOHISTORIALAB);
                        ViewBag.ListaEstadoHistoriaLab = DataSourceASelectList(datatoset, "(seleccionar)");
                    }
                    // The read-only flag depends only on the current state code of the loaded
                    // model.
                    ViewBag.SoloLectura = proc.EsSoloLecturaGestion(model.CodEstadoActual);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_GestionarHistoriaLab", model);
        }

        /// <summary>
        /// Cargar lista de motivo historia laboral
        /// </summary>
        [HttpGet]
        public JsonResult CargarListaMotivoHistoriaLab(decimal codEstadoHistoriaLab)
        {
            try
            {
                using (var proc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    var lista = proc.SeleccionarMotivoLista(codEstadoHistoriaLab);

                    // MVC refuses to return JSON for a GET request unless AllowGet is given, so
                    // every GET JSON action here passes it.
                    return Json(new { success = 1, lista }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, ex = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        #region HISTORIA SALARIAL

        /// <summary>
        /// The salary history counterpart of GuardarRespuestaHistoriaLab. It has the same
        /// 5,120,000-byte limit, filename handling and update-then-upload order, but uses
        /// HistoriaSalConsolidadaPrc and the salary field names.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult GuardarRespuestaHistoriaSal()
        {
            try
            {
                using (var proc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    string filename = "";
                    HttpFileCollectionBase files = null;
                    HttpPostedFileBase file = null;
                    if (Request.Files.Count > 0)
                    {
                        files = Request.Files;
                        file = files[0];
                        if (file.ContentLength > 5120000)//5 MB
                        {
                            return Json(new { success = 0, ex = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                        }
                        #region obtiene el nombre del archivo

                        if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                        {
                            string[] testfiles = file.FileName.Split(new char[] { '\\' });
                            filename = testfiles[testfiles.Length - 1];
                        }
                        else
                        {
                            filename = file.FileName;
                        }

                        #endregion
                    }

                    // A missing field becomes 0 and non-numeric text throws; the catch turns the
                    // exception into success = 0.
                    decimal codHistoriaSalConsolidada = Convert.ToDecimal(Request["CodHistoriaSalConsolidada"]);
                    decimal codEstadoHistoriaSal = Convert.ToDecimal(Request["CodEstadoHistoriaSal"]);
                    decimal codMotivoHistoriaSal = Convert.ToDecimal(Request["CodMotivoHistoriaSal"]);
                    string observaciones = Request["Observaciones"];

                    GestionHistoriaSalarial_MPP gestion = proc.ActualizarGestion(codHistoriaSalConsolidada, codEstadoHistoriaSal, codMotivoHistoriaSal, observaciones);

                    if (!string.IsNullOrWhiteSpace(filename))
                    {
                        using (var valpc = new ValidacionInformacionCertificacionPrc(Motor))
                        {
                            GestionHistoriaDocumentosNasPrc docprc = new GestionHistoriaDocumentosNasPrc();
                            // The stored name is built from the salary history code and
                            // CODGESTIONHISTORIASALARIAL, so the ActualizarGestion call above must
                            // succeed first.
                            string nombarc = valpc.ObtenerNuevoNombreArchivo(filename, codHistoriaSalConsolidada, gestion.CODGESTIONHISTORIASALARIAL);

                            // The folder argument passed here is EnumPPCarpeta.HistoriaLaboral,
                            // with EnumTipoHistoria.HistoriaSalarial as the history type.
                            docprc.CargarDocumento(codHistoriaSalConsolidada, EnumPPCarpeta.HistoriaLaboral, file.InputStream, nombarc, EnumTipoHistoria.HistoriaSalarial);
                            proc.ActualizarGestionArchivo(gestion.CODGESTIONHISTORIASALARIAL, EnumPPSharepointCarpeta.HL.ToString(), filename, nombarc);
                        }
                    }

                    var success = 1;

                    return Json(new { success });
                }
            }
            catch (Exception ex)
            {
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "ValidacionInformacion");
                return Json(new { success = 0, ex = ex.Message });
            }
        }

        /// <summary>
        /// CARGAR DATOS PARA GESTIONAR HISTORIA SALARIAL
        /// </summary>
        public ActionResult CargarGestionHistoriaSalarial(decimal codHistoriaSalarial, decimal codEmpleado)
        {
            // As with the labor version, a failure still returns the partial view, carrying the
            // error text in ViewBag.MensajeError.
            GestionarHistoriaSalViewModel model = new GestionarHistoriaSalViewModel();
            try
            {
                using (var proc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    model = proc.GestionarHistoriaSalSolicitudApi(codEmpleado, codHistoriaSalarial, true);

                    var ultimoEstado = proc.SeleccionarEstadoGestion(model.CodEntidadRegistro, model.CodEntidadActual, true, false, true);
                    if (ultimoEstado != null && ultimoEstado.Any())
                    {
                        // Uses the salary-specific state fields, with codes formatted without
                        // decimals; a duplicate code throws into the catch.
                        var datatoset = ultimoEstado.ToDictionary(x => x.CODESTADOHISTORIASAL.ToString("#0"), x => x.ESTADOHISTORIASAL);
                        ViewBag.ListaEstadoHistoriaSal = DataSourceASelectList(datatoset, "(seleccionar)");
                    }
                    ViewBag.SoloLectura = proc.EsSoloLecturaGestion(model.CodEstadoActual);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_GestionarHistoriaSal", model);
        }

        /// <summary>
        /// Cargar lista de motivo historia salarial
        /// </summary>
        [HttpGet]
        public JsonResult CargarListaMotivoHistoriaSal(decimal codEstadoHistoriaSal)
        {
            try
            {
                using (var proc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    // Returns the reasons for the selected state, so the client calls this after a
                    // state is chosen in the _GestionarHistoriaSal form.
                    var lista = proc.SeleccionarMotivoLista(codEstadoHistoriaSal);

                    return Json(new { success = 1, lista }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, ex = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        #region METODOS AFECTADOS
        /// <summary>
        /// Runs the certification check and reports only pass or fail. Any exception text goes to
        /// the client in ex.
        /// </summary>
        [HttpGet]
        public JsonResult ValidarSolicitud(decimal codCertificacion)
        {
            try
            {
                using (var proc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    proc.ValidarSolicitud(codCertificacion);
                    return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, ex = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Generates the certification file. On success the client receives only success = 1, not
        /// the file.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Generar(decimal codCertificacion)
        {
            try
            {
                using (var proc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    proc.GenerarArchivo(codCertificacion);              

                    return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // The client gets the text built by ObtenerCadenaMensajeException instead of
                // ex.Message, unlike the other JSON actions. No EventoCatch logging is done here.
                string excepcion = UtilHGPrc.ObtenerCadenaMensajeException(ex);

                return Json(new { success = 0, ex= excepcion }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
    }
}
