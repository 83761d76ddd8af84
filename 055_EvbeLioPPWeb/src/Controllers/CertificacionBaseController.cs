/*
 * Base MVC controller for certification screens that fills dropdown lists in ViewBag, serves
 * stored documents as downloads and records per-document validation and observations. List helpers
 * turn process-layer results (DataTable or dictionary) into SelectListItem lists for views, while
 * the document actions open a CertificacionDocumentosPrc on the shared Motor connection, check
 * that the certification/document pair exists and then act on it. Download actions take the stream
 * from the NAS process classes and return it as a file. Failures never escape: they become plain
 * text, a JSON object with codigo 0, or a ViewBag error message next to an empty list.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.HG.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using CertificacionDocumento = FendaNo.Modelo.PP.TO.CertificacionDocumento_TO;
using CertificacionDocumento_MPP = FendaNo.Modelo.PE.CertificacionDocumento_MPP;

namespace EvbeLio.PP.Web.Controllers
{
    public class CertificacionBaseController : HGBaseController
    {
        /// <summary>
        /// Runs for every action of this controller and its subclasses, after the base class setup,
        /// so each screen starts with the same ConfigurarBotones flags unless an action changes
        /// them later.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, false, false, true, false);
        }

        protected void CargarListaEstadoCertificacion()
        {
            using (ClasesGeneralesPrc mi = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = mi.CargarListaEstadoCertificacion(true, false, false);
                // Views read this list under the key ListaEstadoSolicitud, not a name matching the
                // method.
                ViewBag.ListaEstadoSolicitud = DataSourceASelectList(ls.DataSource);
            }
        }

        protected void CargarListaEstadoInternoCertificacion()
        {
            using (ClasesGeneralesPrc mi = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = mi.CargarListaEstadoInternoCertificacion(false, false, false);
                ViewBag.ListaEstadoInternoSolicitud = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Maps each row to an option, with column Codigo as the value and Descripcion as the text,
        /// keeping row order. A null or row-less table gives an empty list, and a table without
        /// either column throws when the first row is read.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> result = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem selectListItem = new SelectListItem();
                    selectListItem.Value = dataSource.Rows[i]["Codigo"].ToString();
                    selectListItem.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    result.Add(selectListItem);
                }
            }

            return result;
        }

        protected void CargarListaTipoConsulta()
        {
            List<SelectListItem> selectListItemList = new List<SelectListItem>();
            selectListItemList.Add(new SelectListItem() { Value = "T", Text = "Todos" });
            selectListItemList.Add(new SelectListItem() { Value = "G", Text = "Gestionar", Selected = true });
            selectListItemList.Add(new SelectListItem() { Value = "C", Text = "Consultar" });
            ViewBag.ListaTipoConsulta = selectListItemList;
        }

        public ContentResult Mensaje(string codMensaje)
        {
            // Reads one scalar from MENSAJE_TPE, with the code passed through Motor.Sql.Cadena
            // before it is joined into the SQL. The second argument carries the HTML-encoded code,
            // and the result is returned as raw content via ToString.
            return Content(Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje " + HttpUtility.HtmlEncode(codMensaje)).ToString());
        }

        /// <summary>
        /// Overload for dictionaries. When valorInicial is not blank, a placeholder with an empty
        /// value comes first, so "&lt;Seleccionar&gt;" yields one extra item before the entries.
        /// The entries follow the dictionary's enumeration order, and a null dictionary throws.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> lista = new List<SelectListItem>();
            if (!string.IsNullOrWhiteSpace(valorInicial))
                lista.Add(new SelectListItem { Value = "", Text = valorInicial });

            foreach (var item in diccionario)
            {
                lista.Add(new SelectListItem { Value = item.Key, Text = item.Value });
            }

            return lista;
        }

        /// <summary>
        /// Always renders the partial. On failure the view receives an empty list plus
        /// ViewBag.MensajeError instead of an error response.
        /// </summary>
        public ActionResult CargarDocumentosSP(decimal codCertificacion)
        {
            List<CertificacionDocumento> documentos = new List<CertificacionDocumento>();
            try
            {
                using (CertificacionDocumentosPrc mi = new CertificacionDocumentosPrc(Motor))
                {
                    documentos = mi.CargarDocumentos(codCertificacion);
                }
            }
            catch (Exception err)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + err.Message;
            }
            return PartialView("_CertificacionDocumentos", documentos);
        }

        public ActionResult CargarDocumentoSP(decimal codCertificacion, decimal codTipoDocumento)
        {
            try
            {
                using (CertificacionDocumentosPrc mi = new CertificacionDocumentosPrc(Motor))
                {
                    // The stored record provides both the name used on storage (NOMBRE) and the
                    // name shown to the user (NOMBREORIGINAL). A missing pair becomes an exception
                    // and reaches the catch below.
                    CertificacionDocumento_MPP documento = mi.Seleccionar(codCertificacion, codTipoDocumento);
                    if (documento == null) throw new ApplicationException($"No se encontró un documento de la certificacion {codCertificacion} con código {codTipoDocumento}");

                    CertificacionDocumentosNasPrc avDocumentoGestionNasPrc = new CertificacionDocumentosNasPrc();
                    var documentoStream = avDocumentoGestionNasPrc.DescargarDocumento(codCertificacion, EnumPPCarpeta.CERTIFICACION, documento.NOMBRE);
                    // Content type comes from the stored name's extension, while the browser saves
                    // the file under the original name.
                    var contenType = MimeTypesUtil.GetContentType(documento.NOMBRE);
                    return File(documentoStream, contenType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception err)
            {
                // Errors come back as text with a 200-style content result, not as a file or an
                // error status.
                return Content("Error: " + err.Message);
            }
        }

        public ActionResult CargarDocumentoGL(decimal codHistoriaLaboral, string nombreArchivo)
        {
            try
            {
                // The name comes straight from the request, so anything with directory parts is
                // refused before the storage call.
                if (!EsNombreArchivoSimple(nombreArchivo)) throw new ApplicationException($"Nombre de archivo no válido: {nombreArchivo}");

                GestionHistoriaDocumentosNasPrc avDocumentoGestionNasPrc = new GestionHistoriaDocumentosNasPrc();
                // Same download path as the GS action, except that the history type selects
                // HisLaboral.
                var documentoStream = avDocumentoGestionNasPrc.DescargarDocumento(codHistoriaLaboral, EnumPPCarpeta.CERTIFICACION, nombreArchivo, EnumTipoHistoria.HisLaboral);
                var contenType = MimeTypesUtil.GetContentType(nombreArchivo);
                return File(documentoStream, contenType, nombreArchivo);
            }
            catch (Exception err)
            {
                return Content("Error: " + err.Message);
            }
        }

        public ActionResult CargarDocumentoGS(decimal codHistoriaSalarial, string nombreArchivo)
        {
            try
            {
                if (!EsNombreArchivoSimple(nombreArchivo)) throw new ApplicationException($"Nombre de archivo no válido: {nombreArchivo}");

                GestionHistoriaDocumentosNasPrc avDocumentoGestionNasPrc = new GestionHistoriaDocumentosNasPrc();
                // HisSalarial history type. The name check and the response handling match
                // CargarDocumentoGL.
                var documentoStream = avDocumentoGestionNasPrc.DescargarDocumento(codHistoriaSalarial, EnumPPCarpeta.CERTIFICACION, nombreArchivo, EnumTipoHistoria.HisSalarial);
                var contenType = MimeTypesUtil.GetContentType(nombreArchivo);
                return File(documentoStream, contenType, nombreArchivo);
            }
            catch (Exception err)
            {
                return Content("Error: " + err.Message);
            }
        }

        /// <summary>
        /// A name passes only if Path.GetFileName leaves it unchanged: "a/b.pdf" becomes "b.pdf"
        /// and fails. "." and ".." survive GetFileName unchanged, so they are rejected explicitly.
        /// Null, empty and whitespace names fail first.
        /// </summary>
        private static bool EsNombreArchivoSimple(string nombre)
        {
            return !string.IsNullOrWhiteSpace(nombre)
                && nombre == Path.GetFileName(nombre)
                && nombre != "."
                && nombre != "..";
        }

        public ActionResult ActualizarDocumento(decimal codCertificacion, decimal codTipoDocumento, string cumple)
        {
            try
            {
                using (CertificacionDocumentosPrc mi = new CertificacionDocumentosPrc(Motor))
                {
                    // The existence check runs before the update, so an unknown pair returns
                    // codigo 0 with a message and ActualizarEsValido is never reached. cumple is
                    // passed on unchanged.
                    CertificacionDocumento_MPP documento = mi.Seleccionar(codCertificacion, codTipoDocumento);
                    if (documento == null) throw new ApplicationException($"No se encontró un documento de la certificacion {codCertificacion} con código {codTipoDocumento}");

                    mi.ActualizarEsValido(codCertificacion, codTipoDocumento, cumple);
                    // Clients tell success (codigo 1) from failure (codigo 0) by the codigo field,
                    // and GET is allowed for both.
                    return Json(new { codigo = 1, mensaje = $"Se actualizo correctamente" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception err)
            {
                return Json(new { codigo = 0, mensaje = err.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Only POST reaches this action, unlike ActualizarDocumento.
        /// </summary>
        [HttpPostAttribute]
        public JsonResult AgregarObservaciones(decimal codCertificacion, decimal codTipoDocumento, string observacion)
        {
            try
            {
                using (CertificacionDocumentosPrc mi = new CertificacionDocumentosPrc(Motor))
                {
                    CertificacionDocumento_MPP documento = mi.Seleccionar(codCertificacion, codTipoDocumento);
                    if (documento == null) throw new ApplicationException($"No se encontró un documento de la certificacion {codCertificacion} con código {codTipoDocumento}");

                    // The whole selected record is passed along with the text, not just its keys.
                    mi.AgregarObservacion(documento, observacion);
                    return Json(new { codigo = 1, mensaje = $"Se agrego la observacion correctamente" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception err)
            {
                return Json(new { codigo = 0, mensaje = err.Message });
            }
        }

        protected void CargarListaAprobar()
        {
            // The first option has an empty value, so a required-field check on the view fails
            // until Si or No is picked.
            List<SelectListItem> selectListItemList = new List<SelectListItem>()
            {
                new SelectListItem() { Text = "<Seleccionar>", Value = "" },
                new SelectListItem() { Text = "Si", Value = "S" },
                new SelectListItem() { Text = "No", Value = "N" }
            };
            ViewBag.ListaAprobar = selectListItemList;
        }

        /// <summary>
        /// Configures the generic "Buscar" partial as a user picker. Field names, the preset
        /// code/description, the label and the CSS class all come from the query, with
        /// USUARIO/DESCRIPCIONUSUARIO as the default fields.
        /// </summary>
        public PartialViewResult BuscarUsuarioTH(string CampoCodigo = "USUARIO", string CampoDescripcion = "DESCRIPCIONUSUARIO", string Usuario = "", string Descripcion = "", string CampoEtiqueta = "Certificador", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            ViewBag.JsBuscar = BuscarJs.BuscaUsuario_TH("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Usuario;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The partial posts typed codes to BuscarUsuarioDescripcion below to resolve the
            // description.
            ViewBag.NombreAccion = Url.Action("BuscarUsuarioDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        [HttpPostAttribute]
        public ContentResult BuscarUsuarioDescripcion(string Codigo)
        {
            string result = string.Empty;
            using (ClasesGeneralesHGBD clsE = new ClasesGeneralesHGBD(Motor))
            {
                // A blank code returns an empty string without calling ValidaUsuario. Otherwise
                // its result is sent back as plain content.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    result = clsE.ValidaUsuario(Codigo);
            }
            return Content(result);
        }
    }
}
