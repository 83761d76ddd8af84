/*
 * Serves the certification review screens of an MVC site: the filter pages, the certification edit
 * page with its labor and salary histories, and AJAX endpoints that manage single history entries
 * or act on several at once. Most actions create a process object
 * (ValidacionInformacionCertificacionPrc, HistoriaLabConsolidadaPrc, HistoriaSalConsolidadaPrc or
 * CertificacionPrc) over the inherited Motor, hand the work to it and dispose it in a using block.
 * Page actions first load dropdown lists and settings into ViewBag. They then report an
 * ApplicationException as a client validation message and any other exception through
 * MostrarMensajes, and still return their view or redirect. JSON actions answer with result 1 on
 * success, or result 0 plus a mensaje text. The Editar post picks its branch from whichever submit
 * field is filled and always ends in a redirect.
 */
using Newtonsoft.Json;
using EvbeLio.EO.Web;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EvbeLio.PP.BD;
using FiltroViewModel = FendaNo.Modelo.PP.TO.FiltroViewModel_TO;
using FiltroRepartoViewModel = FendaNo.Modelo.PP.TO.FiltroRepartoViewModel_TO;
using EditarViewModel = EvbeLio.PP.Modelo.EditarViewModel;

namespace EvbeLio.PP.Web.Controllers
{
    /// <summary>
    /// Every process object is created inside an action from the inherited Motor and disposed by
    /// its using block, so none of them outlives the request that made it.
    /// </summary>
    public class CertificacionController : CertificacionBaseController
    {
        /// <summary>
        /// Loads the state and query-type dropdowns into ViewBag and renders an empty filter. If
        /// loading fails, the message is queued and the empty filter page is still returned.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro()
        {
            try
            {

                CargarListaEstadoCertificacion();
                // Both lists are loaded before the view is built, because the view reads them from
                // ViewBag.
                CargarListaTipoConsulta();
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException is treated as a user-facing validation message and added
                // to Mensajes as ValidacionCliente. Any other exception goes to MostrarMensajes as
                // is. The same pair of catch blocks repeats across the page actions.
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.ValidacionCliente);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // A fresh, empty filter is rendered every time; this GET never applies any criteria.
            return View(new FiltroViewModel());
        }

