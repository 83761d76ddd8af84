/*
 * Lists and stores the documents attached to a certification. CargarDocumentosSP renders the
 * "_CertificacionDocumentos" partial from CertificacionDocumentosPrc. GuardarDocumentoSP takes the
 * first posted file, checks its size and reduces Internet Explorer full paths to a bare file name.
 * It then gets a new stored name, writes the stream to the NAS through
 * CertificacionDocumentosNasPrc, and only after that inserts the database record. CodTipoDocumento
 * and NumeroDocumento load the employee named by CodEmpleado on first read, so CodEmpleado must be
 * set before either is used.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FendaNo.Proceso.PE.TO;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso.PP.TO;
using FendaNo.Modelo.PE;

using FendaNo.Modelo.PP.TO;
using FendaNo.Web.Controllers;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Net.Http.Headers;
namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    public class CertificacionBaseController : BaseController
    {
        /// <summary>
        /// Each process object is built from the Motor passed to the constructor; the context
        /// accessor is only read for the User-Agent header during an upload.
        /// </summary>
        private readonly EmpleadoPrc _empleadoPrc;
        private readonly CertificacionDocumentosPrc _certificacionDocumentosPrc;
        private readonly CertificacionDocumentosNasPrc _certificacionDocumentosNasPrc;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public CertificacionBaseController(Motor motor, IHttpContextAccessor httpContextAccessor) : base(motor)
        {
            _empleadoPrc = new EmpleadoPrc(motor);
            _certificacionDocumentosNasPrc = new CertificacionDocumentosNasPrc(motor);
            _httpContextAccessor = httpContextAccessor;
            _certificacionDocumentosPrc = new CertificacionDocumentosPrc(motor);
        }
        public decimal CodEmpleado { get; set; }


        /// <summary>
        /// Zero in _codTipoDocumento marks the employee as not yet loaded, for both properties. If
        /// the employee's own type code is zero, every read queries the employee again.
        /// </summary>
        private decimal _codTipoDocumento = 0;
        private string _numeroDocumento;
        public decimal CodTipoDocumento
        {
            get
            {
                if (_codTipoDocumento == 0)
                {
                    Empleado_M Empleado = _empleadoPrc.SeleccionarModelo(CodEmpleado, "");
                    _codTipoDocumento = Empleado.CODTIPODOCUMENTO;
                    _numeroDocumento = Empleado.NUMDOCUMENTO;
                }
                return _codTipoDocumento;
            }

        }
        public string NumeroDocumento
        {
            get
            {
                // NumeroDocumento checks the same flag as CodTipoDocumento, so whichever property
                // is read first fills both fields with a single SeleccionarModelo call.
                if (_codTipoDocumento == 0)
                {
                    Empleado_M Empleado = _empleadoPrc.SeleccionarModelo(CodEmpleado, "");
                    _codTipoDocumento = Empleado.CODTIPODOCUMENTO;
                    _numeroDocumento = Empleado.NUMDOCUMENTO;
                }
                return _numeroDocumento;
            }

        }
        /// <summary>
        /// The table must have "Codigo" and "Descripcion" columns, which become each item's Value
        /// and Text. A null or empty table gives an empty list rather than an error.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> Lista = new List<SelectListItem>();

            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem Elemento = new SelectListItem();
                    Elemento.Value = dataSource.Rows[i]["Codigo"].ToString();
                    Elemento.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    Lista.Add(Elemento);
                }
            }

            return Lista;
        }
        /// <summary>
        /// Items follow the dictionary's enumeration order, with the key as Value and the value as
        /// Text. A null dictionary throws when the foreach starts.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> Lista = new List<SelectListItem>();
            // A non-blank valorInicial is added first as a placeholder with an empty Value, so
            // choosing it posts no code.
            if (!string.IsNullOrWhiteSpace(valorInicial))
                Lista.Add(new SelectListItem() { Value = "", Text = valorInicial });

            foreach (KeyValuePair<string, string> item in diccionario)
            {
                Lista.Add(new SelectListItem() { Value = item.Key, Text = item.Value });
            }
            return Lista;
        }




        public ActionResult CargarDocumentosSP(decimal codCertificacion)
        {
            List<CertificacionDocumento_TO> lstDocumentos = new List<CertificacionDocumento_TO>();
            try
            {
                lstDocumentos = _certificacionDocumentosPrc.CargarDocumentos(codCertificacion);
            }
            catch (Exception ex)
            {
                // On failure the partial is still rendered, with the empty list and the error text
                // in ViewBag.
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_CertificacionDocumentos", lstDocumentos);
        }

        /// <summary>
        /// Reads CodCertificacion, CodTipoDocumento and the file from the posted form. It returns
        /// JSON with OperacionExitosa 1 on success, or 0 plus Mensaje on any failure.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                IFormFileCollection files = HttpContext.Request.Form.Files;
                if (files.Count == 0)
                {
                    return Json(new { OperacionExitosa = 0, Mensaje = "No selecciono ningún archivo" });
                }
                string nombreArchivo = "";
                // Only the first file is used; any other files in the same post are ignored.
                IFormFile archivo = files[0];
                // 5,120,000 bytes is 5000 × 1024. A file of exactly that size is still accepted.
                if (archivo.Length > 5120000)
                {
                    return Json(new { OperacionExitosa = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                }

                //Se obtiene el nombre del archivo
                var userAgent = _httpContextAccessor.HttpContext.Request.Headers[HeaderNames.UserAgent].ToString();
                //Internet Explorer es un navegador diferente y carga la ruta de manera diferente toma todo el path
                if (EsInternetExplorer(userAgent))
                {
                    // Keeps the last backslash-separated segment, for example "C:\docs\acta.pdf"
                    // becomes "acta.pdf".
                    string[] nombreArchivos = archivo.FileName.Split('\\');
                    nombreArchivo = nombreArchivos[nombreArchivos.Length - 1];
                }
                else
                    nombreArchivo = archivo.FileName;

                //Se obtiene valores desde la vista
                decimal codCertificacion = Convert.ToDecimal(Request.Form["CodCertificacion"]);
                // A non-numeric form value makes Convert.ToDecimal throw, and the general catch
                // turns that into a failure response.
                decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                // The stored name is obtained before the upload. The NAS write comes before
                // Insertar, so a failed upload leaves no database record.
                string nombreArchivoNuevo = _certificacionDocumentosPrc.ObtenerNuevoNombreArchivo(nombreArchivo, codCertificacion, codTipoDocumento);

                //Cargar documento NAS
                _certificacionDocumentosNasPrc.CargarDocumento(codCertificacion, EnumPPCarpeta_TO.Finaliza, archivo.OpenReadStream(), nombreArchivoNuevo);

                //Inserta registro
                _certificacionDocumentosPrc.Insertar(codCertificacion, codTipoDocumento, nombreArchivo, nombreArchivoNuevo, EnumPPSharepointCarpeta_TO.Finaliza.ToString());

            }
            catch (ApplicationException ex)
            {
                // Both handlers log through AgregarMensaje and return the same failure shape; the
                // ApplicationException handler must stay first to catch that type.
                AgregarMensaje(ex);
                return Json(new { OperacionExitosa = 0, Mensaje = "Error cargando el documento: " + ex.Message });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return Json(new { OperacionExitosa = 0, Mensaje = "Error cargando el documento: " + ex.Message });
            }

            return Json(new { OperacionExitosa = 1 });
        }
        /// <summary>
        /// A match on either "Trident" or "MSIE" counts as Internet Explorer. The check is
        /// case-sensitive.
        /// </summary>
        private bool EsInternetExplorer(string userAgent)
        {
            // Buscar el token de IE en la cadena User-Agent
            return userAgent.Contains("Trident") || userAgent.Contains("MSIE");
        }

        /// <summary>
        /// Returns the text from Motor.LeerMensaje for the code as plain content, so scripts can
        /// fetch messages by code.
        /// </summary>
        public ContentResult TraerMensaje(string codMensaje)
        {
            return Content(Motor.LeerMensaje(codMensaje).ToString());
        }
    }
}
