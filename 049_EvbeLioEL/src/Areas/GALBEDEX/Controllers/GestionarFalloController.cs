/*
 * Handles the "fallo" screens and document actions for an economic benefit. Editar and Consultar
 * build a GestionarFalloViewModel through GestionarFalloPrc, and Editar's POST also saves it. The
 * document actions upload, download, list and delete files, and attach observations, through
 * PrestacionDocumentoPrc. Every action opens its process object with the base controller's Motor
 * inside a using block. Errors do not escape: they become Mensajes, a JSON result of 0, text
 * content or ViewBag.MensajeError. Full-page actions call CargarListas first so the dropdowns they
 * render exist in ViewBag.
 */
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using GestionarFalloViewModel = FendaNo.Modelo.PE.TO.GestionarFalloViewModel_TO;
using PrestacionDocumentoFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoFallo_MPE_TO;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using TipoFallo_MPE = FendaNo.Modelo.PE.TO.TipoFallo_MPE_TO;
using TipoSolicitante_MPE = FendaNo.Modelo.PE.TipoSolicitante_MPE;

using MimeTypes = FendaNo.Comun.MimeTypes;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class GestionarFalloController : PrestacionBaseController
    {

        /// <summary>
        /// Loads the edit screen for one process code; if anything throws, the empty view model
        /// created here is rendered together with the messages.
        /// </summary>
        public ActionResult Editar(decimal codProcesoPrestacion)
        {
            GestionarFalloViewModel gestionarFallo = new GestionarFalloViewModel();
            try
            {
                // Runs before the load, so a failure in CargarHistoriaLaboral still leaves the
                // dropdowns filled; if a list loader throws, the history load is skipped entirely.
                CargarListas();

                using (var gestionarFalloPrc = new GestionarFalloPrc(Motor))
                {
                    gestionarFallo = gestionarFalloPrc.CargarHistoriaLaboral(codProcesoPrestacion);
                }
            }
            catch (ApplicationException e)
            {
                // ApplicationException is shown as a warning through Mensajes; it must be caught
                // before Exception because it derives from it, otherwise this branch would never
                // run.
                Mensajes.Agregar(e.Message, Tipo: ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            return View(gestionarFallo);
        }

        /// <summary>
        /// Posted edit: reloads the history into the submitted model, saves, then redirects; on any
        /// failure the view is shown again with the model as it stood when the exception occurred.
        /// </summary>
        [HttpPost]
        public ActionResult Editar(GestionarFalloViewModel gestionarFallo)
        {
            try
            {
                CargarListas();

                using (var gestionarFalloPrc = new GestionarFalloPrc(Motor))
                {
                    // The returned model replaces the posted one, so GuardarGestionarFallo saves
                    // what CargarHistoriaLaboral hands back, not the raw form data.
                    gestionarFallo = gestionarFalloPrc.CargarHistoriaLaboral(gestionarFallo);
                    gestionarFalloPrc.GuardarGestionarFallo(gestionarFallo);

                    // RedirectToActionPermanent answers with a 301, and the benefit code for the
                    // route comes from the reloaded model.
                    return RedirectToActionPermanent("ProcesoPrestacion", "ProcesoPrestacion", new { codPrestacionEconomica = gestionarFallo.CodPrestacionEconomica });
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, Tipo: ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            return View(gestionarFallo);
        }

        /// <summary>
        /// Read-only counterpart of Editar, keyed by benefit code instead of process code and
        /// loaded through CargarFallo.
        /// </summary>
        public ActionResult Consultar(decimal codPrestacionEconomica)
        {
            GestionarFalloViewModel gestionarFallo = new GestionarFalloViewModel();
            try
            {
                CargarListas();

                using (var gestionarFalloPrc = new GestionarFalloPrc(Motor))
                {
                    gestionarFallo = gestionarFalloPrc.CargarFallo(codPrestacionEconomica);
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, Tipo: ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            return View(gestionarFallo);
        }

        /// <summary>
        /// Returns the NURF number and date as JSON; the date is formatted with ToShortDateString,
        /// so its format follows the server's current culture.
        /// </summary>
        [HttpPost]
        public ActionResult ObtenerRadicacion(string codPrestacionEconomica)
        {
            try
            {
                using (var gestionarFalloPrc = new GestionarFalloPrc(Motor))
                {
                    // Convert.ToDecimal turns a null string into 0 and throws FormatException on
                    // non-numeric text, which the catch below turns into a JSON reply.
                    PrestacionEconomica_MPE prestacionEconomica = gestionarFalloPrc.SeleccionarPrestacionEconomica(Convert.ToDecimal(codPrestacionEconomica));
                    string NUMERO_NURF = prestacionEconomica.NUMERONURF;
                    // Value throws InvalidOperationException when FECHANURF is null, and that
                    // error also goes to the catch.
                    DateTime FECHA_NURF = prestacionEconomica.FECHANURF.Value;
                    return Json(new
                    {
                        NUMERO_NURF,
                        FECHA_NURF = FECHA_NURF.ToShortDateString()
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // The error reply puts the message in NUMERO_NURF and leaves out FECHA_NURF, so
                // callers can tell a failure only by the missing date.
                return Json(new { NUMERO_NURF = ex.Message });
            }
        }

        /// <summary>
        /// Renders the document list partial; on failure it renders an empty list with
        /// ViewBag.MensajeError set.
        /// </summary>
        public ActionResult CargarDocumentosFallo(decimal codPrestacionEconomica)
        {
            List<PrestacionDocumento> documentos = new List<PrestacionDocumento>();
            try
            {
                using (var prestacionDocPrc = new PrestacionDocumentoPrc(Motor))
                {
                    documentos = prestacionDocPrc.CargarDocumentosFallo(codPrestacionEconomica);
                }
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = $"Error cargando los documentos: {e.Message}";
            }

            return PartialView("_PrestacionDocumentosFallo", documentos);
        }

        /// <summary>
        /// Streams a stored document. The MIME type is worked out from the stored NOMBRE, while the
        /// browser is offered NOMBREORIGINAL as the download name.
        /// </summary>
        public ActionResult CargarDocumentoFalloSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                using (var prestacionPrc = new PrestacionDocumentoPrc(Motor))
                {
                    PrestacionDocumentoFallo_MPE documento = prestacionPrc.SeleccionarFallo(codPrestacionEconomica, codTipoDocumento);
                    var archivo = prestacionPrc.CargarDocumentoFalloSP(codPrestacionEconomica, codTipoDocumento);
                    string contentType = MimeTypes.GetContentType(documento.NOMBRE);

                    return File(archivo, contentType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception e)
            {
                // Errors come back as plain text content rather than a file, so the caller
                // receives a normal response carrying the message.
                return Content($"Error: {e.Message}");
            }
        }

        /// <summary>
        /// Upload endpoint. It reads only the first posted file, and the benefit and document type
        /// codes come from the form fields CodPrestacionEconomica and CodTipoDocumento.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoFalloSP()
        {
            try
            {
                // With no file posted it returns result 0 and a message, before anything is
                // stored.
                if (Request.Files.Count == 0)
                    return Json(new { result = 0, msg = "No selecciono ningún archivo" });

                string filename;
                var fileContent = Request.Files[0];

                // Internet Explorer can send the full client path, so only the part after the last
                // backslash is kept: "C:\docs\fallo.pdf" becomes "fallo.pdf". Other browsers'
                // names are used unchanged.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testfiles = fileContent.FileName.Split(new char[] { '\\' });
                    filename = testfiles[testfiles.Length - 1];
                }
                else
                {
                    filename = fileContent.FileName;
                }

                using (var prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    decimal codPrestacionEconomica = Convert.ToDecimal(Request.Form["CodPrestacionEconomica"]);
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                    // The stored name comes from ObtenerNuevoNombreArchivo; the client filename is
                    // kept separately and recorded alongside it.
                    string fileSave = prestacionDocumentoPrc.ObtenerNuevoNombreArchivo(filename, codPrestacionEconomica, codTipoDocumento);

                    // The file is written to the RadicacionPrestacion folder first, and the record
                    // is inserted only after that call returns. The folder is recorded by the
                    // enum's ToString name.
                    prestacionDocumentoPrc.InsertarDocumentoSP(codPrestacionEconomica, EnumPESharepointCarpeta.RadicacionPrestacion, fileSave, fileContent.InputStream);
                    prestacionDocumentoPrc.InsertarFallo(codPrestacionEconomica, codTipoDocumento, filename, fileSave, EnumPESharepointCarpeta.RadicacionPrestacion.ToString());
                }

                return Json(new { result = 1 });
            }
            catch (Exception e)
            {
                return Json(new { result = 0, msg = e.Message });
            }
        }

        /// <summary>
        /// Deletes the stored file first and then its record; both replies allow GET.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarDocumentoFalloSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                using (var prestacionPrc = new PrestacionDocumentoPrc(Motor))
                {
                    prestacionPrc.EliminarDocumentoFalloSP(codPrestacionEconomica, codTipoDocumento);
                    prestacionPrc.EliminarFallo(codPrestacionEconomica, codTipoDocumento);
                    return Json(new { result = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { result = 0, msg = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Loads the document with its observations into the _PrestacionDocumentoObs partial; on
        /// failure the empty object created here is rendered with the error message.
        /// </summary>
        public ActionResult MostrarDocumento(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones documento = new PrestacionDocumentoObservaciones();
            try
            {
                using (var prestacionPrc = new PrestacionDocumentoPrc(Motor))
                {
                    documento = prestacionPrc.CargarDocumentoFallo(codPrestacionEconomica, codTipoDocumento);
                }
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = $"No se pudo cargar el documento: {e.Message}";
            }

            return PartialView("_PrestacionDocumentoObs", documento);
        }

        /// <summary>
        /// Same load and same partial as MostrarDocumento, reached under a different action name.
        /// </summary>
        public ActionResult MostrarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones documento = new PrestacionDocumentoObservaciones();
            try
            {
                using (var prestacionPrc = new PrestacionDocumentoPrc(Motor))
                {
                    documento = prestacionPrc.CargarDocumentoFallo(codPrestacionEconomica, codTipoDocumento);
                }
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = $"No se pudo cargar el documento: {e.Message}";
            }

            return PartialView("_PrestacionDocumentoObs", documento);
        }

        /// <summary>
        /// Inserts the model-bound observation and replies with result 1, or result 0 and the
        /// exception message.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservaciones(DocumentoObservacion documentoObservacion)
        {
            try
            {
                using (var prestacionDocPrc = new PrestacionDocumentoPrc(Motor))
                {
                    prestacionDocPrc.InsertarObservaciones(documentoObservacion);
                    return Json(new { result = 1 });
                }
            }
            catch (Exception e)
            {
                return Json(new { result = 0, msg = e.Message });
            }
        }

        /// <summary>
        /// Loads the same data as MostrarDocumento but passes only its Observaciones collection to
        /// the _PrestacionDocumentoObsDet partial.
        /// </summary>
        public ActionResult CargarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones documento = new PrestacionDocumentoObservaciones();
            try
            {
                using (var prestacionPrc = new PrestacionDocumentoPrc(Motor))
                {
                    documento = prestacionPrc.CargarDocumentoFallo(codPrestacionEconomica, codTipoDocumento);
                }
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = $"No se pudo cargar el documento: {e.Message}";
            }

            return PartialView("_PrestacionDocumentoObsDet", documento.Observaciones);
        }

        /// <summary>
        /// agregarItemSeleccionar is passed as the middle flag of CargarListaTipoDocumento; the
        /// first and third flags are fixed at false.
        /// </summary>
        private void CargarListaTipoDocumento(bool agregarItemSeleccionar = false)
        {
            using (var clasesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lstSel = clasesPrc.CargarListaTipoDocumento(false, agregarItemSeleccionar, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lstSel.DataSource);
            }
        }

        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = false)
        {
            using (var clasesPrc = new ClasesGeneralesPrc(Motor))
            {
                var lstSel = clasesPrc.CargarListaTipoCuenta(false, agregarItemSeleccionar, false);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(lstSel.DataSource);
            }
        }
        /// <summary>
        /// Lists previous radications for the current CodEmpleado, keyed by benefit code and
        /// showing the NURF number after a "(Seleccionar)" entry.
        /// </summary>
        private void CargarListaRadicacionPrevia()
        {
            using (var gestionarFalloPrc = new GestionarFalloPrc(Motor))
            {
                List<PrestacionEconomica_MPE> lstRad = gestionarFalloPrc.CargarListaRadicacionPrevia(CodEmpleado);
                // ToDictionary throws on a repeated CODPRESTACIONECONOMICA, and calling ToString
                // on a null NUMERONURF throws too. Either error aborts CargarListas.
                Dictionary<string, string> dctRad = lstRad.ToDictionary(x => x.CODPRESTACIONECONOMICA.ToString(), x => x.NUMERONURF.ToString());
                ViewBag.ListaRadicacionPrevia = DataSourceASelectList(dctRad, "(Seleccionar)");
            }
        }

        private void CargarListaTipoSolicitante()
        {
            using (var gestionarFalloPrc = new GestionarFalloPrc(Motor))
            {
                List<TipoSolicitante_MPE> lstTipSol = gestionarFalloPrc.CargarListaTipoSolicitante();
                Dictionary<string, string> dctTipSol = lstTipSol.ToDictionary(x => x.CODTIPOSOLICITANTE.ToString(), x => x.TIPOSOLICITANTE.ToString());
                ViewBag.ListaTipoSolicitante = DataSourceASelectList(dctTipSol, "(Seleccionar)");
            }
        }

        private void CargarListaTipoFallo()
        {
            using (var gestionarFalloPrc = new GestionarFalloPrc(Motor))
            {
                List<TipoFallo_MPE> lstTipFal = gestionarFalloPrc.CargarListaTipoFallo();
                Dictionary<string, string> dctTipFal = lstTipFal.ToDictionary(x => x.CODTIPOFALLO.ToString(), x => x.TIPOFALLO.ToString());
                ViewBag.ListaTipoFallo = DataSourceASelectList(dctTipFal, "(Seleccionar)");
            }
        }

        /// <summary>
        /// Fixed Si/No list whose first entry has an empty value. The agregarItemSeleccionar
        /// parameter is not read, so the "&lt;Seleccionar&gt;" item is always included.
        /// </summary>
        private void CargarListaDependenciaEconomica(bool agregarItemSeleccionar = false)
        {
            List<SelectListItem> lstSel = new List<SelectListItem>()
            {
                new SelectListItem() {Text = "<Seleccionar>", Value = ""},
                new SelectListItem() {Text = "Si", Value = "S"},
                new SelectListItem() {Text = "No", Value = "N"}
            };
            ViewBag.ListaDependenciaEconomica = lstSel;
        }

        private void CargarListaParentesco()
        {
            // Uses the ClasesGeneralesPrc from the EvbeLio.PP.Proceso namespace rather than the
            // one the other list loaders use, and always passes true as the middle flag.
            using (var clasesPrc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                var lstSel = clasesPrc.CargarListaParentesco(false, true, false);
                ViewBag.ListaParentesco = DataSourceASelectList(lstSel.DataSource);
            }
        }

        /// <summary>
        /// Fills every dropdown the fallo views read from ViewBag. The loaders run in sequence, so
        /// an exception in one skips the rest and is handled by the calling action's catch.
        /// </summary>
        private void CargarListas()
        {
            CargarListaRadicacionPrevia();
            CargarListaTipoSolicitante();
            CargarListaTipoFallo();
            CargarListaTipoDocumento(true);
            CargarListaTipoCuenta(true);
            CargarListaDependenciaEconomica(true);
            CargarListaParentesco();
        }
    }
}
