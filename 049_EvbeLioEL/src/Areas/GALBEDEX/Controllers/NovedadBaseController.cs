/*
 * Serves MVC actions that list, show, upload, download and delete documents and observations
 * attached to a "novedad" record, and resolves identity values for the signed-in user on demand.
 * Each action opens a short-lived process object over the shared Motor inside a using block and
 * calls one operation. It turns the outcome into a partial view, a JSON object with a success flag
 * of 1 or 0, or a file stream. Uploads and deletions work on two stores in a fixed order: file
 * storage through NovedadDocumentoNasPrc and database rows through NovedadDocumentoPrc. The cached
 * properties depend on each other: CodAfiliado needs CodTipoDocumento and NumeroDocumento, and
 * those need CodEmpleado from the certificate.
 */
using EVROLIN.HG.Web.Controllers;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;
using MimeTypes = FendaNo.Comun.MimeTypes;
using DocumentoObservacionNovedad = FendaNo.Modelo.FM.DocumentoObservacionNovedad;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using NovedadDocumento = FendaNo.Modelo.FM.NovedadDocumento;
using NovedadDocumentoObservaciones = FendaNo.Modelo.FM.NovedadDocumentoObservaciones;
using NovedadDocumento_MFM = FendaNo.Modelo.FM.NovedadDocumento_MFM;
using NovedadObservacion_MFM = FendaNo.Modelo.FM.NovedadObservacion_MFM;

namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// Identity values are cached in fields of the controller instance, so each is looked up at
    /// most once per instance unless the lookup yields zero.
    /// </summary>
    public class NovedadBaseController : HGBaseController
    {
        /// <summary>
        /// Zero marks a value that is not loaded yet. The getters below fill these fields on first
        /// read, and a loaded value of zero looks the same as an unloaded one, so it is fetched
        /// again on the next read.
        /// </summary>
        decimal _codEmpleado;
        decimal _codTipoDocumento;
        string _numeroDocumento;
        decimal _codEntidad;
        decimal _codAfiliado;
        public decimal CodEmpleado
        {
            get
            {
                // The employee code is the certificate's Usuario value converted to decimal, then
                // reused for the employee lookup in CodTipoDocumento and NumeroDocumento.
                if (_codEmpleado == 0)
                    _codEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);

                return _codEmpleado;
            }
        }
        public decimal CodTipoDocumento
        {
            get
            {
                // One employee read caches both the document type and the document number.
                // Whichever of this property and NumeroDocumento is read first pays for the single
                // lookup, and the using block disposes EmpleadoPrc right after it.
                if (_codTipoDocumento == 0)
                {
                    using (EmpleadoPrc empeladoPrc = new EmpleadoPrc(Motor))
                    {
                        Empleado_MPP empleado_MPP = empeladoPrc.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = empleado_MPP.CODTIPODOCUMENTO;
                        _numeroDocumento = empleado_MPP.NUMDOCUMENTO;
                    }
                }
                return _codTipoDocumento;
            }
        }
        public string NumeroDocumento
        {
            get
            {
                // The guard tests _codTipoDocumento, not _numeroDocumento, so the number counts as
                // loaded whenever the type code is. After CodTipoDocumento has been read, this
                // getter only returns the cached number.
                if (_codTipoDocumento == 0)
                {
                    using (EmpleadoPrc empeladoPrc = new EmpleadoPrc(Motor))
                    {
                        Empleado_MPP empleado_MPP = empeladoPrc.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = empleado_MPP.CODTIPODOCUMENTO;
                        _numeroDocumento = empleado_MPP.NUMDOCUMENTO;
                    }
                }
                return _numeroDocumento;
            }
        }
        public decimal CodEntidad
        {
            get
            {
                if (_codEntidad == 0)
                {
                    // CODCONEXION is matched against the certificate's Entidad, quoted through
                    // Motor.Sql.Cadena before it goes into the SQL text, and 0 is passed to
                    // LeerEscalar as the second argument.
                    _codEntidad = Convert.ToDecimal(Motor.LeerEscalar($"SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = {Motor.Sql.Cadena(Motor.Certificado.Entidad)}", 0));
                    // If the read yields 0, an ApplicationException is raised, so callers never
                    // receive 0 from this property. Nothing is cached in that case, so the next
                    // read queries again.
                    if (_codEntidad == 0)
                        throw new ApplicationException("No se ha parametrizado la entidad. Consulte con su proveedor");
                }
                return _codEntidad;
            }
        }
        public decimal CodAfiliado
        {
            get
            {
                if (_codAfiliado == 0)
                {
                    using (AfiliadoPrc afiliadoPrc = new AfiliadoPrc(Motor))
                    {
                        // The affiliate type starts at 1 and becomes 4 when configuration 6425
                        // reads "S". For example, a setting of "S" looks up type 4, and any other
                        // value looks up type 1.
                        var TipoAfiliado = 1;
                        //Me seleccion el tipo de afiliado
                        if (Motor.LeerConfiguracion(6425, "S") == "S")
                        {
                            TipoAfiliado = 4;
                        }

                        // Arguments evaluate left to right, so CodTipoDocumento loads the employee
                        // and NumeroDocumento then returns the cached number without a second
                        // query. A null result raises ApplicationException and caches nothing, so
                        // a later read tries again.
                        Afiliado_MFM afiliado_MFM = afiliadoPrc.SeleccionarXTipoAfiliado(CodTipoDocumento, NumeroDocumento,TipoAfiliado);
                        if (afiliado_MFM == null)
                            throw new ApplicationException("El funcionario debe ser un afiliado existente. ");

                        _codAfiliado = afiliado_MFM.CODAFILIADO;
                    }
                }
                return _codAfiliado;
            }
        }
        /// <summary>
        /// Each row becomes a dropdown item: column Codigo gives the value and Descripcion gives
        /// the text, and both columns must exist or the indexer throws. With agregarNuevo the list
        /// starts with an empty-valued "&lt;Nuevo&gt;" entry, so two rows plus agregarNuevo give
        /// three items, the first with Value "". A null or empty table gives an empty list, or only
        /// the "&lt;Nuevo&gt;" entry.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource, bool agregarNuevo = false)
        {
            List<SelectListItem> items = new List<SelectListItem>();
            if (agregarNuevo)
                items.Add(new SelectListItem() { Value = "", Text = "<Nuevo>" });

            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    items.Add(item);
                }
            }
            return items;
        }

        public ContentResult Mensaje(string codMensaje)
        {
            // Looks up the message text by code, quoted through Motor.Sql.Cadena, and returns it
            // as plain content, passing "Configurar mensaje" to LeerEscalar as the alternative
            // value.
            return Content(this.Motor.LeerEscalar($"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {Motor.Sql.Cadena(codMensaje)}", "Configurar mensaje").ToString());
        }

        /// <summary>
        /// Loading actions here share one pattern: the model starts as an empty list or a new
        /// object, a failure is caught with only its message kept in ViewBag.MensajeError, and the
        /// partial view is rendered anyway. The views must therefore handle both an empty model and
        /// an error message.
        /// </summary>
        public ActionResult CargarDocumentosNovedad(decimal codNovedad)
        {
            List<NovedadDocumento> novedadDocumentos = new List<NovedadDocumento>();
            try
            {

                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    novedadDocumentos = novedadDocumentoPrc.CargarDocumentos(codNovedad);
                }
            }
            catch (Exception e)
            {

                ViewBag.MensajeError = $"Error cargando los documentos: {e.Message}";
            }
            return PartialView("_NovedadDocumentos", novedadDocumentos);
        }

        /// <summary>
        /// Adds the fase filter to the same loading pattern and renders the same _NovedadDocumentos
        /// partial, so both actions feed one view.
        /// </summary>
        public ActionResult CargarDocumentosNovedadFase(decimal codNovedad, decimal fase)
        {
            List<NovedadDocumento> novedadDocumentos = new List<NovedadDocumento>();
            try
            {

                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    novedadDocumentos = novedadDocumentoPrc.CargarDocumentos(codNovedad,fase);
                }
            }
            catch (Exception e)
            {

                ViewBag.MensajeError = $"Error cargando los documentos: {e.Message}";
            }
            return PartialView("_NovedadDocumentos", novedadDocumentos);
        }

        /// <summary>
        /// Loads monthly-payment documents for a phase and payment period into
        /// _NovedadDocumentosMensPago, the partial that CargarDocumentosNovedadPago and
        /// CargarDocumentosMP also render.
        /// </summary>
        public ActionResult CargarDocumentosNovedadMensualidad(decimal codNovedad, decimal fase, string periodoPago)
        {
            List<DocumentoNovMensPago> novedadDocumentos = new List<DocumentoNovMensPago>();
            try
            {

                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    novedadDocumentos = novedadDocumentoPrc.CargarDocumentosMensualidad(codNovedad, fase, periodoPago);
                }
            }
            catch (Exception e)
            {

                ViewBag.MensajeError = $"Error cargando los documentos: {e.Message}";
            }
            return PartialView("_NovedadDocumentosMensPago", novedadDocumentos);
        }

        /// <summary>
        /// Narrows the documents by payment period and consecutivo instead of phase; periodoPago is
        /// passed through exactly as received.
        /// </summary>
        public ActionResult CargarDocumentosNovedadPago(decimal codNovedad, string periodoPago, decimal consecutivo)
        {
            List<DocumentoNovMensPago> novedadDocumentos = new List<DocumentoNovMensPago>();
            try
            {

                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    novedadDocumentos = novedadDocumentoPrc.CargarDocumentosPago(codNovedad, periodoPago, consecutivo);
                }
            }
            catch (Exception e)
            {

                ViewBag.MensajeError = $"Error cargando los documentos: {e.Message}";
            }
            return PartialView("_NovedadDocumentosMensPago", novedadDocumentos);
        }

        /// <summary>
        /// Loads one document of the novelty, with its observations, by document type. On failure
        /// the view gets a freshly constructed NovedadDocumentoObservaciones together with the
        /// error text.
        /// </summary>
        [HttpGet]
        public ActionResult MostrarDocumento(decimal codNovedad, decimal codTipoDocumento)
        {
            NovedadDocumentoObservaciones documentoObservacion = new NovedadDocumentoObservaciones();
            try
            {
                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    documentoObservacion = novedadDocumentoPrc.CargarDocumento(codNovedad, codTipoDocumento);
                }
            }
            catch (Exception e)
            {

                ViewBag.MensajeError = $"No se pudo cargar el documento: {e.Message}";
            }

            return PartialView("_NovedadDocumentoObs", documentoObservacion);
        }

        [HttpPost]
        public JsonResult AgregarObservaciones(DocumentoObservacionNovedad documentoObservacion)
        {
            try
            {
                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    novedadDocumentoPrc.InsertarObservaciones(documentoObservacion);
                    // Returning from inside the using block still disposes the process object
                    // before the JSON response is produced.
                    return Json(new { success = 1 });
                }
            }
            catch (Exception e)
            {

                return Json(new { success = 0, message = e.Message });
            }
        }

        [HttpGet]
        public ActionResult CargarObservaciones(decimal codNovedad, decimal codTipoDocumento)
        {
            NovedadDocumentoObservaciones documentoObservacion = new NovedadDocumentoObservaciones();
            try
            {
                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    documentoObservacion = novedadDocumentoPrc.CargarDocumento(codNovedad, codTipoDocumento);
                }
            }
            catch (Exception e)
            {

                ViewBag.MensajeError = $"No se pudo cargar el documento: {e.Message}";
            }

            return PartialView("_NovedadDocumentoObsDet", documentoObservacion.Observaciones);
        }

        [HttpGet]
        public ActionResult CargarObservacionesMP(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            NovedadDocumentoObservaciones documentoObservacion = new NovedadDocumentoObservaciones();
            try
            {
                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    documentoObservacion = novedadDocumentoPrc.CargarDocumentoMP(codNovedad, codTipoDocumento, periodoPago);
                }
            }
            catch (Exception e)
            {

                ViewBag.MensajeError = $"No se pudo cargar el documento: {e.Message}";
            }

            return PartialView("_NovedadDocumentoObsDet", documentoObservacion.Observaciones);
        }

        /// <summary>
        /// Loads observations attached to the novelty itself, not to one of its documents, through
        /// NovedadPrc rather than NovedadDocumentoPrc.
        /// </summary>
        public ActionResult CargarNovedadObservacion(decimal codNovedad)
        {
            List<NovedadObservacion_MFM> novedadObservaciones = new List<NovedadObservacion_MFM>();
            try
            {
                using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
                {
                    novedadObservaciones = novedadPrc.SeleccionarNovedadObservacion(codNovedad);
                }
            }
            catch (System.Exception e)
            {
                ViewBag.MensajeError = $"Error: {e.Message}";
            }
            return PartialView("_NovedadObservacionDet", novedadObservaciones);
        }

        [HttpPost]
        public JsonResult AgregarNovedadObservacion(decimal codNovedad, string observacion)
        {
            try
            {
                using (NovedadPrc novedadPrc = new NovedadPrc(Motor))
                {
                    novedadPrc.InsertarNovedadObservacion(codNovedad, observacion);
                    return Json(new { success = 1 });
                }
            }
            catch (Exception e)
            {
                return Json(new { success = 0, message = e.Message });
            }
        }

        /// <summary>
        /// Builds the same model and renders the same partial as MostrarDocumento, but has no
        /// HttpGet attribute.
        /// </summary>
        public ActionResult MostrarObservaciones(decimal codNovedad, decimal codTipoDocumento)
        {
            NovedadDocumentoObservaciones documentoObservacion = new NovedadDocumentoObservaciones();
            try
            {
                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    documentoObservacion = novedadDocumentoPrc.CargarDocumento(codNovedad, codTipoDocumento);
                }
            }
            catch (Exception e)
            {

                ViewBag.MensajeError = $"No se pudo cargar el documento: {e.Message}";
            }
            return PartialView("_NovedadDocumentoObs", documentoObservacion);
        }
        public ActionResult MostrarObservacionesMP(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            NovedadDocumentoObservaciones documentoObservacion = new NovedadDocumentoObservaciones();
            try
            {
                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    documentoObservacion = novedadDocumentoPrc.CargarDocumentoMP(codNovedad, codTipoDocumento, periodoPago);
                    // The period is written onto the loaded NovedadDocumento so that the
                    // _NovedadDocumentoObsMP view carries it. Because this line sits inside the
                    // try, an exception here follows the same error-message path as a failed load.
                    documentoObservacion.NovedadDocumento.PeriodoPago = periodoPago;
                }
            }
            catch (Exception e)
            {

                ViewBag.MensajeError = $"No se pudo cargar el documento: {e.Message}";
            }
            return PartialView("_NovedadDocumentoObsMP", documentoObservacion);
        }

        /// <summary>
        /// Uses the same query and partial as CargarDocumentosNovedad.
        /// </summary>
        public ActionResult CargarDocumentosSP(decimal codNovedad)
        {
            List<NovedadDocumento> novedadDocumentos = new List<NovedadDocumento>();
            try
            {

                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    novedadDocumentos = novedadDocumentoPrc.CargarDocumentos(codNovedad);
                }
            }
            catch (Exception e)
            {

                ViewBag.MensajeError = $"Error cargando los documentos: {e.Message}";
            }
            return PartialView("_NovedadDocumentos", novedadDocumentos);
        }

        [HttpGet]
        public ActionResult CargarDocumentoSP(decimal codNovedad, decimal codTipoDocumento)
        {
            try
            {
                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    NovedadDocumento_MFM novedadDocumento = novedadDocumentoPrc.Seleccionar(codNovedad, codTipoDocumento);
                    if (novedadDocumento == null)
                        throw new ApplicationException($"No se encontró un documento de la novedad {codNovedad} con código {codTipoDocumento}");

                    NovedadDocumentoNasPrc novedadDocumentoNasPrc = new NovedadDocumentoNasPrc();
                    Stream document = novedadDocumentoNasPrc.DescargarDocumento(codNovedad,
                                                                                EnumNovedadCarpeta.Soportes,
                                                                                novedadDocumento.NOMBRE);

                    // The content type is derived from the stored NOMBRE, not from the original
                    // file name.
                    string contentType = MimeTypes.GetContentType(novedadDocumento.NOMBRE);

                    return File(document, contentType, novedadDocumento.NOMBREORIGINAL);
                }
            }
            catch (Exception e)
            {

                return Content($"Error: {e.Message}");
            }
        }

        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                if (Request.Files.Count == 0)
                    return Json(new { success = 0, message = "No selecciono ningún archivo" });

                string nombreArchivo = "";
                HttpFileCollectionBase files = Request.Files;
                HttpPostedFileBase file = files[0];
                // Internet Explorer can post the full client path as the file name, so the name is
                // cut after the last backslash; for example, "C:\docs\acta.pdf" becomes
                // "acta.pdf". File names from other browsers are kept as sent.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] nombre = file.FileName.Split('\\');
                    nombreArchivo = nombre[nombre.Length - 1];
                }
                else
                {
                    nombreArchivo = file.FileName;
                }

                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    // Convert.ToDecimal turns a missing form field (null) into 0 and throws on
                    // non-numeric text, and that exception reaches the catch and returns success
                    // 0.
                    decimal codNovedad = Convert.ToDecimal(Request.Form["CodNovedad"]),
                            codtipodocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                    // A generated storage name is obtained first, the stream is written to
                    // Soportes under that name, and only then is the row inserted with both the
                    // original and the generated names. If the insert throws, the file written
                    // just before remains in storage and the client receives success 0.
                    string nuevoNombreGui = novedadDocumentoPrc.ObtenerNuevoNombreArchivo(nombreArchivo, codNovedad, codtipodocumento);
                    NovedadDocumentoNasPrc novedadDocumentoNasPrc = new NovedadDocumentoNasPrc();
                    novedadDocumentoNasPrc.CargarDocumento(codNovedad, EnumNovedadCarpeta.Soportes, file.InputStream, nuevoNombreGui);
                    // The folder argument is the name of the enum member
                    // EnumPESharepointCarpeta.Soportes, turned into text by ToString.
                    novedadDocumentoPrc.Insertar(codNovedad, codtipodocumento, nombreArchivo, nuevoNombreGui, PE.Modelo.EnumPESharepointCarpeta.Soportes.ToString());
                }

                return Json(new { success = 1 });
            }
            catch (Exception e)
            {

                return Json(new { success = 0, message = e.Message });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumentoSP(decimal codNovedad, decimal codTipoDocumento)
        {
            try
            {
                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    NovedadDocumento_MFM novedadDocumento = novedadDocumentoPrc.Seleccionar(codNovedad, codTipoDocumento);
                    if (novedadDocumento == null)
                        throw new ApplicationException($"No se encontró un documento de la novedad {codNovedad} con código {codTipoDocumento}");

                    // The row is deleted first and the file second. If the file deletion throws,
                    // the row is already gone and the client receives success 0.
                    novedadDocumentoPrc.Eliminar(codNovedad, codTipoDocumento);
                    NovedadDocumentoNasPrc novedadDocumentoNasPrc = new NovedadDocumentoNasPrc();
                    novedadDocumentoNasPrc.EliminarDocumento(codNovedad,
                                                            EnumNovedadCarpeta.Soportes,
                                                            novedadDocumento.NOMBRE);
                    // Success 1 is returned only after both the row and the stored file have been
                    // removed.
                    return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { success = 0, message = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Lists documents with the general CargarDocumentos call but renders them through the
        /// monthly-payment partial used by the period-aware actions.
        /// </summary>
        public ActionResult CargarDocumentosMP(decimal codNovedad)
        {
            List<NovedadDocumento> novedadDocumentos = new List<NovedadDocumento>();
            try
            {

                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    novedadDocumentos = novedadDocumentoPrc.CargarDocumentos(codNovedad);
                }
            }
            catch (Exception e)
            {

                ViewBag.MensajeError = $"Error cargando los documentos: {e.Message}";
            }
            return PartialView("_NovedadDocumentosMensPago", novedadDocumentos);
        }

        [HttpGet]
        public ActionResult CargarDocumentoMP(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            try
            {
                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    DocumentoNovMensPago_MFM novedadDocumento = novedadDocumentoPrc.SeleccionarMP(codNovedad, codTipoDocumento, periodoPago);
                    if (novedadDocumento == null)
                        throw new ApplicationException($"No se encontró un documento de la novedad {codNovedad} con código {codTipoDocumento}");

                    NovedadDocumentoNasPrc novedadDocumentoNasPrc = new NovedadDocumentoNasPrc();
                    Stream document = novedadDocumentoNasPrc.DescargarDocumento(codNovedad,
                                                                                EnumNovedadCarpeta.Soportes,
                                                                                novedadDocumento.NOMBRE);

                    string contentType = MimeTypes.GetContentType(novedadDocumento.NOMBRE);

                    return File(document, contentType, novedadDocumento.NOMBREORIGINAL);
                }
            }
            catch (Exception e)
            {

                return Content($"Error: {e.Message}");
            }
        }

        [HttpPost]
        public JsonResult GuardarDocumentoMP()
        {
            try
            {
                if (Request.Files.Count == 0)
                    return Json(new { success = 0, message = "No selecciono ningún archivo" });

                string nombreArchivo = "";
                HttpFileCollectionBase files = Request.Files;
                HttpPostedFileBase file = files[0];
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] nombre = file.FileName.Split('\\');
                    nombreArchivo = nombre[nombre.Length - 1];
                }
                else
                {
                    nombreArchivo = file.FileName;
                }

                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    decimal codNovedad = Convert.ToDecimal(Request.Form["CodNovedad"]),
                            codtipodocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                    string periodoPago = Request.Form["PeriodoPago"];
                    string nuevoNombreGui = novedadDocumentoPrc.ObtenerNuevoNombreArchivo(nombreArchivo, codNovedad, codtipodocumento);
                    NovedadDocumentoNasPrc novedadDocumentoNasPrc = new NovedadDocumentoNasPrc();
                    novedadDocumentoNasPrc.CargarDocumento(codNovedad, EnumNovedadCarpeta.Soportes, file.InputStream, nuevoNombreGui);
                    // Document type 39 is stored with the general Insertar, the same as
                    // GuardarDocumentoSP, and periodoPago is not passed on. Every other type goes
                    // through InsertarDocMensPAgo with the period. For example, type 39 in period
                    // P gets a plain insert, while type 40 in P gets a monthly insert carrying P.
                    if (codtipodocumento == 39)
                        novedadDocumentoPrc.Insertar(codNovedad, codtipodocumento, nombreArchivo, nuevoNombreGui, PE.Modelo.EnumPESharepointCarpeta.Soportes.ToString());
                    else
                        novedadDocumentoPrc.InsertarDocMensPAgo(codNovedad, codtipodocumento, periodoPago, nombreArchivo, nuevoNombreGui, PE.Modelo.EnumPESharepointCarpeta.Soportes.ToString());
                }

                return Json(new { success = 1 });
            }
            catch (Exception e)
            {

                return Json(new { success = 0, message = e.Message });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumentoMP(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            try
            {
                using (NovedadDocumentoPrc novedadDocumentoPrc = new NovedadDocumentoPrc(Motor))
                {
                    DocumentoNovMensPago_MFM novedadDocumento = novedadDocumentoPrc.SeleccionarMP(codNovedad, codTipoDocumento, periodoPago);
                    if (novedadDocumento == null)
                        throw new ApplicationException($"No se encontró un documento de la novedad {codNovedad} con código {codTipoDocumento}");

                    novedadDocumentoPrc.EliminarDocMP(codNovedad, codTipoDocumento, periodoPago);
                    NovedadDocumentoNasPrc novedadDocumentoNasPrc = new NovedadDocumentoNasPrc();
                    novedadDocumentoNasPrc.EliminarDocumento(codNovedad,
                                                            EnumNovedadCarpeta.Soportes,
                                                            novedadDocumento.NOMBRE);
                    return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { success = 0, message = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
