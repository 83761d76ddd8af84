/*
 * Serves as the shared base for benefit and pension screens. It lazily caches facts about the
 * employee held in session and about the connected entity, turns tables, dictionaries and typed
 * lists into drop-down items, and exposes common actions. Every employee property starts from
 * CodEmpleado, so the session key "codEmpleadoPension" must be set first. Document actions come in
 * two parallel sets, for the "Pension" and "OtrosTramites" NAS folders: upload stores the file and
 * then inserts its row, delete removes the row and then the file, and download reads the row to
 * get the stored name. Observation and lookup actions return partial views, plain content or JSON.
 */
using System;
using EvbeLio.PE.Proceso;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using System.Collections.Generic;
using System.Data;
using System.Web.Mvc;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using System.Linq;
using System.Linq.Expressions;
using System.IO;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Web;
using Mensaje_MPE = FendaNo.Modelo.FM.Mensaje_MPE;
using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionObs_MPE = FendaNo.Modelo.PE.PrestacionObs_MPE;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Each cached property lives in a field of this controller instance, so its value lasts only
    /// as long as the instance does. A default value (zero, null or empty) in the field means "not
    /// loaded yet", so the source is queried again on the next read.
    /// </summary>
    public class PrestacionPensionBaseController : HGBaseController
    {
        //Claves de de seccion, presuponiendo que es seleccionado un empleado elegible de la lista
        private decimal _codEmpleado;
        /// <summary>
        /// Convert.ToDecimal returns 0 for a missing session entry. A missing or zero employee code
        /// is therefore never cached, and the session is read again on every access.
        /// </summary>
        public decimal CodEmpleado
        {
            get
            {
                if (_codEmpleado == decimal.Zero)
                    _codEmpleado = Convert.ToDecimal(Session["codEmpleadoPension"]);
                return _codEmpleado;
            }
        }
        // Agregando propiedades para facilitar el trabajo de la pantalla.
        private decimal _codTipoDocumento;
        /// <summary>
        /// One EmpleadoPrc lookup fills both _codTipoDocumento and _numeroDocumento. Reading either
        /// property first also loads the other. If no employee is found, both fields keep their
        /// defaults and the next read queries again.
        /// </summary>
        public decimal CodTipoDocumento {
            get {
                if (_codTipoDocumento == decimal.Zero)
                    using (EmpleadoPrc empleadoPrc = new EmpleadoPrc(this.Motor))
                    {
                        var empleadoMPP = empleadoPrc.SeleccionarModelo(CodEmpleado);

                        if (empleadoMPP != null) {
                            _codTipoDocumento = empleadoMPP.CODTIPODOCUMENTO;
                            _numeroDocumento = empleadoMPP.NUMDOCUMENTO;
                        }

                    }
                return _codTipoDocumento;
            }
        }
        private string _numeroDocumento;
        /// <summary>
        /// The loaded test checks _codTipoDocumento, not _numeroDocumento. After CodTipoDocumento
        /// has run, this property returns the cached number without a new query, even if that
        /// number is empty.
        /// </summary>
        public string NumeroDocumento {
            get {
                if (_codTipoDocumento == decimal.Zero)
                    using (EmpleadoPrc empleadoPrc = new EmpleadoPrc(this.Motor)) {
                        var empleadoMPP = empleadoPrc.SeleccionarModelo(CodEmpleado);

                        _codTipoDocumento = empleadoMPP.CODTIPODOCUMENTO;
                        _numeroDocumento = empleadoMPP.NUMDOCUMENTO;
                        
                    }
                return _numeroDocumento;
            }
        }
        private string _nombreCompletoEmpleado;
        /// <summary>
        /// Each half is trimmed on its own so that a blank middle name or second surname leaves no
        /// double spaces. For example, NOMBRE1 "Ana", NOMBRE2 "", APELLIDO1 "Ruiz" and APELLIDO2
        /// "Paz" give "Ana" + " " + "Ruiz Paz" = "Ana Ruiz Paz". An all-blank result stays empty
        /// and is looked up again on the next read.
        /// </summary>
        public string NombreCompletoEmpleado {
            get {
                if (string.IsNullOrEmpty(_nombreCompletoEmpleado))
                    using (EmpleadoPrc empleadoPrc = new EmpleadoPrc(this.Motor))
                    {
                        var empleadoMPP = empleadoPrc.SeleccionarModelo(CodEmpleado);

                        _nombreCompletoEmpleado = ((empleadoMPP.NOMBRE1 + " " + empleadoMPP.NOMBRE2).Trim()
                            + " " + (empleadoMPP.APELLIDO1 + " " + empleadoMPP.APELLIDO2).Trim()).Trim();

                    }
                return _nombreCompletoEmpleado;
            }
        }

        // Agregando al propiedad codigo de entidad.
        private decimal _codEntidad;
        /// <summary>
        /// The entity code comes from ENTIDAD_TH, matched on CODCONEXION against the entity named
        /// in Motor.Certificado. The value 0 is passed as the second argument to LeerEscalar.
        /// </summary>
        public decimal CodEntidad {
            get {
                if (_codEntidad == decimal.Zero) {
                    _codEntidad = Convert.ToDecimal(Motor.LeerEscalar(
                        "SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = " + Motor.Sql.Cadena(Motor.Certificado.Entidad)
                        , 0));

                    // A zero code after the query means the entity is not configured. Throwing
                    // here keeps callers from going on with entity 0.
                    if (_codEntidad == decimal.Zero)
                        throw new ApplicationException("No se ha parametrizado la entidad. Consulte con su proveedor");
                }
                return _codEntidad;
            }
        }


        private string _nombreEntidad;

        /// <summary>
        /// This uses the same ENTIDAD_TH match as CodEntidad but reads the ENTIDAD column. It is
        /// re-queried whenever the cached name is null or empty.
        /// </summary>
        public string NombreEntidad {
            get {
                if (string.IsNullOrEmpty(_nombreEntidad))
                {
                    _nombreEntidad = Motor.LeerEscalar("SELECT ENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = "
                    + Motor.Sql.Cadena(Motor.Certificado.Entidad)).ToString();
                }
                return _nombreEntidad;
            }
        }

        private decimal? _codRegimenPension;
        /// <summary>
        /// The nullable field's HasValue is the loaded flag. If the employee's info gives a null
        /// regime, nothing is cached, and every read calls SeleccionarPrestacionInfoXEmpleado
        /// again.
        /// </summary>
        public decimal? CodRegimenPension {
            get {
                if (!_codRegimenPension.HasValue)
                {
                    using (PrestacionPensionPrc prestacionPrc = new PrestacionPensionPrc(this.Motor))
                    {
                        var modelo= prestacionPrc.SeleccionarPrestacionInfoXEmpleado(CodEmpleado);
                        _codRegimenPension = modelo.CODREGIMENPENSION;
                    }
                }
                return _codRegimenPension;
            }
        }

        /// <summary>
        /// The table must have columns named "Codigo" and "Descripcion". The method makes one item
        /// per row, in row order. A null or empty table gives an empty list instead of throwing.
        /// DBNull cells become empty strings through ToString.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> selectlist = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem data = new SelectListItem();
                    data.Value = dataSource.Rows[i]["Codigo"].ToString();
                    data.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    selectlist.Add(data);
                }
            }
            return selectlist;
        }

        /// <summary>
        /// A new PEListaPrc is created on each call, and the result is whatever ObtenerLista
        /// returns for entity type T.
        /// </summary>
        protected IEnumerable<T> CargarListaPE<T>() where T : class
        {
            PEListaPrc peListaPrc = new PEListaPrc(Motor);
            return peListaPrc.ObtenerLista<T>();
        }

        /// <summary>
        /// The filter expression is passed through unchanged, so the list processor applies it
        /// instead of filtering here in memory.
        /// </summary>
        protected IEnumerable<T> CargarListaPE<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            PEListaPrc peListaPrc = new PEListaPrc(Motor);
            return peListaPrc.ObtenerLista<T>(filtro);
        }

        /// <summary>
        /// SelectList reads the properties named by valueField and textField from each item by
        /// name, so the names must match properties of T exactly. The three flags then decide which
        /// placeholder item, if any, goes first.
        /// </summary>
        protected IEnumerable<SelectListItem> CargarSelectList<T>(IEnumerable<T> lista, string valueField, string textField,
            bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false
            )
            where T : class
        {
            var selectList = new SelectList(lista, valueField, textField);
            return CargarSelectList(selectList, agregarItemSeleccionar, agregarItemTodo, agregarItemNinguno);
        }

        private IEnumerable<SelectListItem> CargarSelectList(IEnumerable<SelectListItem> selectList,
            bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false
            )
        {
            var agregarItemText = agregarItemSeleccionar ? "(seleccionar)"
                : agregarItemTodo ? "(todo)"
                : agregarItemNinguno ? "(ninguno)"
                : "";
            if (!string.IsNullOrWhiteSpace(agregarItemText))
            {
                var itemSeleccionar = new List<SelectListItem> { new SelectListItem { Value = "", Text = agregarItemText } };
                // The placeholder has an empty Value and comes before the list items. Union is
                // lazy, so selectList is enumerated when the result is read, not here.
                return itemSeleccionar.Union(selectList);
            }
            return selectList;
        }


        /// <summary>
        /// A blank valorInicial adds no placeholder. Otherwise it becomes a first item with an
        /// empty Value. The items then follow the dictionary's own enumeration order, with the key
        /// as Value and the value as Text.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> selectlist = new List<SelectListItem>();
            if (!string.IsNullOrWhiteSpace(valorInicial))
                selectlist.Add(new SelectListItem { Value = "", Text = valorInicial });
            foreach (KeyValuePair<string, string> item in diccionario)
            {
                selectlist.Add(new SelectListItem { Value = item.Key, Text = item.Value });
            }
            return selectlist;
        }

        // Retorna Mensaje desde tabla Mensaje_TPE
        public ContentResult Mensaje(string codMensaje)
        {
            // The code is passed through Motor.Sql.Cadena before it goes into the SQL text. The
            // second argument here includes the HTML-encoded code, unlike ObtenerMensaje, and the
            // text is returned as raw content for client calls.
            string mensaje = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje " + System.Web.HttpUtility.HtmlEncode(codMensaje)).ToString();
            return Content(mensaje);
        }

        public ContentResult Configuracion2(string codConfiguracion, string valorDefecto)
        {
            // The configuration value, with valorDefecto passed through to LeerConfiguracion2, is
            // returned as text/plain.
            return Content(Motor.LeerConfiguracion2(codConfiguracion, valorDefecto), "text/plain");
        }

        public string ObtenerMensaje(string codMensaje)
        {
            // This is the same lookup as the Mensaje action, for server-side callers that need a
            // string. Its second argument is the fixed text "Configurar mensaje", without the
            // code.
            return Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje),
                "Configurar mensaje").ToString();
        }

        //Documentos Pre - Inicio

        public ActionResult CargarDocumentosSP(decimal codPrestacion, decimal codTipoPension)
        
        {
            // The list starts empty so that the partial view still renders when loading throws.
            // The error text is shown through ViewBag.MensajeError.
            List<PrestacionDocumentoPension> documentos = new List<PrestacionDocumentoPension>();
            try {
                using (PrestacionDocumentoPrc documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    documentos = documentoPrc.CargarDocumentosPension(codPrestacion, codTipoPension);
                }
            }
            catch (Exception e) {
                ViewBag.MensajeError = "Error cargando los documentos: " + e.Message;
            }

            return PartialView("_PrestacionDocumentosPensionWeb", documentos);
        }

        public ActionResult CargarDocumentoSP(decimal codPrestacion, decimal codTipoDocumento) {
            try
            {
                using (var documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    // The row must be read first because its NOMBRE is the name under which the
                    // file is kept in the "Pension" folder. A missing row throws, and the catch
                    // turns it into plain "Error: ..." content instead of a file.
                    var documentoMPE = documentoPrc.SeleccionarPrestacionDocPension(codPrestacion, codTipoDocumento);

                    if (documentoMPE == null)
                        throw new ApplicationException(string.Format(
                            "No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    PrestacionDocumentoNasPrc documentoNasPrc = new PrestacionDocumentoNasPrc();

                    var stream = documentoNasPrc.DescargarDocumentoPrestacion(codPrestacion, "Pension",
                        EnumPECarpeta.Ninguna, documentoMPE.NOMBRE);

                    // The MIME type is worked out from the stored name, but the browser gets
                    // NOMBREORIGINAL as the download file name.
                    string contentType = MimeTypes.GetContentType(documentoMPE.NOMBRE);

                    return File(stream, contentType, documentoMPE.NOMBREORIGINAL);
                }
            }
            catch (Exception ex) {
                return Content("Error: " + ex.Message);
}
}
        // Subir documento
        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                // Only Request.Files[0] is used, and any other files in the request are ignored.
                if (Request.Files.Count == 0)
                    return Json(new { Resultado = 0, Mensaje = "No selecciono ningún archivo" });

                string fileName = "";

                var file = Request.Files[0];

                // The size limit is in bytes. A file of exactly 5,120,000 bytes is accepted; one
                // byte more is rejected before anything is stored.
                if (file.ContentLength > 5120000)
                    return Json(new { Resultado = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                // For these browser names, the file name is cut to the text after the last
                // backslash. For example, "C:\docs\acta.pdf" becomes "acta.pdf". Other browsers'
                // names are used as sent.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testfiles = file.FileName.Split(new char[] { '\\' });
                    fileName = testfiles[testfiles.Length - 1];
                }
                else
                {
                    fileName = file.FileName;
                }

                using (PrestacionDocumentoPrc documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    // The codes come from multipart form fields. Convert.ToDecimal turns a missing
                    // field into 0, and non-numeric text throws FormatException, which the catch
                    // below reports.
                    decimal codPrestacion = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                    // The stored name comes from ObtenerNuevoNombreArchivoPre. The user's fileName
                    // is still kept and is saved with the row as the original name.
                    string nombreArchivo = documentoPrc.ObtenerNuevoNombreArchivoPre(fileName, codPrestacion, codTipoDocumento);

                    PrestacionDocumentoNasPrc documentoNasPrc = new PrestacionDocumentoNasPrc();
                    // The file is written to the NAS before its row is inserted, so a row is only
                    // added after the upload has succeeded.
                    documentoNasPrc.CargarDocumentoPrestacion(codPrestacion,
                        "Pension", EnumPECarpeta.Ninguna, file.InputStream, nombreArchivo);

                    documentoPrc.InsertarPrestacionDocumentoPre(codPrestacion, codTipoDocumento,
                        fileName, nombreArchivo, EnumPESharepointCarpeta.Ninguna.ToString()
                        );
                }

                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                // The exception is logged through UtilHGPrc.EventoCatch under this controller's
                // name, and then a JSON error is returned.
                EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "EL", "PrestacionPensionBase");
                return Json(new { Resultado = 0, Mensaje = "Error cargando el documento: " + ex.Message });
            }
        }

        //Eliminar documento
        [HttpPost]
        public JsonResult EliminarDocumentoSP(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    // The row is read before it is deleted because NOMBRE is needed afterwards to
                    // remove the file from the "Pension" folder.
                    var documentoMPE = documentoPrc.SeleccionarPrestacionDocPension(
                        codPrestacion, codTipoDocumento);

                    if (documentoMPE == null)
                        throw new ApplicationException(string.Format(
                            "No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    documentoPrc.EliminarPrestacionDocumentoPre(codPrestacion, codTipoDocumento);

                    PrestacionDocumentoNasPrc documentoNasPrc = new PrestacionDocumentoNasPrc();
                    documentoNasPrc.EliminarDocumentoPrestacion(codPrestacion,
                        "Pension", EnumPECarpeta.Ninguna, documentoMPE.NOMBRE);

                    // AllowGet lets the JSON answer also be returned for GET requests, and both
                    // the success and error answers use it.
                    return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        //Documentos Pre - Fin

        //Observaciones Pre - Inicio

        public ActionResult MostrarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            // On failure the new empty model is passed on, so the partial view still renders with
            // the error in ViewBag.
            var model = new PrestacionDocumentoObservacionesPre();
            try
            {
                using (PrestacionDocumentoPrc documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    model = documentoPrc.CargarDocumentoPre(codPrestacion, codTipoDocumento);
                }

            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_PrestacionDocumentoPreObs", model);
        }

        public ActionResult CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            // This loads the same document as MostrarObservaciones but renders only its
            // Observaciones collection into the detail partial.
            var documento = new PrestacionDocumentoObservacionesPre();
            try
            {
                using (PrestacionDocumentoPrc documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    documento = documentoPrc.CargarDocumentoPre(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentoPreObsDet", documento.Observaciones);
        }


        [HttpPost]
        public JsonResult AgregarObservaciones(DocumentoObservacionPre documentoObservacion)
        {
            try
            {
                using (PrestacionDocumentoPrc documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    // The observation comes from model binding on the posted form, and the
                    // Resultado 1 or 0 convention matches the document actions.
                    documentoPrc.InsertarObservaciones(documentoObservacion);
                    return Json(new { Resultado = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }

        //Observaciones Pre - Fin

        //Prestacion Observaciones

        public ActionResult CargarPrestacionObs(decimal codPrestacion)
        {
            // These are benefit-level notes, loaded through PrestacionPrc rather than per
            // document. On failure an empty list is rendered.
            List<PrestacionObs_MPE> observaciones = new List<PrestacionObs_MPE>();
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(this.Motor))
                {
                    observaciones = prestacionPrc.SeleccionarObservacionLista(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_PrestacionObsDet", observaciones);
        }

        [HttpPost]
        public JsonResult AgregarPrestacionObs(decimal codPrestacion, string observacion)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(this.Motor))
                {
                    prestacionPrc.InsertarObservacion(codPrestacion, observacion);
                    // The keys here are lowercase (resultado, mensaje), unlike Resultado and
                    // Mensaje in the document actions, so client code must read them with this
                    // case.
                    return Json(new { resultado = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, mensaje = ex.Message });
            }
        }

        //Documentos OT- Inicio

        public ActionResult CargarDocumentoSPO(decimal codPrestacion, decimal codTipoDocumento) {
        try
            {
                using (var documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    // This mirrors CargarDocumentoSP but looks up the row with
                    // SeleccionarPrestacionDocOT and reads from the "OtrosTramites" folder.
                    var documentoMPE = documentoPrc.SeleccionarPrestacionDocOT(codPrestacion, codTipoDocumento);

                    if (documentoMPE == null)
                        throw new ApplicationException(string.Format(
                            "No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    PrestacionDocumentoNasPrc documentoNasPrc = new PrestacionDocumentoNasPrc();

                    var stream = documentoNasPrc.DescargarDocumentoPrestacion(codPrestacion, "OtrosTramites",
                        EnumPECarpeta.Ninguna, documentoMPE.NOMBRE);

                    string contentType = MimeTypes.GetContentType(documentoMPE.NOMBRE);

                    return File(stream, contentType, documentoMPE.NOMBREORIGINAL);
                }
            }
            catch (Exception ex) {
                return Content("Error: " + ex.Message);
            }
        }



        public ActionResult CargarDocumentosSPO(decimal codPrestacion, decimal? codTipoPrestacionPadre,
            decimal? codTipoPrestacion, decimal? codTipoTramite)
        {
            // The three nullable type codes are passed as given to CargarDocumentosOT. An empty
            // list is rendered if loading throws.
            List<PrestacionDocumentoOT> documentos = new List<PrestacionDocumentoOT>();
            try
            {
                using (PrestacionDocumentoPrc documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    documentos = documentoPrc.CargarDocumentosOT(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite);
                }
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + e.Message;
            }

            return PartialView("_PrestacionDocumentosOT", documentos);
        }

        // Subir documento SPO
        [HttpPost]
        public JsonResult GuardarDocumentoSPO()
        {
            try
            {
                if (Request.Files.Count == 0)
                    return Json(new { Resultado = 0, Mensaje = "No selecciono ningún archivo" });

                string fileName = "";

                var file = Request.Files[0];

                if (file.ContentLength > 5120000)
                    return Json(new { Resultado = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testfiles = file.FileName.Split(new char[] { '\\' });
                    fileName = testfiles[testfiles.Length - 1];
                }
                else
                {
                    fileName = file.FileName;
                }

                using (PrestacionDocumentoPrc documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    decimal codPrestacion = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                    // The stored name is built by the same ObtenerNuevoNombreArchivoPre used for
                    // pension uploads. Only the folder and the insert method differ from
                    // GuardarDocumentoSP.
                    string nombreArchivo = documentoPrc.ObtenerNuevoNombreArchivoPre(fileName, codPrestacion, codTipoDocumento);

                    PrestacionDocumentoNasPrc documentoNasPrc = new PrestacionDocumentoNasPrc();
                    documentoNasPrc.CargarDocumentoPrestacion(codPrestacion,
                        "OtrosTramites", EnumPECarpeta.Ninguna, file.InputStream, nombreArchivo);

                    documentoPrc.InsertarPrestacionDocumentoOT(codPrestacion, codTipoDocumento,
                        fileName, nombreArchivo, EnumPESharepointCarpeta.Ninguna.ToString()
                        );
                }

                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "EL", "PrestacionPensionBase");
                return Json(new { Resultado = 0, Mensaje = "Error cargando el documento: " + ex.Message });
            }
        }

        //Eliminar documento SPO
        [HttpPost]
        public JsonResult EliminarDocumentoSPO(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    // As in EliminarDocumentoSP, the row is read first so its NOMBRE can still be
                    // used to delete the file after the row is gone.
                    var documentoMPE = documentoPrc.SeleccionarPrestacionDocOT(
                        codPrestacion, codTipoDocumento);

                    if (documentoMPE == null)
                        throw new ApplicationException(string.Format(
                            "No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    documentoPrc.EliminarPrestacionDocumentoOT(codPrestacion, codTipoDocumento);

                    PrestacionDocumentoNasPrc documentoNasPrc = new PrestacionDocumentoNasPrc();
                    documentoNasPrc.EliminarDocumentoPrestacion(codPrestacion,
                        "OtrosTramites", EnumPECarpeta.Ninguna, documentoMPE.NOMBRE);

                    return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        //Documentos OT - Fin

        //Observaciones OT - Inicio
        public ActionResult MostrarObservacionesOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            var model = new PrestacionDocumentoObservacionesPre();
            try
            {
                using (PrestacionDocumentoPrc documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    // The document comes from CargarDocumentoPreOT and is rendered with its own OT
                    // partial, using the same model type as the pension path.
                    model = documentoPrc.CargarDocumentoPreOT(codPrestacion, codTipoDocumento);
                }

            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_PrestacionDocumentoOTPreObs", model);
        }

        public ActionResult CargarObservacionesOT(decimal codPrestacion, decimal codTipoDocumento)
        {
            var documento = new PrestacionDocumentoObservacionesPre();
            try
            {
                using (PrestacionDocumentoPrc documentoPrc = new PrestacionDocumentoPrc(this.Motor))
                {
                    // The detail partial is the same one CargarObservaciones uses, so both paths
                    // share a single observation list layout.
                    documento = documentoPrc.CargarDocumentoPreOT(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_PrestacionDocumentoPreObsDet", documento.Observaciones);
        }

        //Observaciones OT - Fin

        [HttpGet]
        public JsonResult BuscarMensajes(Int16 codCodTpNov)
        {
            try
            {
                using (EvbeLio.PE.Proceso.PEListaPrc listaPE = new EvbeLio.PE.Proceso.PEListaPrc(Motor))
                {
                    // The message code is "TP" followed by the number, so 3 gives "TP3". The first
                    // matching Mensaje_MPE is serialized whole. No match gives status "Invalid"
                    // instead of an error code.
                    string tpNov = $"TP{codCodTpNov}";
                    Mensaje_MPE objMPE = listaPE.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == tpNov).FirstOrDefault();
                    if (objMPE != null)
                    {
                        return Json(objMPE, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        return Json(new { status = "Invalid", message = "Verifique en la Base Datos" }, JsonRequestBehavior.AllowGet);

                    }
                }
            }
            catch (Exception ex)
            {
                return Json(new { status = "Invalid", message = ex.Message }, JsonRequestBehavior.AllowGet);
            }

        }

        public PartialViewResult BuscarEntidadSaludPensionado(
    string CampoCodigo = "CodEntidadSaludPensionado"
    , string CampoDescripcion = "EntidadSaludPensionado"
    , string CodEntidadSaludPensionado = ""
    , string EntidadSaludPensionado = ""
    , string CampoEtiqueta = "Entidad Salud"
    , bool EsRequerido = false
    , bool CampoDescripcionHabilitado = false
    , string Clase = ""
    )
        {
            // This fills the ViewBag values that the shared "Buscar" partial reads: the search
            // script from BuscarJs, the field names, the initial code and description, the label,
            // the required flag and the CSS class.
            ViewBag.JsBuscar = BuscarJs.BuscarEntidadSaludPensionado("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEntidadSaludPensionado;
            ViewBag.Descripcion = EntidadSaludPensionado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;

            // NombreAccion is the URL of BuscarEntidadSaludPensionadoDescripcion, the action that
            // returns the description for a code.
            ViewBag.NombreAccion = Url.Action("BuscarEntidadSaludPensionadoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        /// <summary>
        /// Busca en base de datos la entidad de salud del pensionado y devuelve su descripcion
        /// </summary>
        /// <param name="Codigo">Código que se usa para buscar en la base de datos la descripcion.</param>
        [HttpPost]
        public ContentResult BuscarEntidadSaludPensionadoDescripcion(string Codigo)
        {
            // A null or blank code returns empty content without calling the validator. Otherwise
            // ValidarEntidadSaludPensionado gets the code with false as its second argument.
            string entidadSaludPensionado = string.Empty;
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    entidadSaludPensionado = clasesGeneralesPrc.ValidarEntidadSaludPensionado(Codigo, false);
            }
            return Content(entidadSaludPensionado);
        }

        /// <summary>
        /// Busca el control de Diagnostico Pensionado
        /// </summary>
        public PartialViewResult BuscarDiagnosticoPensionado(
            string CampoCodigo = "CodDiagnosticoPensionado"
            , string CampoDescripcion = "DiagnosticoPensionado"
            , string CodDiagnosticoPensionado = ""
            , string DiagnosticoPensionado = ""
            , string CampoEtiqueta = "Diagnostico"
            , bool EsRequerido = false
            , bool CampoDescripcionHabilitado = false
            , string Clase = ""
            )
        {
            // This follows the same pattern as BuscarEntidadSaludPensionado, but the script comes
            // from BuscarJs.BuscarDiagnosticoPensionado and NombreAccion points to
            // BuscarDiagnosticoPensionadoDescripcion.
            ViewBag.JsBuscar = BuscarJs.BuscarDiagnosticoPensionado("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodDiagnosticoPensionado;
            ViewBag.Descripcion = DiagnosticoPensionado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;

            ViewBag.NombreAccion = Url.Action("BuscarDiagnosticoPensionadoDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarDiagnosticoPensionadoDescripcion(string Codigo)
        {
            // A null or blank code returns empty content. Otherwise ValidarDiagnosticoPensionado
            // is called with false, and its text is returned as is.
            string diagnosticoPensionado = string.Empty;
            using (EvbeLio.PP.Proceso.ClasesGeneralesPrc clasesGeneralesPrc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                if (!string.IsNullOrWhiteSpace(Codigo))
                    diagnosticoPensionado = clasesGeneralesPrc.ValidarDiagnosticoPensionado(Codigo, false);
            }
            return Content(diagnosticoPensionado);
        }

    }
}
