/*
 * Serves the screens and JSON endpoints for a prestación's acts: the act editor, recurso and
 * peticion views, saving, approving or returning a peticion, and uploading, listing, downloading
 * and deleting "other documents". Each action opens a short-lived PrestacionActoPrc or
 * PrestacionDocumentoPrc over the shared Motor inside a using block. File bytes go through
 * PrestacionDocumentoNasPrc, addressed by the prestación code, an EnumPECarpeta folder and a
 * stored file name. View actions report ApplicationException text as an error message and other
 * exceptions through MostrarMensajes, then render whatever model they hold. JSON actions answer
 * result 1, or result 0 with a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using PrestacionOtroDocumentoViewModel = FendaNo.Modelo.PE.TO.PrestacionOtroDocumentoViewModel_TO;
using PrestacionPeticionViewModel = FendaNo.Modelo.PE.TO.PrestacionPeticionViewModel_TO;
using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionActoConsultarViewModel = FendaNo.Modelo.PE.TO.PrestacionActoConsultarViewModel_TO;
using PrestacionActoEditarViewModel = FendaNo.Modelo.PE.TO.PrestacionActoEditarViewModel_TO;
using PrestacionActo_MPE = FendaNo.Modelo.PE.PEParticular.PrestacionActo_MPE;
using PrestacionOtroDocumento_MPE = FendaNo.Modelo.Particular.PE.PrestacionOtroDocumento_MPE;
using PrestacionRecursoViewModel = FendaNo.Modelo.PE.TO.PrestacionRecursoViewModel_TO;
using PrestacionRecurso_MPE = FendaNo.Modelo.PE.TO.PrestacionRecurso_MPE_TO;

namespace EvbeLio.PE.Web.Controllers
{
    public class PrestacionActoController : PEBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The base handler runs first, so the button setup below is applied after it for every
            // action of this controller.
            base.OnActionExecuting(filterContext);
            // Runs before every action, so all views rendered here share this button
            // configuration.
            ConfigurarBotones(false, false, false, false, true);
        }

        public ActionResult Editar(decimal codPrestacionEconomica)
        {
            // Starts from an empty model so the view still receives a non-null model when loading
            // throws.
            PrestacionActoEditarViewModel _prestacionActo = new PrestacionActoEditarViewModel();
            try
            {
                using (PrestacionActoPrc _prc = new PrestacionActoPrc(Motor))
                {
                    _prestacionActo = _prc.CargarPrestacionActo(codPrestacionEconomica);

                    // The loaded model's CodEstadoActo is forced to 1 before rendering. If the
                    // load throws, the empty model keeps its default value.
                    _prestacionActo.CodEstadoActo = 1;
                }
            }
            catch (ApplicationException _aex)
            {
                Mensajes.Agregar(_aex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception _ex)
            {
                MostrarMensajes(_ex);
            }
            return View(_prestacionActo);
        }

        /// <summary>
        /// The anti-forgery check rejects the post before the action body runs unless a valid token
        /// is sent.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumento(decimal codPrestacionActo)
        {
            try
            {
                using (PrestacionActoPrc _prc = new PrestacionActoPrc(Motor))
                {
                    var _rutaActo = _prc.Eliminar(codPrestacionActo);

                    // Success is reported as result 1. Any exception is turned into result 0 with
                    // the exception message rather than an error page.
                    return Json(new { result = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception _ex)
            {
                return Json(new { result = 0, message = _ex.Message });
            }
        }

        public ActionResult Recurso(decimal codPrestacionActo)
        {
            PrestacionRecursoViewModel _prestacionRecurso = new PrestacionRecursoViewModel();

            try
            {
                using (PrestacionActoPrc _prc = new PrestacionActoPrc(Motor))
                {
                    // An exception here leaves the empty model from above, and the view is still
                    // rendered with it.
                    _prestacionRecurso = _prc.CargarPrestacionRecurso(codPrestacionActo);
                }
            }
            catch (ApplicationException _aex)
            {
                Mensajes.Agregar(_aex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception _ex)
            {
                MostrarMensajes(_ex);
            }
            return View(_prestacionRecurso);

        }

        public ActionResult Peticion(decimal codPrestacionActo)
        {
            PrestacionPeticionViewModel _prestacionPeticion = new PrestacionPeticionViewModel();

            try
            {
                using (PrestacionActoPrc _prc = new PrestacionActoPrc(Motor))
                {
                    _prestacionPeticion = _prc.CargarPrestacionPeticion(codPrestacionActo);

                    // Dropdowns are built from the loaded model's Rol and PasaAFirma. If the load
                    // throws, this line is skipped and ViewBag has no lists for the view.
                    CargarListas(_prestacionPeticion.Rol, _prestacionPeticion.PasaAFirma);
                }
            }
            catch (ApplicationException _aex)
            {
                Mensajes.Agregar(_aex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception _ex)
            {
                MostrarMensajes(_ex);
            }
            return View(_prestacionPeticion);
        }

        [HttpPost]
        public ActionResult Peticion(PrestacionPeticionViewModel prestacionPeticion, string continuar, string devolver, string aceptar)
        {
            try
            {
                using (PrestacionActoPrc _prc = new PrestacionActoPrc(Motor))
                {
                    // Lists are loaded before anything else can fail, so the redisplayed view at
                    // the end still has its dropdowns. This POST uses EsProcesoFirma from the
                    // posted model, where the GET uses PasaAFirma.
                    CargarListas(prestacionPeticion.Rol, prestacionPeticion.EsProcesoFirma);

                    // This overload takes the posted model and returns the model used from here
                    // on. On a later failure, that returned model is what the view shows.
                    prestacionPeticion = _prc.CargarPrestacionPeticion(prestacionPeticion);

                    //Validar si la actualización de la prestación es vigente para hacer cambios
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, prestacionPeticion.CodPrestacionEconomica, "ACCHWACT", true);

                    // A non-empty aceptar selects the save path. Otherwise continuar and devolver
                    // are passed on, and the approval call decides from them. Both paths run only
                    // after the validation above has returned.
                    if (!string.IsNullOrEmpty(aceptar)) //Agregar detalle
                        _prc.GuardarPrestacionPeticion(prestacionPeticion);
                    else
                        //Aprobar o devolver
                        _prc.AprobarPrestacionPeticion(prestacionPeticion, continuar, devolver, true);

                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);

                    // After a success the client is redirected to the act editor for the same
                    // prestación. Errors fall through to re-render this form.
                    return RedirectToAction("Editar", new { codPrestacionEconomica = prestacionPeticion.CodPrestacionEconomica});
                }
            }
            catch (ApplicationException _aex)
            {
                Mensajes.Agregar(_aex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception _ex)
            {
                MostrarMensajes(_ex);
            }
            return View(prestacionPeticion);
        }

        public ActionResult OtrosDocumentos(decimal codPrestacionEconomica)
        {
            PrestacionOtroDocumentoViewModel _otroDocumento = new PrestacionOtroDocumentoViewModel();
            try
            {
                // Loaded before the processor call, so the type dropdown exists even when loading
                // the model fails.
                CargarListaTipoOtroDocumento();

                using (PrestacionDocumentoPrc _prc = new PrestacionDocumentoPrc(Motor))
                {
                    _otroDocumento = _prc.SeleccionarOtroDocumentoViewModel(codPrestacionEconomica, "Entidad");
                }
            }
            catch (ApplicationException _aex)
            {
                Mensajes.Agregar(_aex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception _ex)
            {
                MostrarMensajes(_ex);
            }
            return View(_otroDocumento);
        }

        [HttpPost]
        public ActionResult OtrosDocumentos(PrestacionOtroDocumentoViewModel prestacionOtroDocumento)
        {
            try
            {
                // The type list is filled first, so every error path that re-renders the form
                // still has its dropdown.
                CargarListaTipoOtroDocumento();

                // Covers both a post with no file part and a file input left empty, which arrives
                // with a blank FileName.
                if (Request.Files.Count == 0 || string.IsNullOrEmpty(Request.Files[0].FileName))
                {
                    throw new ApplicationException("No selecciono ningún archivo");
                }
                else
                {
                    string _nombreArchivo = "";
                    var _uploadFile = Request.Files[0];

                    // The limit is 5 × 1024 × 1000 = 5,120,000 bytes, a little under 5 × 1024 ×
                    // 1024 (5,242,880). A 5,200,000-byte file is therefore rejected.
                    if (_uploadFile.ContentLength > (5 * 1024 * 1000))
                    {
                        throw new System.ApplicationException("No puede cargar un archivo cuyo peso supera los 5 Mb");
                    }
                    else
                    {
                        // The type code arrives as a string. Checking it here keeps
                        // Convert.ToDecimal further down from failing on non-numeric input.
                        if (!Validar.EsNumero(prestacionOtroDocumento.CodTipoOtroDocumento))
                        {
                            throw new System.ApplicationException("El tipo de documento no es válido");
                        }
                        else
                        {
                            //Obtener el nombre del archivo
                            if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                            {
                                // For the browser names checked above, only the text after the
                                // last backslash is kept. For example, "C:\docs\a.pdf" becomes
                                // "a.pdf". Other browsers' FileName is used as given.
                                string[] _testFiles = _uploadFile.FileName.Split(new char[] { '\\' });
                                _nombreArchivo = _testFiles[_testFiles.Length - 1];
                            }
                            else
                                _nombreArchivo = _uploadFile.FileName;

                            // Both processors share the same Motor.
                            using (PrestacionActoPrc _prcActo = new PrestacionActoPrc(Motor))
                            using (PrestacionDocumentoPrc _prc = new PrestacionDocumentoPrc(Motor))
                            {
                                PrestacionDocumentoNasPrc _nasPrc = new PrestacionDocumentoNasPrc();

                                // The stored name is derived from the client file name and the
                                // prestación code. The file is written to storage under that name
                                // before any database row exists.
                                var _nombreGuardar = _prcActo.ObtenerNuevoNombreOtroDocumento(_nombreArchivo, prestacionOtroDocumento.PrestacionOtroDocumento_MPE.CODPRESTACIONECONOMICA);
                                _nasPrc.CargarDocumento(prestacionOtroDocumento.PrestacionOtroDocumento_MPE.CODPRESTACIONECONOMICA, EnumPECarpeta.PrestacionOtroDocumento, _uploadFile.InputStream, _nombreGuardar);

                                // The row records both names: NOMBRE is the stored name used for
                                // later storage lookups, and NOMBREORIGINAL is the client name
                                // offered back on download.
                                prestacionOtroDocumento.PrestacionOtroDocumento_MPE.NOMBRE = _nombreGuardar;
                                prestacionOtroDocumento.PrestacionOtroDocumento_MPE.NOMBREORIGINAL = _nombreArchivo;
                                // RUTA holds the enum member's name as text, the same folder used
                                // for the upload above.
                                prestacionOtroDocumento.PrestacionOtroDocumento_MPE.RUTA = EnumPECarpeta.PrestacionOtroDocumento.ToString();
                                prestacionOtroDocumento.PrestacionOtroDocumento_MPE.CODTIPOOTRODOCUMENTO = Convert.ToDecimal(prestacionOtroDocumento.CodTipoOtroDocumento);

                                // If this insert throws, the file already written to storage stays
                                // there. The catch blocks then re-render the form with the posted
                                // model.
                                _prc.InsertarOtroDocumento(prestacionOtroDocumento.PrestacionOtroDocumento_MPE, true);

                                Mensajes.AgregarExitoso("U");
                                MostrarMensajes(Mensajes);

                                // Redirects to the GET action so the list is reloaded for the same
                                // prestación.
                                return RedirectToAction("OtrosDocumentos", new { codPrestacionEconomica = prestacionOtroDocumento.PrestacionOtroDocumento_MPE.CODPRESTACIONECONOMICA });
                            }
                        }
                    }
                }
            }
            catch (ApplicationException _aex)
            {
                Mensajes.Agregar(_aex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception _ex)
            {
                MostrarMensajes(_ex);
            }
            return View(prestacionOtroDocumento);
        }

        public ActionResult DescargarOtroDocumento(decimal codPrestacionOtroDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc _prc = new PrestacionDocumentoPrc(Motor))
                {
                    // A missing record becomes an ApplicationException, which the catch below
                    // turns into a plain-text "Error: …" response rather than a file.
                    PrestacionOtroDocumento_MPE _item = _prc.SeleccionarOtroDocumento(codPrestacionOtroDocumento);

                    if (_item == null)
                        throw new ApplicationException(string.Format("No se encontró el archivo con código {0}", codPrestacionOtroDocumento));

                    PrestacionDocumentoNasPrc nasPrc = new PrestacionDocumentoNasPrc();
                    // Reads from the PrestacionOtroDocumento folder of the record's prestación,
                    // using the stored name and not the original one.
                    System.IO.Stream _fileStream = nasPrc.DescargarDocumento(_item.CODPRESTACIONECONOMICA, EnumPECarpeta.PrestacionOtroDocumento, _item.NOMBRE);

                    // The content type is derived from the stored name's extension.
                    var _contentType = MimeTypes.GetContentType(_item.NOMBRE);

                    // The client sees NOMBREORIGINAL as the download name. MVC's FileStreamResult
                    // writes the stream to the response and then disposes it.
                    return File(_fileStream, _contentType, _item.NOMBREORIGINAL);
                }
            }
            catch (Exception _ex)
            {
                return Content("Error: " + _ex.Message);
            }
        }

        /// <summary>
        /// Not restricted to POST, and both JSON answers allow GET, so a plain GET request performs
        /// the deletion.
        /// </summary>
        public JsonResult EliminarOtroDocumento(decimal codPrestacionOtroDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc _prc = new PrestacionDocumentoPrc(Motor))
                {
                    // The record is read before deletion because its prestación code and stored
                    // name are needed afterwards to remove the file from storage.
                    PrestacionOtroDocumento_MPE _item = _prc.SeleccionarOtroDocumento(codPrestacionOtroDocumento);

                    if (_item == null)
                        throw new ApplicationException(string.Format("No se encontró el archivo con código {0}", codPrestacionOtroDocumento));

                    // The database row is removed first. If the storage deletion below then
                    // throws, the client gets result 0 even though the row is already gone.
                    _prc.EliminarOtroDocumento(codPrestacionOtroDocumento);

                    PrestacionDocumentoNasPrc nasPrc = new PrestacionDocumentoNasPrc();
                    nasPrc.EliminarDocumento(_item.CODPRESTACIONECONOMICA, EnumPECarpeta.PrestacionOtroDocumento, _item.NOMBRE);

                    return Json(new { result = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception _ex)
            {
                return Json(new { result = 0, message = _ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Same download flow as DescargarOtroDocumento, but it reads an act record and takes the
        /// file from the PreActo folder.
        /// </summary>
        public ActionResult CargarDocumentoActoSP(decimal codPrestacionActo)
        {
            try
            {
                using (PrestacionActoPrc _prc = new PrestacionActoPrc(Motor))
                {

                    PrestacionActo_MPE _item = _prc.Seleccionar(codPrestacionActo);

                    if (_item == null)
                        throw new ApplicationException(string.Format("No se encontró un acto con código {0}", codPrestacionActo));

                    PrestacionDocumentoNasPrc nasPrc = new PrestacionDocumentoNasPrc();
                    // Acts are read from the PreActo folder, unlike recursos, which are read from
                    // PrestacionActo below.
                    System.IO.Stream _fileStream = nasPrc.DescargarDocumento(_item.CODPRESTACIONECONOMICA, EnumPECarpeta.PreActo, _item.NOMBRE);

                    var _contentType = MimeTypes.GetContentType(_item.NOMBRE);

                    return File(_fileStream, _contentType, _item.NOMBREORIGINAL);
                }
            }
            catch (Exception _ex)
            {
                return Content("Error: " + _ex.Message);
            }
        }

        /// <summary>
        /// Both Peticion actions call this to fill ViewBag.ListaAprobar and ViewBag.ListaUsuario.
        /// </summary>
        public void CargarListas(string rol, bool pasaAFirma)
        {
            CargarListaAprobar();
            CargarListaUsuario(rol, pasaAFirma);
        }

        private void CargarListaAprobar()
        {
            // The first entry has an empty value as a placeholder. The other two post "S" or "N".
            var _lista = new List<SelectListItem>()
            {
                new SelectListItem() { Text = "<Seleccionar>", Value = "" },
                new SelectListItem() { Text = "Si", Value = "S" },
                new SelectListItem() { Text = "No", Value = "N" }
            };

            ViewBag.ListaAprobar = _lista;
        }

        private void CargarListaUsuario(string rol, bool pasaAFirma)
        {
            // When pasaAFirma is true, the only choice offered is the role string itself, used as
            // both text and value.
            if (pasaAFirma)
            {
                ViewBag.ListaUsuario = new List<SelectListItem>()
                {
                    new SelectListItem() { Text = rol, Value = rol }
                };
            }
            else
            {
                using (PrestacionActoPrc _prc = new PrestacionActoPrc(Motor))
                {
                    List<RolUsuario_MPE> lista = _prc.CargarListaUsuario(rol);

                    // The user name serves as both key and text. A user that appears twice in the
                    // list makes ToDictionary throw ArgumentException.
                    Dictionary<string, string> _userList = lista.ToDictionary(x => x.USUARIO.ToString(), x => x.USUARIO.ToString());
                    // The placeholder text is passed to DataSourceASelectList together with the
                    // user entries.
                    ViewBag.ListaUsuario = DataSourceASelectList(_userList, "(Seleccionar)");
                } 
            }

        }

        /// <summary>
        /// Same download flow as the act download, but it reads a recurso record and takes the file
        /// from the PrestacionActo folder.
        /// </summary>
        public ActionResult CargarDocumentoRecursoSP(decimal codPrestacionRecurso)
        {
            try
            {
                using (PrestacionActoPrc _prc = new PrestacionActoPrc(Motor))
                {

                    PrestacionRecurso_MPE _item = _prc.SeleccionarRecurso(codPrestacionRecurso);

                    if (_item == null)
                        throw new ApplicationException(string.Format("No se encontró un recurso con código {0}", codPrestacionRecurso));

                    PrestacionDocumentoNasPrc nasPrc = new PrestacionDocumentoNasPrc();
                    System.IO.Stream _fileStream = nasPrc.DescargarDocumento(_item.CODPRESTACIONECONOMICA, EnumPECarpeta.PrestacionActo, _item.NOMBRE);

                    var _contentType = MimeTypes.GetContentType(_item.NOMBRE);

                    return File(_fileStream, _contentType, _item.NOMBREORIGINAL);
                }
            }
            catch (Exception _ex)
            {
                return Content("Error: " + _ex.Message);
            }
        }

        /// <summary>
        /// Shared by both OtrosDocumentos actions. It fills ViewBag.ListaTipoOtroDocumento, whose
        /// posted value comes back as CodTipoOtroDocumento.
        /// </summary>
        private void CargarListaTipoOtroDocumento()
        {
            using (PrestacionDocumentoPrc _prc = new PrestacionDocumentoPrc(Motor))
            {
                List<TipoOtroDocumento_MPE> lista = _prc.SeleccionarTipoOtroDocumentoLista();

                // Keyed by type code with the type name as text. A repeated code makes
                // ToDictionary throw.
                Dictionary<string, string> _userList = lista.ToDictionary(x => x.CODTIPOOTRODOCUMENTO.ToString(), x => x.TIPOOTRODOCUMENTO.ToString());
                ViewBag.ListaTipoOtroDocumento = DataSourceASelectList(_userList, "(Seleccionar)");

            }
        }

        public JsonResult ObservacionesOtroDocumento(decimal codPrestacionOtroDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc _prc = new PrestacionDocumentoPrc(Motor))
                {
                    PrestacionOtroDocumento_MPE _item = _prc.SeleccionarOtroDocumento(codPrestacionOtroDocumento);

                    if (_item == null)
                        throw new ApplicationException(string.Format("No se encontró el archivo con código {0}", codPrestacionOtroDocumento));

                    // A null OBSERVACIONES is sent as an empty string, so the client always
                    // receives a string field when result is 1.
                    return Json(new { result = 1, observaciones = _item.OBSERVACIONES ?? "" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception _ex)
            {
                return Json(new { result = 0, message = _ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        //Consulta
        public ActionResult ConsultarXPrestacion(decimal codPrestacionEconomica)
        {
            // Falls back to this empty model if loading throws.
            PrestacionActoConsultarViewModel _prestacionActo = new PrestacionActoConsultarViewModel();
            try
            {
                using (PrestacionActoPrc _prc = new PrestacionActoPrc(Motor))
                {
                    _prestacionActo = _prc.CargarPrestacionActoEL(codPrestacionEconomica);
                }
            }
            catch (ApplicationException _aex)
            {
                Mensajes.Agregar(_aex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception _ex)
            {
                MostrarMensajes(_ex);
            }
            // Renders the "Consultar" view by name, because the action name differs from the view
            // name.
            return View("Consultar", _prestacionActo);
        }

        [HttpPost]
        public JsonResult ReiniciarActo(decimal codPeticion)
        {
            try
            {
                using (PrestacionActoPrc _prc = new PrestacionActoPrc(Motor))
                {
                    // Success is answered with result 1. This POST-only response is built without
                    // AllowGet.
                    _prc.ReiniciarActo(codPeticion);
                    return Json(new { result = 1 });
                }
            }
            catch (Exception _ex)
            {
                // The error text comes from UtilHGPrc.ObtenerCadenaMensajeException instead of
                // _ex.Message as in the other JSON actions.
                string _mensaje = UtilHGPrc.ObtenerCadenaMensajeException(_ex);
                return Json(new { result = 0, message = _mensaje });
            }
        }
    }
}
