/*
 * Gives certification controllers the employee data for the current request and the actions that
 * list, upload, download and delete the files attached to a certification, plus downloads for work
 * and salary history files. The employee code is read from session and then used to load the
 * employee record, whose fields are cached in private fields for the life of the controller
 * instance. Each file action pairs a database-backed process object, which holds the file names,
 * with a separate storage process object that holds the bytes. JSON actions report success as
 * Resultado 1 and failure as Resultado 0 with a Mensaje.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.PP.Proceso;
using System.Data;
using System.IO;
using EvbeLio.PP.Modelo;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using EVROLIN.HG.Proceso;
using CertificacionDocumento = FendaNo.Modelo.PP.TO.CertificacionDocumento_TO;
using CertificacionDocumento_MPP = FendaNo.Modelo.PE.CertificacionDocumento_MPP;
using MimeTypes = FendaNo.Comun.MimeTypes;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// CertificacionBaseController
    /// </summary>
	public class CertificacionBaseController : HGBaseController
	{
        private Empleado_MPP _usuario;
        /// <summary>
        /// Zero means "not loaded yet"; the getters below treat it that way, so a real value of
        /// zero is never cached.
        /// </summary>
        private decimal _codEmpleado;
        /// <summary>
        /// Filled together with _numeroDocumento by one employee query; both getters test only this
        /// field to decide whether to query.
        /// </summary>
        private decimal _codTipoDocumento;
        private String _numeroDocumento;
        private string _nombreCompletoEmpleado;
        private string _nombreEntidad;

        #region EventosImplementados

        /// <summary>
        /// OnActionExecuting
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            // Runs after the base handler so the base setup for the action is already done when
            // navigation is turned off.
            this.NoImplementaNavegacion();

        }

        #endregion


        #region Propiedades

        public decimal CodEmpleado
        {
            get
            {
                // Convert.ToDecimal returns 0 for a missing session value, so while the key is
                // absent the session is read again on every access.
                if (_codEmpleado == 0)
                    _codEmpleado = Convert.ToDecimal(Session["codEmpleadoCertificacion"]);

                return _codEmpleado;
            }
        }
        /// <summary>
        /// CodTipoDocumento
        /// </summary>
        public decimal CodTipoDocumento
        {
            get
            {
                // A single query fills both the type code and the document number, so calling
                // NumeroDocumento first leaves this property with nothing to load.
                if (_codTipoDocumento == 0)
                {
                    using (EmpleadoPrc prc = new EmpleadoPrc(Motor))
                    {
                        Empleado_MPP item = prc.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = item.CODTIPODOCUMENTO;
                        _numeroDocumento = item.NUMDOCUMENTO;
                    }
                }
                return _codTipoDocumento;
            }
        }
        public String NumeroDocumento
        {
            get
            {

                // Tests the type code, not the number, so a loaded employee with a null document
                // number still returns null without another query.
                if (_codTipoDocumento == 0)
                {
                    using (EmpleadoPrc prc = new EmpleadoPrc(Motor))
                    {
                        Empleado_MPP item = prc.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = item.CODTIPODOCUMENTO;
                        _numeroDocumento = item.NUMDOCUMENTO;
                    }
                }
                return _numeroDocumento;
            }
        }
        public String NombreCompletoEmpleado
        {
            get
            {
                if (string.IsNullOrEmpty(this._nombreCompletoEmpleado))
                {
                    using (EmpleadoPrc prc = new EmpleadoPrc(Motor))
                    {
                        Empleado_MPP item = prc.SeleccionarModelo(CodEmpleado);
                        // Each pair is trimmed before joining so missing parts leave no double
                        // spaces: NOMBRE1 "Ana", NOMBRE2 null, APELLIDO1 "Ruiz", APELLIDO2 ""
                        // gives "Ana" + " " + "Ruiz" = "Ana Ruiz". If every part is empty the
                        // result is "", which is not cached, so the next access queries again.
                        this._nombreCompletoEmpleado = ((item.NOMBRE1 + " " + item.NOMBRE2).Trim() + " " + (item.APELLIDO1 + " " + item.APELLIDO2).Trim()).Trim();
                    }
                }
                return this._nombreCompletoEmpleado;
            }
        }
        public string NombreEntidad
        {
            get
            {
                if (string.IsNullOrEmpty(this._nombreEntidad))
                {
                    // Looks up the entity name by the connection code in
                    // Motor.Certificado.Entidad, with that code formatted through Motor.Sql.Cadena
                    // before it is placed in the SQL text.
                    this._nombreEntidad = Motor.LeerEscalar("SELECT ENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = " + Motor.Sql.Cadena(Motor.Certificado.Entidad)).ToString();
                }
                return this._nombreEntidad;
            }
        }

        internal Empleado_MPP Usuario
        {
            get
            {
                // Unlike the other properties this one loads the employee again on every access;
                // the field only holds the latest result.
                using (EmpleadoPrc prc = new EmpleadoPrc(Motor))
                {
                    _usuario = prc.SeleccionarModelo(CodEmpleado);
                }

                return _usuario;
            }
        }


        #endregion


        #region Metodos Protegidos

        /// <summary>
        /// Expects columns named Codigo and Descripcion; a null or empty table gives an empty list
        /// rather than an error.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> ListaResultado = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();

                    ListaResultado.Add(item);
                }
            }
            return ListaResultado;
        }

        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> ListaResultado = new List<SelectListItem>();

            // The optional first entry has an empty Value, so a form posting it sends an empty
            // string; a blank or whitespace valorInicial adds no entry.
            if(!String.IsNullOrWhiteSpace(valorInicial))
                ListaResultado.Add(new SelectListItem { Value = "", Text = valorInicial });

            // Entries follow the dictionary's enumeration order, with the key as Value and the
            // value as the visible Text.
            foreach (KeyValuePair<string, string> par in diccionario)
            {

                ListaResultado.Add(new SelectListItem { Value = par.Key, Text = par.Value });
               
            }

            return ListaResultado;
        }

        #endregion

        /// <summary>
        /// Metodo que permite obtener la lista de documentos de la persona
        /// </summary>
        /// <param name="codCertificacion"></param>
        /// <returns></returns>
        public ActionResult CargarDocumentosSP(decimal codCertificacion)
        {
            List<CertificacionDocumento> modelo = new List<CertificacionDocumento>();
            try
            {
                using (CertificacionDocumentosPrc prc = new CertificacionDocumentosPrc(Motor))
                {
                    // The cast requires CargarDocumentos to return a List of this type; any other
                    // type throws and falls into the catch.
                    modelo = (List<CertificacionDocumento>)prc.CargarDocumentos(codCertificacion);
                }
            }
            catch (Exception ex)
            {
                // On failure the partial view still renders, with the empty list created above and
                // the error text in ViewBag.
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return PartialView("_CertificacionDocumentos", modelo);
        }

        /// <summary>
        /// Este método permite guardar un documento en el reposiorio sharepoint de empleados
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                // Only the first posted file is processed; any others are ignored.
                if (Request.Files.Count == 0)
                    return Json(new { Resultado = 0, Mensaje = "No selecciono ningún archivo" });

                string nombreArchivo = "";

                // 5120 * 1000 is 5,120,000 bytes; a file of exactly that size passes, one byte
                // more is rejected.
                if (Request.Files[0].ContentLength > (5120 * 1000))
                    return Json(new { Resultado = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                // For these browser names the posted name is cut at the last backslash, so
                // "C:\docs\a.pdf" becomes "a.pdf"; for other browsers FileName is used as sent.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] componentes = Request.Files[0].FileName.Split('\\');
                    nombreArchivo = componentes[componentes.Length - 1];
                }
                else
                    nombreArchivo = Request.Files[0].FileName;

                using (CertificacionDocumentosPrc prc = new CertificacionDocumentosPrc(Motor))
                {

                    // Missing form values convert to 0 rather than throwing.
                    decimal codCertificacion = Convert.ToDecimal(Request.Form["CodCertificacion"]);
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                    // The stored file gets a name built by the process object, while the name from
                    // the upload is kept separately for the database record.
                    string nombreGenerado = prc.ObtenerNuevoNombreArchivo(nombreArchivo, codCertificacion, codTipoDocumento);
                    CertificacionDocumentosNasPrc sharepointPRC = new CertificacionDocumentosNasPrc();
                    // The bytes are stored before the record is inserted, so an insert failure
                    // goes to the catch after the file is already in storage.
                    sharepointPRC.CargarDocumento(codCertificacion, EnumPPCarpeta.Principal, Request.Files[0].InputStream, nombreGenerado);

                    prc.Insertar(codCertificacion, codTipoDocumento, nombreArchivo, nombreGenerado, EnumPPSharepointCarpeta.Principal.ToString());
                }

                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                // The exception is handed to the shared logging helper before the failure JSON is
                // built.
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "PrestacionBase");
                return Json(new { Resultado = 0, Mensaje = "Error cargando el documento: " + ex.Message });
            }
        }

        /// <summary>
        /// Carga la respuesta de sharepoint de un documento dado
        /// </summary>
        /// <param name="codCertificacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public ActionResult CargarDocumentoSP(decimal codCertificacion, decimal codTipoDocumento)
        {
            try
            {
                using (CertificacionDocumentosPrc prc = new CertificacionDocumentosPrc(Motor))
                {
                    CertificacionDocumento_MPP item = prc.Seleccionar(codCertificacion, codTipoDocumento);

                    // A missing record is turned into an exception so the catch below returns it
                    // as plain "Error:" text instead of a file.
                    if (item == null)
                        throw new ApplicationException(String.Format("No se encontró un documento de la prestación {0} con código {1}", codCertificacion, codTipoDocumento));

                    CertificacionDocumentosNasPrc service = new CertificacionDocumentosNasPrc();

                    Stream stream = service.DescargarDocumento(codCertificacion, EnumPPCarpeta.Principal, item.NOMBRE);

                    string contentType = MimeTypes.GetContentType(item.NOMBRE);

                    // The MIME type comes from the stored name's extension, while the browser is
                    // offered the original upload name.
                    return File(stream, contentType, item.NOMBREORIGINAL);
                }

            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        public ActionResult CargarDocumentoGL(decimal codHistoriaLaboral, string nombreArchivo)
        {
            try
            {
                // Validation throws before any storage call, so a bad name reaches the catch and
                // is returned as "Error:" text.
                ValidarNombreArchivo(nombreArchivo);

                GestionHistoriaDocumentosNasPrc service = new GestionHistoriaDocumentosNasPrc();

                // Same flow as CargarDocumentoGS except for the history type passed to storage and
                // the meaning of the code.
                Stream stream = service.DescargarDocumento(codHistoriaLaboral, EnumPPCarpeta.Principal, nombreArchivo, EnumTipoHistoria.Laboral);

                string contentType = MimeTypes.GetContentType(nombreArchivo);

                return File(stream, contentType, nombreArchivo);

            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }
        public ActionResult CargarDocumentoGS(decimal codHistoriaSalarial, string nombreArchivo)
        {
            try
            {
                ValidarNombreArchivo(nombreArchivo);

                GestionHistoriaDocumentosNasPrc service = new GestionHistoriaDocumentosNasPrc();

                Stream stream = service.DescargarDocumento(codHistoriaSalarial, EnumPPCarpeta.Principal, nombreArchivo, EnumTipoHistoria.Salarial);

                string contentType = MimeTypes.GetContentType(nombreArchivo);

                return File(stream, contentType, nombreArchivo);

            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Accepts only a bare file name: Path.GetFileName strips any directory part, so "x/a.pdf"
        /// yields "a.pdf", differs from the input and is rejected, as are empty, "." and "..".
        /// </summary>
        private static void ValidarNombreArchivo(string nombreArchivo)
        {
            if (String.IsNullOrEmpty(nombreArchivo) || nombreArchivo == "." || nombreArchivo == ".." || Path.GetFileName(nombreArchivo) != nombreArchivo)
                throw new ApplicationException("Nombre de archivo no válido");
        }

        /// <summary>
        /// Este método permite eliminar un documento del repositorio de sharepoint de empleados
        /// </summary>
        /// <param name="codCertificacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumentoSP(decimal codCertificacion, decimal codTipoDocumento)
        {
            try
            {
                using (CertificacionDocumentosPrc prc = new CertificacionDocumentosPrc(Motor))
                {
                    CertificacionDocumento_MPP item = prc.Seleccionar(codCertificacion, codTipoDocumento);

                    if (item == null)
                        throw new ApplicationException(String.Format("No se encontró un documento de la certificacion {0} con código {1}", codCertificacion, codTipoDocumento));

                    // The record is deleted before the stored file; if EliminarDocumento throws,
                    // the catch returns Resultado 0 even though the record is already gone.
                    prc.Eliminar(codCertificacion, codTipoDocumento);

                    CertificacionDocumentosNasPrc sharepointPRC = new CertificacionDocumentosNasPrc();
                    sharepointPRC.EliminarDocumento(codCertificacion, EnumPPCarpeta.Principal, item.NOMBRE);

                    // AllowGet is set even though the attribute above limits the action to POST.
                    return Json(new { Resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Obtiene un mensaje del repositorio de mensajes
        /// </summary>
        /// <param name="codMensaje"></param>
        /// <returns></returns>
        public ContentResult Mensaje(string codMensaje)
        {
            // The code is formatted through Motor.Sql.Cadena before it goes into the SQL text; the
            // second argument also carries the code, HTML-encoded, after "Configurar mensaje".
            return Content(Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje " + HttpUtility.HtmlEncode(codMensaje)).ToString());
        }

        /// <summary>
        /// Obtiene un mensaje del repositorio de mensajes
        /// </summary>
        /// <param name="codMensaje"></param>
        /// <returns></returns>
        public string ObtenerMensaje(string codMensaje)
        {
            // Same lookup as Mensaje but returns a plain string for use in server code, and its
            // second argument is just "Configurar mensaje" without the code.
            return Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje").ToString();
        }
    }
}
