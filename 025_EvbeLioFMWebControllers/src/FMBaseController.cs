/*
 * Base MVC controller for the FM area that gives derived controllers shared actions and helpers,
 * all working through the Motor database engine inherited from HGBaseController. Search fields
 * come in pairs: a GET action fills ViewBag and renders the shared "Buscar" partial, and
 * ViewBag.NombreAccion points to a POST action that turns a typed code into its description.
 * Document actions look up file metadata through a process class, then stream the stored file from
 * PrestacionDocumentoNasPrc. JSON actions report an outcome flag instead of throwing, and the
 * helpers build SelectListItem lists with an optional blank placeholder item at the top.
 */
using System.Linq;
using System.Web.Mvc;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web;
using System.IO;
using System;
using System.Collections.Generic;
using System.Data;
using MimeTypes = FendaNo.Comun.MimeTypes;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using PrestacionDocumento_MPE = FendaNo.Modelo.PE.PEParticular.PrestacionDocumento_MPE;
using PrestacionObservacion_MPE = FendaNo.Modelo.PE.PrestacionObservacion_MPE;
using Inconsistencia_MPE = FendaNo.Modelo.PE.TO.Inconsistencia_MPE_TO;
using ValidacionInformacionPrc = EvbeLio.FM.Proceso.ValidacionInformacionPrc;

namespace EvbeLio.FM.Web.Controllers
{
    public class FMBaseController : EVROLIN.HG.Web.Controllers.HGBaseController
    {

        /// <summary>
        /// Inicializa una lista de SelectListItem a partir de un DataTable, usando como parámetro el "Codigo" y el "Descripcion" 
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> select = new List<SelectListItem>();

            // A null or row-less table gives an empty list rather than an error. Both columns must
            // exist or the row indexer throws, and a DBNull cell becomes an empty string through
            // ToString.
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem sl = new SelectListItem();
                    sl.Value = dataSource.Rows[i]["Codigo"].ToString();
                    sl.Text = dataSource.Rows[i]["Descripcion"].ToString();

