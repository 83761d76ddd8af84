/*
 * Base MVC controller for the certification area that gives derived controllers the current
 * employee's identity, helpers for building drop-down lists, message lookups and actions for
 * managing certification documents. Each certification document lives in two places: a database
 * record handled through CertificacionDocumentosPrc and a stored file handled through
 * CertificacionDocumentosNasPrc. Both are addressed by the certification code and the root folder.
 * Upload, download and delete keep these two in step, with the stored file name as the link
 * between them. Labor and salary history files are downloaded by a file name taken from the
 * request, after that name is checked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;

using myEnum = EvbeLio.PP.Modelo.EnumPPCarpeta;
using TipoHistoria = EvbeLio.PP.Modelo.EnumTipoHistoria;
using CertificacionDocumento = FendaNo.Modelo.PP.TO.CertificacionDocumento_TO;
using MimeTypes = FendaNo.Comun.MimeTypes;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.EL.Areas.Certificacion.Controllers
{
    public class CertificacionBaseController : HGBaseController
    {
        /// <summary>
        /// Cached values that the properties below fill on first use; zero in the code fields means
        /// "not loaded yet".
        /// </summary>
        private decimal _codEmpleado;
        private Empleado_MPP _usuario;
        private decimal _codTipoDocumento;
        private string _numeroDocumento;

        public decimal CodEmpleado
        {
            get
            {
                // The value is parsed from the certificate's user and cached; if it genuinely
                // parses to zero, it is read again on every access.
                if (_codEmpleado == 0) _codEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario); /*usuario actual*/
                return _codEmpleado;
            }
        }

        public decimal CodTipoDocumento
        {
            get
            {
                // One employee query fills both the document type and the document number, so the
                // first read of either property serves the other.
                if (_codTipoDocumento == 0)
                {
                    using (var proceso = new EmpleadoPrc(Motor))
                    {
                        var empleado = proceso.SeleccionarModelo(CodEmpleado);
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
                // The guard tests the type code, not the number, so a number is loaded only while
                // the type code is still zero.
                if (_codTipoDocumento == 0)
                {
                    using (var proceso = new EmpleadoPrc(Motor))
                    {
                        var empleado = proceso.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = empleado.CODTIPODOCUMENTO;
                        _numeroDocumento = empleado.NUMDOCUMENTO;
                    }
                }
                return _numeroDocumento;
            }
        }

        internal Empleado_MPP Usuario
        {
            get
            {
                // No caching happens here: each read queries the employee again and replaces
                // _usuario.
                using (var proceso = new EmpleadoPrc(Motor))
                {
                    _usuario = proceso.SeleccionarModelo(CodEmpleado);
                }
                return _usuario;
            }
        }


        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            var resultados = new List<SelectListItem>();
            // A null or row-less table yields an empty list; otherwise every row must have
            // "Codigo" and "Descripcion" columns, which become the item's value and text.
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (var i = 0; i < dataSource.Rows.Count; i++)
                {
                    var item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    resultados.Add(item);
                }
            }
            return resultados;
        }

        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            var resultados = new List<SelectListItem>();
            // An optional leading item with an empty value is added only when valorInicial has
            // visible text; the remaining items follow the dictionary's enumeration order.
            if (!string.IsNullOrWhiteSpace(valorInicial))
                resultados.Add(new SelectListItem() { Value = "", Text = valorInicial });
            foreach (var item in diccionario)
            {
                resultados.Add(new SelectListItem() { Value = item.Key, Text = item.Value });
            }
            return resultados;
        }

        public ActionResult CargarDocumentosSP(decimal codCertificacion)
        {
            var documentos = new List<CertificacionDocumento>();
            try
            {
                using (var proceso = new CertificacionDocumentosPrc(Motor))
                {
                    documentos = proceso.CargarDocumentos(codCertificacion);
                }
            }
            catch (Exception ex)
            {
                // On failure the partial view is still rendered, with an empty list and the error
                // shown through ViewBag.
                ViewBag.MensajeError = string.Format("Error cargando los documentos: {0}", ex.Message);
            }
            return PartialView("_CertificacionDocumentos", documentos);
        }

        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                // Only the first posted file is used; any further files are ignored.
                if (Request.Files.Count == 0)
                    return Json(new { Satisfactorio = 0, Mensaje = "No selecciono ningún archivo" });
                var nombreCompletoArchivo = String.Empty;
                HttpFileCollectionBase solicitadaArchivos = Request.Files;
                var archivo = solicitadaArchivos[0];
                // The limit is 5,120,000 bytes, and the test is strictly greater, so a file of
                // exactly that size is accepted.
                if (archivo.ContentLength > 5120000)
                    return Json(new { Satisfactorio = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                // These browser names can send the full client path, so the name is split on
                // backslashes and only the last segment is kept, for example C:\docs\acta.pdf
                // becomes acta.pdf.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testfiles = archivo.FileName.Split('\\');
                    nombreCompletoArchivo = testfiles[testfiles.Length - 1];
                }
                else nombreCompletoArchivo = archivo.FileName;
                using (var proceso = new CertificacionDocumentosPrc(Motor))
                {
                    // The certification and document type codes come from the form fields, not
                    // from action parameters.
                    decimal codCertificacion = Convert.ToDecimal(Request.Form["CodCertificacion"]);
                    decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                    // The storage name is produced first, the file is uploaded under it, and only
                    // then is the record inserted with both the original and the storage names
                    // plus the folder name.
                    string nombreArchivo = proceso.ObtenerNuevoNombreArchivo(nombreCompletoArchivo, codCertificacion, codTipoDocumento);
                    var pSharepoint = new CertificacionDocumentosNasPrc();
                    pSharepoint.CargarDocumento(codCertificacion, myEnum.CARPETA_RAIZ, archivo.InputStream, nombreArchivo);
                    proceso.Insertar(codCertificacion, codTipoDocumento, nombreCompletoArchivo, nombreArchivo, EnumPPSharepointCarpeta.CARPETA_RAIZ.ToString());
                }
                return Json(new { Satisfactorio = 1 });
            }
            catch (Exception ex)
            {
                // The error is logged before the JSON failure is returned, and the exception text
                // is passed to the client.
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "PrestacionBase");
                return Json(new { Satisfactorio = 0, Mensaje = "Error cargando el documento: " + ex.Message });
            }
        }

        public ActionResult CargarDocumentoSP(decimal codCertificacion, decimal codTipoDocumento)
        {
            try
            {
                using (var proceso = new CertificacionDocumentosPrc(Motor))
                {
                    var documento = proceso.Seleccionar(codCertificacion, codTipoDocumento);
                    // A missing record is turned into an exception, so the caller gets the
                    // plain-text error response instead of a file.
                    if (documento == null) throw new ApplicationException(
                        string.Format("No se encontró un documento de la prestación {0} con código {1}", codCertificacion, codTipoDocumento));
                    var pSharepoint = new CertificacionDocumentosNasPrc();
                    // The stored file is fetched by its storage name NOMBRE, and its content type
                    // is taken from that name; the browser receives it under NOMBREORIGINAL.
                    var archivo = pSharepoint.DescargarDocumento(codCertificacion, myEnum.CARPETA_RAIZ, documento.NOMBRE);
                    var fileType = MimeTypes.GetContentType(documento.NOMBRE);
                    return File(archivo, fileType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }

        public ActionResult CargarDocumentoGL(decimal codHistoriaLaboral, string nombreArchivo)
        {
            try
            {
                // The name comes straight from the request, so it is checked before it is used to
                // locate a file in the labor history store.
                ValidarNombreArchivo(nombreArchivo);
                var pSharepoint = new GestionHistoriaDocumentosNasPrc();
                var archivo = pSharepoint.DescargarDocumento(codHistoriaLaboral, myEnum.CARPETA_RAIZ, nombreArchivo, TipoHistoria.Laboral);
                var fileType = MimeTypes.GetContentType(nombreArchivo);
                return File(archivo, fileType, nombreArchivo);
            }
            catch (Exception ex)
            {
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }
        public ActionResult CargarDocumentoGS(decimal codHistoriaSalarial, string nombreArchivo)
        {
            try
            {
                // Same check and flow as the labor download, except the salary history type is
                // used.
                ValidarNombreArchivo(nombreArchivo);
                var pSharepoint = new GestionHistoriaDocumentosNasPrc();
                var archivo = pSharepoint.DescargarDocumento(codHistoriaSalarial, myEnum.CARPETA_RAIZ, nombreArchivo, TipoHistoria.Salarial);
                var fileType = MimeTypes.GetContentType(nombreArchivo);
                return File(archivo, fileType, nombreArchivo);
            }
            catch (Exception ex)
            {
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }

        private static void ValidarNombreArchivo(string nombreArchivo)
        {
            // GetFileName keeps only the part after the last directory separator, so any input
            // with directory parts differs from its result and is rejected, for example
            // "sub\a.pdf" gives "a.pdf". Null or empty input, ".", and ".." are rejected too.
            var nombre = System.IO.Path.GetFileName(nombreArchivo);
            if (string.IsNullOrEmpty(nombre) || nombre != nombreArchivo || nombre == "." || nombre == "..")
                throw new ApplicationException(string.Format("Nombre de archivo no válido: {0}", nombreArchivo));
        }

        [HttpPost]
        public JsonResult EliminarDocumentoSP(decimal codCertificacion, decimal codTipoDocumento)
        {
            try
            {
                using (var proceso = new CertificacionDocumentosPrc(Motor))
                {
                    // The record is read first so that its storage name is known. The row is then
                    // deleted, and after that the stored file is deleted by that name.
                    var documento = proceso.Seleccionar(codCertificacion, codTipoDocumento);
                    if (documento == null) throw new ApplicationException(
                        string.Format("No se encontró un documento de la certificacion {0} con código {1}", codCertificacion, codTipoDocumento));
                    proceso.Eliminar(codCertificacion, codTipoDocumento);
                    var pSharepoint = new CertificacionDocumentosNasPrc();
                    pSharepoint.EliminarDocumento(codCertificacion, myEnum.CARPETA_RAIZ, documento.NOMBRE);
                    // The action is marked HttpPost, yet its JSON results still allow GET.
                    return Json(new { Satisfactorio = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Satisfactorio = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        ///  recuperar un mensaje de la tabla mensaje_tpe
        /// </summary>
        /// <param name="codMensaje">codigo del mensaje a recuperar</param>
        public ContentResult Mensaje(string codMensaje)
        {
            // Looks up the message text by code from MENSAJE_TPE and returns it as raw content.
            // The code passes through Motor.Sql.Cadena before it is placed in the query.
            return Content(Motor.LeerEscalar(string.Format("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {0}", Motor.Sql.Cadena(codMensaje)), $"Configurar mensaje {codMensaje}").ToString());
        }

        /// <summary>
        ///  recuperar un mensaje de la tabla mensaje_tpe
        /// </summary>
        /// <param name="codMensaje">codigo del mensaje a recuperar</param>
        public string ObtenerMensaje(string codMensaje)
        {
            // Same lookup as Mensaje, but it returns the string directly for use inside other
            // server code.
            return Motor.LeerEscalar(string.Format("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {0}", Motor.Sql.Cadena(codMensaje)), "Configurar mensaje").ToString();
        }

        /// <summary>
        /// Cargar Lista PE
        /// </summary>
        protected IEnumerable<T> CargarListaPE<T>() where T : class
        {
            // The list type T decides which list PEListaPrc returns; the overload below also
            // passes a filter expression.
            var pPEListaPrc = new PEListaPrc(Motor);
            return pPEListaPrc.ObtenerLista<T>();
        }

        /// <summary>
        /// Cargar Lista PE
        /// </summary>
        protected IEnumerable<T> CargarListaPE<T>(Expression<Func<T, bool>> filtro) where T : class
        {
            var pPEListaPrc = new PEListaPrc(Motor);
            return pPEListaPrc.ObtenerLista<T>(filtro);
        }

        /// <summary>
        /// Cargar SelectList
        /// </summary>
        protected IEnumerable<SelectListItem> CargarSelectList<T>(IEnumerable<T> lista, string valueField, string textField, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false) where T : class
        {
            // valueField and textField name the properties of T that are read for each item's
            // value and text.
            SelectList SelectList = new SelectList(lista, valueField, textField);
            return CargarSelectList(SelectList, agregarItemSeleccionar, agregarItemTodo, agregarItemNinguno);
        }

        /// <summary>
        /// Cargar SelectList
        /// </summary>
        private IEnumerable<SelectListItem> CargarSelectList(IEnumerable<SelectListItem> selectList, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false)
        {
            var itemInicial = agregarItemSeleccionar ? "(seleccionar)" : (agregarItemTodo ? "(todo)" : (agregarItemNinguno ? "(ninguno)" : ""));
            if (!string.IsNullOrWhiteSpace(itemInicial))
            {
                var itemSeleccionar = new List<SelectListItem> { new SelectListItem() { Value = "", Text = itemInicial } };
                // The leading item has an empty value, so a form that posts it sends an empty
                // string; Union places it before the list items.
                return itemSeleccionar.Union(selectList);
            }
            return selectList;
        }
    }
}