        /// <summary>
        /// The dropdowns are reloaded first because ViewBag does not carry over between requests.
        /// Without them, the re-rendered form would lack its lists.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(FiltroViewModel filtro)
        {
            try
            {

                CargarListaEstadoCertificacion();
                CargarListaTipoConsulta();
                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    // CargarFiltro returns nothing, so anything it loads has to be placed on the
                    // same filtro object that is passed back to the view below.
                    validacionInformacionCertificacionPrc.CargarFiltro(filtro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.ValidacionCliente);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // The posted filter is returned even after an exception, so the user keeps the values
            // already entered.
            return View(filtro);
        }

        [HttpGet]
        public ActionResult FiltroRespuesta()
        {
            try
            {

                CargarListaEstadoCertificacion();
                CargarListaTipoConsulta();
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.ValidacionCliente);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Uses the filter model from the FM namespace, not the aliased FiltroViewModel that
            // Filtro uses.
            return View("FiltroRespuesta", new EvbeLio.FM.Modelo.FiltroViewModel());
        }

        [HttpPost]
        public ActionResult FiltroRespuesta(EvbeLio.FM.Modelo.FiltroViewModel filtro)
        {
            try
            {
                CargarListaEstadoCertificacion();
                CargarListaTipoConsulta();
                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    // Unlike CargarFiltro, this call returns the filter to render. If it throws,
                    // the posted filtro is shown unchanged.
                    filtro = validacionInformacionCertificacionPrc.CargarFiltroRespuesta(filtro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.ValidacionCliente);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("FiltroRespuesta", filtro);
        }

        /// <summary>
        /// Loads the edit model by employee code rather than by certification. It then fills the
        /// salary-history concept list, the day-concept list and the delete permission the same way
        /// Editar does.
        /// </summary>
        [HttpGet]
        public ActionResult EditarRespuesta(decimal codEmpleado)
        {
            // Created up front so the view gets a non-null model even when loading throws.
            var editarViewModel = new EditarViewModel();

            try
            {
                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    // The current entity comes from the caller's certificate in Motor and is
                    // passed to the view.
                    ViewBag.EntidadActual = Motor.Certificado.Entidad;
                    editarViewModel = validacionInformacionCertificacionPrc.CargarEditarRespuesta(codEmpleado);
                    // The value returned for these three keys is handed to FiltrarConceptos. Its
                    // result replaces the concept list on the salary-history model.
                    var aliasPreliquidacion = Motor.LeerAliasNumeroEF("CERCONF", "NOMCOLCONCERT", "CERHISSAL");
                    editarViewModel.HistoriaSalConsolidadaViewModel.Conceptos = validacionInformacionCertificacionPrc.FiltrarConceptos(aliasPreliquidacion);
                    // Comma-separated list from configuration, default "DIASL,DIASNL", with each
                    // item trimmed and upper-cased. For example, " diasl , Extra" becomes
                    // ["DIASL", "EXTRA"].
                    ViewBag.ConceptosDiasL = Motor.LeerConfiguracion2EF("ADD_CTO_DIASL", "DIASL,DIASNL").Split(',').Select(x => x.Trim().ToUpper()).ToList();
                    // Delete permission is on only when the setting is exactly "S", which is also
                    // the default. Both "s" and "N" turn it off.
                    editarViewModel.HistoriaSalConsolidadaViewModel.PermisoEliminar = Motor.LeerConfiguracion2("PERELICONCERT", "S") == "S";
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.ValidacionCliente);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(editarViewModel);
        }

        /// <summary>
        /// Renders the certification edit page. Order matters here. CargarEditar must run first,
        /// because MostrarPosecionAfiliacion uses the CodEmpleado it loads. The concept list is
        /// then assigned onto the HistoriaSalConsolidadaViewModel inside the model that
        /// CargarEditar returned.
        /// </summary>
        [HttpGet]
        public ActionResult Editar(decimal codCertificacion, bool esConsulta = false, bool historiaSalarialActiva = false)
        {
            // Created up front so the view still gets a model if loading throws.
            var editarViewModel = new EditarViewModel();

            try
            {

                CargarListaCantidadPeriodosValidar();
                // The raw setting string, "N" by default, is passed to the view unchanged.
                ViewBag.HabilitarAplicaCetil = this.Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");
                // Reason code compared below with the loaded certification's reason, default "0".
                // Convert.ToDecimal throws on a non-numeric setting, and that exception lands in
                // the generic catch.
                var motivoCertCodSinContratos = Convert.ToDecimal(this.Motor.LeerConfiguracion2("CODMOTIVOCERT", "0"));
                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    CargarListaEstadoInternoCertificacion();
                    ViewBag.EntidadActual = Motor.Certificado.Entidad;
                    editarViewModel = validacionInformacionCertificacionPrc.CargarEditar(codCertificacion, esConsulta);
                    editarViewModel.MuestraPosecionAfiliacion = validacionInformacionCertificacionPrc.MostrarPosecionAfiliacion(editarViewModel.CodEmpleado);
                    // HistoriaSalarialActiva comes only from the query string and defaults to
                    // false; it is not read from stored data.
                    editarViewModel.HistoriaSalarialActiva = historiaSalarialActiva;
                    // The flag is "S" only when the certification's reason code equals the
                    // configured one, for example both 7. With the default of 0, it is "S" only
                    // for a reason code of 0.
                    ViewBag.CodMotivoCertificacion = editarViewModel.CodMotivoCertificacion == motivoCertCodSinContratos ? "S" : "N";

                    var aliasPreliquidacion = Motor.LeerAliasNumeroEF("CERCONF", "NOMCOLCONCERT", "CERHISSAL");
                    editarViewModel.HistoriaSalConsolidadaViewModel.Conceptos = validacionInformacionCertificacionPrc.FiltrarConceptos(aliasPreliquidacion);
                    ViewBag.ConceptosDiasL = Motor.LeerConfiguracion2EF("ADD_CTO_DIASL", "DIASL,DIASNL").Split(',').Select(x => x.Trim().ToUpper()).ToList();
                    editarViewModel.HistoriaSalConsolidadaViewModel.PermisoEliminar = Motor.LeerConfiguracion2("PERELICONCERT", "S") == "S";



                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.ValidacionCliente);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(editarViewModel);
        }

        /// <summary>
        /// Handles the edit form. The submit buttons post as named fields, and the first non-blank
        /// one decides the branch, in the order aprobar, devolver, aprobarHistoriaLab,
        /// aprobarHistoriaSal, definir. If all are blank, or anything throws, control falls through
        /// to the final redirect back to Editar for the same certification.
        /// </summary>
        [HttpPost]
        public ActionResult Editar(EditarViewModel editarViewModel, string aprobar, string devolver, string aprobarHistoriaLab, string aprobarHistoriaSal, string definir, string nuevosConceptos)
        {
            // Clears any entry left under this key before this request produces its own messages.
            TempData.Remove("VALIDACION_MENSAJES");

            try
            {
                // nuevosConceptos is a JSON array of ConceptosAgregados. Each entry is looked up
                // in the full concept catalog from Motor.LeerConceptos to fill in CodConcepto,
                // Concepto and TipoConcepto.
                if (!string.IsNullOrEmpty(nuevosConceptos))
                {
                    var lista = JsonConvert.DeserializeObject<List<ConceptosAgregados>>(nuevosConceptos);
                    var listaTrt = lista.Select(fila => fila.Concepto).Distinct().ToList();
                    var listaFull = Motor.LeerConceptos();
                    var listaConceptos = new List<ConceptoFull>();

                    foreach (var concepto in lista)
                    {
                        // The catalog name is upper-cased before the comparison but the posted
                        // name is not, so a match needs the posted name in upper case. Posted
                        // entries with no match are dropped without an error.
                        var obj = listaFull.FirstOrDefault(c => c.Concepto.ToUpper().Equals(concepto.Concepto));
                        if (obj is null) continue;
                        var objSend = new ConceptoFull
                        {
                            FechaDesde = concepto.FechaDesde,
                            FechaHasta = concepto.FechaHasta,
                            Valor = concepto.Valor,
                            CodConcepto = obj?.CodConcepto,
                            Concepto = obj?.Concepto,
                            TipoConcepto = obj?.TipoConcepto
                        };
                        listaConceptos.Add(objSend);
                    }

                    // The list is replaced only when nuevosConceptos was sent. Otherwise, whatever
                    // the model binder put in NuevosConceptos stays.
                    editarViewModel.NuevosConceptos = listaConceptos;
                }

                CargarListaCantidadPeriodosValidar();
                ViewBag.HabilitarAplicaCetil = this.Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");

                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    // Approve path: Cargar is called before Editar on the same process object, and
                    // the user is then sent back to the filter page.
                    if (!string.IsNullOrWhiteSpace(aprobar))
                    {
                        validacionInformacionCertificacionPrc.Cargar(editarViewModel);
                        validacionInformacionCertificacionPrc.Editar(editarViewModel);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        // TempData["IDMM"] is read to carry the paginator back. Reading TempData
                        // this way marks the entry for removal at the end of the request.
                        return RedirectToAction("Filtro", new { Paginador = TempData["IDMM"], OpcionTool = "I" });
                    }
                    else if (!string.IsNullOrWhiteSpace(devolver))
                    {
                        validacionInformacionCertificacionPrc.Devolver(editarViewModel);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Filtro", new { Paginador = TempData["IDMM"], OpcionTool = "I" });
                    }

                    else if (!string.IsNullOrWhiteSpace(aprobarHistoriaLab))
                    {
                        // The history-approval and period-definition branches reload Editar for
                        // this certification instead of returning to the filter.
                        validacionInformacionCertificacionPrc.AprobarHistoriaLaboral(editarViewModel.CodCertificacion);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Editar", new { Paginador = TempData["IDMM"], OpcionTool = "I", codCertificacion = editarViewModel.CodCertificacion });
                    }
                    else if (!string.IsNullOrWhiteSpace(aprobarHistoriaSal))
                    {
                        validacionInformacionCertificacionPrc.AprobarHistoriaSalarial(editarViewModel.CodCertificacion);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Editar", new { Paginador = TempData["IDMM"], OpcionTool = "I", codCertificacion = editarViewModel.CodCertificacion });
                    }
                    else if (!string.IsNullOrWhiteSpace(definir))
                    {
                        // CantidadPeriodosValidar is the value chosen in the dropdown built by
                        // CargarListaCantidadPeriodosValidar.
                        validacionInformacionCertificacionPrc.DefinirPeriodosAValidar(editarViewModel.CodCertificacion, editarViewModel.CantidadPeriodosValidar);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Editar", new { Paginador = TempData["IDMM"], OpcionTool = "I", codCertificacion = editarViewModel.CodCertificacion });
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.ValidacionCliente);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached when no button field is set or after an exception. editarViewModel here is
            // the posted model, so CodCertificacion is whatever the form sent.
            return RedirectToAction("Editar", new { Paginador = TempData["IDMM"], OpcionTool = "I", codCertificacion = editarViewModel.CodCertificacion });
        }

        /// <summary>
        /// Same pattern as Filtro, but only the state list is loaded and the distribution filter
        /// model is used.
        /// </summary>
        [HttpGet]
        public ActionResult FiltroReparto()
        {
            try
            {

                CargarListaEstadoCertificacion();
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.ValidacionCliente);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(new FiltroRepartoViewModel());
        }

        [HttpPost]
        public ActionResult FiltroReparto(FiltroRepartoViewModel filtro)
        {
            try
            {
                CargarListaEstadoCertificacion();
                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    // As with CargarFiltro, results must be written onto the posted filtro,
                    // because that object is what the view receives.
                    validacionInformacionCertificacionPrc.CargarFiltroReparto(filtro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.ValidacionCliente);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(filtro);
        }

        /// <summary>
        /// Assigns users in bulk to the listed certifications; the anti-forgery token must come
        /// with the post. Errors are passed to UtilHGPrc.EventoCatch with module "PP" and the
        /// action name, and the text it returns goes back in mensaje.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult AsignarUsuarios(List<decimal> certificaciones, string certLaboral, string certSalarial)
        {
            try
            {
                using (var certificacionPrc = new CertificacionPrc(Motor))
                {
                    certificacionPrc.AsignarMasivo(certificaciones, certLaboral, certSalarial);
                    // result 1 tells the caller the call succeeded; failures send result 0 with a
                    // message instead.
                    return Json(new { result = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                string strMensErrInt = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AsignarUsuarios");
                return Json(new { result = 0, mensaje = strMensErrInt }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Has no verb attribute, so it answers any HTTP verb, and AllowGet lets the JSON be
        /// returned on a GET.
        /// </summary>
        public JsonResult RecargarHistorias(decimal codCertificacion)
        {
            try
            {
                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    validacionInformacionCertificacionPrc.RecargarHistorias(codCertificacion);
                    return Json(new { result = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                string strMensErrInt = UtilHGPrc.EventoCatch(Motor, ex, "PP", "RecargarHistorias");
                return Json(new { result = 0, mensaje = strMensErrInt }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Saves a response for one labor-history entry from multipart form data. The form fields
        /// are read straight from Request and the management record is updated first. Only then, if
        /// a file came with the request, is the file stored, under a name built from the new
        /// management code. The upload must follow the update, because that code comes from
        /// ActualizarGestionApi's result.
        /// </summary>
        public JsonResult GuardarRespuestaHistoriaLab()
        {
            try
            {
                using (var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    var nombreActual = String.Empty;
                    HttpPostedFileBase adjuntarArchivo = null;
                    var file = Request.Files;
                    if (file.Count > 0)
                    {
                        adjuntarArchivo = file[0];
                        // 1000 * 5120 = 5,120,000 bytes. A larger file is rejected before any
                        // update is made.
                        if (adjuntarArchivo.ContentLength > (1000 * 5120)) return Json(new { result = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                        // Internet Explorer can send FileName with the client path attached, so
                        // only the part after the last backslash is kept: "C:\docs\a.pdf" gives
                        // "a.pdf". Names from other browsers are kept as sent.
                        if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                        {
                            var testfiles = adjuntarArchivo.FileName.Split(new char[] { '\\' });
                            nombreActual = testfiles[testfiles.Length - 1];
                        }
                        else
                        {
                            nombreActual = adjuntarArchivo.FileName;
                        }
                    }

                    // Convert.ToDecimal returns 0 for a missing field (null). It throws
                    // FormatException for non-numeric text, which the catch turns into result 0.
                    var codHistLaboralConsol = Convert.ToDecimal(Request["CodHistoriaLabConsolidada"]);
                    var codEstadoHistoriaLab = Convert.ToDecimal(Request["CodEstadoHistoriaLab"]);
                    var codMotivoHistoriaLab = Convert.ToDecimal(Request["CodMotivoHistoriaLab"]);
                    var observaciones = Request["Observaciones"];
                    var codEmpleado = Convert.ToDecimal(Request["CodEmpleado"]);
                    // Only the exact value "S" marks the request as a solicitation.
                    bool esSolicitud = Request["EsSolicitud"] == "S";

                    var datos = historiaLabConsolidadaPrc.ActualizarGestionApi(codEmpleado, codHistLaboralConsol, codEstadoHistoriaLab, codMotivoHistoriaLab, observaciones, esSolicitud);

                    // With no file, nombreActual stays empty and only the management update
                    // happens.
                    if ((!String.IsNullOrWhiteSpace(nombreActual)))
                    {
                        using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                        {
                            var gestionHistoriaDocumentosNasPrc = new GestionHistoriaDocumentosNasPrc();
                            // The stored name is derived from the original name, the history code
                            // and the management code just returned.
                            var nuevoNombreArchivo = validacionInformacionCertificacionPrc.ObtenerNuevoNombreArchivo(nombreActual, codHistLaboralConsol, datos.CODGESTIONHISTORIALABORAL);
                            gestionHistoriaDocumentosNasPrc.CargarDocumento(codHistLaboralConsol, EnumPPCarpeta.LABORAL, adjuntarArchivo.InputStream, nuevoNombreArchivo, EnumTipoHistoria.LABORAL);
                            // After the upload, both the original and the stored file names are
                            // recorded against the management entry.
                            historiaLabConsolidadaPrc.ActualizarGestionArchivoApi(codEmpleado, datos.CODGESTIONHISTORIALABORAL, EnumPPSharepointCarpeta.LABORAL.ToString(), nombreActual, nuevoNombreArchivo, esSolicitud);
                        }
                    }

                    return Json(new { result = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { result = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Same flow as the labor version, but one response can be applied to several salary
        /// histories. Each history gets its own management update and, when a file was sent, its
        /// own upload of that file under its own generated name.
        /// </summary>
        public JsonResult GuardarRespuestaHistoriaSal()
        {
            try
            {
                using (var historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                {
                   var  historias = new List<decimal>();
                    var nombreActual = String.Empty;
                    HttpFileCollectionBase file = null;
                    HttpPostedFileBase adjuntarArchivo = null;
                    var file1 = Request.Files;
                    if (file1.Count > 0)
                    {
                         file = Request.Files;
                        adjuntarArchivo = file[0];
                        if (adjuntarArchivo.ContentLength > (1000 * 5120))
                            return Json(new { result = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                        if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                        {
                            var testfiles = adjuntarArchivo.FileName.Split(new char[] { '\\' });
                            nombreActual = testfiles[testfiles.Length - 1];
                        }
                        else
                        {
                            nombreActual = adjuntarArchivo.FileName;
                        }
                    }

                    var codHistSalConsolidada = Convert.ToDecimal(Request["CodHistoriaSalConsolidada"]);
                    var codEstadoHistoriaSal = Convert.ToDecimal(Request["CodEstadoHistoriaSal"]);
                    var codMotivoHistoriaSal = Convert.ToDecimal(Request["CodMotivoHistoriaSal"]);
                    var observaciones = Request["Observaciones"];
                    var codEmpleado = Convert.ToDecimal(Request["CodEmpleado"]);
                    bool esSolicitud = Request["EsSolicitud"] == "S";
                    // When Historias is posted, it is a JSON array such as "[101,102]" and
                    // replaces the single CodHistoriaSalConsolidada. The state, reason,
                    // observations and file are shared by every entry.
                    if (Request["Historias"] != null)
                    {
                        historias = JsonConvert.DeserializeObject<List<decimal>>(Request["Historias"]);
                    }
                    else
                    {
                        historias.Add(codHistSalConsolidada);
                    }
                    // Entries are processed one at a time. An exception on one stops the loop, and
                    // the calls for earlier entries have already been made by then.
                    historias.ForEach(codHistoriaSalConsolidada =>
                    {
                        var datos = historiaSalConsolidadaPrc.ActualizarGestionApi(codEmpleado, codHistoriaSalConsolidada, codEstadoHistoriaSal, codMotivoHistoriaSal, observaciones, esSolicitud);

                        if ((!String.IsNullOrWhiteSpace(nombreActual)))
                        {
                            using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                            {
                                var gestionHistoriaDocumentosNasPrc = new GestionHistoriaDocumentosNasPrc();
                                var nuevoNombreArchivo = validacionInformacionCertificacionPrc.ObtenerNuevoNombreArchivo(nombreActual, codHistoriaSalConsolidada, datos.CODGESTIONHISTORIASALARIAL);
                                // Rewinds the shared upload stream so each upload reads the file
                                // from its first byte. Otherwise a later pass would start wherever
                                // the previous read left the position.
                                adjuntarArchivo.InputStream.Position = 0;
                                gestionHistoriaDocumentosNasPrc.CargarDocumento(codHistoriaSalConsolidada, EnumPPCarpeta.LABORAL, adjuntarArchivo.InputStream, nuevoNombreArchivo, EnumTipoHistoria.SALARIAL);
                                historiaSalConsolidadaPrc.ActualizarGestionArchivoApi(codEmpleado, datos.CODGESTIONHISTORIASALARIAL, EnumPPSharepointCarpeta.LABORAL.ToString(), nombreActual, nuevoNombreArchivo, esSolicitud);
                            }
                        }
                    });

                    return Json(new { result = 1 });
                }
            }
            catch (Exception ex)
            {
                 return Json(new { result = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Builds the labor-history management partial for the response side. What separates it
        /// from CargarGestionHistoriaLaboral is the false passed to
        /// GestionarHistoriaLabSolicitudApi, the state flags (false, true, false), the response
        /// read-only check and EsSolicitud = false.
        /// </summary>
        public ActionResult CargarRespuestaGestionHistoriaLaboral(decimal codHistoriaLaboral, decimal codEmpleado)
        {
            var gestionarHistoriaLabViewModel = new GestionarHistoriaLabViewModel();
            try
            {
                using (var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    gestionarHistoriaLabViewModel = historiaLabConsolidadaPrc.GestionarHistoriaLabSolicitudApi(codEmpleado, codHistoriaLaboral, false);
                    var listaEstados = historiaLabConsolidadaPrc.SeleccionarEstadoGestion(gestionarHistoriaLabViewModel.CodEntidadRegistro, gestionarHistoriaLabViewModel.CodEntidadActual, false, true, false);
                    if (listaEstados != null && listaEstados.Any())
                    {
                        // State codes become dictionary keys formatted with "#0", so 3 becomes
                        // "3". Two states with the same formatted code would make ToDictionary
                        // throw, which ends up in MensajeError.
                        var listaEstadosDict = listaEstados.ToDictionary(x => x.CODESTADOHISTORIALAB.ToString("#0"), x => x.ESTADOHISTORIALAB);
                        ViewBag.ListaEstadoHistoriaLab = DataSourceASelectList(listaEstadosDict, "(seleccionar)");
                    }

                    ViewBag.SoloLectura = historiaLabConsolidadaPrc.EsSoloLecturaGestionRespuesta(gestionarHistoriaLabViewModel.CodEstadoActual);
                    ViewBag.EsSolicitud = false;
                }
            }
            catch (Exception ex)
            {
                // An error does not change the response type. The partial is still returned, with
                // whatever model was loaded before the failure and the message in
                // ViewBag.MensajeError.
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_GestionarHistoriaLaboral", gestionarHistoriaLabViewModel);
        }
        /// <summary>
        /// Solicitation side of the same partial: true to the API call, state flags (true, false,
        /// false), EsSoloLecturaGestion, and EsSolicitud = true.
        /// </summary>
        public ActionResult CargarGestionHistoriaLaboral(decimal codHistoriaLaboral, decimal codEmpleado)
        {
            var gestionarHistoriaLabViewModel = new GestionarHistoriaLabViewModel();
            try
            {
                using (var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    gestionarHistoriaLabViewModel = historiaLabConsolidadaPrc.GestionarHistoriaLabSolicitudApi(codEmpleado, codHistoriaLaboral, true);

                    var listaEstados = historiaLabConsolidadaPrc.SeleccionarEstadoGestion(gestionarHistoriaLabViewModel.CodEntidadRegistro, gestionarHistoriaLabViewModel.CodEntidadActual, true, false, false);
                    if (listaEstados != null && listaEstados.Any())
                    {
                        var listaEstadosDict = listaEstados.ToDictionary(x => x.CODESTADOHISTORIALAB.ToString("#0"), x => x.ESTADOHISTORIALAB);
                        ViewBag.ListaEstadoHistoriaLab = DataSourceASelectList(listaEstadosDict, "(seleccionar)");
                    }

                    ViewBag.SoloLectura = historiaLabConsolidadaPrc.EsSoloLecturaGestion(gestionarHistoriaLabViewModel.CodEstadoActual);
                    ViewBag.EsSolicitud = true;
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_GestionarHistoriaLaboral", gestionarHistoriaLabViewModel);
        }

        /// <summary>
        /// Salary counterpart of CargarGestionHistoriaLaboral; gestionarMasivo is passed straight
        /// to the view.
        /// </summary>
        public ActionResult CargarGestionHistoriaSalarial(decimal codHistoriaSalarial, decimal codEmpleado, bool gestionarMasivo = false)
        {
            var gestionarHistoriaSalViewModel = new GestionarHistoriaSalViewModel();
            try
            {
                using (var historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    gestionarHistoriaSalViewModel = historiaSalConsolidadaPrc.GestionarHistoriaSalSolicitudApi(codEmpleado, codHistoriaSalarial, true);

                    var listaEstados = historiaSalConsolidadaPrc.SeleccionarEstadoGestion(gestionarHistoriaSalViewModel.CodEntidadRegistro, gestionarHistoriaSalViewModel.CodEntidadActual, true, false, false);
                    if (listaEstados != null && listaEstados.Any())
                    {
                        var listaEstadoDict = listaEstados.ToDictionary(x => x.CODESTADOHISTORIASAL.ToString("#0"), x => x.ESTADOHISTORIASAL);
                        ViewBag.ListaEstadoHistoriaSal = DataSourceASelectList(listaEstadoDict, "(seleccionar)");
                    }

                    ViewBag.SoloLectura = historiaSalConsolidadaPrc.EsSoloLecturaGestion(gestionarHistoriaSalViewModel.CodEstadoActual);
                    ViewBag.EsSolicitud = true;
                    ViewBag.GestionarMasivo = gestionarMasivo;
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_GestionarHistoriaSalarial", gestionarHistoriaSalViewModel);
        }

        /// <summary>
        /// Salary counterpart of CargarRespuestaGestionHistoriaLaboral, using the response flags
        /// and the response read-only check.
        /// </summary>
        public ActionResult CargarRespuestaGestionHistoriaSalarial(decimal codHistoriaSalarial, decimal codEmpleado, bool gestionarMasivo = false)
        {
            var gestionarHistoriaSalViewModel = new GestionarHistoriaSalViewModel();
            try
            {
                using (var historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    gestionarHistoriaSalViewModel = historiaSalConsolidadaPrc.GestionarHistoriaSalSolicitudApi(codEmpleado, codHistoriaSalarial, false);
                    var listaEstados = historiaSalConsolidadaPrc.SeleccionarEstadoGestion(gestionarHistoriaSalViewModel.CodEntidadRegistro, gestionarHistoriaSalViewModel.CodEntidadActual, false, true, false);
                    if (listaEstados != null && listaEstados.Any())
                    {
                        var listaEstadoDict = listaEstados.ToDictionary(x => x.CODESTADOHISTORIASAL.ToString("#0"), x => x.ESTADOHISTORIASAL);
                        ViewBag.ListaEstadoHistoriaSal = DataSourceASelectList(listaEstadoDict, "(seleccionar)");
                    }

                    ViewBag.SoloLectura = historiaSalConsolidadaPrc.EsSoloLecturaGestionRespuesta(gestionarHistoriaSalViewModel.CodEstadoActual);
                    ViewBag.EsSolicitud = false;
                    ViewBag.GestionarMasivo = gestionarMasivo;
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_GestionarHistoriaSalarial", gestionarHistoriaSalViewModel);
        }

        /// <summary>
        /// Returns the reason list for the chosen labor state: result 1 with listaMotivos, or
        /// result 0 with the exception message.
        /// </summary>
        [HttpGet]
        public JsonResult CargarListaMotivoHistoriaLab(decimal codEstadoHistoriaLab)
        {
            try
            {
                using (var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    var motivosHistoriaLab = historiaLabConsolidadaPrc.SeleccionarMotivoLista(codEstadoHistoriaLab);
                    return Json(new { result = 1, listaMotivos = motivosHistoriaLab }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { result = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Salary counterpart of CargarListaMotivoHistoriaLab, with the same JSON shape.
        /// </summary>
        [HttpGet]
        public JsonResult CargarListaMotivoHistoriaSal(decimal codEstadoHistoriaSal)
        {
            try
            {
                using (var historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    var motivosHistoriaSal = historiaSalConsolidadaPrc.SeleccionarMotivoLista(codEstadoHistoriaSal);
                    return Json(new { result = 1, listaMotivos = motivosHistoriaSal }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { result = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Approves the listed salary histories in one process call; esSolicitud counts as true
        /// only when it is exactly "S". On failure, the message text comes from
        /// ObtenerCadenaMensajeException.
        /// </summary>
        [HttpPost]
        public JsonResult AprobarMasivoHistoriaSalarialAuto(decimal codEmpleado, List<decimal> historiasSalariales, string esSolicitud)
        {
            try
            {
                using (var historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    historiaSalConsolidadaPrc.ActualizarGestionMasivoAutomaticoApi(codEmpleado, historiasSalariales, esSolicitud == "S");
                    return Json(new { result = 1 });
                }
            }
            catch (Exception ex)
            {
                var message = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { result = 0, mensaje = message });
            }
        }
        /// <summary>
        /// Deletes the selected salary-history rows together with unselected rows that share their
        /// month, year and concept. The entity check runs on all of these rows before any deletion
        /// starts.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarMasivoHistoriaSalarialAuto(decimal codEmpleado, decimal codCertificacion, List<decimal> historiasSalariales, string esSolicitud)
        {
            try
            {
                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    CargarListaEstadoInternoCertificacion();
                    ViewBag.EntidadActual = Motor.Certificado.Entidad;
                    
                    var historiaSalarial = validacionInformacionCertificacionPrc.SeleccionarHistoriaSalarialApi(codCertificacion, codEmpleado);
                    var entidadActual = validacionInformacionCertificacionPrc.CargarEntidadActual();


                    // Keeps the rows for this certification and employee whose code was selected;
                    // selected codes that are not found are ignored.
                    var conceptos = historiaSalarial.Where(x => historiasSalariales.Contains(x.CODHISTORIASALCONSOLIDADA)).ToList();
                    // Builds the distinct month, year and concept keys of the selected rows. For
                    // example, FECHAINI 2020-03-15 with concept 40 gives ("03", "2020", 40).
                    var conceptosFiltro = conceptos.Select(x => new
                    {
                        Mes = x.FECHAINI.ToString("MM"),
                        Periodo = x.FECHAINI.ToString("yyyy"),
                        CODCONCEPTO = x.CODCONCEPTO
                    }).Distinct().ToList();
                    // Adds unselected rows that share a key with a selected row. A row x qualifies
                    // only when no selected row has x's code and every selected row has x's
                    // entity, so a selection spanning two entities adds nothing. Example: selected
                    // row 10 (concept 40, March 2020, entity 5) pulls in row 11 (concept 40, March
                    // 2020, entity 5).
                    var conceptosNuevos = historiaSalarial.Where(x => conceptosFiltro.Any(y => conceptos.All(z => z.CODHISTORIASALCONSOLIDADA != x.CODHISTORIASALCONSOLIDADA && z.CODENTIDAD == x.CODENTIDAD) && y.Periodo == x.FECHAINI.ToString("yyyy") && y.Mes == x.FECHAINI.ToString("MM") && y.CODCONCEPTO == x.CODCONCEPTO)).ToList();
                    conceptos.AddRange(conceptosNuevos);
                    // Compares every row to delete, including the added ones, with the entity from
                    // CargarEntidadActual. A single mismatch throws before the delete loop starts.
                    var histoEntidad = conceptos.Where(x => x.CODENTIDAD != entidadActual.CODENTIDAD);
                    if (histoEntidad.Any()) throw new ApplicationException("No tiene permiso para eliminar la historia salarial de una entidad diferente a la actual");
                    // A new HistoriaSalConsolidadaPrc is opened and disposed for each row. A
                    // failure stops the loop, and the delete calls for earlier rows have already
                    // been made.
                    foreach (var item in conceptos)
                    {
                        using (var historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                        {
                            historiaSalConsolidadaPrc.EliminarHisoriaSalarialApi(codEmpleado, item.CODHISTORIASALCONSOLIDADA, codCertificacion, esSolicitud == "S");
                        }
                    }
                    return Json(new { result = 1 });
                }
            }
            catch (Exception ex)
            {
                var message = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { result = 0, mensaje = message });
            }
        }

        /// <summary>
        /// Escalates the listed salary histories; only the list is passed to the process call.
        /// </summary>
        [HttpPost]
        public JsonResult EscalarMasivoHistoriaSalarialAuto(decimal codEmpleado, List<decimal> historiasSalariales, string esSolicitud)
        {
            try
            {
                using (var historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    historiaSalConsolidadaPrc.EscalarGestionMasivoAutomaticoApi(historiasSalariales);
                    return Json(new { result = 1 });
                }
            }
            catch (Exception ex)
            {
                var message = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { result = 0, mensaje = message });
            }
        }



        /// <summary>
        /// Labor counterpart of AprobarMasivoHistoriaSalarialAuto, with the same "S" rule for
        /// esSolicitud.
        /// </summary>
        [HttpPost]
        public JsonResult AprobarMasivoHistoriaLaboralAuto(decimal codEmpleado, List<decimal> historiasLaborales, string esSolicitud)
        {
           
            try
            {
                using (var historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    historiaLabConsolidadaPrc.ActualizarGestionMasivoAutomaticoApi(codEmpleado, historiasLaborales, esSolicitud == "S");
                    return Json(new { result = 1 });
                }
            }
            catch (Exception ex)
            {
                var message = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { result = 0, mensaje = message });
            }
        }


        /// <summary>
        /// Requests external approval in bulk for the employee's labor history; only the employee
        /// code is passed to the process call.
        /// </summary>
        [HttpPost]
        public JsonResult SolicitarAprobacionExternoMasivoLaboral(decimal codEmpleado)
        {
            try
            {
                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    validacionInformacionCertificacionPrc.SolicitarAprobacionExternaMasivaHistoriaLaboral(codEmpleado);
                    return Json(new { result = 1 });
                }
            }
            catch (Exception ex)
            {
                var message = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { result = 0, mensaje = message });
            }
        }

        /// <summary>
        /// Salary counterpart of SolicitarAprobacionExternoMasivoLaboral.
        /// </summary>
        [HttpPost]
        public JsonResult SolicitarAprobacionExternoMasivoSalarial(decimal codEmpleado)
        {
            try
            {
                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    validacionInformacionCertificacionPrc.SolicitarAprobacionExternaMasivaHistoriaSalarial(codEmpleado);
                    return Json(new { result = 1 });
                }
            }
            catch (Exception ex)
            {
                var message = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { result = 0, mensaje = message });
            }
        }

        /// <summary>
        /// Sets the internal state of one certification; the third argument is always the fixed
        /// value "N".
        /// </summary>
        [HttpPost]
        public JsonResult ActualizarEstadoInterno(decimal codEstado, decimal codCertificacion)
        {
            try
            {
                using (var certificacionPrc = new CertificacionPrc(Motor))
                {
                    certificacionPrc.ActualizarEstadoInterno(codEstado, codCertificacion, "N");
                    return Json(new { result = 1 });
                }
            }
            catch (Exception ex)
            {
                var message = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { result = 0, mensaje = message });
            }
        }

        /// <summary>
        /// Builds the period-count dropdown. With CERTVERSION "1", which is the default, the only
        /// choices are 1 and 10. Any other version reads CERT_CANTPER as "min,max" (default "1,20")
        /// and offers every integer between the two, inclusive.
        /// </summary>
        private void CargarListaCantidadPeriodosValidar()
        {
            var listaSeleccionar = new List<int>();
            var cantidadPeriodosValidar = new List<SelectListItem>();
            string vCertVersion = Motor.LeerConfiguracion2("CERTVERSION", "1");
            switch (vCertVersion)
            {
                case "1":
                    listaSeleccionar = new List<int>() { 1, 10};
                    break;
                default:
                    // int.Parse accepts spaces around each number. A missing second value or
                    // non-numeric text throws. So does a max more than one below min, because
                    // Range then receives a negative count.
                    int[] vMinMaxLeido = Motor.LeerConfiguracion2("CERT_CANTPER", "1,20").Trim().Split(',').Select(int.Parse).ToArray();
                    // The count is max − min + 1. So "3,5" gives Range(3, 3), which yields 3, 4
                    // and 5, and "1,20" gives 1 through 20.
                    listaSeleccionar = Enumerable.Range(vMinMaxLeido[0], vMinMaxLeido[1] - vMinMaxLeido[0] + 1).ToList();
                    break;
            }

            // A blank first item is selected by default, so no count is chosen until the user
            // picks one.
            cantidadPeriodosValidar.Add(new SelectListItem() { Value = "", Text = "(seleccionar)", Selected = true });
            cantidadPeriodosValidar.AddRange(listaSeleccionar.Select(numero => new SelectListItem() { Value = numero.ToString(), Text = numero.ToString() }).ToList());

            ViewBag.ListaCantidadPeriodosValidar = cantidadPeriodosValidar;
        }

        /// <summary>
        /// Adds one manual concept row to the salary history, stamped with the entity and the user
        /// from the caller's certificate.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarConcepto(DateTime FechaDesde, DateTime FechaHasta, string Concepto, 
            string CodConcepto, string Valor, decimal CodEmpleado, decimal codCertificacion, string esOrigenAPI, bool esRespuesta = false)
        {
            try
            {
                // Valor is parsed by Convert.ToDecimal under the current culture. Zero or negative
                // amounts are rejected as a validation error. Non-numeric text throws
                // FormatException, which is caught below.
                if (Convert.ToDecimal(Valor) <= 0) throw new ApplicationException("El valor no puede ser menor o igual a cero");
                var conceptosAgregados = new ConceptosAgregados
                {
                    FechaDesde = FechaDesde,
                    FechaHasta = FechaHasta,
                    Concepto=Concepto,
                    CodConcepto = CodConcepto,
                    Valor=Valor,
                    CodEmpleado = CodEmpleado,
                    Entidad = Motor.Certificado.Entidad,
                    Usuario = Motor.Certificado.Usuario,
                };


                using (var historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                {
                   // esOrigenAPI counts as true only when it is exactly "S".
                   historiaSalConsolidadaPrc.AgregarHistoriaSalarialApi(conceptosAgregados, codCertificacion, esOrigenAPI == "S", esRespuesta);
                    return Json(new { result = 1, mensaje = "Agregado correctamente" });
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks build the same JSON, so validation errors and other failures
                // look alike to the caller.
                var message = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { result = 0, mensaje = message });
            }
            catch (Exception ex)
            {
                var message = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { result = 0, mensaje = message });
            }
        }

        /// <summary>
        /// Deletes a single salary-history row by its code. Unlike the bulk delete, no rows from
        /// the same month and concept are added.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarConcepto(decimal codEmpleado, decimal codHistoriaSalarial, decimal codCertificacion, string esSolicitud)
        {
            try
            {
                using (var historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    historiaSalConsolidadaPrc.EliminarHisoriaSalarialApi(codEmpleado, codHistoriaSalarial, codCertificacion, esSolicitud == "S");
                    return Json(new { result = 1, mensaje = "Eliminado correctamente" });
                }
            }
            catch (Exception ex)
            {
                var message = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { result = 0, mensaje = message });
            }
        }

        /// <summary>
        /// Reloads only the salary-history partial. With esRespuesta false it loads by
        /// certification, as Editar does. With true it loads by codEmpleado, as EditarRespuesta
        /// does, and codEmpleado is 0 if it was not sent. Only HistoriaSalConsolidadaViewModel
        /// reaches the partial.
        /// </summary>
        [HttpGet]
        public ActionResult CargarConceptosHistoriaSalarial(decimal codCertificacion, bool esConsulta = false, bool historiaSalarialActiva = false, bool esRespuesta = false, decimal codEmpleado = 0)
        {
            // Created up front so that the partial has a model to read from even when loading
            // throws.
            var editarViewModel = new EditarViewModel();
            try
            {

                CargarListaCantidadPeriodosValidar();
                ViewBag.HabilitarAplicaCetil = this.Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");
                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    CargarListaEstadoInternoCertificacion();
                    ViewBag.EntidadActual = Motor.Certificado.Entidad;
                    if (!esRespuesta)
                    { 
                        editarViewModel = validacionInformacionCertificacionPrc.CargarEditar(codCertificacion, esConsulta); 
                    }
                    else
                    {
                        editarViewModel = validacionInformacionCertificacionPrc.CargarEditarRespuesta(codEmpleado);  
                    }
                    editarViewModel.MuestraPosecionAfiliacion = validacionInformacionCertificacionPrc.MostrarPosecionAfiliacion(editarViewModel.CodEmpleado);
                    editarViewModel.HistoriaSalarialActiva = historiaSalarialActiva;
                    var aliasPreliquidacion = Motor.LeerAliasNumeroEF("CERCONF", "NOMCOLCONCERT", "CERHISSAL");
                    editarViewModel.HistoriaSalConsolidadaViewModel.Conceptos = validacionInformacionCertificacionPrc.FiltrarConceptos(aliasPreliquidacion);
                    ViewBag.ConceptosDiasL = Motor.LeerConfiguracion2EF("ADD_CTO_DIASL", "DIASL,DIASNL").Split(',').Select(x => x.Trim().ToUpper()).ToList();
                    editarViewModel.HistoriaSalConsolidadaViewModel.PermisoEliminar = Motor.LeerConfiguracion2("PERELICONCERT", "S") == "S";



                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.ValidacionCliente);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return PartialView("_HistoriaSalarial", editarViewModel.HistoriaSalConsolidadaViewModel);
        }

        /// <summary>
        /// Loads data the same way as CargarConceptosHistoriaSalarial but renders the
        /// _HistoriaSalarialLog partial.
        /// </summary>
        [HttpGet]
        public ActionResult CargarHistoriaSalarialLog(decimal codCertificacion, bool esConsulta = false, bool historiaSalarialActiva = false, bool esRespuesta = false)
        {
            var editarViewModel = new EditarViewModel();
            try
            {
                CargarListaCantidadPeriodosValidar();
                ViewBag.HabilitarAplicaCetil = this.Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");
                using (var validacionInformacionCertificacionPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    CargarListaEstadoInternoCertificacion();
                    ViewBag.EntidadActual = Motor.Certificado.Entidad;
                    if (!esRespuesta)
                    {
                        editarViewModel = validacionInformacionCertificacionPrc.CargarEditar(codCertificacion, esConsulta);
                    }
                    else
                    {
                        editarViewModel = validacionInformacionCertificacionPrc.CargarEditarRespuesta(codCertificacion);
                    }
                    editarViewModel.MuestraPosecionAfiliacion = validacionInformacionCertificacionPrc.MostrarPosecionAfiliacion(editarViewModel.CodEmpleado);
                    editarViewModel.HistoriaSalarialActiva = historiaSalarialActiva;
                    var aliasPreliquidacion = Motor.LeerAliasNumeroEF("CERCONF", "NOMCOLCONCERT", "CERHISSAL");
                    editarViewModel.HistoriaSalConsolidadaViewModel.Conceptos = validacionInformacionCertificacionPrc.FiltrarConceptos(aliasPreliquidacion);
                    ViewBag.ConceptosDiasL = Motor.LeerConfiguracion2EF("ADD_CTO_DIASL", "DIASL,DIASNL").Split(',').Select(x => x.Trim().ToUpper()).ToList();
                    editarViewModel.HistoriaSalConsolidadaViewModel.PermisoEliminar = Motor.LeerConfiguracion2("PERELICONCERT", "S") == "S";



                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.ValidacionCliente);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return PartialView("_HistoriaSalarialLog", editarViewModel.HistoriaSalConsolidadaViewModel);
        }

        /// <summary>
        /// Escalates the employee's salary history for one entity, with the given observations. On
        /// error, the message is both queued through MostrarMensajes and returned in the JSON.
        /// </summary>
        [HttpPost]
        public JsonResult EscalarHistoriaSalarioPorEntidad(decimal codEmpleado, decimal codEntidad, string observaciones)
        {
            try
            {
                using (var historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
                {
                    historiaSalConsolidadaPrc.EscalarHistorialSalarialMasivo(codEmpleado, codEntidad, observaciones);
                    return Json(new { result = 1, mensaje = "Escalado correctamente" }, JsonRequestBehavior.AllowGet);

                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                return Json(new { result = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Labor counterpart of EscalarHistoriaSalarioPorEntidad, with the same error handling.
        /// </summary>
        [HttpPost]
        public JsonResult EscalarHistoriaLaboralPorEntidad(decimal codEmpleado, decimal codEntidad, string observaciones)
        {
            try
            {
                using (var historiaLabPrc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    historiaLabPrc.EscalarHistorialLaboralMasivo(codEmpleado, codEntidad, observaciones);
                    return Json(new { result = 1, mensaje = "Escalado correctamente" }, JsonRequestBehavior.AllowGet);

                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                return Json(new { result = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns CERTVERSION as an integer, defaulting to 1; the same setting picks the choice
        /// list in CargarListaCantidadPeriodosValidar.
        /// </summary>
        [HttpGet]
        public ActionResult ObtenerVersionCertificacion()
        {
            try
            {
                string vCertVersion = Motor.LeerConfiguracion2("CERTVERSION", "1");
                return Json(new { result  = Convert.ToInt32(vCertVersion) }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // A value that Convert.ToInt32 cannot parse, such as "2a", ends up here. The
                // response then still reports version 1, the same as the unset default.
                MostrarMensajes(ex);
                return Json(new { result = 1 }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
