/*
 * Base controller for economic-benefit screens. It provides cached employee and entity data,
 * select-list helpers, message lookups, benefit observations, and upload, download and delete of
 * benefit documents. The employee properties start from the employee code kept in session, load
 * the rest through EmpleadoPrc on first read, and keep it in private fields for the life of the
 * controller instance. Each document action pairs a database record handled by
 * PrestacionDocumentoPrc with a stored file handled by PrestacionDocumentoNasPrc, matched by
 * benefit code and stored file name. The actions with a try block turn errors into a ViewBag
 * message, plain-text content or a JSON object with Exito set to 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using System.ComponentModel.DataAnnotations;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionCarpetaEnum = FendaNo.Modelo.PE.PrestacionCarpetaEnum;
using PrestacionObservacion_MPE = FendaNo.Modelo.PE.PrestacionObservacion_MPE;

namespace EvbeLio.PE.Web.Controllers
{
    public class PrestacionBaseController : HGBaseController
    {
        /// <summary>
        /// Per-instance caches for the properties below. A zero code or an empty string means not
        /// loaded yet.
        /// </summary>
        private decimal _codEmpleado;
        private decimal _codTipoDocumento;
        private string _numeroDocumento;
        private string _nombreCompletoEmpleado;
        private string _nombreEntidad;

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            NoImplementaNavegacion();
        }

        public decimal CodEmpleado
        {
            get
            {
                // While the cache is zero the session is read again on every access. A missing
                // session key converts to 0, so nothing gets cached.
                if (_codEmpleado == 0)
                    _codEmpleado = Convert.ToDecimal(Session["codEmpleadoCesantias"]);
                return _codEmpleado;
            }
        }

        public decimal CodTipoDocumento
        {
            get
            {
                // One employee query fills both the type code and the document number, so
                // whichever of the two properties is read first loads the other.
                if (_codTipoDocumento == 0)
                {
                    using (var empPrc = new EmpleadoPrc(Motor))
                    {
                        Empleado_MPP regEmp = empPrc.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = regEmp.CODTIPODOCUMENTO;
                        _numeroDocumento = regEmp.NUMDOCUMENTO;
                    }
                }
                return _codTipoDocumento;
            }
        }

        public string NumeroDocumento
        {
            get
            {
                // The test is on the type code, not on _numeroDocumento, because both fields are
                // always filled by the same query.
                if (_codTipoDocumento == 0)
                {
                    using (var empPrc = new EmpleadoPrc(Motor))
                    {
                        Empleado_MPP regEmp = empPrc.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = regEmp.CODTIPODOCUMENTO;
                        _numeroDocumento = regEmp.NUMDOCUMENTO;
                    }
                }
                return _numeroDocumento;
            }
        }

        public string NombreCompletoEmpleado
        {
            get
            {
                if (String.IsNullOrEmpty(_nombreCompletoEmpleado))
                {
                    using (var empPrc = new EmpleadoPrc(Motor))
                    {
                        Empleado_MPP regEmp = empPrc.SeleccionarModelo(CodEmpleado);
                        // Each name pair is trimmed on its own before joining, so a blank middle
                        // name or second surname leaves no double space. Example: "A", "", "B",
                        // "C" gives "A" + " " + "B C" = "A B C". The final Trim on the next line
                        // removes the edge space left when a whole pair is blank.
                        _nombreCompletoEmpleado = (regEmp.NOMBRE1 + " " + regEmp.NOMBRE2).Trim() + " " + (regEmp.APELLIDO1 + " " + regEmp.APELLIDO2).Trim();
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
                if (String.IsNullOrEmpty(_nombreEntidad))
                {
                    // The entity comes from the connection certificate rather than from session.
                    // Its code is passed through Motor.Sql.Cadena before being joined into the
                    // query text.
                    _nombreEntidad = Motor.LeerEscalar("SELECT ENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = " + Motor.Sql.Cadena(Motor.Certificado.Entidad)).ToString();
                }
                return _nombreEntidad;
            }
        }

        #region Metodos de DataSource

        /// <summary>
        /// The table must have columns named Codigo and Descripcion, and rows keep their table
        /// order. A null or empty table gives an empty list rather than an error.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            var lista = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    var item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    lista.Add(item);
                }
            }
            return lista;
        }

        /// <summary>
        /// A non-blank valorInicial adds a first item with an empty value, used as a placeholder
        /// option. Items then follow the dictionary's enumeration order. A null dictionary throws
        /// when the foreach starts.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, String valorInicial = "")
        {
            var lista = new List<SelectListItem>();
            if (!string.IsNullOrWhiteSpace(valorInicial))
                lista.Add(new SelectListItem() { Value = "", Text = valorInicial });
            foreach (var item in diccionario)
            {
                lista.Add(new SelectListItem() { Value = item.Key, Text = item.Value });
            }
            return lista;
        }

        #endregion

        /// <summary>
        /// Returns the same text as ObtenerMensaje, but wrapped as a ContentResult so client script
        /// can request it directly.
        /// </summary>
        public ContentResult Mensaje(string codMensaje)
        {
            var mensaje = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje").ToString();
            return Content(mensaje);
        }

        public string ObtenerMensaje(string codMensaje)
        {
            var mensaje = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje").ToString();
            return mensaje;
        }

        #region Propiedades

        /// <summary>
        /// On failure an empty list is still rendered, with the error text in ViewBag.MensajeError,
        /// so the partial view always comes back.
        /// </summary>
        public ActionResult CargarPrestacionObservacion(decimal codPrestacionEconomica)
        {
            List<PrestacionObservacion_MPE> registros = new List<PrestacionObservacion_MPE>();
            try
            {
                using (PrestacionEconomicaPrc prescionEPrc = new PrestacionEconomicaPrc(Motor))
                {
                    registros = prescionEPrc.SeleccionarPrestacionObservacion(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }
            return PartialView("_PrestacionObservacionDet", registros);
        }

        /// <summary>
        /// Reports the result as Exito 1 or Exito 0 plus the exception message instead of an HTTP
        /// error status.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarPrestacionObservacion(decimal codPrestacionEconomica, string observacion)
        {
            try
            {
                using (PrestacionEconomicaPrc prescionEPrc = new PrestacionEconomicaPrc(Motor))
                {
                    prescionEPrc.InsertarPrestacionObservacion(codPrestacionEconomica, observacion);
                    return Json(new { Exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, Mensaje = ex.Message });
            }
        }

        #endregion

        #region Documentos Sharepoint

        /// <summary>
        /// A failed load renders the partial with an empty list and puts the error message in
        /// ViewBag.
        /// </summary>
        public ActionResult CargarDocumentosSP(decimal codPrestacionEconomica)
        {
            List<PrestacionDocumento> documentos = new List<PrestacionDocumento>();
            try
            {
                using (PrestacionDocumentoPrc presDocPrc = new PrestacionDocumentoPrc(Motor))
                {
                    documentos = presDocPrc.CargarDocumentos(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentosWeb", documentos);
        }

        public ActionResult CargarDocumentoSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc presDocPrc = new PrestacionDocumentoPrc(Motor))
                {
                    // A missing record is turned into an exception so it reaches the same catch as
                    // storage errors and is returned as plain "Error: ..." text.
                    var documento = presDocPrc.Seleccionar(codPrestacionEconomica, codTipoDocumento);
                    if (documento == null)
                        throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacionEconomica} con código {codTipoDocumento}");

                    PrestacionDocumentoNasPrc docsPc = new PrestacionDocumentoNasPrc();
                    // The file is located by the stored name NOMBRE. The download is offered under
                    // NOMBREORIGINAL, the name the user uploaded.
                    System.IO.Stream stream = docsPc.DescargarDocumento(codPrestacionEconomica, EnumPECarpeta.ACCVARPRESTACION, documento.NOMBRE);
                    string contentType = MimeTypes.GetContentType(documento.NOMBRE);
                    return File(stream, contentType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                // Only the first posted file is used. The benefit and document type codes come
                // from the form fields, not from action parameters.
                if (Request.Files.Count == 0)
                    return Json(new { Exito = 0, Mensaje = "No selecciono ningún archivo" });

                string nombreArchivoOriginal = "";
                HttpFileCollectionBase files = Request.Files;
                HttpPostedFileBase file1 = files[0];
                // The limit is in bytes: 5,120,000 bytes is 5,000 KB. A file of 5,120,001 bytes is
                // rejected, and one of exactly 5,120,000 bytes is accepted.
                if (file1.ContentLength > 5120000)
                {
                    return Json(new { Exito = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                }

                // Internet Explorer can send the full client path as FileName. Keeping the part
                // after the last backslash turns "C:\dir\a.pdf" into "a.pdf".
                if (Request.Browser.Browser.ToUpper() == "IE" ||
                    Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    String[] arrPath = file1.FileName.Split('\\');
                    nombreArchivoOriginal = arrPath[arrPath.Length - 1];
                }
                else
                {
                    nombreArchivoOriginal = file1.FileName;
                }

                using (PrestacionDocumentoPrc presDocPrc = new PrestacionDocumentoPrc(Motor))
                {
                    decimal codPrestacionEconomica = Convert.ToDecimal(Request.Form["CodPrestacionEconomica"]);
                    // The state check runs before any file is written, so a benefit in a state
                    // that doesn't allow the change fails before storage or the database are
                    // touched.
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHESOL", true);
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                    // The stored name is built from the original name and both codes. The file is
                    // written to storage under that name before the record that points to it is
                    // inserted.
                    string nombreArchivoNuevo = presDocPrc.ObtenerNuevoNombreArchivo(nombreArchivoOriginal, codPrestacionEconomica, codTipoDocumento);
                    PrestacionDocumentoNasPrc docNasPrc = new PrestacionDocumentoNasPrc();
                    docNasPrc.CargarDocumento(codPrestacionEconomica, EnumPECarpeta.ACCVARPRESTACION, file1.InputStream, nombreArchivoNuevo);

                    presDocPrc.Insertar(codPrestacionEconomica, codTipoDocumento, nombreArchivoOriginal, nombreArchivoNuevo, EnumPESharepointCarpeta.ACCVARPRESTACION.ToString());
                }

                return Json(new { Exito = 1 });
            }
            catch (Exception ex)
            {
                // Unlike the other actions, an upload failure is also logged through
                // UtilHGPrc.EventoCatch before the JSON error is returned.
                EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "EL", "PrestacionBase");
                return Json(new { Exito = 0, Mensaje = "Error cargando el documento: " + ex.Message });
            }
        }

        [HttpPost]
        public JsonResult EliminarDocumentoSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc presDocPrc = new PrestacionDocumentoPrc(Motor))
                {
                    // The record is read before deletion because its stored file name, NOMBRE, is
                    // still needed after the row is gone in order to remove the file.
                    var documento = presDocPrc.Seleccionar(codPrestacionEconomica, codTipoDocumento);
                    if (documento == null)
                        throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacionEconomica} con código {codTipoDocumento}");

                    // The same state check used by the upload action blocks deletion before
                    // anything is changed.
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHESOL", true);

                    presDocPrc.Eliminar(codPrestacionEconomica, codTipoDocumento);

                    PrestacionDocumentoNasPrc docsPc = new PrestacionDocumentoNasPrc();
                    docsPc.EliminarDocumento(codPrestacionEconomica, EnumPECarpeta.ACCVARPRESTACION, documento.NOMBRE);

                    // AllowGet lets the JSON be returned even when this action is called by GET.
                    return Json(new { Exito = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        public ActionResult CargarDocumentoInconsistenciaSP(decimal codInconsistencia)
        {
            try
            {
                using (ValidacionInformacionPrc validaPrc = new ValidacionInformacionPrc(Motor))
                {
                    // The inconsistency row supplies the benefit code used to find the storage
                    // folder, plus the stored and original file names.
                    var documento = validaPrc.CargarInconsistencia(codInconsistencia);
                    PrestacionDocumentoNasPrc docsPc = new PrestacionDocumentoNasPrc();
                    System.IO.Stream stream = docsPc.DescargarDocumento(documento.CODPRESTACIONECONOMICA, EnumPECarpeta.ACCVARPRESTACION, documento.NOMBREARCHIVO);
                    string contentType = MimeTypes.GetContentType(documento.NOMBREARCHIVO);
                    return File(stream, contentType, documento.NOMBREARCHIVOORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        #region Actos Administrativos

        /// <summary>
        /// Descarga el edicto del acto administrativo
        /// </summary>        
        [HttpGet]
        public ActionResult CargarDocumentoEdicto(decimal codPrestacion, decimal codActo, string prestacionCarpeta)
        {
            try
            {
                // The folder name must be one of the known PrestacionCarpetaEnum names. Only
                // Auxilio and Pension are served below; any other listed name gets the "no
                // implementada" JSON.
                if (!PrestacionCarpetaEnum.List().Contains(prestacionCarpeta))
                    return Json(new { Exito = 0, Mensaje = "Carpeta prestación incorrecta" }, JsonRequestBehavior.AllowGet);

                string nombreArchivo = string.Empty, archivoOriginal = string.Empty;

                if (PrestacionCarpetaEnum.Auxilio.Nombre == prestacionCarpeta)
                {
                    using (var auxPrc = new AuxiliosPrc(Motor))
                    {
                        var actoNotif = auxPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                        if (actoNotif == null)
                            throw new ApplicationException("No se encontró documento");
                        nombreArchivo = actoNotif.EDICTOARCHIVO;
                        archivoOriginal = actoNotif.EDICTOORIGINAL;
                    }
                }
                else if (PrestacionCarpetaEnum.Pension.Nombre == prestacionCarpeta)
                {
                    using (var auxPrc = new PrestacionPensionPrc(Motor))
                    {
                        var actoNotif = auxPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                        if (actoNotif == null)
                            throw new ApplicationException("No se encontró documento");
                        nombreArchivo = actoNotif.EDICTOARCHIVO;
                        archivoOriginal = actoNotif.EDICTOORIGINAL;
                    }
                }
                else
                {
                    return Json(new { Exito = 0, Mensaje = "Carpeta prestación no implementada" }, JsonRequestBehavior.AllowGet);
                }

                PrestacionDocumentoNasPrc docsPc = new PrestacionDocumentoNasPrc();
                // Edicts are read from the ACCVARCFINAL folder, keyed by both the benefit and the
                // act code, not from the document folder used by the other downloads.
                System.IO.Stream stream = docsPc.DescargarDocumentoEdicto(codPrestacion, codActo, prestacionCarpeta, EnumPECarpeta.ACCVARCFINAL, nombreArchivo);
                string contentType = MimeTypes.GetContentType(nombreArchivo);
                return File(stream, contentType, archivoOriginal);
            }
            catch (Exception ex)
            {
                // The error text is built with UtilHGPrc.ObtenerCadenaMensajeException instead of
                // ex.Message alone, and it is returned as plain text.
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Content("Error: " + mensajeError);
            }
        }

        #endregion
    }
}
