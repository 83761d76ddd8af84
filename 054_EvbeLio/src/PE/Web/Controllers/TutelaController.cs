/*
 * Handles the tutela requests of the PE web module. It covers a multi-step creation form, a filter
 * and follow-up list, an edit screen whose stage is picked by a mode string, automatic assignment
 * of tutelas to users, and the upload, download, deletion and observations of their documents.
 * Each action opens its own PrestacionTutelaPrc over the base controller's Motor in a using block,
 * so no process object outlives a request. The only state shared across requests is the pair of
 * Session keys CodTramiteTutela and CodProceso: the crearProceso step sets them, later posts read
 * them, and the crearTutela step clears them. Page actions show ApplicationException text as a
 * validation message and pass other exceptions to MostrarMensajes(ex), while JSON actions answer
 * with Resultado 1 on success or Resultado 0 plus Mensaje.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Proceso;

using System.Web.UI;
using EVROLIN.HG.Web.Controllers;
using EVROLIN.HG.Web;
using System.IO;
using EvbeLio.PE.Modelo;
using SolicitudTutela_M = FendaNo.Modelo.PE.SolicitudTutela_M;
using SolicitudTutelaViewModel = FendaNo.Modelo.PE.SolicitudTutelaViewModel;
using TutelaDocumentoObservacion = FendaNo.Modelo.PE.TutelaDocumentoObservacion;
using TutelaFiltroViewModel = FendaNo.Modelo.PE.TutelaFiltroViewModel;
using EVROLIN.HG.BD;
using EvbeLio.HG.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using EstadoPrestacionTutela_MPE = FendaNo.Modelo.PE.EstadoPrestacionTutela_MPE;
using MimeTypes = FendaNo.Comun.MimeTypes;
using TipoTerminoTutela_MPE = FendaNo.Modelo.PE.TipoTerminoTutela_MPE;
using TutelaDocumento = FendaNo.Modelo.PE.TutelaDocumento;
using TutelaDocumentoBase = FendaNo.Modelo.PE.TutelaDocumentoBase;
namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// The base PEBaseController supplies Motor, Mensajes, MostrarMensajes, ConfigurarBotones and
    /// DataSourceASelectList, which every action below relies on.
    /// </summary>
    public class TutelaController : PEBaseController
    {

        /// <summary>
        /// Runs before every action of this controller. The base hook runs first, then the same
        /// fixed set of ConfigurarBotones flags is applied, so all views here get one button
        /// configuration.
        /// </summary>
        protected override void OnActionExecuting(System.Web.Mvc.ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, false, false, true, true);
        }

        #region Crear Solicitud

        /// <summary>
        /// Starts the form with a blank model. This GET does not read the session codes and does
        /// not load the select lists.
        /// </summary>
        [HttpGet]
        public ActionResult SolicitudTutela()
        {
            SolicitudTutelaViewModel modelo = new SolicitudTutelaViewModel();
            return View(modelo);
        }

        /// <summary>
        /// One form posts here with several submit buttons, told apart by which named field is
        /// present in Request. The checks are independent ifs, so a single post can run solicitud,
        /// crearProceso and crearTutela in that order, unless an earlier step returns first.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudTutela(SolicitudTutelaViewModel modelo)
        {
            try
            {
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    // The session codes overwrite whatever the form posted, so an in-progress
                    // tutela from an earlier post carries over. The "as Decimal?" cast yields null
                    // when the key is missing, which marks a fresh start.
                    modelo.CodPrestacionTutela = Session["CodTramiteTutela"] as Decimal?;
                    modelo.CodProceso = Session["CodProceso"] as Decimal?;

                    // Cargar tutela completa
                    if (Request["solicitud"] != null)
                    {
                        // The posted model is replaced by the one CargarSolicitudTutela returns.
                        // The select lists are then reloaded so the redisplayed view can fill its
                        // dropdowns.
                        modelo = prestacionTutela.CargarSolicitudTutela(modelo);
                        CargarListasSolicitud();
                    }
                    if (Request["crearProceso"] != null)
                    {
                        // A prestacion must be chosen before a process is created. The thrown
                        // ApplicationException surfaces as a validation message through the first
                        // catch.
                        if (!modelo.CodPrestacion.HasValue)
                            throw new ApplicationException("Por favor seleccione una prestacion antes de continuar.");

                        CargarListasSolicitud();

                        // If the session already holds a tutela or process code, no second process
                        // is created. The view switches to document loading with a warning and
                        // returns early, so a crearTutela field in the same post is not handled.
                        if (modelo.CodPrestacionTutela.HasValue || modelo.CodProceso.HasValue)
                        {
                            modelo.EsValido = true;
                            modelo.EsCargaDocumentos = true;
                            Mensajes.Agregar("Proceso en proceso de solicitud, continue para crear.", null, EVROLIN.HG.Comun.ExcepcionTipo.Advertencia);
                            MostrarMensajes(Mensajes);
                            return View(modelo);
                        }

                        // Creates the process, then stores both returned codes in the session for
                        // the next posts. If either code comes back null, .Value throws
                        // InvalidOperationException, which the general catch reports.
                        modelo = prestacionTutela.CrearProcesoTutela(modelo);
                        Session["CodTramiteTutela"] = modelo.CodPrestacionTutela.Value;
                        Session["CodProceso"] = modelo.CodProceso.Value;
                    }

                    // Final step: it creates the trámite, clears both session keys so the next
                    // SolicitudTutela starts fresh, and redirects to Filtro instead of
                    // redisplaying the posted form.
                    if (Request["crearTutela"] != null)
                    {
                        prestacionTutela.CrearTramiteTutela(modelo);
                        Mensajes.Agregar("Tramite creado con éxito.", null, EVROLIN.HG.Comun.ExcepcionTipo.Informacion);
                        MostrarMensajes(Mensajes);
                        Session.Remove("CodTramiteTutela");
                        Session.Remove("CodProceso");
                        return RedirectToAction("Filtro");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Business-rule failures raised as ApplicationException are shown as validation
                // messages. Execution then falls through to redisplay the model as it stood when
                // the error occurred.
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {

                // Any other exception goes to the base MostrarMensajes overload that takes the
                // exception itself.
                MostrarMensajes(ex);
            }

            // Reached when no step redirected or returned early, either because only solicitud or
            // crearProceso ran or because an exception was caught.
            return View(modelo);
        }

        /// <summary>
        /// AJAX endpoint that checks the documents of a prestacion. It returns Resultado 1 if
        /// ValidarDocumentos does not throw, otherwise Resultado 0 with the exception message.
        /// </summary>
        [HttpPost]
        public ActionResult ValidarDoc(decimal codPrestacion)
        {
            try
            {
                using (PrestacionTutelaPrc prestacionTutelaPrc = new PrestacionTutelaPrc(Motor))
                {
                    prestacionTutelaPrc.ValidarDocumentos(codPrestacion);
                }
                return Json(new { Resultado = 1 });
            }
            catch (ApplicationException ex)
            {
                // Both catch branches return the same JSON shape. Callers therefore cannot tell a
                // validation failure from an unexpected error except by the message text.
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        #endregion

        #region Seguimiento Tutela
        /// <summary>
        /// Consulta tutela
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            // The filter view reads its dropdown lists from ViewBag. Here no try block surrounds
            // the call, so a failure while loading the lists leaves the action unhandled.
            CargarListasFiltro();
            return View(new TutelaFiltroViewModel());
        }
        /// <summary>
        ///Consulta tutela
        /// </summary>
        /// <param name="modelo">Modelos</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Filtro(TutelaFiltroViewModel modelo)
        {
            try
            {
                // The lists are loaded before the query so the view has its dropdowns even when
                // CargarFiltroLista throws, as long as loading the lists itself succeeded.
                CargarListasFiltro();
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    // Query results are stored back on the same model that carries the filter
                    // values, so one object redisplays both the criteria and the list.
                    modelo.FiltroLista = prestacionTutela.CargarFiltroLista(modelo);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// The mode string picks which stage of the tutela is loaded. It defaults to
        /// "validacionDoc", and the checks are independent case-sensitive string comparisons.
        /// </summary>
        [HttpGet]
        public ActionResult Editar(decimal codTutela, string modo = "validacionDoc")
        {
            SolicitudTutela_M modelo = new SolicitudTutela_M();
            try
            {
                // Defaults to "N". Only the finalizar and consulta modes switch it to "S".
                ViewBag.Finaliza = "N";
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    // An unrecognised mode matches none of the ifs, so the view gets the empty
                    // SolicitudTutela_M created above.
                    if (modo.Equals("validacionDoc"))
                    {
                        modelo = prestacionTutela.CargarValidacionDocumentos(codTutela);
                    }

                    if (modo.Equals("sustanciacion"))
                    {
                        modelo = prestacionTutela.CargarSustanciacion(codTutela);
                    }

                    if (modo.Equals("finalizar"))
                    {
                        modelo = prestacionTutela.CargarFinalizacion(codTutela);
                        // Only the finalizar mode sets Modo on the model, to 4. The other modes
                        // keep whatever their loader returned.
                        modelo.Modo = 4;
                        ViewBag.Finaliza = "S";
                    }

                    if (modo.Equals("consulta"))
                    {
                        modelo = prestacionTutela.CargarConsultar(codTutela);
                        ViewBag.Finaliza = "S";
                    }

                    if (modo.Equals("consultaExt"))
                    {
                        // consultaExt loads the tutela through CargarTutelaXPrestacionSolicitud,
                        // so codTutela is passed to a different lookup than in the other modes.
                        modelo = prestacionTutela.CargarTutelaXPrestacionSolicitud(codTutela);
                    }

                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // The view name is given explicitly, so this action and the POST below share the
            // Editar view.
            return View("Editar", modelo);
        }

        /// <summary>
        /// Handles the stage buttons of the Editar view. Each present field triggers its own
        /// process call in the order written, and then the browser is sent back to Filtro.
        /// </summary>
        [HttpPost]
        public ActionResult Editar(SolicitudTutela_M modelo)
        {
            try
            {
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    if (Request["aprobarValidacionDoc"] != null)
                    {
                        prestacionTutela.AprobarValidacionDocumentos(modelo);
                    }

                    if (Request["aprobarSustanciacion"] != null)
                    {
                        prestacionTutela.AprobarSustanciacion(modelo);
                    }

                    if (Request["finalizar"] != null)
                    {
                        prestacionTutela.AprobarFinalizacion(modelo);
                    }

                    if (Request["devolverSustanciacion"] != null)
                    {
                        // devolverSustanciacion and cerrarTramite call lower-case methods of the
                        // process class. cerrarTramite maps to rechazarSustanciacion.
                        prestacionTutela.devolverSustanciacion(modelo);
                    }
                    if (Request["cerrarTramite"] != null)
                    {
                        prestacionTutela.rechazarSustanciacion(modelo);
                    }
                    // RedirectToActionPermanent answers with an HTTP 301 to Filtro, both here
                    // after success and at the end after an error was recorded.
                    return RedirectToActionPermanent("Filtro");
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Reached only after one of the catch blocks has added its message.
            return RedirectToActionPermanent("Filtro");
        }
        #endregion

        #region Reparto Automático
        /// <summary>
        /// Reparto automático de las tutelas
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult RepartoTutela()
        {
            // Initial reparto page with an empty filter. Unlike the Filtro GET, errors while
            // loading the lists are caught and shown as messages.
            TutelaFiltroViewModel filtro = new TutelaFiltroViewModel();
            try
            {
                CargarListasFiltro();
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(filtro);
        }
        /// <summary>
        /// Reparto automático
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult RepartoTutela(TutelaFiltroViewModel filtro)
        {
            try
            {
                CargarListasFiltro();
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    // The return value of CargarFiltroReparto is not captured. The view is
                    // rendered with the same filtro instance that was passed in.
                    prestacionTutela.CargarFiltroReparto(filtro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Validacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(filtro);
        }
        /// <summary>
        /// Asignar usuario de forma masiva
        /// </summary>
        /// <param name="prestaciones">códigos de las prestaciones</param>
        /// <param name="usuarioAsig">usuario al que se le asignan</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult AsignarUsuarios(List<decimal> prestaciones, string usuarioAsig)
        {
            try
            {
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    prestacionTutela.AsignarMasivo(prestaciones, usuarioAsig);
                    // AllowGet has no effect here, because this action accepts only POST.
                    return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException and other exceptions produce identical responses, just as
                // in ValidarDoc.
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Buscar Funcionario
        /// </summary>
        /// <param name="CampoCodigo"></param>
        /// <param name="CampoDescripcion"></param>
        /// <param name="Usuario"></param>
        /// <param name="Descripcion"></param>
        /// <param name="CampoEtiqueta"></param>
        /// <param name="EsRequerido"></param>
        /// <param name="CampoDescripcionHabilitado"></param>
        /// <param name="Clase"></param>
        /// <returns></returns>
        public PartialViewResult BuscarUsuarioTH(
            string CampoCodigo = "USUARIO",
            string CampoDescripcion = "DESCRIPCIONUSUARIO",
            string Usuario = "",
            string Descripcion = "",
            string CampoEtiqueta = "UsuarioAsignado",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false,
            string Clase = ""
        )
        {

            // Builds a lookup partial view: BuscaUsuario_TH produces the script from the code and
            // description field names, and the remaining parameters pass straight through ViewBag
            // to the shared "Buscar" partial.
            this.ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarJs.BuscaUsuario_TH("", CampoCodigo, CampoDescripcion);
            this.ViewBag.CampoCodigo = CampoCodigo;
            this.ViewBag.CampoDescripcion = CampoDescripcion;
            this.ViewBag.Codigo = Usuario;
            this.ViewBag.Descripcion = Descripcion;
            this.ViewBag.CampoEtiqueta = CampoEtiqueta;
            this.ViewBag.EsRequerido = EsRequerido;
            // NombreAccion holds the URL of BuscarUsuarioDescripcion below, so the partial is tied
            // to that action of this controller.
            this.ViewBag.NombreAccion = Url.Action("BuscarUsuarioDescripcion");
            this.ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            this.ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarUsuarioDescripcion(String Codigo)
        {
            // Stays empty when Codigo is null or whitespace, so the response is empty content and
            // ValidaUsuario is not called at all.
            string _Resultado = string.Empty;
            using (ClasesGeneralesHGBD general = new ClasesGeneralesHGBD(this.Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    _Resultado = general.ValidaUsuario(Codigo);
            }
            return Content(_Resultado);
        }
        #endregion

        #region Validación Documentos

        [HttpPost]
        public JsonResult GuardarDocumentoST()
        {
            try
            {
                // Only the first file of the request is used. Any further files are ignored.
                if (Request.Files.Count == 0)
                    return Json(new { Resultado = 0, Mensaje = "No selecciono ningún archivo" });
                var fileName = "";
                HttpFileCollectionBase files = Request.Files;
                HttpPostedFileBase file = files[0];
                // The limit is 5,120,000 bytes (5 × 1,024,000). For example, a file of exactly 5
                // MiB, 5,242,880 bytes, is rejected with the 5 Mb message.
                if (file.ContentLength > 5120000)
                    return Json(new { Resultado = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                // When the browser is reported as IE, FileName is treated as a full client path:
                // it is split on backslashes and the last segment is kept, so "C:\docs\acta.pdf"
                // becomes "acta.pdf".
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testfiles = file.FileName.Split(new char[] { '\\' });
                    fileName = testfiles[testfiles.Length - 1];
                }
                else
                {
                    fileName = file.FileName;
                }

                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    // Convert.ToDecimal turns a missing form field (null) into 0, while
                    // non-numeric text throws FormatException. That exception reaches the catch
                    // below and comes back as "Error cargando el documento".
                    decimal codTramite = Convert.ToDecimal(Request.Form["CodTramite"]);
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                    // The stored name comes from the process class, built from the original name
                    // and the two codes. Both names are kept: newFileName locates the file in
                    // storage, and fileName is the original name recorded with it.
                    string newFileName = prestacionTutela.ObtenerNuevoNombreArchivo(fileName, codTramite, codTipoDocumento);
                    PrestacionDocumentoNasPrc ospDocu = new PrestacionDocumentoNasPrc();
                    // The file is written to the "Tutela" DOC folder before the database record is
                    // saved. If the storage call throws, no record is written, and if
                    // GuardarDocumento throws, the stored file stays in place.
                    ospDocu.CargarDocumentoPrestacion(codTramite, "Tutela", EnumPECarpeta.DOC, file.InputStream, newFileName);
                    prestacionTutela.GuardarDocumento(codTramite, codTipoDocumento, fileName, newFileName, EnumPESharepointCarpeta.Tutela.ToString());
                }
                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = "Error cargando el documento: " + ex.Message });
            }
        }

        [HttpPost]
        public JsonResult EliminarDocumentoST(decimal codTramite, decimal codTipoDocumento)
        {
            try
            {
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    // The record is read first because its NOMBRE field is the only source of the
                    // stored file name needed to delete the file.
                    var doc = prestacionTutela.BuscarDocumento(codTramite, codTipoDocumento);
                    if (doc == null)
                        throw new ApplicationException(string.Format("No se encontró un documento de la prestación {0} con código {1}", codTramite, codTipoDocumento));

                    // The database row is removed before the stored file. If the storage delete
                    // then fails, the client gets Resultado 0 even though the row is already gone.
                    prestacionTutela.EliminarDocumento(codTramite, codTipoDocumento);

                    PrestacionDocumentoNasPrc ospDocu = new PrestacionDocumentoNasPrc();
                    ospDocu.EliminarDocumentoPrestacion(codTramite, "Tutela", EnumPECarpeta.DOC, doc.NOMBRE);

                    return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Renders the document table for a trámite. fase defaults to 0, esGestion "S" becomes true
        /// and any other value false, and finaliza is passed through unchanged as a string.
        /// </summary>
        public ActionResult CargarDocumentosST(decimal codTramite, decimal fase = 0, string esGestion = "S", string finaliza  = "N")
        {
            List<TutelaDocumento> documentos = new List<TutelaDocumento>();
            try
            {
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    documentos = prestacionTutela.CargarDocumentos(codTramite, fase);
                    ViewBag.EsGestion = esGestion == "S";
                    ViewBag.Finaliza = finaliza;
                }
            }
            catch (Exception ex)
            {
                // On failure the partial still renders with an empty list, and the error text is
                // handed to the view through ViewBag.MensajeError.
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_TutelaDocumentos", documentos);
        }

        /// <summary>
        /// Streams a stored document to the browser. The content type is chosen from the stored
        /// name (NOMBRE), while the download name offered to the user is the original name
        /// (NOMBREORIGINAL).
        /// </summary>
        public ActionResult CargarDocumentoST(decimal codTramite, decimal codTipoDocumento)
        {
            try
            {
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    var doc = prestacionTutela.BuscarDocumento(codTramite, codTipoDocumento);
                    if (doc == null)
                        throw new ApplicationException(string.Format("No se encontró un documento de la prestación {0} con código {1}", codTramite, codTipoDocumento));

                    PrestacionDocumentoNasPrc ospDocu = new PrestacionDocumentoNasPrc();
                    Stream strArchivo = ospDocu.DescargarDocumentoPrestacion(codTramite, "Tutela", EnumPECarpeta.DOC, doc.NOMBRE);
                    string ruta = MimeTypes.GetContentType(doc.NOMBRE);
                    return this.File(strArchivo, ruta, doc.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                // On any error the response is plain text starting with "Error: " instead of a
                // file, so the client receives text where it expected a download.
                return this.Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the observation header of one document. On failure the partial gets the empty
        /// TutelaDocumentoBase created above, plus an error message.
        /// </summary>
        public ActionResult MostrarObservacionesST(decimal codTramite, decimal codTipoDocumento)
        {
            TutelaDocumentoBase modelo = new TutelaDocumentoBase();
            try
            {
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    modelo = prestacionTutela.CargarObservacionesBase(codTramite, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_TutelaDocumentoObs", modelo);
        }

        [HttpPost]
        public JsonResult AgregarObservacionesST(TutelaDocumentoObservacion modelo)
        {
            try
            {
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    // Inserts the observation posted through model binding. Any exception returns
                    // Resultado 0 with its message.
                    prestacionTutela.InsertarObservaciones(modelo);
                    return Json(new { Resultado = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Loads the observation detail list of one document into its own partial. Errors leave the
        /// list empty, following the same pattern as MostrarObservacionesST.
        /// </summary>
        public ActionResult CargarObservacionesST(decimal codTramite, decimal codTipoDocumento)
        {
            List<TutelaDocumentoObservacion> observaciones = new List<TutelaDocumentoObservacion>();
            try
            {
                using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
                {
                    observaciones = prestacionTutela.CargarObservaciones(codTramite, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_TutelaDocumentoObsDet", observaciones);
        }

        /// <summary>
        /// Guardar el estado del documento en base de datos.
        /// </summary>
        /// <param name="codPrestacion">id de la prestacion</param>
        /// <param name="codTipoDocumento">id del tipo de documento</param>
        /// <param name="codCriterio">id del criterio del documento</param>
        /// <param name="fase">id de la fase</param>
        /// <param name="cumple">booleano que representa si cumple</param>
        /// <returns>Json de respuesta</returns>
        public JsonResult ActualizarDocumentoTutela(decimal codPrestacion, decimal codTipoDocumento, 
            decimal codCriterio, decimal fase, bool cumple)
        {
            try
            {
                using (PrestacionTutelaPrc gestao = new PrestacionTutelaPrc(this.Motor))
                {
                    // The boolean is converted to the "S"/"N" flag passed to
                    // GuardarDocumentoCriterio. For example, cumple=true saves "S".
                    string cumpleString = cumple ? "S" : "N";
                    var result = gestao.GuardarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumpleString);
                    // Whatever GuardarDocumentoCriterio returns is sent back to the client as
                    // Datos next to Resultado 1.
                    return Json(new { Resultado = 1, Datos = result }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException erroAp)
            {
                return Json(new { Resultado = 0, Mensaje = erroAp.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception error)
            {
                return Json(new { Resultado = 0, Mensaje = error.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region Métodos

        /// <summary>
        /// The creation form needs three dropdowns. The filter also needs estados, so
        /// CargarListasFiltro differs only by CargarListaEstados.
        /// </summary>
        public void CargarListasSolicitud()
        {
            CargarListaTipoTermino();
            CargarListaTipoInstancia();
            CargarListaJuzgados();
        }

        public void CargarListasFiltro()
        {
            CargarListaTipoTermino();
            CargarListaTipoInstancia();
            CargarListaJuzgados();
            CargarListaEstados();
        }

        /// <summary>
        /// Each list loader opens and disposes its own PrestacionTutelaPrc, so a call to
        /// CargarListasFiltro creates four separate instances in a row.
        /// </summary>
        public void CargarListaTipoTermino()
        {
            List<TipoTerminoTutela_MPE> ls = new List<TipoTerminoTutela_MPE>();
            using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
            {
                ls = prestacionTutela.CargarListaTipoTermino();
            }
            // ToDictionary throws ArgumentException if two rows share a code. Callers report that
            // as a general error, and in the Filtro GET it escapes the action.
            Dictionary<string, string> lista = ls.ToDictionary(x => x.CODTIPOTERMINO.ToString(), x => x.TIPOTERMINO.ToString());
            // The dictionary goes to DataSourceASelectList with "(Seleccionar)" as the prompt
            // text, and the result is stored under ViewBag.ListaTipoTermino for the views.
            ViewBag.ListaTipoTermino = DataSourceASelectList(lista, "(Seleccionar)");
        }

        public void CargarListaEstados()
        {
            List<EstadoPrestacionTutela_MPE> ls = new List<EstadoPrestacionTutela_MPE>();
            using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
            {
                ls = prestacionTutela.CargarListaEstados();
            }
            // Follows the same code-to-text mapping as the other loaders, keyed by
            // CODESTADOPRESTACION. It is only loaded for the filter and reparto screens.
            Dictionary<string, string> lista = ls.ToDictionary(x => x.CODESTADOPRESTACION.ToString(), x => x.ESTADOPRESTACION.ToString());
            ViewBag.ListaEstadoSolicitud = DataSourceASelectList(lista, "(Seleccionar)");
        }

        public void CargarListaTipoInstancia()
        {
            List<TipoInstanciaTutela_MPE> ls = new List<TipoInstanciaTutela_MPE>();
            using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
            {
                ls = prestacionTutela.CargarListaTipoInstancia();
            }
            // Keys are CODTIPOINSTANCIA converted to string, so the posted dropdown value comes
            // back as the code's text form.
            Dictionary<string, string> lista = ls.ToDictionary(x => x.CODTIPOINSTANCIA.ToString(), x => x.TIPOINSTANCIA.ToString());
            ViewBag.ListaTipoInstancia = DataSourceASelectList(lista, "(Seleccionar)");
        }

        public void CargarListaJuzgados()
        {
            List<JuzgadoTutela_MPE> ls = new List<JuzgadoTutela_MPE>();
            using (PrestacionTutelaPrc prestacionTutela = new PrestacionTutelaPrc(Motor))
            {
                ls = prestacionTutela.CargarListaJuzgados();
            }
            // Court codes become keys and court names become display text, stored under
            // ViewBag.ListaJuzgados.
            Dictionary<string, string> lista = ls.ToDictionary(x => x.CODJUZGADO.ToString(), x => x.JUZGADO.ToString());
            ViewBag.ListaJuzgados = DataSourceASelectList(lista, "(Seleccionar)");
        }
        #endregion
    }
}