                    select.Add(sl);
                }
            }

            return select;
        }
        /// <summary>
        /// Items keep the dictionary's enumeration order. A null dictionary makes the foreach
        /// throw.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> select = new List<SelectListItem>();

            // A blank or whitespace valorInicial adds no placeholder. Otherwise the first item has
            // an empty Value, so choosing it posts no code.
            if (!string.IsNullOrWhiteSpace(valorInicial))
                select.Add(new SelectListItem() { Value = "", Text = valorInicial });

            foreach (KeyValuePair<string, string> item in diccionario)
            {
                select.Add(new SelectListItem() { Value = item.Key, Text = item.Value });
            }

            return select;
        }

        /// <summary>
        /// Every parameter has a default, so a bare call renders a required-less "Solicitante"
        /// field bound to CodSolicitante/Solicitante. Unlike BuscarEmpleadoPE, this action never
        /// sets ViewBag.disabled.
        /// </summary>
        public PartialViewResult BuscarSolicitante(string CampoCodigo = "CodSolicitante", string CampoDescripcion = "Solicitante", string CodSolicitante = "", string Solicitante = "", string CampoEtiqueta = "Solicitante", bool EsRequerido = false)
        {
            ViewBag.JsBuscar = BuscarPEJs.BuscarSolicitante(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodSolicitante;
            ViewBag.Descripcion = Solicitante;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The URL of the companion POST action that turns a code into a description for this
            // field.
            ViewBag.NombreAccion = Url.Action("BuscarSolicitanteDescripcion");

            return PartialView("Buscar");
        }
        [HttpPost]
        public ContentResult BuscarSolicitanteDescripcion(string Codigo)
        {
            string valor = string.Empty;

            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                // A blank code returns empty content without reaching the validation call.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    valor = prc.ValidarSolicitante(Codigo);
            }

            return Content(valor);
        }

        public PartialViewResult BuscarEmpleadoPE(string CampoCodigo = "CodEmpleado", string CampoDescripcion = "Empleado", string CodEmpleado = "", string Empleado = "", string CampoEtiqueta = "Empleado", bool EsRequerido = false, bool disabled = false)
        {
            ViewBag.JsBuscar = BuscarPEJs.BuscarEmpleadoPE(CampoCodigo,CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEmpleado;
            ViewBag.Descripcion = Empleado;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Only the employee search passes this flag to the shared "Buscar" view.
            ViewBag.disabled = disabled;
            ViewBag.NombreAccion = Url.Action("BuscarEmpleadoPEDescripcion");

            return PartialView("Buscar");
        }
        [HttpPost]
        public ContentResult BuscarEmpleadoPEDescripcion(string Codigo)
        {
            string nombreEmpleado = string.Empty;

            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                // As with the solicitante lookup, a blank code skips validation and returns an
                // empty string.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    nombreEmpleado = prc.ValidarEmpleadoPE(Codigo);
            }

            return Content(nombreEmpleado);
        }
        

        public ContentResult Mensaje(string codMensaje)
        {
            // Returns the MENSAJE column of the MENSAJE_TPE row whose CODMENSAJE matches, with the
            // code passed through Motor.Sql.Cadena before it is joined into the query text.
            return Content(Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codMensaje), "Configurar mensaje").ToString());
        }

        public ActionResult CargarDocumentosSP(decimal codPrestacionEconomica)
        {
            List<PrestacionDocumento> data = new List<PrestacionDocumento>();

            try
            {
                using (PrestacionDocumentoPrc prc = new PrestacionDocumentoPrc(Motor))
                {
                    data = prc.CargarDocumentos(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                // On failure the partial still renders, with the empty list and this message in
                // ViewBag.
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return PartialView("_PrestacionDocumentos", data);
        }

        public ActionResult CargarDocumentoSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {

            try
            {
                using (PrestacionDocumentoPrc prc = new PrestacionDocumentoPrc(Motor))
                {
                    PrestacionDocumento_MPE docu = prc.Seleccionar(codPrestacionEconomica, codTipoDocumento);
                    // A missing record becomes an ApplicationException, so the caller receives the
                    // "Error: ..." text instead of a file.
                    if (docu == null)
                        throw new ApplicationException(string.Format("No se encontró un documento de la prestación {0} con código {1}", codPrestacionEconomica, codTipoDocumento));
                    PrestacionDocumentoNasPrc nasPrc = new PrestacionDocumentoNasPrc();
                    // The stored name (NOMBRE) locates the file and picks the MIME type, while
                    // NOMBREORIGINAL is the name offered to the browser.
                    Stream stream = nasPrc.DescargarDocumento(codPrestacionEconomica, EnumPECarpeta.PrestacionEconomica, docu.NOMBRE);
                    string contentType = MimeTypes.GetContentType(docu.NOMBRE);

                    return File(stream, contentType, docu.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        [HttpPost]
        public JsonResult ActualizarDocumento(decimal codPrestacionEconomica, decimal codTipoDocumento, string esValido)
        {
            try
            {
                using (PrestacionDocumentoPrc prc = new PrestacionDocumentoPrc(Motor))
                {
                    // This check runs before the update, so the document is changed only if the
                    // check does not throw. An exception from it ends up in the valor 0 reply.
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHWSOL", true);

                    prc.ActualizarEsValido(codPrestacionEconomica, codTipoDocumento, esValido);

                    // valor 1 means success and valor 0 comes with mensaje.
                    return Json(new { valor = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { valor = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #region Prestacion Observacion
        /// <summary>
        /// Mirrors CargarDocumentosSP: errors leave an empty list and set ViewBag.MensajeError for
        /// the "_PrestacionObservacionDet" partial.
        /// </summary>
        public ActionResult CargarPrestacionObservacion(decimal codPrestacionEconomica)
        {
            List<PrestacionObservacion_MPE> lista = new List<PrestacionObservacion_MPE>();

            try
            {
                using (PrestacionEconomicaPrc prc = new PrestacionEconomicaPrc(Motor))
                {
                    lista = prc.SeleccionarPrestacionObservacion(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }
            return PartialView("_PrestacionObservacionDet", lista);
        }

        [HttpPost]
        public JsonResult AgregarPrestacionObservacion(decimal codPrestacionEconomica, string observacion)
        {
            try
            {
                using (var prc = new PrestacionEconomicaPrc(Motor))
                {
                    prc.InsertarPrestacionObservacion(codPrestacionEconomica, observacion);

                    // Same valor/mensaje reply shape as ActualizarDocumento.
                    return Json(new { valor = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { valor = 0, mensaje = ex.Message });
            }
        }
        #endregion
        #region Inconsistencia
        /// <summary>
        /// Streams the file attached to an inconsistency, stored in the same prestación folder as
        /// ordinary documents. Any exception from loading the record or downloading the file is
        /// returned as plain "Error: ..." text.
        /// </summary>
        public ActionResult CargarDocumentoInconsistenciaSP(decimal codInconsistencia)
        {

            try
            {
                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    Inconsistencia_MPE incon = prc.CargarInconsistencia(codInconsistencia);
                
                    PrestacionDocumentoNasPrc nasPrc = new PrestacionDocumentoNasPrc();
                    Stream stream = nasPrc.DescargarDocumento(incon.CODPRESTACIONECONOMICA, EnumPECarpeta.PrestacionEconomica, incon.NOMBREARCHIVO);
                    string contentType = MimeTypes.GetContentType(incon.NOMBREARCHIVO);

                    return File(stream, contentType, incon.NOMBREARCHIVOORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        #endregion

        #region HELPERS
        /// <summary>
        /// Delegates to FMListaPrc.ObtenerLista for the requested type, so callers can pass the
        /// result straight to CargarSelectList.
        /// </summary>
        protected IEnumerable<T> CargarListaFM<T>() where T : class
        {
            FMListaPrc proceso = new FMListaPrc(Motor);
            return proceso.ObtenerLista<T>();
        }
        /// <summary>
        /// valueField and textField name properties of T that SelectList reads for each item's
        /// Value and Text.
        /// </summary>
        protected IEnumerable<SelectListItem> CargarSelectList<T>(IEnumerable<T> lista, string valueField, string textField, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false, bool ordenarPorDescripcion = false) where T : class
        {
            SelectList selectList = new SelectList(lista, valueField, textField);
            if (ordenarPorDescripcion)
                return CargarSelectList(selectList.OrderBy(x => x.Text).ToList(), agregarItemSeleccionar, agregarItemTodo, agregarItemNinguno);
            return CargarSelectList(selectList, agregarItemSeleccionar, agregarItemTodo, agregarItemNinguno);
        }
        private IEnumerable<SelectListItem> CargarSelectList(IEnumerable<SelectListItem> selectList, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false)
        {
            var linea = agregarItemSeleccionar ? "(seleccionar)" : (agregarItemTodo ? "(todo)" : (agregarItemNinguno ? "(ninguno)" : ""));
            if (!string.IsNullOrWhiteSpace(linea))
            {
                var seleccionar = new List<SelectListItem>() { new SelectListItem() { Value = "", Text = linea } };
                // Union yields the placeholder first and then the list's items, so the blank entry
                // heads the dropdown.
                return seleccionar.Union<SelectListItem>(selectList);
            }
            else
                return selectList;
        }

        #endregion

    }
}
