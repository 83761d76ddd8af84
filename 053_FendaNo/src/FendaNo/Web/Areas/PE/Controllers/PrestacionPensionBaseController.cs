/*
 * Serves the pension-benefit screens of the PE area: it resolves the current employee's identity
 * data from session and process classes, builds dropdown lists, and handles upload, download,
 * listing and deletion of supporting documents for pension benefits and for other procedures.
 * Document actions pair a database record, handled by the document process class, with a stored
 * file, handled by the NAS process class, under the "Pension" or "OtrosTramites" group. The
 * employee code from session feeds every other lazily loaded property, and those properties cache
 * their values in fields for the life of this controller instance.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso;
using FendaNo.Proceso.PE;
using FendaNo.Proceso.PE.TO;
using PEListaPrc = FendaNo.Proceso.PE.TO.PEListaPrc;
using EmpleadoPrc = FendaNo.Proceso.PE.TO.EmpleadoPrc;
using PrestacionPensionPrc = FendaNo.Proceso.PE.TO.PrestacionPensionPrc;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Net.Http.Headers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    public class PrestacionPensionBaseController : BaseController
    {
        // clase de procesos de prestaciones pension en to
        private readonly PEListaPrc _PEListaPrc;
        private readonly EmpleadoPrc _empleadoPrc;
        private readonly PrestacionPensionPrc _prestacionPensionPrc;
        private readonly PrestacionDocumentoPrc _prestacionDocumentoPrc;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly PrestacionDocumentoNasPrc _PrestacionDocumentoNasPrc;
        /// <summary>
        /// Cache fields for the properties below; 0 (or null for the pension regime) means "not
        /// loaded yet", so a source value that is genuinely 0 or null is queried again on every
        /// access.
        /// </summary>
        private decimal _codEmpleado;
        private decimal _codTipoDocumento;
        private string _numeroDocumento;
        private decimal _codEntidad;
        private decimal? _codRegimenPension;
        public PrestacionPensionBaseController(Motor motor, IHttpContextAccessor httpContextAccessor) : base(motor)
        {
            this._PEListaPrc = new PEListaPrc(motor);
            this._empleadoPrc = new EmpleadoPrc(motor);
            this._prestacionPensionPrc = new PrestacionPensionPrc(motor);
            this._prestacionDocumentoPrc = new PrestacionDocumentoPrc(motor);
            this._httpContextAccessor = httpContextAccessor;
            this._PrestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc(motor);
        }

        /// <summary>
        /// Reads the employee code from the session key "codEmpleadoPension". Convert.ToDecimal
        /// turns a missing (null) session string into 0, so the cache stays empty and the session
        /// is read again on the next access.
        /// </summary>
        public decimal CodEmpleado
        {
            get
            {
                if (_codEmpleado == 0)
                    _codEmpleado = Convert.ToDecimal(_httpContextAccessor.HttpContext.Session.GetString("codEmpleadoPension"));
                return _codEmpleado;
            }
        }

        /// <summary>
        /// Loads the employee once through CodEmpleado and fills both the document type and the
        /// document number, so a later NumeroDocumento read needs no second query.
        /// </summary>
        public decimal CodTipoDocumento
        {
            get
            {
                if (_codTipoDocumento == 0)
                {
                    var empleado = _empleadoPrc.SeleccionarModelo(CodEmpleado);
                    _codTipoDocumento = empleado.CODTIPODOCUMENTO;
                    _numeroDocumento = empleado.NUMDOCUMENTO;
                }
                return _codTipoDocumento;
            }
        }
        
        /// <summary>
        /// Uses the same load as CodTipoDocumento, keyed on _codTipoDocumento being 0, so whichever
        /// of the two properties is read first fills both fields.
        /// </summary>
        public string NumeroDocumento
        {
            get
            {
                if (_codTipoDocumento == 0)
                {
                    var empleado = _empleadoPrc.SeleccionarModelo(CodEmpleado);
                    _codTipoDocumento = empleado.CODTIPODOCUMENTO;
                    _numeroDocumento = empleado.NUMDOCUMENTO;
                }
                return _numeroDocumento;
            }
        }
        /// <summary>
        /// Resolves the entity of the current employee; a result of 0 is treated as missing
        /// configuration and raises an ApplicationException instead of being cached.
        /// </summary>
        public decimal CodEntidad
        {
            get
            {
                if (_codEntidad == 0)
                {
                    _codEntidad = Convert.ToDecimal(_empleadoPrc.ObtenerEntidad(CodEmpleado).CODENTIDAD);
                    if (_codEntidad == 0)
                        throw new ApplicationException("No se ha parametrizado la entidad. Consulte con su proveedor");
                }
                return _codEntidad;
            }
        }
        /// <summary>
        /// Null both marks "not loaded" and is the result when the employee has no benefit info or
        /// no regime, so in that case the lookup repeats on every read.
        /// </summary>
        public decimal? CodRegimenPension
        {
            get
            {
                if (_codRegimenPension == null)
                {
                    var prestacionInfo = _prestacionPensionPrc.SeleccionarPrestacionInfoXEmpleado(CodEmpleado);
                    _codRegimenPension = prestacionInfo?.CODREGIMENPENSION;
                }
                return _codRegimenPension;
            }
        }

        /// <summary>
        /// Returns every item of type T through a fresh PEListaPrc built from the inherited Motor,
        /// not the instance held in _PEListaPrc.
        /// </summary>
        protected IEnumerable<T> CargarListaPE_TO<T>() where T : class
        {
            var objPrc = new PEListaPrc(Motor);
            return objPrc.ObtenerLista<T>();
        }

        /// <summary>
        /// Same as the overload above, but passes the expression to the process class so only items
        /// matching the filter are returned.
        /// </summary>
        protected IEnumerable<T> CargarListaPE_TO<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            var objPrc = new PEListaPrc(Motor);
            return objPrc.ObtenerLista(filtro);
        }
        /// <summary>
        /// Wraps any list in a SelectList, reading the named value and text properties of each
        /// item, then optionally adds a placeholder item through the private overload.
        /// </summary>
        protected IEnumerable<SelectListItem> CargarSelectList<T>(IEnumerable<T> lista, string valueField, string textField, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false) where T : class
        {
            var selectListTodo = new SelectList(lista, valueField, textField);
            return CargarSelectList(selectListTodo, agregarItemSeleccionar, agregarItemTodo, agregarItemNinguno);
        }

        private IEnumerable<SelectListItem> CargarSelectList(IEnumerable<SelectListItem> selectList, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false)
        {
            var item = agregarItemSeleccionar ? "(seleccionar)" : agregarItemTodo ? "(todo)" : agregarItemNinguno ? "(ninguno)" : "";
            if (!string.IsNullOrWhiteSpace(item))
            {
                var nuevoSelectList = new List<SelectListItem> { new SelectListItem { Value = "", Text = item } };
                return nuevoSelectList.Union(selectList);
            }
            else
                return selectList;
        }

        /// <summary>
        /// Returns the text of the message identified by codMensaje, as read through Motor, as
        /// plain content for client-side scripts.
        /// </summary>
        [HttpGet]
        public ContentResult Mensaje(string codMensaje) => Content(Motor.LeerMensaje(codMensaje).ToString());

        /// <summary>
        /// Returns a configuration value as plain content, with valorDefecto passed to Motor for
        /// when no value is found.
        /// </summary>
        public ContentResult Configuracion2(string codConfiguracion, string valorDefecto) => Content(Motor.LeerConfiguracion2(codConfiguracion, valorDefecto));

        #region Documentos Pension sharepoint

        /// <summary>
        /// Renders the pension document list for a benefit and pension type. On failure the partial
        /// view still renders with an empty list, and the error text goes in ViewBag.MensajeError.
        /// </summary>
        public ActionResult CargarDocumentosSP(decimal codPrestacion, decimal codTipoPension)
        {
            var lista = new List<PrestacionDocumentoPension_TO>();
            try
            {
                lista = _prestacionDocumentoPrc.CargarDocumentosPension(codPrestacion, codTipoPension);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentosPension", lista);
        }

        /// <summary>
        /// Receives a multipart upload whose form carries CodPrestacion and CodTipoDocumento. It
        /// always replies with JSON where exito is 1 on success and 0 with MensajeError otherwise.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                var archivos = HttpContext.Request.Form.Files;
                if (archivos.Count == 0)
                    return Json(new { exito = 0, MensajeError = "No selecciono ningún archivo" });

                string nombreArchivo = "";
                // Only the first file of the request is processed; any further files are ignored.
                var archivo = archivos[0];

                // Files larger than 5,120,000 bytes are rejected before anything is stored.
                if (archivo.Length > 5120000)
                    return Json(new { exito = 0, MensajeError = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                var userAgent = _httpContextAccessor.HttpContext.Request.Headers[HeaderNames.UserAgent].ToString();

                // Internet Explorer sends the full client path as the file name, so only the part
                // after the last backslash is kept; for example "C:\docs\acta.pdf" becomes
                // "acta.pdf".
                if (EsInternetExplorer(userAgent))
                {
                    var archivoPartes = archivo.FileName.Split('\\');
                    nombreArchivo = archivoPartes[archivoPartes.Length - 1];
                }
                else
                    nombreArchivo = archivo.FileName;
                var codPrestacion = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                var codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                // The stored name comes from the process class, while the name the user uploaded
                // is kept separately so downloads can return it.
                var nuevoNombreArchivo = _prestacionDocumentoPrc.ObtenerNuevoNombreArchivoPre(nombreArchivo, codPrestacion, codTipoDocumento);
                // The file is written to storage before the database record is inserted, so the
                // insert only runs once the storage call has returned without throwing.
                _PrestacionDocumentoNasPrc.CargarDocumentoPrestacion(codPrestacion, "Pension", EnumPECarpeta_TO.Soportes, archivo.OpenReadStream(), nuevoNombreArchivo);
                _prestacionDocumentoPrc.InsertarPrestacionDocumentoPre(codPrestacion, codTipoDocumento, nombreArchivo, nuevoNombreArchivo, EnumPESharepointCarpeta_TO.Soportes.ToString());
                return Json(new { exito = 1 });
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
                return Json(new { exito = 0, MensajeError = "Error cargando el documento: " + ex.Message });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return Json(new { exito = 0, MensajeError = "Error cargando el documento: " + ex.Message });
            }
        }
        /// <summary>
        /// Downloads a pension document. The stored name locates the file and sets its MIME type,
        /// while the original upload name is offered to the browser. Any failure returns a plain
        /// "Error: ..." text response instead of a file.
        /// </summary>
        public ActionResult CargarDocumentoSP(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                var prestacionDocumento = _prestacionDocumentoPrc.BuscarDocumento(codPrestacion, codTipoDocumento);
                if (prestacionDocumento == null)
                    throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");
                var stream = _PrestacionDocumentoNasPrc.DescargarDocumentoPrestacion(codPrestacion, "Pension", EnumPECarpeta_TO.Soportes, prestacionDocumento.NOMBRE);
                var tipoMime = MimeTypes.GetContentType(prestacionDocumento.NOMBRE);
                return File(stream, tipoMime, prestacionDocumento.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Detects Internet Explorer by the "Trident" or "MSIE" tokens in the User-Agent header.
        /// </summary>
        private bool EsInternetExplorer(string userAgent)
        {
            return userAgent.Contains("Trident") || userAgent.Contains("MSIE");
        }

        /// <summary>
        /// Requires an antiforgery token. The record is looked up first so a missing document
        /// produces a clear message; the database row is then deleted before the stored file, using
        /// the stored name read in that lookup.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumentoSP(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                var prestacionDocumento = _prestacionDocumentoPrc.BuscarDocumento(codPrestacion, codTipoDocumento);
                if (prestacionDocumento == null)
                    throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");
                _prestacionDocumentoPrc.EliminarDocumento(codPrestacion, codTipoDocumento);
                _PrestacionDocumentoNasPrc.EliminarDocumentoPrestacion(codPrestacion, "Pension", EnumPECarpeta_TO.Soportes, prestacionDocumento.NOMBRE);
                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, MensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Loads a document together with its observations for the observations dialog; on failure
        /// it renders an empty model with ViewBag.MensajeError set.
        /// </summary>
        public ActionResult MostrarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            var documentoObservaciones = new PrestacionDocumentoObservacionesPre_TO();
            try
            {
                documentoObservaciones = _prestacionDocumentoPrc.CargarDocumentoPre(codPrestacion, codTipoDocumento);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentoPreObs", documentoObservaciones);
        }
        /// <summary>
        /// Performs the same load as MostrarObservaciones but passes only the Observaciones
        /// collection to the detail partial, so the dialog's list can be refreshed on its own.
        /// </summary>
        public ActionResult CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            var documentoObservaciones = new PrestacionDocumentoObservacionesPre_TO();
            try
            {
                documentoObservaciones = _prestacionDocumentoPrc.CargarDocumentoPre(codPrestacion, codTipoDocumento);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentoPreObsDet", documentoObservaciones.Observaciones);
        }
        /// <summary>
        /// Saves an observation bound from the request and reports the result as JSON with exito
        /// set to 1 or 0.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservaciones(DocumentoObservacionPre_TO documentoObservacion)
        {
            try
            {
                _prestacionDocumentoPrc.InsertarObservaciones(documentoObservacion);
                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, MensajeError = ex.Message });
            }
        }
        #endregion
        #region Otros Documentos de tramite Sharepoint

        /// <summary>
        /// Counterpart of CargarDocumentoSP for other procedures: the record comes from the OT
        /// lookup and the file from the "OtrosTramites" group.
        /// </summary>
        public ActionResult CargarDocumentoSPO(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                var prestacionDocumento = _prestacionDocumentoPrc.SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento);
                if (prestacionDocumento == null)
                    throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");
                var stream = _PrestacionDocumentoNasPrc.DescargarDocumentoPrestacion(codPrestacion, "OtrosTramites", EnumPECarpeta_TO.Soportes, prestacionDocumento.NOMBRE);
                var tipoMime = MimeTypes.GetContentType(prestacionDocumento.NOMBRE);
                return File(stream, tipoMime, prestacionDocumento.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Lists the other-procedure documents of a benefit; the optional parent benefit type,
        /// benefit type and procedure type are passed on as filters, including when null. On
        /// failure it renders an empty list with the error in ViewBag.MensajeError.
        /// </summary>
        public ActionResult CargarDocumentosSPO(decimal codPrestacion, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion, decimal? codTipoTramite)
        {
            var lista = new List<PrestacionDocumentoOT_TO>();
            try
            {
                lista = _prestacionDocumentoPrc.CargarDocumentosOT(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentosOT", lista);
        }
        /// <summary>
        /// Follows the same steps and limits as GuardarDocumentoSP, but stores the file under
        /// "OtrosTramites" and inserts an OT record. It has a single catch block that returns the
        /// message without calling AgregarMensaje.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoSPO()
        {
            try
            {
                var archivos = HttpContext.Request.Form.Files;
                if (archivos.Count == 0)
                    return Json(new { exito = 0, MensajeError = "No selecciono ningún archivo" });

                string nombreArchivo = "";
                var archivo = archivos[0];

                if (archivo.Length > 5120000)
                    return Json(new { exito = 0, MensajeError = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                var userAgent = _httpContextAccessor.HttpContext.Request.Headers[HeaderNames.UserAgent].ToString();

                if (EsInternetExplorer(userAgent))
                {
                    var archivoPartes = archivo.FileName.Split('\\');
                    nombreArchivo = archivoPartes[archivoPartes.Length - 1];
                }
                else
                    nombreArchivo = archivo.FileName;
                var codPrestacion = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                var codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                // The new stored name is produced by the same ObtenerNuevoNombreArchivoPre call
                // used for pension uploads.
                var nuevoNombreArchivo = _prestacionDocumentoPrc.ObtenerNuevoNombreArchivoPre(nombreArchivo, codPrestacion, codTipoDocumento);
                _PrestacionDocumentoNasPrc.CargarDocumentoPrestacion(codPrestacion, "OtrosTramites", EnumPECarpeta_TO.Soportes, archivo.OpenReadStream(), nuevoNombreArchivo);
                _prestacionDocumentoPrc.InsertarPrestacionDocumentoOT(codPrestacion, codTipoDocumento, nombreArchivo, nuevoNombreArchivo, EnumPESharepointCarpeta_TO.Soportes.ToString());
                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, MensajeError = "Error cargando el documento: " + ex.Message });
            }
        }

        /// <summary>
        /// Requires an antiforgery token and deletes the OT record before the stored file in
        /// "OtrosTramites", taking the stored name from the record read just before.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumentoSPO(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                var prestacionDocumento = _prestacionDocumentoPrc.SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento);
                if (prestacionDocumento == null)
                    throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");
                _prestacionDocumentoPrc.EliminarPrestacionDocumentoOT(codPrestacion, codTipoDocumento);
                _PrestacionDocumentoNasPrc.EliminarDocumentoPrestacion(codPrestacion, "OtrosTramites", EnumPECarpeta_TO.Soportes, prestacionDocumento.NOMBRE);
                return Json(new { exito = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { exito = 0, MensajeError = ex.Message });
            }
        }

        #endregion
    }

}
