/*
 * Serves the web pages and AJAX endpoints for contribution transfer requests. It creates a
 * request, lists requests through a filter, shows a request's process, edits it, withdraws it, and
 * manages its attached documents and their observations. Each action opens a TrasladoAportePrc or
 * another process class over Motor in a using block, so the process object is disposed when the
 * call returns or throws. Page actions put dropdown lists into ViewBag through the private loaders
 * at the end, and they redirect to ProcesoPrestacion after a successful save. Document actions
 * keep a stored file and its database record in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PE.Proceso;
using EvbeLio.EL.Areas.GALBEDEX.Controllers;
using EvbeLio.PE.Modelo;
using EvbeLio.HG.Modelo;
using CrearTrasladoAporteVM = FendaNo.Modelo.PE.CrearTrasladoAporteVM;
using TrasladoAporteFiltroViewModel = FendaNo.Modelo.PE.TrasladoAporteFiltroViewModel;
using SolicitudTraslado_M = FendaNo.Modelo.PE.SolicitudTraslado_M;
using DesistimientoTraslado_M = EvbeLio.PE.Modelo.Desistimiento_M;

using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionTraslado_MPE = FendaNo.Modelo.PE.PrestacionTraslado_MPE;
using ProcesoPrestacionTraslado = FendaNo.Modelo.PE.ProcesoPrestacionTraslado;
using TrasladoDocumento = FendaNo.Modelo.PE.TrasladoDocumento;
using TrasladoDocumento_MPE = FendaNo.Modelo.PE.TrasladoDocumento_MPE;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// Page actions share one error pattern: an ApplicationException's message is added to Mensajes
    /// as a plain message and shown, while any other exception is passed whole to MostrarMensajes,
    /// and the view is then rendered with whatever model was built so far.
    /// </summary>
    public class TrasladoAporteController : BonoTransladoBaseController
    {
        #region Métodos Controladores

        /// <summary>
        /// Prepares the empty creation form with the parent benefit type and procedure type lists,
        /// each with a "select" item rather than an "all" item.
        /// </summary>
        [HttpGet]
        public ActionResult Crear()
        {
            CrearTrasladoAporteVM modelo = new CrearTrasladoAporteVM();

            try
            {
                // The starting true is only a placeholder, because the value from
                // ValidacionBonosTraslado always replaces it before it reaches ViewBag.
                bool ValidacionBonos = true;

                this.CargarListaTipoPrestacionPadre(false, true);
                this.CargarListaTipoTramite(false, true);

                // The view reads ViewBag.Validacion to decide whether this employee and entity
                // pass the bond transfer check; if an earlier list load throws, this line is
                // skipped and the flag is never set.
                ValidacionBonos = this.ValidacionBonosTraslado(CodEmpleado, CodEntidad);

                ViewBag.Validacion = ValidacionBonos;

                modelo.CodEmpleado = CodEmpleado;
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Creates the transfer process and redirects to its process page; on failure the posted
        /// model is shown again with the error messages.
        /// </summary>
        [HttpPost]
        public ActionResult Crear(CrearTrasladoAporteVM modelo)
        {
            try
            {
                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    UsuarioExterno_M usuarioExterno = null;

                    // The cast to bool runs only after the null check, so a session without the
                    // flag counts as an internal user and usuarioExterno stays null.
                    if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
                    {
                        usuarioExterno = new UsuarioExterno_M()
                        {
                            UsuarioExterno = (EvbeLio.HG.Modelo.UsuarioExterno_MH)Session["UsuarioExterno"],
                            UsuarioExternoEmpleado = (EvbeLio.HG.Modelo.UsuarioExternoEmpleado_MH)Session["UsuarioExternoEmpleado"]
                        };
                    }

                    // The process layer returns the new process code as an object; it is passed
                    // unchanged as the codPrestacion route value of the redirect.
                    Object CodProceso = proceso.CrearProcesoPrestacionTraslado(modelo, CodEntidad, this.FechaEntradaVigenciaEntidad, usuarioExterno);

                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = CodProceso });
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Loads the whole transfer process for the given code; if loading fails, the view gets an
        /// empty ProcesoPrestacionTraslado plus the error messages.
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacion)
        {
            ProcesoPrestacionTraslado modelo = new ProcesoPrestacionTraslado();

            try
            {
                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    modelo = proceso.CargarProcesoTraslado(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// The first visit to the filter page loads both lists with an "all" item so the search is
        /// not narrowed until the user picks a value.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro()
        {
            TrasladoAporteFiltroViewModel modelo = new TrasladoAporteFiltroViewModel();

            try
            {
                this.CargarListaTipoPrestacionPadre(true);
                this.CargarListaTipoTramite(true);

                // CodEmpleado is set before the call because CargarProcesoPrestacionFiltro
                // receives this model and returns the replacement model that the view renders.
                modelo.CodEmpleado = CodEmpleado;

                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    modelo = proceso.CargarProcesoPrestacionFiltro(modelo);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// The lists are reloaded on every post because ViewBag does not survive between requests,
        /// and the view needs them again to show the filter form with the results.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(TrasladoAporteFiltroViewModel modelo)
        {
            try
            {
                this.CargarListaTipoPrestacionPadre(true);
                this.CargarListaTipoTramite(true);

                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    modelo = proceso.CargarProcesoPrestacionFiltro(modelo);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// The codProcesoPrestacion route value overwrites the one loaded with the request, so the
        /// page keeps the process it was opened from. The editing, withdrawal and attachment flags
        /// all come from the current state code.
        /// </summary>
        [HttpGet]
        public ActionResult Solicitud(decimal codPrestacion, decimal codProcesoPrestacion)
        {
            SolicitudTraslado_M modelo = new SolicitudTraslado_M();

            try
            {
                this.CargarListaTipoDocumento();

                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    modelo = proceso.CargarSolicitudTraslado(codPrestacion);
                    modelo.Prestacion.CodProcesoPrestacion = codProcesoPrestacion;

                    modelo.PuedeDesistir = proceso.PuedeDesistirPrestacion(modelo.Traslado.CodEstadoPrestacionTraslado);
                    // Editing depends only on the state code: 1 or 5 allow it, and any other code
                    // makes the request read-only.
                    modelo.PuedeEditar = (modelo.Traslado.CodEstadoPrestacionTraslado == 1 || modelo.Traslado.CodEstadoPrestacionTraslado == 5);
                    modelo.PuedeAdjuntar = proceso.PuedeAdjuntarDocumentos(modelo.Traslado.CodEstadoPrestacionTraslado);

                    // ViewBag.Ignorar is true for state codes 4 and 5, so a request in state 5 is
                    // both editable and flagged Ignorar, while state 4 is flagged but not
                    // editable.
                    ViewBag.Ignorar = (modelo.Traslado.CodEstadoPrestacionTraslado == 4 ||
                                       modelo.Traslado.CodEstadoPrestacionTraslado == 5);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// The three flags are recomputed on the server from the posted state code, replacing any
        /// values posted with the form, before the request is saved. If the save fails, the view is
        /// shown again with these recomputed flags.
        /// </summary>
        [HttpPost]
        public ActionResult Solicitud(SolicitudTraslado_M modelo)
        {
            try
            {
                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    modelo.PuedeDesistir = proceso.PuedeDesistirPrestacion(modelo.Traslado.CodEstadoPrestacionTraslado);
                    modelo.PuedeEditar = (modelo.Traslado.CodEstadoPrestacionTraslado == 1 || modelo.Traslado.CodEstadoPrestacionTraslado == 5);
                    modelo.PuedeAdjuntar = proceso.PuedeAdjuntarDocumentos(modelo.Traslado.CodEstadoPrestacionTraslado);

                    proceso.GuardarSolicitudPrestacionTraslado(modelo);

                    return RedirectToActionPermanent("ProcesoPrestacion", new { CodPrestacion = modelo.Prestacion.CodPrestacion });
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Finds the certificate linked to the transfer, loads its certification processes, and
        /// redirects to the validation page of the last one in the returned list. This action has
        /// no try/catch, so any exception propagates to the framework.
        /// </summary>
        [HttpGet]
        public ActionResult ConsultarCertificadoTraslado(decimal codPrestacion)
        {
            using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
            {
                PrestacionTraslado_MPE traslado = proceso.SeleccionarTraslado(codPrestacion);

                using (EvbeLio.PP.Proceso.ProcesoCertificacionPrc procesoCertificacion = new EvbeLio.PP.Proceso.ProcesoCertificacionPrc(Motor))
                {
                    var lista = procesoCertificacion.SeleccionarProcesoCertificacion(traslado.CODCERTIFICADO.Value);
                    return Redirect(string.Format("~/Certificacion/ValidacionInformacion/Consultar?codProcesoCertificacion={0}",
                                        lista.LastOrDefault().CODPROCESOCERTIFICACION));
                }
            }
        }

        /// <summary>
        /// Loads the withdrawal form for a benefit, with the reason list offered with a "select"
        /// item.
        /// </summary>
        [HttpGet]
        public ActionResult Desistir(decimal codPrestacion)
        {
            DesistimientoTraslado_M modelo = new DesistimientoTraslado_M();

            try
            {
                this.CargarListaMotivoDesistimiento(false, true);

                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    modelo = proceso.CargarDesistir(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult Desistir(DesistimientoTraslado_M modelo)
        {
            try
            {
                // The reason list is loaded before the withdrawal is processed, so if Desistir
                // throws, the redisplayed form still has its dropdown.
                this.CargarListaMotivoDesistimiento(false, true);

                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    proceso.Desistir(modelo);

                    return RedirectToActionPermanent("ProcesoPrestacion", new { codPrestacion = modelo.CodPrestacion });
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }
        #endregion

        #region Métodos Auxiliares Acciones

        /// <summary>
        /// Returns the documents partial view for a benefit. On error, the message goes to
        /// ViewBag.MensajeError and the partial is rendered with an empty list rather than failing
        /// the page.
        /// </summary>
        public ActionResult CargarDocumentos(decimal codPrestacion)
        {
            List<TrasladoDocumento> lista = new List<TrasladoDocumento>();

            try
            {
                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    lista = proceso.CargarDocumentos(codPrestacion, 0, 0);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = string.Format("Error cargando los documentos: {0}", ex.Message);
            }
            return PartialView("_TrasladoDocumentos", lista);
        }

        /// <summary>
        /// Streams a stored document back to the browser. The file is found on the storage share by
        /// its generated name (NOMBRE) but downloaded under the user's original name
        /// (NOMBREORIGINAL), matching how GuardarDocumento stored it. Errors come back as plain
        /// text content.
        /// </summary>
        public ActionResult CargarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    TrasladoDocumento_MPE documento = proceso.BuscarDocumento(codPrestacion, codTipoDocumento);

                    if (documento == null)
                        throw new ApplicationException(string.Format("No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    Stream documentoStream = nas.DescargarDocumentoPrestacion(codPrestacion,
                                                                            "Traslados",
                                                                            EnumPECarpeta.Empleado,
                                                                            documento.NOMBRE);

                    // The content type is derived from the stored name's extension, so a file
                    // saved as "x.pdf" is served with the type MimeTypes gives for .pdf.
                    var tipoDocumento = MimeTypes.GetContentType(documento.NOMBRE);
                    return File(documentoStream, tipoDocumento, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Uploads the first posted file for the benefit and document type sent in the form fields.
        /// Replies with Codigo 1 on success, or Codigo 0 with Mensaje on any failure, so the client
        /// script checks Codigo instead of the HTTP status.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumento()
        {
            try
            {

                if (Request.Files.Count == 0)
                    return Json(new { Codigo = 0, Mensaje = "No selecciono ningún archivo" });

                string nombreArchivo = "";
                HttpFileCollectionBase uploadedFiles = Request.Files;
                // Only the first file is used; any extra files in the same request are ignored.
                HttpPostedFileBase file = uploadedFiles[0];
                // ContentLength is in bytes, so a file of exactly 5120000 bytes is still accepted,
                // and one byte more is rejected.
                if (file.ContentLength > 5120000) //5 Mb
                    return Json(new { Codigo = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                // Internet Explorer sends the full client path as FileName, so only the part after
                // the last backslash is kept; for example "C:\docs\carta.pdf" becomes "carta.pdf".
                // Other browsers send just the name.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] filess = file.FileName.Split(new char[] { '\\' });
                    nombreArchivo = filess[filess.Length - 1];
                }
                else
                    nombreArchivo = file.FileName;

                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    // Convert.ToDecimal turns a missing form field (null) into 0 but throws on
                    // text that is not a number; that throw lands in the catch and returns Codigo
                    // 0.
                    decimal codPrestacion = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                    // A generated name is used on the storage share while the original name is
                    // kept in the record, so two uploads with the same client file name do not
                    // need to collide on disk.
                    string nombreNASGenerado = proceso.ObtenerNuevoNombreArchivo(nombreArchivo, codPrestacion, codTipoDocumento);

                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    // The file is written to the share before the database record is saved, so a
                    // failed save can leave a stored file with no record pointing to it.
                    nas.CargarDocumentoPrestacion(codPrestacion, "Traslados", EnumPECarpeta.Empleado, file.InputStream, nombreNASGenerado);

                    proceso.GuardarDocumento(codPrestacion, codTipoDocumento, nombreArchivo, nombreNASGenerado, EnumPESharepointCarpeta.Traslados.ToString());
                }

                return Json(new { Codigo = 1 });
            }
            catch (Exception ex)
            {
                // Unlike the other JSON actions, this one logs the exception through
                // UtilHGPrc.EventoCatch before building the error reply.
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "PrestacionBase");
                return Json(new { Codigo = 0, Mensaje = string.Format("Error cargando el documento: {0}", ex.Message) });
            }
        }

        /// <summary>
        /// Deletes a document's record and its stored file, replying with Codigo 1 or Codigo 0 and
        /// the error message.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    // The document is read first because its stored name (NOMBRE) is needed to
                    // delete the file after the record is gone. Reading it also turns a missing
                    // document into a clear ApplicationException.
                    TrasladoDocumento_MPE documento = proceso.BuscarDocumento(codPrestacion, codTipoDocumento);

                    if (documento == null)
                        throw new ApplicationException(string.Format("No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    proceso.EliminarDocumento(codPrestacion, codTipoDocumento);
                    PrestacionDocumentoNasPrc nas = new PrestacionDocumentoNasPrc();
                    nas.EliminarDocumentoPrestacion(codPrestacion, "Traslados", EnumPECarpeta.Empleado, documento.NOMBRE);
                    return Json(new { Codigo = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the partial with the observation history for one document of a benefit. A load
        /// error is shown through ViewBag.MensajeError over an empty list.
        /// </summary>
        public ActionResult CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            List<TrasladoDocumentoObservacion> lista = new List<TrasladoDocumentoObservacion>();

            try
            {
                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    lista = proceso.CargarObservaciones(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = string.Format("No se pudo cargar el documento: {0}", ex.Message);
            }

            return PartialView("_TrasladoDocumentoObsDet", lista);
        }

        /// <summary>
        /// Inserts an observation bound from the posted form and replies with Codigo 1, or Codigo 0
        /// with the exception message.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservaciones(TrasladoDocumentoObservacion modelo)
        {
            try
            {
                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    proceso.InsertarObservaciones(modelo);
                    return Json(new { Codigo = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Returns the observation entry partial for a document; if loading fails, the partial gets
        /// a new empty TrasladoDocumentoObservacion.
        /// </summary>
        public ActionResult MostrarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            TrasladoDocumentoObservacion modelo = new TrasladoDocumentoObservacion();

            try
            {
                using (TrasladoAportePrc proceso = new TrasladoAportePrc(Motor))
                {
                    modelo = proceso.CargarObservacionesBase(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = string.Format("No se pudo cargar el documento: {0}", ex.Message);
            }

            return PartialView("_TrasladoDocumentoObs", modelo);
        }

        /// <summary>
        /// Reuses the ViewBag loader and sends the sub-type list it stores as JSON, so a parent
        /// dropdown can refill the sub-type dropdown through a GET call.
        /// </summary>
        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            this.CargarListaTipoPrestacion(codTipoPrestacionPadre, false, true);

            return Json(ViewBag.ListaSubTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        #endregion


        #region Métodos Auxiliares Carga Entidades

        /// <summary>
        /// Loads the top-level benefit types by passing -1 where CargarListaTipoPrestacion passes a
        /// real parent code. The two flags add an "all" or a "select" item to the list.
        /// </summary>
        private void CargarListaTipoPrestacionPadre(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                LsSel lista = proceso.CargarListaTipoPrestacionTraslado(-1, "", agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaTipoPrestacion = this.DataSourceASelectList(lista.DataSource);
            }
        }

        /// <summary>
        /// Stores its result under ListaSubTipoPrestacion rather than ListaTipoPrestacion, so both
        /// lists can sit in ViewBag at the same time.
        /// </summary>
        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre, bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                LsSel lista = proceso.CargarListaTipoPrestacionTraslado(codTipoPrestacionPadre, "", agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaSubTipoPrestacion = this.DataSourceASelectList(lista.DataSource);
            }
        }

        private void CargarListaTipoTramite(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                LsSel lista = proceso.CargarListaTipoTramiteTraslado(agregarItemTodo, agregarItemSeleccionar, false);
                ViewBag.ListaTipoTramite = this.DataSourceASelectList(lista.DataSource);
            }
        }

        /// <summary>
        /// Wraps the bond transfer check for an employee and entity, always passing true as the
        /// third argument.
        /// </summary>
        private bool ValidacionBonosTraslado(decimal codEmpleado, decimal codEntidad)
        {
            using (BonoTrasladoGeneralPrc proceso = new BonoTrasladoGeneralPrc(Motor))
            {
                bool Validacion = proceso.ValidacionBonosTraslado(codEmpleado, codEntidad, true);

                return Validacion;
            }
        }

        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                // The document type list is limited to the ids 1 through 12, passed as one
                // comma-separated string; a type outside these ids will not appear in the
                // dropdown.
                string filtroIds = "1,2,3,4,5,6,7,8,9,10,11,12";
                LsSel lista = proceso.CargarListaTipoDocumento(filtroIds, false, true, false);

                ViewBag.ListaTipoDocumento = this.DataSourceASelectList(lista.DataSource);
            }
        }

        /// <summary>
        /// Fills ViewBag.ListaMotivoDesistimiento for the withdrawal form; both Desistir actions
        /// call it with a "select" item and no "all" item.
        /// </summary>
        private void CargarListaMotivoDesistimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc proceso = new ClasesGeneralesPrc(Motor))
            {
                LsSel lista = proceso.CargarListaMotivoDesistimiento(agregarItemTodo, agregarItemSeleccionar, false);

                ViewBag.ListaMotivoDesistimiento = this.DataSourceASelectList(lista.DataSource);
            }
        }
        #endregion
    }
}
