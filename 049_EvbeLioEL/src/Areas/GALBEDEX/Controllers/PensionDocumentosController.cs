/*
 * Controller for the pension document screens and their helper endpoints. Each action opens a
 * PensionDocumentoPrc or ClasesGeneralesPrc over the shared Motor inside a using block, hands the
 * work to it, and turns the result into a view, partial view, redirect, file download or JSON
 * object. The page actions (Filtro, Editar, Detalle) handle ApplicationException as a business
 * message added to Mensajes and handle other exceptions through MostrarMensajes; in both cases
 * they still render their view. The JSON endpoints report success with Estado = 1, or failure with
 * Estado = 0 and a message. A successful upload through the POST Detalle redirects to the GET
 * Detalle for the saved document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using MimeTypes = FendaNo.Comun.MimeTypes;
using ClasesGeneralesPrc = EvbeLio.PP.Proceso.ClasesGeneralesPrc;
using EvbeLio.PE.Web.Controllers;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// Controlador con que se manejan las actualización de documentos
    /// </summary>
    public class PensionDocumentosController : PrestacionPensionBaseController
    {
        /// <summary>
        /// Carga la página principal de actualizacion de documentos
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            // The model starts with only the employee code taken from the base controller;
            // CargarFiltro fills in the rest of the same instance.
            PensionDocumentosFiltro_M modelo = new PensionDocumentosFiltro_M
                {
                    CodEmpleado = CodEmpleado
                };

            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    prc.CargarFiltro(modelo);
                }
            }
            catch (ApplicationException ex)
            {
                // An ApplicationException carries a message meant for the user, so only its text
                // is queued as a logic-type message. Any other exception is passed whole to
                // MostrarMensajes.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Logica);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // The view is returned even after a failure, showing whatever the model held when the
            // exception was thrown.
            return View(modelo);
        }

        /// <summary>
        /// Carga la lista de documentos de la vinculación
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Editar(decimal numVinculacion)
        {
            // The vinculación number is set before loading so CargarDocumentoLista can use it to
            // fill this same instance.
            PensionDocumentosEditar_M modelo = new PensionDocumentosEditar_M
            {
                NumVinculacion = numVinculacion
            };

            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    prc.CargarDocumentoLista(modelo);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Logica);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Muestra el detalle de un documento específico
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Detalle(decimal numVinculacion, decimal codTipoDocumento, bool nuevaActualizacion, decimal codPensionDoc)
        {
            // This initial model is only what the view receives if CargarDocumentoDetalle throws.
            // On success it is replaced by the instance the process returns.
            PensionDocumento_M modelo = new PensionDocumento_M
            {
                NumVinculacion = numVinculacion,
                CodTipoDocumento = codTipoDocumento,
                NuevaActualizacion = nuevaActualizacion
            };

            try
            {
                // The document type list is put in ViewBag before the detail load, so the dropdown
                // data is already there if the later calls fail.
                CargarListaTipoDocumento();

                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    // The returned model replaces the local one, so the request's
                    // nuevaActualizacion flag is copied onto it again below.
                    modelo = prc.CargarDocumentoDetalle(numVinculacion, codTipoDocumento, codPensionDoc);

                    modelo.CodigosEdicionDocumentos = prc.ObtenerCodigosEdicionDocumentos();

                    modelo.NuevaActualizacion = nuevaActualizacion;
                    // When a new update is requested, the existing document and its state are
                    // cleared and Existe is set to false. The view then shows an empty entry for
                    // the same vinculación and type, and the edit codes are kept.
                    if (modelo.NuevaActualizacion)
                    {
                        modelo.Existe = false;
                        modelo.PensionDocumento = null;
                        modelo.PensionDocumentoEstado = null;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Logica);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Guarda el archivo cargado para el documento
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Detalle(PensionDocumento_M modelo)
        {
            try
            {
                // The list is reloaded because every error path ends in View(modelo), and that
                // view needs the dropdown again.
                CargarListaTipoDocumento();

                if (Request.Files.Count == 0)
                    throw new ApplicationException("No selecciono ningún archivo");

                string nombreArchivo = "";

                HttpFileCollectionBase files = Request.Files;
                // Only the first posted file is read; any other files in the request are ignored.
                HttpPostedFileBase file = files[0];
                if (file.ContentLength <= 0)
                    throw new ApplicationException("No selecciono ningún archivo");
                // The limit is 5120000 bytes, which is 5000 × 1024. A file of exactly 5120000
                // bytes passes, and one byte more is rejected.
                if (file.ContentLength > 5120000)
                    throw new ApplicationException("No puede cargar un archivo cuyo peso supera los 5 Mb");

                // Internet Explorer can send the full client path as the file name, so it is cut
                // at the last backslash: "C:\docs\cedula.pdf" becomes "cedula.pdf". Other
                // browsers' names are used as sent.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] listaRutaArchivo = file.FileName.Split('\\');
                    nombreArchivo = listaRutaArchivo[listaRutaArchivo.Length - 1];
                }
                else
                {
                    nombreArchivo = file.FileName;
                }

                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    // The process receives the posted model, the file name and the raw upload
                    // stream, and does the save itself.
                    prc.EditarDocumentoDetalle(modelo, nombreArchivo, file.InputStream);
                }

                // "U" selects the success message for an update.
                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);

                // Post-redirect-get back to the detail page, with nuevaActualizacion false so the
                // stored document is shown. The document code is read from modelo.PensionDocumento
                // after the save, so that object must be populated by then.
                return RedirectToAction("Detalle", new
                                                       {
                                                           numVinculacion = modelo.NumVinculacion,
                                                           codTipoDocumento = modelo.CodTipoDocumento,
                                                           nuevaActualizacion = false,
                                                           codPensionDoc = modelo.PensionDocumento.CODPENSIONDOCUMENTO
                                                       });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Logica);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // On any error the posted model is shown again together with the queued messages.
            return View(modelo);
        }

        /// <summary>
        /// Eliminación del documento
        /// </summary>
        /// <param name="codPensionDocumento"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult EliminarDocumento(decimal codPensionDocumento)
        {
            // Every exception is logged through UtilHGPrc.EventoCatch under "EL" and the action's
            // name. The caller gets Estado 0 with the exception text appended to a fixed message.
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    prc.Eliminar(codPensionDocumento);
                }

                // GET is allowed on the JSON result even though the action only accepts POST.
                return Json(new { Estado = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "Pension.EliminarDocumento");
                return Json(new { Estado = 0, Mensaje = "Error eliminando el documento: " + ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Carga el documento, aun sea externo o interno (DB)
        /// </summary>
        /// <param name="codPensionDocumento"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CargarDocumento(decimal codPensionDocumento)
        {
            try
            {
                // Descargar returns the content as a stream and the stored file name through the
                // out parameter.
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    string pNombre;
                    System.IO.Stream stream = prc.Descargar(codPensionDocumento, out pNombre);
                    // The MIME type is inferred from the file name's extension, and the same name
                    // is offered as the download name.
                    string mimeType = MimeTypes.GetContentType(pNombre);

                    return File(stream, mimeType, pNombre);
                }
            }
            catch (Exception ex)
            {
                // Failures come back as plain-text content with a normal result, not as an error
                // status or JSON.
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Agrega una observación al documento
        /// </summary>
        /// <param name="codPensionDocumento"></param>
        /// <param name="observaciones"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult AgregarObservacion(decimal codPensionDocumento, string observaciones)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    // The observation text is passed to InsertarObs as received.
                    prc.InsertarObs(codPensionDocumento, observaciones);

                    return Json(new { Estado = 1 });
                }
            }
            catch (Exception ex)
            {
                // The exception text is returned in Mensaje so the caller can show it.
                return Json(new { Estado = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Carga las observaciones del documento
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CargarObservaciones(decimal codPensionDocumento)
        {
            // The document code is set first so the partial view has it even when loading the list
            // fails.
            PensionDocumentoObs_M modelo = new PensionDocumentoObs_M
            {
                CodPensionDocumento = codPensionDocumento
            };

            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    modelo.PensionDocumentoObsLista = prc.SeleccionarObsLista(codPensionDocumento);
                }
            }
            catch (Exception ex)
            {
                // On error the message goes to ViewBag.MensajeError and the partial is still
                // rendered; in that case the observation list property is not assigned here.
                ViewBag.MensajeError = string.Format("No se pudo cargar la observación: {0}", ex.Message);

            }

            return PartialView("_Observacion", modelo);
        }

        #region Métodos privados

        /// <summary>
        /// Carga los tipos de documentos
        /// </summary>
        private void CargarListaTipoDocumento()
        {
            // The SQL-style condition limits the list to document type codes 1 and 5. The result
            // is converted to select items and left in ViewBag.ListaTipoDocumento for both Detalle
            // views.
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var condicion = "CODTIPODOCUMENTO IN (1, 5)";
                var lsDatos = prc.CargarListaTipoDocumento(condicion, false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsDatos.DataSource);
            }
        }
        #endregion

        #region Métodos de la vista
        /// <summary>
        /// Each of the four expiry-date endpoints has the same shape. A computed date is returned
        /// as a short date string in the server's culture, a null date gives Estado 1 with an empty
        /// Fecha, and an exception gives Estado 0 with its message.
        /// </summary>
        [HttpGet]
        public JsonResult FechaVencimientoDocumentoIdentidad(decimal numVinculacion, decimal codTipoDocumento)
        {
            try
            {
                using (var prc = new PensionDocumentoPrc(Motor))
                {
                    DateTime? fechaVencimiento = prc.FechaVencimientoDocumentoIdentidad(numVinculacion, codTipoDocumento);
                    if (fechaVencimiento.HasValue)
                        return Json(new { Estado = 1, Fecha = fechaVencimiento.Value.ToShortDateString() }, JsonRequestBehavior.AllowGet);

                    return Json(new { Estado = 1, Fecha = "" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The date arrives as a string and is passed through unparsed; the process decides how to
        /// read it.
        /// </summary>
        [HttpGet]
        public JsonResult FechaVencimientoEscolaridad(string fechaFinEscolaridad)
        {
            try
            {
                using (var prc = new PensionDocumentoPrc(Motor))
                {
                    DateTime? fechaVencimiento = prc.FechaVencimientoEscolaridad(fechaFinEscolaridad);
                    if (fechaVencimiento.HasValue)
                        return Json(new { Estado = 1, Fecha = fechaVencimiento.Value.ToShortDateString() }, JsonRequestBehavior.AllowGet);

                    return Json(new { Estado = 1, Fecha = "" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult FechaVencimientoDictamen(string fechaValoracion)
        {
            try
            {
                using (var prc = new PensionDocumentoPrc(Motor))
                {
                    DateTime? fechaVencimiento = prc.FechaVencimientoDictamen(fechaValoracion);
                    if (fechaVencimiento.HasValue)
                        return Json(new { Estado = 1, Fecha = fechaVencimiento.Value.ToShortDateString() }, JsonRequestBehavior.AllowGet);

                    return Json(new { Estado = 1, Fecha = "" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Both the start date and the option are passed as strings to the process, which computes
        /// the expiry.
        /// </summary>
        [HttpGet]
        public JsonResult FechaVencimientoSupervivencia(string fechaIni, string opcion)
        {
            try
            {
                using (var prc = new PensionDocumentoPrc(Motor))
                {
                    DateTime? fechaVencimiento = prc.FechaVencimientoSupervivencia(fechaIni, opcion);
                    if (fechaVencimiento.HasValue)
                        return Json(new { Estado = 1, Fecha = fechaVencimiento.Value.ToShortDateString() }, JsonRequestBehavior.AllowGet);

                    return Json(new { Estado = 1, Fecha = "" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// A null result is a "not found" answer with Estado 0. Exceptions are hidden behind a
        /// generic server message, and their text is not returned.
        /// </summary>
        [HttpGet]
        public JsonResult ObtenerInformacionDatosBasicos()
        {
            try
            {
                using (var prc = new PensionDocumentoPrc(Motor))
                {
                    DatosBasicosActualizacion_M modelo = prc.ObtenerInformacionDatosBasicos();
                    if (modelo != null)
                        return Json(new { Estado = 1, Datos = modelo }, JsonRequestBehavior.AllowGet);

                    return Json(new { Estado = 0, Mensaje = "No se encontraron datos del empleado" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception)
            {
                return Json(new { Estado = 0, Mensaje = "Tenemos problema con el servidor, por favor comuníquese con su proveedor." }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Only the outcome is reported: a fixed success text, or the generic server message with
        /// the exception details dropped.
        /// </summary>
        [HttpPost]
        public JsonResult ActualizarDatosBasicos(DatosBasicosActualizacion_M modelo)
        {
            try
            {
                using (var prc = new PensionDocumentoPrc(Motor))
                {
                    prc.ActualizarDatosBasicos(modelo);
                    return Json(new { Estado = 1, Mensaje = "Se ha actualizado exitosamente el pensionado." }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception)
            {
                return Json(new { Estado = 0, Mensaje = "Tenemos problema con el servidor, por favor comuníquese con su proveedor." }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Payroll notification data comes from the process, and two settings decide what is shown.
        /// NOTPAGNOMINA defaults to "S", so the notice is enabled unless configured otherwise, and
        /// MSGNOTPAGNOMINA is only read when it is enabled. On an exception mostrarPagoNomina is
        /// false and the text is sent as MsgError.
        /// </summary>
        [HttpGet]
        public JsonResult ValidarConfiguracionNotificacionPagoNomina(string serieNominaActual)
        {
            try
            {
                using (var prc = new PensionDocumentoPrc(Motor))
                {
                    DatosNotificacionPagoNomina datosNotificacionPago = prc.ObtenerDatosNotificacionPagoNomina(serieNominaActual);
                    bool notificarPagoNomina = Motor.LeerConfiguracion2("NOTPAGNOMINA", "S") == "S";
                    string mensajePagoNomina = notificarPagoNomina ? Motor.LeerConfiguracion2("MSGNOTPAGNOMINA", "No se ha configurado el pago de la notificación de nomina") : string.Empty;
                    return Json(new { mostrarPagoNomina = notificarPagoNomina, NumVinculacion = datosNotificacionPago.NumVinculacion, codNomina = datosNotificacionPago.CodNomina, msgPago = mensajePagoNomina }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { mostrarPagoNomina = false, MsgError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Additional data is requested only when both settings are "S", and both default to "N".
        /// For example, setting 6425 = "S" with ACTDATOS_PRIMERA unset gives false. This action has
        /// no try block, so read errors propagate.
        /// </summary>
        [HttpGet]
        public JsonResult ValidarConfiguracionPensionados()
        {
            bool documentosAdicionales = Motor.LeerConfiguracion(6425, "N") == "S";
            bool actualizarDatosPrimeraVez = Motor.LeerConfiguracion2("ACTDATOS_PRIMERA", "N") == "S";
            return Json(new { solicitarDatosAdicionales = (actualizarDatosPrimeraVez && documentosAdicionales) }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The address nomenclature endpoints differ only in the GrupoNomenclatura value, and each
        /// filters on Activo='S'. None of them catch exceptions.
        /// </summary>
        [HttpGet]
        public JsonResult CargarListaParaDireccion()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                string condicion = " GrupoNomenclatura='TIPOVIA' and Activo='S'";
                EVROLIN.HG.BD.LsSel lsDatos = prc.CargarListaDireccionNomenclatura(condicion, false, false, false);

                List<SelectListItem> resultado = DataSourceASelectList(lsDatos.DataSource);
                return Json(new { Estado = 1, Lista = resultado }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Without a verb attribute this action and the following list actions accept any HTTP
        /// verb. Their JSON still allows GET.
        /// </summary>
        public JsonResult CargarListaLiteral()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                string condicion = " GrupoNomenclatura='LETRA' and Activo='S'";
                EVROLIN.HG.BD.LsSel lsDatos = prc.CargarListaDireccionNomenclatura(condicion, false, false, false);

                List<SelectListItem> resultado = DataSourceASelectList(lsDatos.DataSource);
                return Json(new { Estado = 1, Lista = resultado }, JsonRequestBehavior.AllowGet);
            }
        }
        public JsonResult CargarListaPrefijo()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                string condicion = " GrupoNomenclatura='PREFIJO' and Activo='S'";
                EVROLIN.HG.BD.LsSel lsDatos = prc.CargarListaDireccionNomenclatura(condicion, false, false, false);

                List<SelectListItem> resultado = DataSourceASelectList(lsDatos.DataSource);
                return Json(new { Estado = 1, Lista = resultado }, JsonRequestBehavior.AllowGet);
            }
        }
        public JsonResult CargarListaSufijo()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                string condicion = " GrupoNomenclatura='SUFIJO' and Activo='S'";
                EVROLIN.HG.BD.LsSel lsDatos = prc.CargarListaDireccionNomenclatura(condicion, false, false, false);

                List<SelectListItem> resultado = DataSourceASelectList(lsDatos.DataSource);
                return Json(new { Estado = 1, Lista = resultado }, JsonRequestBehavior.AllowGet);
            }
        }
        public JsonResult CargarListaOrientacion()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                string condicion = " GrupoNomenclatura='ORIENTACION' and Activo='S'";
                EVROLIN.HG.BD.LsSel lsDatos = prc.CargarListaDireccionNomenclatura(condicion, false, false, false);

                List<SelectListItem> resultado = DataSourceASelectList(lsDatos.DataSource);
                return Json(new { Estado = 1, Lista = resultado }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Department list, returned in the same Estado 1 and Lista shape as the address lists.
        /// </summary>
        public JsonResult CargarListaDepartamento()
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                EVROLIN.HG.BD.LsSel lsDatos = prc.CargarListaDepartamento(false, true, false);
                List<SelectListItem> resultado = DataSourceASelectList(lsDatos.DataSource);
                return Json(new { Estado = 1, Lista = resultado }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Cities are filtered by the department code the client sends, usually one chosen from the
        /// department list.
        /// </summary>
        public JsonResult CargarListaCiudad(decimal codDepartamento)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                EVROLIN.HG.BD.LsSel lsDatos = prc.CargarListaCiudad(codDepartamento, false, true, false);
                List<SelectListItem> resultado = DataSourceASelectList(lsDatos.DataSource);
                return Json(new { Estado = 1, Lista = resultado }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion
    }
}
