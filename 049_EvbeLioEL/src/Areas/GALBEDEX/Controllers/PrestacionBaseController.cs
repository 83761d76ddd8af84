/*
 * Shared MVC controller base for benefit ("prestación") screens. It exposes the current employee's
 * code and identity document, each cached per controller instance on first read. It also offers
 * actions to list, download, upload and delete a benefit's documents, read and add observations,
 * and stream act notices. Ownership runs through SeleccionarPrestacionEmpleado, which returns a
 * benefit only when its CODEMPLEADO equals CodEmpleado; OnActionExecuting applies it to the pairs
 * in AccionesValidarPrestacionEmpleado, and download, upload and delete call it directly. Document
 * records go through PrestacionDocumentoPrc and file content through PrestacionDocumentoNasPrc;
 * failures come back as Json with Id 0 or as "Error:" text.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web.Mvc;

using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionCarpetaEnum = FendaNo.Modelo.PE.PrestacionCarpetaEnum;
using Inconsistencia_MPE = FendaNo.Modelo.PE.TO.Inconsistencia_MPE_TO;
using PrestacionDocumento_MPE = FendaNo.Modelo.PE.PEParticular.PrestacionDocumento_MPE;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using PrestacionObservacion_MPE = FendaNo.Modelo.PE.PrestacionObservacion_MPE;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class PrestacionBaseController : HGBaseController
    {
        /// <summary>
        /// Zero means "not loaded yet"; CodEmpleado fills it from the certificate user on first
        /// read and reuses it for the rest of the controller instance.
        /// </summary>
        private decimal _codEmpleado;
        /// <summary>
        /// Filled together with _numeroDocumento by one employee lookup; a zero here is the signal
        /// for either property to run that lookup.
        /// </summary>
        private decimal _codTipoDocumento;
        private string _numeroDocumento;

        /// <summary>
        /// Built on first access by AccionesValidarPrestacionEmpleado, so it stays null until
        /// OnActionExecuting or another caller asks for it.
        /// </summary>
        private List<Tuple<string, string>> _accionesValidarPrestacionEmpleado;
        public decimal CodEmpleado
        {
            get
            {
                // The certificate user string must be numeric, or Convert.ToDecimal throws a
                // FormatException; a resolved code of 0 is read again on every access because 0 is
                // the "not loaded" marker.
                if (_codEmpleado == 0)
                    _codEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
                return _codEmpleado;
            }
        }

        public decimal CodTipoDocumento
        {
            get
            {
                // A single SeleccionarModelo call loads both the document type and number, so a
                // later read of NumeroDocumento reuses the cached value without a second query.
                if (_codTipoDocumento == 0)
                {
                    using (EmpleadoPrc e = new EmpleadoPrc(Motor))
                    {
                        var empleado = e.SeleccionarModelo(CodEmpleado);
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
                // Guarded by _codTipoDocumento rather than _numeroDocumento, so whichever of the
                // two properties is read first loads both fields.
                if (_codTipoDocumento == 0)
                {
                    using (EmpleadoPrc e = new EmpleadoPrc(Motor))
                    {
                        var empleado = e.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = empleado.CODTIPODOCUMENTO;
                        _numeroDocumento = empleado.NUMDOCUMENTO;
                    }
                }
                return _numeroDocumento;
            }
        }


        public List<Tuple<string, string>> AccionesValidarPrestacionEmpleado
        {
            get
            {
                if (_accionesValidarPrestacionEmpleado == null)
                {
                    // Each entry pairs a controller name without the "Controller" suffix with an
                    // action name, matching ControllerDescriptor.ControllerName and ActionName;
                    // with this list only PrestacionActo/ConsultarXPrestacion is checked.
                    _accionesValidarPrestacionEmpleado = new List<Tuple<string, string>>
                    {
                        new Tuple<string, string>("PrestacionActo", "ConsultarXPrestacion")
                    };
                }
                return _accionesValidarPrestacionEmpleado;
            }
        }
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);


            // The ownership check runs only when the request carries codPrestacionEconomica
            // (Request.Params merges query string, form, cookies and server variables) and the
            // current controller and action pair is listed; all other requests pass through
            // untouched.
            if (Request.Params["codPrestacionEconomica"] != null && AccionesValidarPrestacionEmpleado.Exists(x => x.Item1 == filterContext.ActionDescriptor.ControllerDescriptor.ControllerName && x.Item2 == filterContext.ActionDescriptor.ActionName))
            {
                bool valido = ValidarPrestacionEmpleado(Request.Params["codPrestacionEconomica"]);
                // Assigning filterContext.Result stops the action from running and answers with a
                // temporary redirect to ~/Default.aspx.
                if (!valido)
                    filterContext.Result = new RedirectResult("~/Default.aspx", permanent: false);
            }


        }

        /// <summary>
        /// Each row becomes one dropdown item, with column Codigo as Value and Descripcion as Text;
        /// a DBNull cell yields an empty string, and a null or empty table yields an empty list.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> sl = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    sl.Add(item);
                }
            }

            return sl;
        }
        /// <summary>
        /// When valorInicial is not blank it becomes the first item with an empty Value. For
        /// example, valorInicial "--" and {"1":"A"} give ("", "--") then ("1", "A"); the remaining
        /// items follow the dictionary's enumeration order.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> sl = new List<SelectListItem>();

            if (!string.IsNullOrWhiteSpace(valorInicial))
                sl.Add(new SelectListItem { Value = "", Text = valorInicial });

            foreach (var item in diccionario)
            {
                sl.Add(new SelectListItem { Value = item.Key, Text = item.Value });
            }

            return sl;
        }
        /// <summary>
        /// Trae el mensaje de la tabla mensaje_tpe
        /// </summary>
        /// <param name="codMensaje">codigo del mensaje</param>
        public ContentResult Mensaje(string codMensaje)
        {
            // The code is passed through Motor.Sql.Cadena before being placed in the query text.
            // The result is wrapped as HTTP content, while ObtenerMensaje runs the same query and
            // returns the plain string for server-side callers.
            string cadenaConsulta = $"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena(codMensaje)}";
            return Content(Motor.LeerEscalar(cadenaConsulta, "Configurar mensaje").ToString());
        }

        public string ObtenerMensaje(string codMensaje)
        {
            string cadenaConsulta = $"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena(codMensaje)}";
            return Motor.LeerEscalar(cadenaConsulta, "Configurar mensaje").ToString();
        }

        /// <summary>
        /// Devuelve las observaciones guardadas de una prestacion
        /// </summary>
        public ActionResult CargarPrestacionObservacion(decimal codPrestacionEconomica)
        {
            // Starts as an empty list so that, when the read throws, the partial view still
            // renders with no rows and the error text travels in ViewBag.MensajeError.
            List<PrestacionObservacion_MPE> observaciones = new List<PrestacionObservacion_MPE>();
            try
            {
                using (PrestacionEconomicaPrc pp = new PrestacionEconomicaPrc(Motor))
                {
                    observaciones = pp.SeleccionarPrestacionObservacion(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = $"Error: {ex.Message}";
            }
            return PartialView("_PrestacionObservacionDet", observaciones);
        }

        /// <summary>
        /// Guarda una obervacion en una prestacion
        /// </summary>
        [HttpPost]
        public JsonResult AgregarPrestacionObservacion(decimal codPrestacionEconomica, string observacion)
        {
            try
            {
                using (PrestacionEconomicaPrc pp = new PrestacionEconomicaPrc(Motor))
                {
                    pp.InsertarPrestacionObservacion(codPrestacionEconomica, observacion);
                    // The JSON actions here share one convention: Id 1 signals success, and Id 0
                    // comes with an Error text.
                    return Json(new
                    {
                        Id = 1
                    });
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Id = 0,
                    Error = ex.Message
                });
            }
        }

        /// <summary>
        /// Cargar los documentos de una prestacion
        /// </summary>
        public ActionResult CargarDocumentosSP(decimal codPrestacionEconomica)
        {
            // Like the observations view, a failed read still renders the partial with an empty
            // list plus ViewBag.MensajeError.
            List<PrestacionDocumento> documentosPres = new List<PrestacionDocumento>();
            try
            {
                using (PrestacionDocumentoPrc pdPrc = new PrestacionDocumentoPrc(Motor))
                {
                    documentosPres = pdPrc.CargarDocumentos(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = $"Error cargando los documentos: {ex.Message}";
            }
            return PartialView("_PrestacionDocumentos", documentosPres);
        }

        /// <summary>
        /// Descarga un documento de la prestación económica
        /// </summary>
        public ActionResult CargarDocumentoSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                // The ownership check throws the same "not found" message as a missing document,
                // so a benefit of another employee is reported the same way as an absent one.
                if (!ValidarPrestacionEmpleado(codPrestacionEconomica.ToString()))
                    throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacionEconomica} con código {codTipoDocumento}");
                using (PrestacionDocumentoPrc pDocPrc = new PrestacionDocumentoPrc(Motor))
                {
                    PrestacionDocumento_MPE documento = pDocPrc.Seleccionar(codPrestacionEconomica, codTipoDocumento);
                    if (documento == null)
                        throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacionEconomica} con código {codTipoDocumento}");

                    // The stored name NOMBRE locates the content and picks the content type by its
                    // extension, while NOMBREORIGINAL is the file name offered to the browser.
                    PrestacionDocumentoNasPrc pdPrc = new PrestacionDocumentoNasPrc();
                    Stream stream = pdPrc.DescargarDocumento(codPrestacionEconomica, EnumPECarpeta.Archivo, documento.NOMBRE);

                    string contentType = MimeTypes.GetContentType(documento.NOMBRE);
                    return File(stream, contentType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                // Errors come back as plain text instead of a file, so the caller has to tell them
                // apart by the response type.
                return Content($"Error: {ex.Message}");
            }
        }

        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                // Reads a multipart request: the first entry of Request.Files is the document, and
                // CodPrestacionEconomica and CodTipoDocumento come from Request.Form; any further
                // files are ignored.
                if (Request.Files.Count == 0)
                    return Json(new
                    {
                        Id = 0,
                        Error = "No selecciono ningún archivo"
                    });

                string nombreOriginal = "";
                // Uploaded file  
                var file = Request.Files[0];
                // The limit is 5,120,000 bytes, that is 5000 × 1024, so a file of exactly that
                // size is still accepted.
                if (file.ContentLength > 5120000)
                    return Json(new
                    {
                        Id = 0,
                        Error = "No puede cargar un archivo cuyo peso supera los 5 Mb"
                    });

                #region "Nombre original archivo"
                // For Internet Explorer the name is split on backslashes and the last segment
                // kept, e.g. "C:\docs\acta.pdf" becomes "acta.pdf"; other browsers' names are used
                // as sent.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    var testfiles = file.FileName.Split(new char[] { '\\' });
                    nombreOriginal = testfiles[testfiles.Length - 1];
                }
                else
                {
                    nombreOriginal = file.FileName;
                }
                #endregion
                using (PrestacionDocumentoPrc pDocPrc = new PrestacionDocumentoPrc(Motor))
                {
                    // A missing form field converts to 0, and a non-numeric one throws a
                    // FormatException that the catch below turns into an Id 0 response.
                    decimal codPrestacionEconomica = Convert.ToDecimal(Request.Form["CodPrestacionEconomica"]);
                    // The ownership check returns the benefit itself because its state code is
                    // needed next.
                    PrestacionEconomica_MPE peActual = SeleccionarPrestacionEmpleado(codPrestacionEconomica.ToString());
                    if (peActual == null)
                        throw new ApplicationException($"No se encontró la prestación {codPrestacionEconomica}");
                    // For any state other than 48, PrestacionEconomicaPrc.ValidarEstadoEfecto is
                    // consulted with "ACCHESOL" before the upload. Its return value, if any, is
                    // not used, so it can stop the upload only by throwing.
                    if (peActual.CODESTADOPRESTACION != 48m)
                    {
                        PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHESOL", true);
                    }
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                    // The stored name is derived from the original name, benefit and document
                    // type; the content is written with it first, and the record is inserted only
                    // after that write returns.
                    string nombreArchivo = pDocPrc.ObtenerNuevoNombreArchivo(nombreOriginal, codPrestacionEconomica, codTipoDocumento);
                    PrestacionDocumentoNasPrc pdPrc = new PrestacionDocumentoNasPrc();
                    pdPrc.CargarDocumento(codPrestacionEconomica, EnumPECarpeta.Archivo, file.InputStream, nombreArchivo);

                    // The folder label is stored as the enum member's name string.
                    pDocPrc.Insertar(codPrestacionEconomica, codTipoDocumento, nombreOriginal, nombreArchivo, EnumPESharepointCarpeta.Pension.ToString());
                }
                return Json(new
                {
                    Id = 1
                });

            }
            catch (Exception ex)
            {
                // This is the only action here that logs through UtilHGPrc.EventoCatch before
                // answering with the error.
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "PrestacionBase");
                return Json(new
                {
                    Id = 0,
                    Error = "Error cargando el documento: "+ ex.Message
                });
            }
        }

        [HttpPost]
        public JsonResult EliminarDocumentoSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                // Ownership is checked before the document lookup, and both failures share one
                // message.
                PrestacionEconomica_MPE pe = SeleccionarPrestacionEmpleado(codPrestacionEconomica.ToString());
                if (pe == null)
                    throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacionEconomica} con código {codTipoDocumento}");
                using (PrestacionDocumentoPrc pDocPrc = new PrestacionDocumentoPrc(Motor))
                {
                    PrestacionDocumento_MPE documento = pDocPrc.Seleccionar(codPrestacionEconomica, codTipoDocumento);
                    if (documento == null)
                        throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacionEconomica} con código {codTipoDocumento}");

                    // Uses the same state rule as the upload: state 48 skips ValidarEstadoEfecto
                    // with "ACCHESOL".
                    if (pe.CODESTADOPRESTACION != 48m)
                    {
                        PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHESOL", true);
                    }
                    // The record is deleted before the stored content. If EliminarDocumento then
                    // throws, the response is Id 0 even though the record is already gone.
                    pDocPrc.Eliminar(codPrestacionEconomica, codTipoDocumento);
                    PrestacionDocumentoNasPrc pdPrc = new PrestacionDocumentoNasPrc();
                    pdPrc.EliminarDocumento(codPrestacionEconomica, EnumPECarpeta.Archivo, documento.NOMBRE);

                    return Json(new
                    {
                        Id = 1
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Id = 0,
                    Error = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Streams the file attached to an inconsistency. The file is read from the Archivo folder
        /// of the benefit named by the inconsistency's CODPRESTACIONECONOMICA, and no ownership
        /// check is made against CodEmpleado.
        /// </summary>
        public ActionResult CargarDocumentoInconsistenciaSP(decimal codInconsistencia)
        {
            try
            {
                using (ValidacionInformacionPrc pDocPrc = new ValidacionInformacionPrc(Motor))
                {
                    Inconsistencia_MPE inconsistencia = pDocPrc.CargarInconsistencia(codInconsistencia);
                    PrestacionDocumentoNasPrc pdPrc = new PrestacionDocumentoNasPrc();
                    Stream stream = pdPrc.DescargarDocumento(inconsistencia.CODPRESTACIONECONOMICA, EnumPECarpeta.Archivo, inconsistencia.NOMBREARCHIVO);
                    string contentType = MimeTypes.GetContentType(inconsistencia.NOMBREARCHIVO);
                    return File(stream, contentType, inconsistencia.NOMBREARCHIVOORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content($"Error: {ex.Message}");
            }
        }
        /// <summary>
        /// Carga documento de acto
        /// </summary>
        /// <param name="codPrestacion">codigo de prestacion</param>
        /// <param name="codActo">codigo del acto</param>
        /// <param name="prestacionCarpeta">carpeta prestacion</param>
        [HttpGet]
        public ActionResult CargarDocumentoEdicto(decimal codPrestacion, decimal codActo, string prestacionCarpeta)
        {
            try
            {
                // prestacionCarpeta must be one of the names in PrestacionCarpetaEnum.List(). Only
                // Auxilio and Pension are resolved below; any other listed name falls to the "no
                // implementada" reply.
                if (!PrestacionCarpetaEnum.List().Contains(prestacionCarpeta))
                    return Json(new
                    {
                        Id = 0,
                        Error = "Carpeta prestación incorrecta"
                    }, JsonRequestBehavior.AllowGet);
                string nombreArchivo = string.Empty;
                string nombreOriginal = string.Empty;
                if (PrestacionCarpetaEnum.Auxilio.Nombre == prestacionCarpeta)
                {
                    using (AuxiliosPrc pAux = new AuxiliosPrc(Motor))
                    {
                        var registro = pAux.ObtenerNotificacionActo(codPrestacion, codActo);
                        if (registro == null)
                            throw new ApplicationException($"No se encontró documento");

                        nombreArchivo = registro.EDICTOARCHIVO;
                        nombreOriginal = registro.EDICTOORIGINAL;
                    }
                }
                else if (PrestacionCarpetaEnum.Pension.Nombre == prestacionCarpeta)
                {
                    using (PrestacionPensionPrc pPen = new PrestacionPensionPrc(Motor))
                    {
                        // Within the Pension folder, an existing pension request for codPrestacion
                        // sends the lookup to PensionActoPrc; otherwise it goes to PresOTActoPrc.
                        // Both require a notice record, or they throw.
                        var solPen = pPen.SeleccionarPrestacionPension(codPrestacion);
                        if (solPen != null)
                        {

                            using (PensionActoPrc pensPrc = new PensionActoPrc(Motor))
                            {
                                var registro = pensPrc.ObtenerNotificacionActo(codPrestacion, codActo);
                                if (registro == null)
                                    throw new ApplicationException($"No se encontró documento");

                                nombreArchivo = registro.EDICTOARCHIVO;
                                nombreOriginal = registro.EDICTOORIGINAL;
                            }
                        }
                        else //Es presentacion OT
                        {

                            using (PresOTActoPrc pOTActo = new PresOTActoPrc(Motor))
                            {
                                var registro = pOTActo.ObtenerNotificacionActo(codPrestacion, codActo);
                                if (registro == null)
                                    throw new ApplicationException($"No se encontró documento");

                                nombreArchivo = registro.EDICTOARCHIVO;
                                nombreOriginal = registro.EDICTOORIGINAL;
                            }
                        }
                    }
                }
                else
                {
                    return Json(new { Id = 0, Error = "Carpeta prestación no implementada" }, JsonRequestBehavior.AllowGet);
                }
                PrestacionDocumentoNasPrc pdPrc = new PrestacionDocumentoNasPrc();
                // Every branch that reaches here has set nombreArchivo and nombreOriginal. Unlike
                // the other downloads, this one reads from the Acto folder and also keys on the
                // act code and folder name.
                Stream stream = pdPrc.DescargarDocumentoEdicto(codPrestacion, codActo, prestacionCarpeta, EnumPECarpeta.Acto, nombreArchivo);

                string contentType = MimeTypes.GetContentType(nombreArchivo);
                return File(stream, contentType, nombreOriginal);


            }
            catch (Exception ex)
            {
                // The text comes from UtilHGPrc.ObtenerCadenaMensajeException rather than
                // ex.Message alone.
                string msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Content($"Error: {msg}");
            }
        }
        private bool ValidarPrestacionEmpleado(string codPrestacionEconomica)
        {
            // Boolean form used by OnActionExecuting and CargarDocumentoSP when only the yes or no
            // answer matters.
            return SeleccionarPrestacionEmpleado(codPrestacionEconomica) != null;
        }
        /// <summary>
        /// Returns the benefit when it belongs to the current employee; null when the code is not
        /// numeric, the benefit does not exist, it belongs to another employee or the read fails.
        /// </summary>
        private PrestacionEconomica_MPE SeleccionarPrestacionEmpleado(string codPrestacionEconomica)
        {
            try
            {
                if (!Validar.EsNumero(codPrestacionEconomica))
                    return null;
                using (PrestacionEconomicaPrc pePrc = new PrestacionEconomicaPrc(Motor))
                {
                    PrestacionEconomica_MPE pe = pePrc.Seleccionar(Convert.ToDecimal(codPrestacionEconomica));
                    // The comparison reads CodEmpleado, which may load it from the certificate at
                    // this point.
                    return (pe != null && pe.CODEMPLEADO == CodEmpleado) ? pe : null;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
