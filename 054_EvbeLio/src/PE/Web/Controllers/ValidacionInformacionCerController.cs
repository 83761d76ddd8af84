/*
 * Drives the certification information check and the handling of consolidated labor and salary
 * history records. ValidarDatos (GET) loads the form through
 * ValidacionInformacionCertificacionPrc. The POST checks the certification state, saves the answer
 * and redirects, and Consultar reuses the same view in read-only mode with an optional report
 * download. The history actions return partial views with a state select list, supply motive lists
 * as JSON, and accept multipart saves: these update the management record first, then optionally
 * store an uploaded file and record its names. Every action catches its exceptions and turns them
 * into view messages or JSON with Status 0.
 */
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Web;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using EvbeLio.PP.BD;
using System.Data.SqlClient;
using Enumerable = System.Linq.Enumerable;
using EVROLIN.HG.Comun;
using ValidacionInformacionViewModel = EvbeLio.PP.Modelo.ValidacionInformacionViewModel;
using HistoriaLabConsolidadaPrc = EvbeLio.PP.Proceso.HistoriaLabConsolidadaPrc;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Motor, Mensajes, MostrarMensajes and DataSourceASelectList come from
    /// CertificacionBaseController. Each action opens its process object in a using block, so it is
    /// disposed before the response is built.
    /// </summary>
    public class ValidacionInformacionCerController : CertificacionBaseController
    {
        #region ValidarDatos

        [HttpGet]
        public ActionResult ValidarDatos(decimal codProcesoCertificacion)
        {
            // Starting from an empty instance means the view still receives a non-null model when
            // loading throws and control falls through to View(modelo).
            ValidacionInformacionViewModel modelo = new ValidacionInformacionViewModel();

            try
            {
                // Read with default "N" and set before loading, so the view has the flag even when
                // CargarModeloCertificacion throws.
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");

                using (ValidacionInformacionCertificacionPrc validacionInfPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    modelo = validacionInfPrc.CargarModeloCertificacion(codProcesoCertificacion);                    
                    // Overrides whatever value the loaded model carried; every GET of this form
                    // starts with TieneDocumentoSoporte false.
                    modelo.TieneDocumentoSoporte = false;
                }
            }
            catch (ApplicationException excepcion)
            {
                // ApplicationException messages are queued as user messages; any other exception
                // goes to the MostrarMensajes overload that takes the exception itself.
                Mensajes.Agregar(excepcion.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult ValidarDatos(ValidacionInformacionViewModel modelo)
        {
            try
            {
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");

                using (ValidacionInformacionCertificacionPrc validacionInfPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    // The returned model is discarded; the call only matters for what it does or
                    // throws for this process code, and an exception here skips the save.
                    validacionInfPrc.CargarModeloCertificacion(modelo.CodProcesoCertificacion);

                    // Checks the certification's state against "ACCHECER" before anything is
                    // written. If it throws, GuardarRespuestaCertificacion never runs and control
                    // reaches the redirect back to the form.
                    CertificacionPrc.ValidarEstadoEfecto(Motor, modelo.CodCertificacion, "ACCHECER", true);

                    validacionInfPrc.GuardarRespuestaCertificacion(modelo);
                    // Issues a permanent (301) redirect to ProcesoCertificacion on
                    // ProcesoCertificacionController, carrying the certification code.
                    return RedirectToActionPermanent("ProcesoCertificacion", "ProcesoCertificacion", new { codCertificacion = modelo.CodCertificacion });
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            // Reached only after an exception; sends the user back to the GET form for the same
            // process code.
            return RedirectToAction("ValidarDatos", new { codProcesoCertificacion = modelo.CodProcesoCertificacion });
        }

        [HttpGet]
        public ActionResult Consultar(decimal codProcesoCertificacion)
        {
            ValidacionInformacionViewModel modelo = new ValidacionInformacionViewModel();

            try
            {
                ViewBag.HabilitarAplicaCetil = Motor.LeerConfiguracion2("HAB_CETIL_CERT", "N");

                using (ValidacionInformacionCertificacionPrc validacionInfPrc = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    modelo = validacionInfPrc.CargarModeloCertificacion(codProcesoCertificacion);
                    // Marks the model as a consultation so the shared ValidarDatos view, returned
                    // below, can render it read-only.
                    modelo.EsConsulta = true;
                    // Only the exact value "S" enables downloads; the default "N" or any other
                    // value leaves them off.
                    modelo.HabilitarDescargaReporte = Motor.LeerConfiguracion2("CER_HABDESREP", "N") == "S";

                    if (modelo.HabilitarDescargaReporte)
                    {
                        // Item1 becomes the Descargar flag and Item2 the Archivo value handed to
                        // the view.
                        Tuple<bool,string> descarga = validacionInfPrc.DescargarArchivo(codProcesoCertificacion);
                        modelo.Descargar = descarga.Item1;
                        modelo.Archivo = descarga.Item2;
                    }
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View("ValidarDatos", modelo);
        }

        #endregion

        #region Historia Lab Sal

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult GuardarRespuestaHistoriaLab()
        {
            try
            {
                using (HistoriaLabConsolidadaPrc proceso = new HistoriaLabConsolidadaPrc(Motor))
                {
                    // Stays empty when no file is posted, and that skips the whole upload block
                    // after the record update.
                    string archivoOT = "";
                    HttpPostedFileBase file = null;

                    if (Request.Files.Count > 0)
                    {
                        HttpFileCollectionBase files = Request.Files;
                        file = files[0];

                        // The limit is 5 * 1024000 = 5,120,000 bytes. A 5,200,000-byte file is
                        // rejected with Status 0 before any record is touched.
                        if (file.ContentLength > 5 * 1024000)
                            return Json(new { Status = 0, Message = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                        // For these browsers only the last backslash-separated segment is kept,
                        // e.g. "C:\docs\a.pdf" becomes "a.pdf"; other browsers' FileName is used
                        // as sent.
                        if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                        {
                            string[] files1 = file.FileName.Split(new char[] { '\\' });
                            archivoOT = files1[files1.Length - 1];
                        }
                        else
                        {
                            archivoOT = file.FileName;
                        }
                    }

                    // Convert.ToDecimal turns a missing (null) field into 0. Non-numeric text
                    // throws FormatException, which is logged and returned as Status 0.
                    decimal CodHistoriaLabConsolidada = Convert.ToDecimal(Request["CodHistoriaLabConsolidada"]);
                    decimal codEstadoHistoriaLab = Convert.ToDecimal(Request["CodEstadoHistoriaLab"]);
                    decimal codMotivoHistoriaLab = Convert.ToDecimal(Request["CodMotivoHistoriaLab"]);
                    string observaciones = Request["Observaciones"];

                    // The management record is updated before any file handling, because its
                    // CODGESTIONHISTORIALABORAL keys the stored file name. An upload failure after
                    // this point leaves this update in place.
                    GestionHistoriaLaboral_MPP regEntity = proceso.ActualizarGestion(CodHistoriaLabConsolidada, codEstadoHistoriaLab, codMotivoHistoriaLab, observaciones);

                    if (!string.IsNullOrWhiteSpace(archivoOT))
                    {
                        using (ValidacionInformacionCertificacionPrc prc = new ValidacionInformacionCertificacionPrc(Motor))
                        {
                            GestionHistoriaDocumentosNasPrc docNasPrc = new GestionHistoriaDocumentosNasPrc();
                            // Builds the stored name from the original name, the consolidated
                            // history code and the new management code; the original name is kept
                            // separately in the record update below.
                            string nombreArchivo = prc.ObtenerNuevoNombreArchivo(archivoOT, CodHistoriaLabConsolidada, regEntity.CODGESTIONHISTORIALABORAL);
                            // Writes the posted stream into the HISTORIA_GESTION folder, tagged as
                            // the LAB history type.
                            docNasPrc.CargarDocumento(CodHistoriaLabConsolidada, EnumPPCarpeta.HISTORIA_GESTION, file.InputStream, nombreArchivo, EnumTipoHistoria.LAB);

                            // Links the folder name, original file name and stored file name to
                            // the management record just updated.
                            proceso.ActualizarGestionArchivo(regEntity.CODGESTIONHISTORIALABORAL, EnumPPSharepointCarpeta.HISTORIA_LABORAL.ToString(), archivoOT, nombreArchivo);
                        }
                    }

                    return Json(new { Status = 1 });
                }
            }
            catch (Exception ex)
            {
                // Logs through UtilHGPrc.EventoCatch with the "EL" and "ValidacionInformacion"
                // arguments before returning the message with Status 0.
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "ValidacionInformacion");
                return Json(new { Status = 0, Message = ex.Message });
            }
        }

        /// <summary>
        /// Salary counterpart of GuardarRespuestaHistoriaLab. It has the same size limit, file name
        /// handling and order (update first, then upload), but works through
        /// HistoriaSalConsolidadaPrc, reads the Sal-suffixed request fields and uses
        /// CODGESTIONHISTORIASALARIAL.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult GuardarRespuestaHistoriaSal()
        {
            try
            {
                using (HistoriaSalConsolidadaPrc proceso = new HistoriaSalConsolidadaPrc(Motor))
                {
                    string archivoOT = "";
                    HttpPostedFileBase file = null;

                    if (Request.Files.Count > 0)
                    {
                        HttpFileCollectionBase files = Request.Files;
                        file = files[0];

                        if (file.ContentLength > 5 * 1024000)
                            return Json(new { Status = 0, Message = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                        if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                        {
                            string[] files1 = file.FileName.Split(new char[] { '\\' });
                            archivoOT = files1[files1.Length - 1];
                        }
                        else
                        {
                            archivoOT = file.FileName;
                        }
                    }

                    decimal CodHistoriaSalConsolidada = Convert.ToDecimal(Request["CodHistoriaSalConsolidada"]);
                    decimal codEstadoHistoriaSal = Convert.ToDecimal(Request["CodEstadoHistoriaSal"]);
                    decimal codMotivoHistoriaSal = Convert.ToDecimal(Request["CodMotivoHistoriaSal"]);
                    string observaciones = Request["Observaciones"];

                    GestionHistoriaSalarial_MPP regEntity = proceso.ActualizarGestion(CodHistoriaSalConsolidada, codEstadoHistoriaSal, codMotivoHistoriaSal, observaciones);

                    if (!string.IsNullOrWhiteSpace(archivoOT))
                    {
                        using (ValidacionInformacionCertificacionPrc prc = new ValidacionInformacionCertificacionPrc(Motor))
                        {
                            GestionHistoriaDocumentosNasPrc docNasPrc = new GestionHistoriaDocumentosNasPrc();
                            string nombreArchivo = prc.ObtenerNuevoNombreArchivo(archivoOT, CodHistoriaSalConsolidada, regEntity.CODGESTIONHISTORIASALARIAL);
                            // Stored under the SAL history type, in the same HISTORIA_GESTION
                            // folder as labor files.
                            docNasPrc.CargarDocumento(CodHistoriaSalConsolidada, EnumPPCarpeta.HISTORIA_GESTION, file.InputStream, nombreArchivo, EnumTipoHistoria.SAL);

                            proceso.ActualizarGestionArchivo(regEntity.CODGESTIONHISTORIASALARIAL, EnumPPSharepointCarpeta.HISTORIA_LABORAL.ToString(), archivoOT, nombreArchivo);
                        }
                    }

                    return Json(new { Status = 1 });
                }
            }
            catch (Exception ex)
            {
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "ValidacionInformacion");
                return Json(new { Status = 0, Message = ex.Message });
            }
        }

        /// <summary>
        /// Renders _GestionarHistoriaLabOT. On any error the empty model is rendered with
        /// ViewBag.MensajeError, so the partial must tolerate missing data.
        /// </summary>
        public ActionResult CargarGestionHistoriaLaboral(decimal codHistoriaLaboral, decimal codEmpleado)
        {
            GestionarHistoriaLabViewModel model = new GestionarHistoriaLabViewModel();
            try
            {
                using (HistoriaLabConsolidadaPrc proceso = new HistoriaLabConsolidadaPrc(Motor))
                {
                    // The loaded model's registering and current entity codes decide which states
                    // the next query offers.
                    model = proceso.GestionarHistoriaLabSolicitudApi(codEmpleado, codHistoriaLaboral, true);

                    List<EstadoHistoriaLab_MPP> listaEstado = proceso.SeleccionarEstadoGestion(model.CodEntidadRegistro, model.CodEntidadActual, true, false, true);
                    if (listaEstado != null && listaEstado.Any())
                    {
                        // Keys use the "#0" format, so a code of 3.00 becomes "3". Two codes that
                        // format the same make ToDictionary throw, and the catch reports it
                        // through MensajeError.
                        Dictionary<string, string> ListaEstadoObject = listaEstado.ToDictionary(m => m.CODESTADOHISTORIALAB.ToString("#0"), m => m.ESTADOHISTORIALAB);
                        // When the query returns null or no rows, ListaEstadoHistoriaLab is never
                        // set and the partial gets no state list.
                        ViewBag.ListaEstadoHistoriaLab = DataSourceASelectList(ListaEstadoObject, "(seleccionar)");
                    }
                    // Whether the form is editable depends only on the current state of the
                    // record.
                    ViewBag.SoloLectura = proceso.EsSoloLecturaGestion(model.CodEstadoActual);
                }
            }
            catch (Exception x)
            {
                ViewBag.MensajeError = "Error: " + x.Message;
            }

            return PartialView("_GestionarHistoriaLabOT", model);
        }

        /// <summary>
        /// Salary counterpart of CargarGestionHistoriaLaboral, filling ListaEstadoHistoriaSal and
        /// rendering _GestionarHistoriaSalOT.
        /// </summary>
        public ActionResult CargarGestionHistoriaSalarial(decimal codHistoriaSalarial, decimal codEmpleado)
        {
            GestionarHistoriaSalViewModel model = new GestionarHistoriaSalViewModel();
            try
            {
                using (HistoriaSalConsolidadaPrc proceso = new HistoriaSalConsolidadaPrc(Motor))
                {
                    model = proceso.GestionarHistoriaSalSolicitudApi(codEmpleado, codHistoriaSalarial, true);

                    List<EstadoHistoriaSal_MPP> listaEstado = proceso.SeleccionarEstadoGestion(model.CodEntidadRegistro, model.CodEntidadActual, true, false, true);
                    if (listaEstado != null && listaEstado.Any())
                    {
                        Dictionary<string, string> ListaEstadoObject = listaEstado.ToDictionary(m => m.CODESTADOHISTORIASAL.ToString("#0"), m => m.ESTADOHISTORIASAL);
                        ViewBag.ListaEstadoHistoriaSal = DataSourceASelectList(ListaEstadoObject, "(seleccionar)");
                    }
                    ViewBag.SoloLectura = proceso.EsSoloLecturaGestion(model.CodEstadoActual);
                }
            }
            catch (Exception x)
            {
                ViewBag.MensajeError = "Error: " + x.Message;
            }

            return PartialView("_GestionarHistoriaSalOT", model);
        }

        [HttpGet]
        public JsonResult CargarListaMotivoHistoriaLab(decimal codEstadoHistoriaLab)
        {
            try
            {
                using (HistoriaLabConsolidadaPrc proceso = new HistoriaLabConsolidadaPrc(Motor))
                {
                    // Returns the motives valid for the selected state. AllowGet is required
                    // because MVC refuses JSON on GET requests by default.
                    List<MotivoHistoriaLab_MPP> listaMotivoLab = proceso.SeleccionarMotivoLista(codEstadoHistoriaLab);
                    return Json(new { Status = 1, Data = listaMotivoLab }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception x)
            {
                // Failures are reported under "Error" here, while the save actions use "Message".
                return Json(new { Status = 0, Error = x.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult CargarListaMotivoHistoriaSal(decimal codEstadoHistoriaSal)
        {
            try
            {
                using (HistoriaSalConsolidadaPrc proceso = new HistoriaSalConsolidadaPrc(Motor))
                {
                    List<MotivoHistoriaSal_MPP> listaMotivoSal = proceso.SeleccionarMotivoLista(codEstadoHistoriaSal);
                    return Json(new { Status = 1, Data = listaMotivoSal }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception x)
            {
                return Json(new { Status = 0, Error = x.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        /// <summary>
        /// When noValidaPago is true, the validation is skipped entirely and Status 1 is returned
        /// without calling the process.
        /// </summary>
        [HttpGet]
        public JsonResult ValidarSolicitud(decimal codCertificacion, bool noValidaPago)
        {
            try
            {
                using (ValidacionInformacionCertificacionPrc proceso = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    if(!noValidaPago)
                        proceso.ValidarSolicitud(codCertificacion);

                    return Json(new { Status = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception x)
            {
                return Json(new { Status = 0, Error = x.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Generar(decimal codCertificacion)
        {
            try
            {
                using (ValidacionInformacionCertificacionPrc proceso = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    // Any exception is flattened into one text by
                    // UtilHGPrc.ObtenerCadenaMensajeException and returned with Status 0. Unlike
                    // the save actions, nothing is logged through EventoCatch.
                    proceso.GenerarArchivo(codCertificacion);                    

                    return Json(new { Status = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception x)
            {
                string excep = UtilHGPrc.ObtenerCadenaMensajeException(x);
                return Json(new { Status = 0, Error = excep }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
