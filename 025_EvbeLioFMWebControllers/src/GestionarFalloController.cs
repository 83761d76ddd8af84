/*
 * Serves the screens and AJAX calls for reviewing the fallo attached to a prestación económica.
 * GET actions load a GestionarFalloViewModel and fill ViewBag dropdowns. The Editar POST hands the
 * decision to SolicitudPrestacionCesantiasPrc. The remaining actions upload, download and delete
 * fallo documents and read or update their observations and validity flag. Each action opens its
 * own process object over the shared Motor inside a using block. Failures become page messages,
 * ViewBag.MensajeError, or JSON with Codigo 0 and MensajeError; Codigo 1 means success.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.FM.Web.Controllers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using GestionarFalloViewModel = FendaNo.Modelo.PE.TO.GestionarFalloViewModel_TO;
using PrestacionDocumentoFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoFallo_MPE_TO;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using TipoFallo_MPE = FendaNo.Modelo.PE.TO.TipoFallo_MPE_TO;
using TipoSolicitante_MPE = FendaNo.Modelo.PE.TipoSolicitante_MPE;
using MimeTypes = FendaNo.Comun.MimeTypes;

namespace EvbeLio.FM.Web.Controllers
{
    public class GestionarFalloController : FMBaseController
    {
        /// <summary>
        /// Runs for every action in this controller: the base filter logic first, then
        /// NoImplementaNavegacion.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            base.NoImplementaNavegacion();
        }

        #region Metodos principales
        /// <summary>
        /// Read-only load of the fallo. If any step throws, the view still renders with whatever
        /// Gestion holds at that point, which is the empty model when CargarFallo itself fails.
        /// </summary>
        public ActionResult Consultar(decimal codPrestacionEconomica)
        {
            GestionarFalloViewModel Gestion = new GestionarFalloViewModel();

            try
            {
                // Fills every dropdown before the fallo is known, so the radicación list is first
                // built for employee 0. A failure later in the action still leaves the other lists
                // available to the view.
                CargarListas(0M);

                using (var _GestionarFalloProcess = new GestionarFalloPrc(Motor))
                {

                    Gestion = _GestionarFalloProcess.CargarFallo(codPrestacionEconomica);

                    // Rebuilds ViewBag.ListaRadicacionPrevia for the fallo's own employee,
                    // replacing the employee-0 list set by CargarListas.
                    CargarListaRadicacionPrevia(Gestion.CodEmpleado);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException is shown as an informational message, while any other
                // exception goes through MostrarMensajes(ex). The more specific catch must stay
                // first, or the general one would make it unreachable.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informacion, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(Gestion);
        }

        /// <summary>
        /// Same load as Consultar, plus the ViewBag.Editar flag that tells the view whether the
        /// fallo may be changed.
        /// </summary>
        public ActionResult Editar(decimal codPrestacionEconomica)
        {

            GestionarFalloViewModel Gestion = new GestionarFalloViewModel();

            try
            {
                CargarListas(0M);

                using (var _GestionarFalloProcess = new GestionarFalloPrc(Motor))
                {
                    Gestion = _GestionarFalloProcess.CargarFallo(codPrestacionEconomica);

                    // Only state 25 gives "S". Any other CodEstadoPrestacion, including a default
                    // 0 left by a failed load, gives "N".
                    ViewBag.Editar = Gestion.CodEstadoPrestacion != 25 ? "N" : "S";
                    CargarListaRadicacionPrevia(Gestion.CodEmpleado);
                }

            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informacion, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(Gestion);
        }

        /// <summary>
        /// Receives the edited model together with the raw aceptar and devolver strings from the
        /// form, and passes all three unchanged to AprobarSolicitudPrestacion.
        /// </summary>
        [HttpPost]
        public ActionResult Editar(GestionarFalloViewModel gestionarfallo, string aceptar, string devolver)
        {
            try
            {
                CargarListas(0M);

                using (var _Process = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    // Recomputed from the posted CodEstadoPrestacion with the same rule as the GET
                    // action: 25 gives "S".
                    ViewBag.Editar = gestionarfallo.CodEstadoPrestacion != 25 ? "N" : "S";
                    _Process.AprobarSolicitudPrestacion(gestionarfallo, aceptar, devolver);
                    // The success message is queued only after AprobarSolicitudPrestacion returns
                    // without throwing.
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);

                    // Sends a permanent (301) redirect to ValidacionDocumental/Filtro. The id
                    // comes from TempData["IDMM"], and reading it marks the entry for removal at
                    // the end of the request. IDCillSitua is fixed to "I".
                    return RedirectToActionPermanent("Filtro", "ValidacionDocumental", new { id = TempData["IDMM"], IDCillSitua = "I" });
                }

            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informacion, null);
                MostrarMensajes(Mensajes);
                // On any failure the user is sent back to the read-only Consultar page for the
                // same prestación, carrying the queued messages.
                return RedirectToAction("Consultar", new { codPrestacionEconomica = gestionarfallo.CodPrestacionEconomica });
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                return RedirectToAction("Consultar", new { codPrestacionEconomica = gestionarfallo.CodPrestacionEconomica });
            }

        }

        /// <summary>
        /// Returns the filing number and date of one prestación as JSON. Convert.ToDecimal turns a
        /// null id into 0 and throws FormatException for non-numeric text. A null FECHANURF makes
        /// .Value throw. Every exception ends up as { error = message }.
        /// </summary>
        [HttpPost]
        public ActionResult ObtenerRadicacion(string codPrestacionEconomica)
        {
            try
            {
                using (var _Process = new GestionarFalloPrc(Motor))
                {
                    var radicacion = _Process.SeleccionarPrestacionEconomica(Convert.ToDecimal(codPrestacionEconomica));

                    // ToShortDateString formats with the server's current culture.
                    return Json(new { numero = radicacion.NUMERONURF, fecha = radicacion.FECHANURF.Value.ToShortDateString() }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { error = ex.Message });
            }
        }

        #endregion

        #region Carga de documentos

        /// <summary>
        /// Renders the document list partial. On error the partial gets an empty list and the
        /// reason in ViewBag.MensajeError.
        /// </summary>
        public ActionResult CargarDocumentosFallo(decimal codPrestacionEconomica)
        {
            List<PrestacionDocumento> documentos = new List<PrestacionDocumento>();

            try
            {
                using (var process = new PrestacionDocumentoPrc(Motor))
                {
                    documentos = process.CargarDocumentosFallo(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }


            return PartialView("_PrestacionDocumentosFallo", documentos);
        }

        /// <summary>
        /// Streams one stored fallo document back to the browser. The metadata is read first
        /// because it supplies both names. The content type is derived from the stored NOMBRE, and
        /// the browser receives NOMBREORIGINAL as the download name. Any exception returns plain
        /// text prefixed with "Error: ".
        /// </summary>
        public ActionResult CargarDocumentoFalloSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                using (var prcDoc = new PrestacionDocumentoPrc(Motor))
                {
                    PrestacionDocumentoFallo_MPE documento = prcDoc.SeleccionarFallo(codPrestacionEconomica, codTipoDocumento);

                    Stream stream = prcDoc.CargarDocumentoFalloSP(codPrestacionEconomica, codTipoDocumento);

                    string contentType = MimeTypes.GetContentType(documento.NOMBRE);

                    return File(stream, contentType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Takes the uploaded file plus the CodPrestacionEconomica and CodTipoDocumento form
        /// fields. Only the first file in the request is used.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoFalloSP()
        {
            try
            {
                if (Request.Files.Count == 0)
                    return Json(new { Codigo = 0, MensajeError = "No selecciono ningún archivo" });

                string tmpNombreArchivo = "";

                HttpFileCollectionBase files = Request.Files;
                HttpPostedFileBase file = files[0];

                // These browser names send the full client path. Splitting on backslashes and
                // keeping the last segment reduces "C:\docs\fallo.pdf" to "fallo.pdf". Other
                // browsers' names are kept as sent.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testfiles = file.FileName.Split(new char[] { '\\' });
                    tmpNombreArchivo = testfiles[testfiles.Length - 1];
                }
                else
                {
                    tmpNombreArchivo = file.FileName;
                }


                using (var prcDoc = new PrestacionDocumentoPrc(Motor))
                {
                    // A missing form field reads as null, which Convert.ToDecimal turns into 0.
                    // Non-numeric text throws and is reported as Codigo 0.
                    decimal codPrestacion = Convert.ToDecimal(Request.Form["CodPrestacionEconomica"]);
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                    // The process supplies the stored name; tmpNombreArchivo is kept as the
                    // original name.
                    string newNombreArchivo = prcDoc.ObtenerNuevoNombreArchivo(tmpNombreArchivo, codPrestacion, codTipoDocumento);

                    // The file content is written under the new name in the FM folder before the
                    // database record exists.
                    prcDoc.InsertarDocumentoSP(codPrestacion, EnumPESharepointCarpeta.FM, newNombreArchivo, file.InputStream);
                    // Records both the original and the stored names, with the folder saved as the
                    // enum's name string "FM".
                    prcDoc.InsertarFallo(codPrestacion, codTipoDocumento, tmpNombreArchivo, newNombreArchivo, EnumPESharepointCarpeta.FM.ToString());
                }


                return Json(new { Codigo = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, MensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Removes the stored file first and then its record, both keyed by prestación and document
        /// type.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarDocumentoFalloSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                using (var prcDoc = new PrestacionDocumentoPrc(Motor))
                {
                    prcDoc.EliminarDocumentoFalloSP(codPrestacionEconomica, codTipoDocumento);
                    prcDoc.EliminarFallo(codPrestacionEconomica, codTipoDocumento);
                    return Json(new { Codigo = 1 }, JsonRequestBehavior.AllowGet);
                }

            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, MensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion Carga de documentos

        #region Metodos observaciones

        /// <summary>
        /// Loads the fallo document together with its observations into the _PrestacionDocumentoObs
        /// partial. On error an empty object is rendered with ViewBag.MensajeError set.
        /// </summary>
        public ActionResult MostrarDocumento(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones obj = new PrestacionDocumentoObservaciones();
            try
            {
                using (var process = new PrestacionDocumentoPrc(Motor))
                {
                    obj = process.CargarDocumentoFallo(codPrestacionEconomica, codTipoDocumento);

                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_PrestacionDocumentoObs", obj);
        }

        /// <summary>
        /// Performs exactly the same load and renders the same partial as MostrarDocumento.
        /// </summary>
        public ActionResult MostrarObservacionesFallo(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones obj = new PrestacionDocumentoObservaciones();
            try
            {
                using (var process = new PrestacionDocumentoPrc(Motor))
                {
                    obj = process.CargarDocumentoFallo(codPrestacionEconomica, codTipoDocumento);

                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_PrestacionDocumentoObs", obj);
        }

        /// <summary>
        /// The model binder builds documentoObservacion from the posted form fields. The outcome is
        /// reported only through Codigo.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservaciones(DocumentoObservacion documentoObservacion)
        {
            try
            {
                using (var process = new PrestacionDocumentoPrc(Motor))
                {
                    process.InsertarObservaciones(documentoObservacion);
                    return Json(new { Codigo = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, MensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Renders just the Observaciones collection of the loaded document into the detail partial
        /// _PrestacionDocumentoObsDet.
        /// </summary>
        public ActionResult CargarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones obj = new PrestacionDocumentoObservaciones();
            try
            {
                using (var process = new PrestacionDocumentoPrc(Motor))
                {
                    obj = process.CargarDocumentoFallo(codPrestacionEconomica, codTipoDocumento);
                }

            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_PrestacionDocumentoObsDet", obj.Observaciones);
        }

        /// <summary>
        /// esValido is forwarded as the raw string the client posted. No conversion or check
        /// happens here.
        /// </summary>
        [HttpPost]
        public JsonResult ActualizarDocumentoFallo(decimal codPrestacionEconomica, decimal codTipoDocumento, string esValido)
        {
            try
            {
                using (var process = new PrestacionDocumentoPrc(Motor))
                {
                    process.ActualizarEsValidoFallo(codPrestacionEconomica, codTipoDocumento, esValido);
                    return Json(new { Codigo = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Codigo = 0, MensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }


        #endregion Metodos observaciones

        #region tablas generales 

        /// <summary>
        /// agregarItemSeleccionar is forwarded as the second argument, and the first and third are
        /// fixed to false. The result is converted for the view through DataSourceASelectList.
        /// </summary>
        private void CargarListaTipoDocumento(bool agregarItemSeleccionar = false)
        {
            using (var _Process = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = _Process.CargarListaTipoDocumento(false, agregarItemSeleccionar, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsSel.DataSource);
            }
        }

        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = false)
        {
            using (var _Process = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = _Process.CargarListaTipoCuenta(false, agregarItemSeleccionar, false);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(lsSel.DataSource);
            }

        }
        /// <summary>
        /// Builds the list of the employee's earlier prestaciones, with the prestación code as
        /// value and NUMERONURF as text. ToDictionary throws ArgumentException if two rows share a
        /// CODPRESTACIONECONOMICA.
        /// </summary>
        private void CargarListaRadicacionPrevia(decimal codEmpleado)
        {
            using (GestionarFalloPrc _GestionarFalloProcess = new GestionarFalloPrc(Motor))
            {
                List<PrestacionEconomica_MPE> RadicacionPrevia = _GestionarFalloProcess.CargarListaRadicacionPrevia(codEmpleado);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic = RadicacionPrevia.ToDictionary(x => x.CODPRESTACIONECONOMICA.ToString(), x => x.NUMERONURF.ToString());
                // "(Seleccionar)" is passed to DataSourceASelectList together with the dictionary.
                ViewBag.ListaRadicacionPrevia = DataSourceASelectList(dic, "(Seleccionar)");
            }

        }
        private void CargarListaTipoSolicitante()
        {
            using (EvbeLio.PE.Proceso.GestionarFalloPrc _GestionarFalloProcess = new EvbeLio.PE.Proceso.GestionarFalloPrc(Motor))
            {
                List<TipoSolicitante_MPE> TipoSolicitante = _GestionarFalloProcess.CargarListaTipoSolicitante();
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Keys are CODTIPOSOLICITANTE as text, so a repeated code makes ToDictionary
                // throw.
                dic = TipoSolicitante.ToDictionary(x => x.CODTIPOSOLICITANTE.ToString(), x => x.TIPOSOLICITANTE.ToString());
                ViewBag.ListaTipoSolicitante = DataSourceASelectList(dic, "(Seleccionar)");
            }
        }

        private void CargarListaDependenciaEconomica(bool agregarItemSeleccionar = false)
        {
            // A fixed list whose placeholder has an empty Value, so leaving it selected posts an
            // empty string rather than "S" or "N".
            List<SelectListItem> lista = new List<SelectListItem>(){
                    new SelectListItem() { Text = "<Seleccionar>", Value ="" },
                    new SelectListItem() { Text = "Si", Value ="S" },
                    new SelectListItem() { Text = "No", Value ="N" },
                };

            ViewBag.ListaDependenciaEconomica = lista;
        }

        private void CargarListaParentesco()
        {
            // Uses the ClasesGeneralesPrc from EvbeLio.PP.Proceso, not the one resolved by the
            // file's using directives, and asks for the list with its second argument set to true.
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc _ClasesGeneralesProcess = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                LsSel _lParentesco = _ClasesGeneralesProcess.CargarListaParentesco(false, true, false);
                ViewBag.ListaParentesco = DataSourceASelectList(_lParentesco.DataSource);
            }
        }
        private void CargarListaTipoFallo()
        {
            using (EvbeLio.PE.Proceso.GestionarFalloPrc _GestionarFalloProcess = new EvbeLio.PE.Proceso.GestionarFalloPrc(Motor))
            {
                List<TipoFallo_MPE> TipoFallo = _GestionarFalloProcess.CargarListaTipoFallo();
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Keys are CODTIPOFALLO as text, so a repeated code makes ToDictionary throw.
                dic = TipoFallo.ToDictionary(x => x.CODTIPOFALLO.ToString(), x => x.TIPOFALLO.ToString());
                ViewBag.ListaTipoFallo = DataSourceASelectList(dic, "(Seleccionar)");
            }
        }

        /// <summary>
        /// Fills seven ViewBag lists in sequence, each through its own process instance.
        /// codEmpleado affects only the radicación list. An exception in any helper skips the
        /// helpers after it and propagates to the calling action's catch blocks.
        /// </summary>
        private void CargarListas(decimal codEmpleado)
        {
            CargarListaRadicacionPrevia(codEmpleado);
            CargarListaTipoSolicitante();
            CargarListaTipoDocumento(true);
            CargarListaTipoCuenta(true);
            CargarListaDependenciaEconomica(true);
            CargarListaParentesco();
            CargarListaTipoFallo();
        }
        #endregion

    }
}
