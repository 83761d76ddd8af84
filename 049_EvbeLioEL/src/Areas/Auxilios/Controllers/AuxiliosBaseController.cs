/*
 * Base controller for the Auxilios area: it lists, downloads, uploads and deletes the documents
 * attached to a prestación, manages their observations, and serves act edicts. It also gives
 * subclasses a lazily loaded identity of the current employee and helpers for select lists and
 * messages. Each document action opens AuxiliosPrc for the database records and
 * PrestacionDocumentoNasPrc for the stored files. The stored file name (NOMBRE) is the link
 * between the two. Every action catches its own exceptions and turns them into a ViewBag message,
 * a JSON reply with success = 0, or plain text, so callers never see an unhandled error.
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
using EvbeLio.EL.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Proceso;

using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionCarpetaEnum = FendaNo.Modelo.PE.PrestacionCarpetaEnum;
namespace EvbeLio.EL.Areas.Auxilios.Controllers
{
    public class AuxiliosBaseController : HGBaseController
    {
        /// <summary>
        /// Zero means "not loaded yet" for all three cached values, so a real stored value of 0
        /// causes the lookup to run again on every access.
        /// </summary>
        private decimal _codEmpleado;
        private decimal _codTipoDocumento;
        private string _numeroDocumento;

        public decimal CodEmpleado
        {
            get
            {
                // Loaded on first use from Motor.Certificado.Usuario, which must hold a numeric
                // string; otherwise Convert.ToDecimal throws.
                if (_codEmpleado == 0)
                    _codEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
                return _codEmpleado;
            }
        }

        public decimal CodTipoDocumento
        {
            get
            {
                // A single EmpleadoPrc lookup fills both the type and the number, so whichever
                // property is read first also loads the other.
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
                // This checks _codTipoDocumento rather than _numeroDocumento, so reading
                // CodTipoDocumento first also settles this property without a second query.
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

        /// <summary>
        /// Turns each row into a SelectListItem, taking Value from column "Codigo" and Text from
        /// column "Descripcion"; both columns must exist. A null or empty table gives an empty
        /// list.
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

        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            var lista = new List<SelectListItem>();

            // When a placeholder text is given, it is added first with an empty Value, so a form
            // can tell "nothing chosen" apart from a real key.
            if (!string.IsNullOrWhiteSpace(valorInicial))
                lista.Add(new SelectListItem { Value = "", Text = valorInicial });

            // diccionario must not be null, because foreach over null throws. Items follow the
            // dictionary's enumeration order.
            foreach (var item in diccionario)
            {
                lista.Add(new SelectListItem { Value = item.Key, Text = item.Value });
            }

            return lista;
        }

        public ContentResult Mensaje(string codMensaje)
        {
            return Content(ObtenerMensaje(codMensaje));
        }

        public string ObtenerMensaje(string codMensaje)
        {
            // codMensaje passes through Motor.Sql.Cadena before it is put into the query text, and
            // the scalar result is returned as a string.
            return Motor.LeerEscalar(
                string.Format("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {0}", Motor.Sql.Cadena(codMensaje)),
                "Configurar mensaje").ToString();
        }

        /// <summary>
        /// Obtiene los documentos requeridos para el Auxilio
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public ActionResult CargarDocumentosSP(decimal codPrestacion)
        {
            var lista = new List<AuxilioDocumento>();

            try
            {
                using (var prc = new AuxiliosPrc(Motor))
                {
                    // On failure the empty list from above is still rendered, with the error text
                    // in ViewBag.MensajeError for the partial to show.
                    lista = prc.CargarDocumentos(codPrestacion, 0, 0);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = string.Format("Error cargando los documentos: {0}", ex.Message);
            }

            return PartialView("_AuxilioDocumentos", lista);
        }

        /// <summary>
        /// Descarga el documento resultado de la consulta
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public ActionResult CargarDocumentoSP(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (var prc = new AuxiliosPrc(Motor))
                {
                    // The database record supplies the stored name (NOMBRE) used to find the file,
                    // and the original name (NOMBREORIGINAL) offered to the user.
                    var documento = prc.BuscarDocumento(codPrestacion, codTipoDocumento);

                    if (documento == null)
                        throw new ApplicationException(
                            String.Format("No se encontró un documento de la prestación {0} con código {1}",
                                codPrestacion, codTipoDocumento));

                    var prcNas = new PrestacionDocumentoNasPrc();
                    Stream data = prcNas.DescargarDocumentoPrestacion(
                        codPrestacion, "Auxilios", EnumPECarpeta.decision_base, documento.NOMBRE);

                    // The MIME type is taken from the stored name, for example "x.pdf" gives the
                    // PDF type, while the browser saves the file under the original name.
                    string contentType = MimeTypes.GetContentType(documento.NOMBRE);

                    return File(data, contentType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing record, comes back as plain text instead of a
                // file.
                return Content(String.Format("Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Graba un documento en las tablas y lo sube a NAS
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                // Only the first posted file is used; any others are ignored.
                if (Request.Files.Count == 0)
                    return Json(new
                    {
                        success = 0,
                        mensaje = "No selecciono ningún archivo"
                    });

                string archivoNombre = "";

                var archivos = Request.Files;
                var archivo = archivos[0];

                // The limit is 5,120,000 bytes, so a file of 5,200,000 bytes is rejected here
                // before anything is stored.
                if (archivo.ContentLength > 5120000)
                    return Json(new
                    {
                        success = 0,
                        mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb"
                    });

                // Internet Explorer can send the full client path, so only the last segment is
                // kept; for example "C:\docs\acta.pdf" becomes "acta.pdf".
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] pathArray = archivo.FileName.Split('\\');
                    archivoNombre = pathArray[pathArray.Length - 1];
                }
                else
                {
                    archivoNombre = archivo.FileName;
                }


                using (var prc = new AuxiliosPrc(Motor))
                {
                    // A missing form field gives null, which Convert.ToDecimal turns into 0; a
                    // non-numeric value throws and is caught below.
                    var codPrestacion = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                    var codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                    // AuxiliosPrc builds the name stored on the NAS from the uploaded name, the
                    // prestación and the document type. The user's name is kept separately as the
                    // original.
                    string nuevoNombreArchivo = prc.ObtenerNuevoNombreArchivo(archivoNombre, codPrestacion, codTipoDocumento);

                    var prcNas = new PrestacionDocumentoNasPrc();
                    prcNas.CargarDocumentoPrestacion(
                        codPrestacion, "Auxilios", EnumPECarpeta.decision_base, archivo.InputStream, nuevoNombreArchivo);

                    // The record is written only after the NAS upload returns, so a failed upload
                    // leaves no row behind. The folder is stored as the
                    // EnumPESharepointCarpeta.decision_base name.
                    prc.GuardarDocumento(codPrestacion, codTipoDocumento, archivoNombre, nuevoNombreArchivo, EnumPESharepointCarpeta.decision_base.ToString());
                }
                return Json(new
                {
                    success = 1
                });

            }
            catch (Exception ex)
            {
                // The exception is logged through UtilHGPrc.EventoCatch before its message is
                // returned in the JSON reply.
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "PrestacionBase");
                return Json(new
                {
                    success = 0,
                    mensaje = "Error cargando el documento: " + ex.Message
                });
            }
        }

        [HttpPost]
        public JsonResult EliminarDocumentoSP(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (var prc = new AuxiliosPrc(Motor))
                {
                    // The record is read first, because its NOMBRE is needed to find the NAS file
                    // after the row is deleted.
                    var documento = prc.BuscarDocumento(codPrestacion, codTipoDocumento);

                    if (documento == null)
                        throw new ApplicationException(
                            String.Format("No se encontró un documento de la prestación {0} con código {1}",
                                codPrestacion, codTipoDocumento));

                    // The row is removed before the file, so if the NAS delete throws, the JSON
                    // error is returned while the row is already gone.
                    prc.EliminarDocumento(codPrestacion, codTipoDocumento);

                    var prcNas = new PrestacionDocumentoNasPrc();
                    prcNas.EliminarDocumentoPrestacion(
                        codPrestacion, "Auxilios", EnumPECarpeta.decision_base, documento.NOMBRE);


                    return Json(new
                    {
                        success = 1
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    success = 0,
                    mensaje = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Cargar modal para pasar observaciones del auxilio
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public ActionResult MostrarObservaciones(decimal codPrestacion,decimal codTipoDocumento)
        {
            // If loading fails, this empty instance is what the partial receives, along with the
            // message in ViewBag.
            var documento= new AuxilioDocumentoBase();
            try
            {
                using (var prc = new AuxiliosPrc(Motor))
                {
                    documento = prc.CargarObservacionesBase(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = string.Format("No se pudo cargar el documento: {0}", ex.Message);
            }
            return PartialView("_AuxilioDocumentoObs", documento);
        }

        /// <summary>
        /// Agregar observaciones de los documentos de un auxilio
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult AgregarObservaciones(AuxilioDocumentoObservacion modelo)
        {
            try
            {
                using (var prc = new AuxiliosPrc(Motor))
                {
                    prc.InsertarObservaciones(modelo);
                    // success = 1 means InsertarObservaciones returned without throwing; any
                    // exception becomes success = 0 with its message.
                    return Json(new { success = 1});

                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, mensaje = ex.Message });
            }
        }
        /// <summary>
        /// Cargar modal para pasar observaciones del auxilio
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public ActionResult CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            // As with the other partials, an error still renders the view, here with an empty list
            // and the message in ViewBag.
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
                ViewBag.MensajeError = string.Format("No se pudo cargar el documento: {0}", ex.Message);
            }

            return PartialView("_AuxilioDocumentoObsDet", lista);
        }

        /// <summary>
        /// Descarga el edicto de la notificación de un acto
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codActo"></param>
        /// <param name="prestacionCarpeta"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CargarDocumentoEdicto(decimal codPrestacion, decimal codActo, string prestacionCarpeta)
        {
            try
            {
                // The folder name must appear in PrestacionCarpetaEnum.List(). The same string is
                // then passed on to the NAS download, so unlisted values never reach it.
                if (!PrestacionCarpetaEnum.List().Contains(prestacionCarpeta))
                    return Json(new
                    {
                        success = 0,
                        mensaje = "Carpeta prestación incorrecta"
                    }, JsonRequestBehavior.AllowGet);

                string archivoNombre = string.Empty;
                string archivoOriginal = string.Empty;

                // Auxilio and Pension read the notification from different process classes but
                // both give EDICTOARCHIVO and EDICTOORIGINAL. A listed folder with neither name
                // falls through to the "not implemented" reply.
                if (PrestacionCarpetaEnum.Auxilio.Nombre == prestacionCarpeta)
                {
                    using (var prc = new AuxiliosPrc(Motor))
                    {
                        var notificacion = prc.ObtenerNotificacionActo(codPrestacion, codActo);

                        if (notificacion == null)
                            throw new ApplicationException("No se encontró documento");

                        archivoNombre = notificacion.EDICTOARCHIVO;
                        archivoOriginal = notificacion.EDICTOORIGINAL;
                    }
                }
                else if (PrestacionCarpetaEnum.Pension.Nombre == prestacionCarpeta)
                {
                    using (var prc = new PrestacionPensionPrc(Motor))
                    {
                        var notificacion = prc.ObtenerNotificacionActo(codPrestacion, codActo);

                        if (notificacion == null)
                            throw new ApplicationException("No se encontró documento");

                        archivoNombre = notificacion.EDICTOARCHIVO;
                        archivoOriginal = notificacion.EDICTOORIGINAL;
                    }
                }
                else
                {
                    return Json(new
                    {
                        success = 0,
                        mensaje = "Carpeta prestación no implementada"
                    }, JsonRequestBehavior.AllowGet);
                }

                var prcNas = new PrestacionDocumentoNasPrc();
                // The edicto file is found by prestación, act, folder name and the stored
                // EDICTOARCHIVO name; the browser receives it under EDICTOORIGINAL.
                Stream data = prcNas.DescargarDocumentoEdicto(
                    codPrestacion, codActo, prestacionCarpeta, EnumPECarpeta.edicto, archivoNombre);

                string contentType = MimeTypes.GetContentType(archivoNombre);

                return File(data, contentType, archivoOriginal);
            }
            catch (Exception ex)
            {
                // The action can return JSON for a bad folder, a file on success, or plain text
                // here, so callers must handle all three.
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Content(String.Format("Error: {0}", mensaje));
            }
        }
    
    }
}
