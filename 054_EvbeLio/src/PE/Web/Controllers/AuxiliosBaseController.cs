/*
 * Serves as the shared base for the Auxilios controllers. It finds the current employee through
 * the session and loads that employee's document data, full name and the entity name only on first
 * use, keeping each in a private field for the life of the controller instance. Helpers turn
 * DataTables or dictionaries into dropdown items and read message texts by code. Document actions
 * work against two stores: AuxiliosPrc holds the document records and observations, and
 * PrestacionDocumentoNasPrc reads, writes and deletes the files under the "Auxilios" folder of the
 * PrestacionesPensionales area. Failures go back to the caller as text, JSON or ViewBag messages
 * instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Proceso;
using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionCarpetaEnum = FendaNo.Modelo.PE.PrestacionCarpetaEnum;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Derived controllers inherit the cached employee properties and the document, observation and
    /// edict actions; every query goes through the inherited Motor.
    /// </summary>
    public class AuxiliosBaseController : HGBaseController
    {

        /// <summary>
        /// Zero means "not read yet". The first CodEmpleado access fills this field from the
        /// session.
        /// </summary>
        private decimal _codEmpleado;

        private decimal _codTipoDocumento;

        private string _numeroDocumento;

        private string _nombreCompletoEmpleado;

        private string _nombreEntidad;

        /// <summary>
        /// The base setup runs first, and then NoImplementaNavegacion is called before every action
        /// of this controller and of its subclasses.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            NoImplementaNavegacion();
        }

        public decimal CodEmpleado
        {
            get
            {
                // Convert.ToDecimal gives 0 for a missing session key, and 0 is also the "unread"
                // marker, so without a session value the session is read again on each access.
                if (_codEmpleado == 0)
                    _codEmpleado = Convert.ToDecimal(Session["codEmpleadoAuxilio"]);

                return _codEmpleado;
            }
        }

        public decimal CodTipoDocumento
        {
            get
            {
                // A single SeleccionarModelo call fills both the document type and the document
                // number, so reading either property first also caches the other.
                if (_codTipoDocumento == 0)
                {
                    using (var prc = new EmpleadoPrc(Motor))
                    {
                        var empleado = prc.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = empleado.CODTIPODOCUMENTO;
                        _numeroDocumento = empleado.NUMDOCUMENTO;
                    }
                }

                return _codTipoDocumento;
            }
        }

        public string NumeroDocumento
        {
            get
            {
                // The guard checks the type field, not the number field, so the number is cached
                // exactly when the type is; an employee whose CODTIPODOCUMENTO is 0 is queried
                // again on every access.
                if (_codTipoDocumento == 0)
                {
                    using (var prc = new EmpleadoPrc(Motor))
                    {
                        var empleado = prc.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = empleado.CODTIPODOCUMENTO;
                        _numeroDocumento = empleado.NUMDOCUMENTO;
                    }
                }
                return _numeroDocumento;
            }
        }

        public string NombreCompletoEmpleado
        {
            get
            {
                if (string.IsNullOrEmpty(_nombreCompletoEmpleado))
                {
                    using (var prc = new EmpleadoPrc(Motor))
                    {
                        var empleado = prc.SeleccionarModelo(CodEmpleado);
                        // Each half is trimmed on its own so that a missing second name or surname
                        // leaves no double space. For example, "Ana" + null and "Ruiz" + "Gil"
                        // gives "Ana" + " " + "Ruiz Gil".
                        _nombreCompletoEmpleado = (empleado.NOMBRE1 + " " + empleado.NOMBRE2).Trim() + " " +
                                                  (empleado.APELLIDO1 + " " + empleado.APELLIDO2).Trim();
                        // The final trim drops the joining space when one half is empty, so given
                        // names only gives "Ana". If all four parts are empty, the result is "",
                        // and the next access queries again.
                        _nombreCompletoEmpleado = _nombreCompletoEmpleado.Trim();
                    }
                }

                return _nombreCompletoEmpleado;
            }
        }

        public string NombreEntidad
        {
            get
            {
                if (string.IsNullOrEmpty(_nombreEntidad))
                {
                    // The entity is looked up by the connection code from
                    // Motor.Certificado.Entidad, quoted through Motor.Sql.Cadena. An empty result
                    // is not cached, so it triggers a new query on the next access.
                    _nombreEntidad = Motor.LeerEscalar("SELECT ENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = " +
                                                       Motor.Sql.Cadena(Motor.Certificado.Entidad)).ToString();
                }

                return _nombreEntidad;
            }
        }

        #region --- Métodos Generales -----
        /// <summary>
        /// Needs columns named "Codigo" (item value) and "Descripcion" (item text). Row order is
        /// kept, and a null or empty table yields an empty list.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            var listaSelectlistItem = new List<SelectListItem>();

            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (var i = 0; i < dataSource.Rows.Count; i++)
                {
                    var item = new SelectListItem
                    {
                        Value = dataSource.Rows[i]["Codigo"].ToString(),
                        Text = dataSource.Rows[i]["Descripcion"].ToString()
                    };
                    listaSelectlistItem.Add(item);
                }
            }

            return listaSelectlistItem;
        }

        /// <summary>
        /// The placeholder item with an empty Value is added first only when valorInicial has
        /// visible text; the remaining items follow the dictionary's enumeration order, with key as
        /// value and value as text.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario,
            string valorInicial = "")
        {
            var select = new List<SelectListItem>();

            if (!string.IsNullOrWhiteSpace(valorInicial))
                select.Add(new SelectListItem {Value = "", Text = valorInicial});

            foreach (var item in diccionario)
            {
                select.Add(new SelectListItem {Value = item.Key, Text = item.Value});
            }

            return select;
        }

        /// <summary>
        /// Runs the same lookup as ObtenerMensaje, passing "Configurar mensaje" as the second
        /// LeerEscalar argument, but wraps the text in a ContentResult for a direct response.
        /// </summary>
        public ContentResult Mensaje(string codMensaje)
        {
            return Content(
                Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje),
                    "Configurar mensaje").ToString());
        }

        public string ObtenerMensaje(string codMensaje)
        {
            return Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje),
                "Configurar mensaje").ToString();
        }

        #endregion ----- Fin Métodos Generales---
        #region --- Documentos prestacion ---
        /// <summary>
        /// Passes 0 for both of CargarDocumentos's trailing arguments. If loading fails, the
        /// partial still renders with an empty list and the error text in ViewBag.MensajeError.
        /// </summary>
        public ActionResult CargarDocumentosSP(decimal codPrestacion)
        {
            var listaDocumentos = new List<AuxilioDocumento>();
            try
            {
                using (var prc = new AuxiliosPrc(Motor))
                {
                    listaDocumentos = prc.CargarDocumentos(codPrestacion, 0, 0);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return PartialView("_AuxilioDocumentosSP", listaDocumentos);
        }

        public ActionResult CargarDocumentoSP(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (var prc = new AuxiliosPrc(Motor))
                {
                    // The record must be read first because the stored file name (NOMBRE) comes
                    // from it. The file is fetched by that name and sent under NOMBREORIGINAL,
                    // with the MIME type taken from the stored name.
                    var documento = prc.BuscarDocumento(codPrestacion, codTipoDocumento);

                    if (documento == null)
                        throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");

                    var prestPrc = new PrestacionDocumentoNasPrc();
                    var stream = prestPrc.DescargarDocumentoPrestacion(codPrestacion, 
                        "Auxilios", EnumPECarpeta.PrestacionesPensionales, documento.NOMBRE);
                    var mimeType = MimeTypes.GetContentType(documento.NOMBRE);
                    return File(stream, mimeType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Saves only the first uploaded file. CodPrestacion and CodTipoDocumento come from the
        /// posted form fields, not from action parameters; a missing field converts to 0.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {

                if (Request.Files.Count == 0)
                    return Json(new { resultado = 0, error = "No selecciono ningún archivo" });

                var fileName = "";
                var files = Request.Files;
                var file = files[0];

                // The limit is 5 * 1024 * 1000 = 5,120,000 bytes, so a 5,242,880-byte file is
                // rejected.
                if (file.ContentLength > 5 * 1024 * 1000)//5Mb
                    return Json(new { resultado = 0, error = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                // For these browser names, the file name is split on backslashes and only the last
                // segment is kept, so "C:\docs\acta.pdf" becomes "acta.pdf". Other browsers' names
                // are used as given.
                if (Request.Browser.Browser.ToUpper() == "IE" ||
                    Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    var testfiles = file.FileName.Split(new char[] { '\\' });
                    fileName = testfiles[testfiles.Length - 1];
                }
                else
                    fileName = file.FileName;

                using (var prc = new AuxiliosPrc(Motor))
                {
                    var codPrestacion = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                    var codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                    // The generated name is what the file is stored under; fileName is kept as the
                    // original name for the record.
                    var nombreArchivo = prc.ObtenerNuevoNombreArchivo(fileName, codPrestacion, codTipoDocumento);

                    var prestPrc = new PrestacionDocumentoNasPrc();
                    // The file is written to the store before the record is saved, so if the
                    // upload throws, no record is created.
                    prestPrc.CargarDocumentoPrestacion(codPrestacion, "Auxilios", EnumPECarpeta.PrestacionesPensionales, file.InputStream, nombreArchivo);

                    // Saves both names plus the folder enum's name as text. BuscarDocumento later
                    // returns these as NOMBRE and NOMBREORIGINAL for download and delete.
                    prc.GuardarDocumento(codPrestacion, codTipoDocumento, fileName, nombreArchivo,
                        EnumPESharepointCarpeta.PrestacionesPensionales.ToString());
                }

                return Json(new { resultado = 1 });
            }
            catch (Exception ex)
            {
                // Logs the exception through UtilHGPrc.EventoCatch before answering with resultado
                // 0 and the message.
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "PrestacionBase");
                return Json(new { resultado = 0, error = "Error cargando el documento: " + ex.Message });
            }
        }

        [HttpPost]
        public JsonResult EliminarDocumentoSP(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (var prc = new AuxiliosPrc(Motor))
                {
                    // The lookup comes before deletion because the stored file name in NOMBRE is
                    // still needed after the record is removed. The record is deleted first, then
                    // the file.
                    var documento = prc.BuscarDocumento(codPrestacion, codTipoDocumento);

                    if (documento == null)
                        throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");
                    
                    prc.EliminarDocumento(codPrestacion, codTipoDocumento);

                    var prestPrc = new PrestacionDocumentoNasPrc();
                    prestPrc.EliminarDocumentoPrestacion(codPrestacion, "Auxilios", 
                        EnumPECarpeta.PrestacionesPensionales, documento.NOMBRE);


                    return Json(new { resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion ----- Fin Documentos prestacion ---

        #region --- Observaciones Documentos Prestaciones ----

        /// <summary>
        /// On failure, the observation partial renders an empty AuxilioDocumentoBase along with
        /// ViewBag.MensajeError.
        /// </summary>
        public ActionResult MostrarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            var modelo = new AuxilioDocumentoBase();
            try
            {
                using (var prc = new AuxiliosPrc(Motor))
                {
                    modelo = prc.CargarObservacionesBase(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }


            return PartialView("_AuxilioDocumentoObs", modelo);
        }

        /// <summary>
        /// The model is bound from the posted form. The reply carries resultado 1 on success, or 0
        /// with the exception message.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservaciones(AuxilioDocumentoObservacion modelo)
        {
            try
            {
                using (var prc = new AuxiliosPrc(Motor))
                {
                    prc.InsertarObservaciones(modelo);
                    return Json(new { resultado = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, error = ex.Message });
            }
        }

        /// <summary>
        /// Feeds the observation detail partial. A failed load gives an empty list and an error in
        /// ViewBag.
        /// </summary>
        public ActionResult CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            var lista = new List<AuxilioDocumentoObservacion>();
            try
            {
                using (var prc = new AuxiliosPrc(Motor))
                {
                    lista = prc.CargarObservaciones(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }


            return PartialView("_AuxilioDocumentoObsDet", lista);
        }

        #endregion --------- Fin Observaciones Documentos ----
        #region --- Edicto ---
        /// <summary>
        /// prestacionCarpeta must be one of the names in PrestacionCarpetaEnum.List(). Only the
        /// Auxilio and Pension names have a record source here; any other listed name gets the "no
        /// implementada" reply. Both sources give EDICTOARCHIVO as the stored name and
        /// EDICTOORIGINAL as the download name.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumentoEdicto(decimal codPrestacion, decimal codActo, string prestacionCarpeta)
        {
            try
            {
                if (!PrestacionCarpetaEnum.List().Contains(prestacionCarpeta))
                    return Json(new { resultado = 0, error = "Carpeta prestación incorrecta" }, JsonRequestBehavior.AllowGet);

                var nombre = string.Empty;
                var nombreOrginial = string.Empty;

                if (PrestacionCarpetaEnum.Auxilio.Nombre == prestacionCarpeta)
                {
                    using (var prc = new AuxiliosPrc(Motor))
                    {
                        var modelo = prc.ObtenerNotificacionActo(codPrestacion, codActo);
                        if (modelo == null)
                            throw new ApplicationException("No se encontró documento");

                        nombre = modelo.EDICTOARCHIVO;
                        nombreOrginial = modelo.EDICTOORIGINAL;
                    }
                }
                else if (PrestacionCarpetaEnum.Pension.Nombre == prestacionCarpeta)
                {
                    using (var prc = new PrestacionPensionPrc(Motor))
                    {
                        var modelo = prc.ObtenerNotificacionActo(codPrestacion, codActo);
                        if (modelo == null)
                            throw new ApplicationException("No se encontró documento");

                        nombre = modelo.EDICTOARCHIVO;
                        nombreOrginial = modelo.EDICTOORIGINAL;
                    }
                }
                else
                {
                    return Json(new { resultado = 0, error = "Carpeta prestación no implementada" }, JsonRequestBehavior.AllowGet);
                }

                var prestPrc = new PrestacionDocumentoNasPrc();

                // The folder name is passed through unchanged, so the same download call serves
                // both record sources under the Edictos area.
                var stream = prestPrc.DescargarDocumentoEdicto(codPrestacion, codActo, prestacionCarpeta, EnumPECarpeta.Edictos, nombre);
                var mimeType = MimeTypes.GetContentType(nombre);
                return File(stream, mimeType, nombreOrginial);
            }
            catch (Exception ex)
            {
                // The reply text is built by UtilHGPrc.ObtenerCadenaMensajeException instead of
                // ex.Message alone.
                var msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);

                return Content("Error: " + msg);
            }
        }

        #endregion --- Fin Edicto ---
    }
}
