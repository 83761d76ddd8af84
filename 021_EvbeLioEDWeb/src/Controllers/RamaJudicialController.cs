/*
 * Serves the screens and AJAX endpoints that filter, create, edit, cancel, delete and rebuild
 * evaluated employees of the judicial-branch evaluation class. Each action opens its own
 * EvaluacionEmpleado3Prc over the shared Motor and disposes it when the action ends, and
 * ClasesGeneralesPrc supplies the dropdown lists and code-to-name lookups. Page actions report
 * errors through Mensajes and MostrarMensajes, while JSON actions return ok = 0 with tipo "A" for
 * ApplicationException and "E" for any other exception. Cancelling hands control back to the
 * filter page through a session flag, and successful create, edit and page-mode delete all
 * redirect to a blank Crear form.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.ED.Modelo;
using EvbeLio.ED.Proceso;

namespace EvbeLio.ED.Web.Controllers
{
    public class RamaJudicialController : HGBaseController
    {
        /// <summary>
        /// Runs before every action in this controller; the base call comes first so the base setup
        /// is done before the button configuration is applied.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, true, true, true, true);
        }

        #region Index

        [HttpGet]
        public ActionResult Filtro()
        {
            try
            {
                // The state list is loaded before anything else so the view still has its dropdown
                // when a later step throws.
                CargarListasFiltro();

                //Mensajes
                if (Session["EsAnulada"] != null)
                {
                    Session.Remove("EsAnulada");
                    Mensajes.Agregar("El registro se anuló correctamente.");
                    MostrarMensajes(Mensajes);
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Negocio);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }
            return View();
        }

        /// <summary>
        /// HG_Exportar switches the same search into an export of the filtered rows, using the grid
        /// column list that the search returns through its out parameter.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Filtro(EvaluacionEmpleado3Filtro evaluacionEmpleado3Filtro, bool HG_Exportar = false)
        {
            try
            {
                // The lists are reloaded on every post because ViewBag does not survive between
                // requests and the view is always rendered again.
                CargarListasFiltro();

                using (EvaluacionEmpleado3Prc ev3EmpleadoPrc = new EvaluacionEmpleado3Prc(Motor))
                {
                    //Se cargan los evaluados que cumplen con los filtros especificados
                    ViewBag.Filtro = ev3EmpleadoPrc.CargarFiltroEvaluadoRamaJudicial(evaluacionEmpleado3Filtro, out var columnasDataGrid);
                    // Export runs only after ViewBag.Filtro has been filled, so it works on the
                    // result of this same search.
                    if (HG_Exportar)
                        Exportar("EvaluadosRamaJudicial_VED", "ED", columnasDataGrid);
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Negocio);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            //Se retorna la misma vista después de cada acción
            return View(evaluacionEmpleado3Filtro);
        }

        #endregion

        #region Editar

        [HttpGet]
        public ActionResult Editar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Created up front so that, if loading throws, the view still gets a non-null empty
            // model and shows the error messages.
            var ramaJudicialViewModel = new RamaJudicialViewModel();

            try
            {
                // "U" puts the shared Editar view into update mode; Crear sets "I" on the same
                // view.
                ViewBag.Modo = "U";

                CargarListasEditar();

                using (EvaluacionEmpleado3Prc ev3Prc = new EvaluacionEmpleado3Prc(Motor))
                {
                    ramaJudicialViewModel = ev3Prc.CargarDatosEvaluadosRamaJudicial(codEvaluacion, codEmpleado, secuencia);
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Negocio);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }
            return View(ramaJudicialViewModel);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Editar(RamaJudicialViewModel ramaJudicialViewModel)
        {
            try
            {
                ViewBag.Modo = "U";

                CargarListasEditar();

                using (EvaluacionEmpleado3Prc ev3EmpleadoPrc = new EvaluacionEmpleado3Prc(Motor))
                {
                    //Se actualizan los evaluados
                    ev3EmpleadoPrc.ActualizarEvaluadosRamaJudicial(ramaJudicialViewModel);

                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);

                    // On success the user is sent to a blank Crear form rather than back to the
                    // edited record; IDMM is carried over from TempData.
                    return RedirectToAction("Crear", new { IDMM = TempData["IDMM"], Modo = "I" });
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Negocio);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            // Reached only when the update threw, so the posted values are redisplayed together
            // with the error.
            return View(ramaJudicialViewModel);
        }

        #endregion

        #region Crear

        [HttpGet]
        public ActionResult Crear()
        {
            var ramaJudicialViewModel = new RamaJudicialViewModel();

            try
            {
                ViewBag.Modo = "I";

                CargarListasEditar();
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Negocio);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }
            // Crear has no view of its own; it reuses Editar with an empty model and Modo "I".
            return View("Editar", ramaJudicialViewModel);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Crear(RamaJudicialViewModel ramaJudicialViewModel)
        {
            try
            {
                ViewBag.Modo = "I";

                CargarListasEditar();

                using (EvaluacionEmpleado3Prc ev3EmpleadoPrc = new EvaluacionEmpleado3Prc(Motor))
                {
                    //Se insertan los evaluados
                    ev3EmpleadoPrc.InsertarEvaluadosRamaJudicial(ramaJudicialViewModel);

                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);

                    return RedirectToAction("Crear", new { IDMM = TempData["IDMM"], Modo = "I" });
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Negocio);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            // After a failed insert the Editar view is shown again with the posted data, so
            // nothing the user typed is lost.
            return View("Editar", ramaJudicialViewModel);
        }

        #endregion

        #region AnularEvaluacion

        [HttpGet]
        public ActionResult Anular(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvaluacionClase, decimal codEvaluacionTipo)
        {
            var anularEvaluadosRamaJudicialViewModel = new AnularEvaluadosRamaJudicialViewModel();

            try
            {
                //Se cargan la lista de los motivos del cambio de estado
                ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
                // The reasons list depends on the evaluation class and type that come in the query
                // string, so the dropdown only offers reasons for that kind of evaluation.
                LsSel lsSelectListItemsMotivoCambio = clasesGeneralesPrc.CargarListaMotivoCambio(codEvaluacionClase, codEvaluacionTipo, false, true);
                ViewBag.ListaMotivoCambio = DataSourceASelectList(lsSelectListItemsMotivoCambio.DataSource);

                using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor))
                {
                    // The three keys are copied into the model so the form can post them back to
                    // the Anular POST, which receives only this model.
                    anularEvaluadosRamaJudicialViewModel.CodEvaluacion = codEvaluacion;
                    anularEvaluadosRamaJudicialViewModel.CodEmpleado = codEmpleado;
                    anularEvaluadosRamaJudicialViewModel.Secuencia = secuencia;

                    // The employee code is passed as text; the true argument differs from the
                    // false used in CargarInformacionEvaluado.
                    anularEvaluadosRamaJudicialViewModel.Empleado = clasesGeneralesPrc.ValidarEmpleado(codEmpleado.ToString(), true);
                }
            }
            catch (ApplicationException excepcion)
            {
                Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Negocio);
                MostrarMensajes(Mensajes);
            }
            catch (Exception excepcion)
            {
                MostrarMensajes(excepcion);
            }

            return View(anularEvaluadosRamaJudicialViewModel);
        }

        [HttpPost]
        public JsonResult Anular(AnularEvaluadosRamaJudicialViewModel anularEvaluadosRamaJudicialViewModel)
        {
            try
            {
                using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor))
                {
                    evaluacionEmpleado3Prc.AnularEvaluadoRamaJudicial(anularEvaluadosRamaJudicialViewModel);
                }

                // Only the key's presence is checked later; the GET Filtro action shows the
                // success message and then removes the key.
                Session.Add("EsAnulada", 1);
                // The client navigates to this relative url itself, since a JSON response cannot
                // redirect the browser.
                var respuesta = new { ok = 1, url = $"ED/RamaJudicial/Filtro?IDMM={TempData["IDMM"]}&Modo=I" };
                return Json(respuesta);
            }
            catch (ApplicationException excepcion)
            {
                // tipo "A" marks a business-rule message and "E" any other failure, the same
                // convention as the other JSON actions here.
                var respuesta = new { ok = 0, mensaje = excepcion.Message, tipo = "A" };
                return Json(respuesta);
            }
            catch (Exception excepcion)
            {
                var respuesta = new { ok = 0, mensaje = excepcion.Message, tipo = "E" };
                return Json(respuesta);
            }
        }

        #endregion

        #region Métodos adicionales

        private void CargarListasEditar()
        {
            using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor))
            {
                //Se carga la lista de las evaluaciones de la clase de la rama judicial
                ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
                // Only evaluations whose class is the processor's CodClaseRamaJudicial are
                // offered, which keeps the dropdown limited to this evaluation class.
                var lsSelectListItems = clasesGeneralesPrc.CargarListaEvaluacionRamaJudicial(evaluacionEmpleado3Prc.CodClaseRamaJudicial);
                ViewBag.ListaEvaluaciones = DataSourceASelectList(lsSelectListItems.DataSource);
            }
        }

        /// <summary>
        /// Renders the shared "Buscar" partial, a code/description search field whose defaults bind
        /// to CodEvaluacion and Evaluacion.
        /// </summary>
        public PartialViewResult BuscarEvaluacionRamaJudicial(string CampoCodigo = "CodEvaluacion", string CampoDescripcion = "Evaluacion", string CodEvaluacion = "", string Evaluacion = "", string CampoEtiqueta = "Evaluación", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            var filtro = string.Empty;

            using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor))
            {
                // Builds a plain filter expression; for example, if CodClaseRamaJudicial were 7
                // the filter would be "codevaluacionclase = 7".
                filtro = string.Format("codevaluacionclase = {0}", evaluacionEmpleado3Prc.CodClaseRamaJudicial);
            }

            //Se asigna la llamada a la ventana modal de buscar id-descripción
            ViewBag.JsBuscar = BuscarEDJs.BuscarEvaluacionIl(filtro, CampoCodigo, CampoDescripcion);

            //Parámetros a utilizar en la función BuscarKeyDesc
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEvaluacion;
            ViewBag.Descripcion = Evaluacion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The partial posts typed codes to this action to resolve their descriptions, so both
            // lookups are restricted to the same evaluation class.
            ViewBag.NombreAccion = Url.Action("BuscarEvaluacionRamaJudicialDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;

            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarEvaluacionRamaJudicialDescripcion(string Codigo)
        {
            var descripcion = string.Empty;
            // Blank or non-numeric input such as "abc" skips the lookup and returns empty content,
            // so no query runs for an invalid code.
            if (!string.IsNullOrWhiteSpace(Codigo) && Validar.EsNumero(Codigo))
            {
                using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor))
                {
                    ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
                    descripcion = clasesGeneralesPrc.ValidarEvaluacion(Codigo, evaluacionEmpleado3Prc.CodClaseRamaJudicial);
                }
            }
            return Content(descripcion);
        }

        /// <summary>
        /// The JSON is requested with GET as well, hence AllowGet on every response; a success
        /// carries Valido = 1 and the model fields, while a failure carries ok = 0 instead.
        /// </summary>
        public JsonResult CargarInformacionEvaluado(decimal codEvaluacion, decimal codEmpleado)
        {
            try
            {
                using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor))
                {
                    // The duplicate check runs before the data load, so an employee already active
                    // in the evaluation is reported as already assigned even if it would otherwise
                    // qualify.
                    if (evaluacionEmpleado3Prc.ExisteActivo(codEvaluacion, codEmpleado))
                        throw new ApplicationException("EL empleado ya ha sido asignado a la evaluación seleccionada");

                    //Se cargan los datos del empleado
                    var evaluacionRamaJudicial = evaluacionEmpleado3Prc.ObtenerEvaluadosRamaJudicial(codEvaluacion, codEmpleado);
                    // Null and an empty result are both treated as failing the assignment
                    // criteria.
                    if (evaluacionRamaJudicial == null || evaluacionRamaJudicial.Count == 0)
                        throw new ApplicationException("El empleado no cumple con los criterios necesarios para ser asignado a la evaluación seleccionada");

                    // Only the first match is used; any further rows are ignored.
                    var evaluacionRamaJudicial1 = evaluacionRamaJudicial.FirstOrDefault();
                    var evaluacionEmpleado3MED = evaluacionRamaJudicial1.EvaluacionEmpleado3_MED;
                    // Job title and grade are looked up through the employee's vinculación number
                    // and detail from the first match.
                    var empleadoInformacionLaboral = evaluacionEmpleado3Prc.ObtenerInformacionLaboral(evaluacionEmpleado3MED.NUMVINCULACION, evaluacionEmpleado3MED.VINCULACIONDET);
                    var diasEvaluados = evaluacionEmpleado3Prc.ObtenerDiasEvaluadosRamaJudicial(evaluacionEmpleado3MED);

                    ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
                    var ramaJudicialViewModel = new RamaJudicialViewModel
                    {
                        Valido = 1,
                        EvaluacionRamaJudicial = evaluacionRamaJudicial1,
                        CargoEmpresa = empleadoInformacionLaboral.CargoEmpresa,
                        Grado = empleadoInformacionLaboral.Grado,
                        EvaluacionEstado = clasesGeneralesPrc.ValidarEvaluacionEstado(evaluacionEmpleado3MED.CODEVALUACIONESTADO.ToString(), false),
                        DiasEvaluados = diasEvaluados,
                    };

                    // The evaluator is optional, so it is only resolved when CODEVALUADOR has a
                    // value; otherwise Evaluador stays unset.
                    if (evaluacionEmpleado3MED.CODEVALUADOR.HasValue)
                        ramaJudicialViewModel.Evaluador = clasesGeneralesPrc.ValidarEmpleado(evaluacionEmpleado3MED.CODEVALUADOR.Value.ToString(), false);

                    return Json(ramaJudicialViewModel, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException excepcion)
            {
                var respuesta = new { ok = 0, mensaje = excepcion.Message, tipo = "A" };
                return Json(respuesta, JsonRequestBehavior.AllowGet);
            }
            catch (Exception excepcion)
            {
                var respuesta = new { ok = 0, mensaje = excepcion.Message, tipo = "E" };
                return Json(respuesta, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Eliminar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // A case-insensitive "C" in the HGA query parameter means the delete came from the
            // edit page and expects a redirect; any other value, or none, gives a JSON reply.
            bool esUpdate = string.Compare(Request.QueryString["HGA"], "C", true) == 0;
            try
            {
                using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor))
                {
                    evaluacionEmpleado3Prc.EliminarEvaluadoRamaJudicial(codEvaluacion, codEmpleado, secuencia);

                    if (esUpdate)
                    {
                        Mensajes.AgregarExitoso("D");
                        MostrarMensajes(Mensajes);
                        // In page mode IDMM is read from the request parameters, while Editar and
                        // Crear read it from TempData.
                        return RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], Modo = "I" });
                    }
                    return Json(new { ok = 1 });
                }
            }
            catch (ApplicationException excepcion)
            {
                if (esUpdate)
                {
                    Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Negocio);
                    MostrarMensajes(Mensajes);
                    // Goes back to the same URL with the current action name replaced by "Editar",
                    // so the record reloads with its query string, e.g.
                    // .../Eliminar?codEvaluacion=1 becomes .../Editar?codEvaluacion=1; every
                    // occurrence of that text in the URL is replaced.
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                var respuesta = new { ok = 0, mensaje = excepcion.Message, tipo = "A" };
                return Json(respuesta);
            }
            catch (Exception excepcion)
            {
                if (esUpdate)
                {
                    // Non-business errors are tagged Sistema here, whereas the page actions above
                    // pass the whole exception to MostrarMensajes.
                    Mensajes.Agregar(excepcion.Message, null, ExcepcionTipo.Sistema);
                    MostrarMensajes(Mensajes);
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                var respuesta = new { ok = 0, mensaje = excepcion.Message, tipo = "E" };
                return Json(respuesta);
            }
        }

        [HttpPost]
        public JsonResult Actualizar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            try
            {
                using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor))
                {
                    // Whatever string the processor returns is sent back to the client unchanged
                    // under the property name tablaConsolidadaTemporal.
                    string tablaConsolidadaTemporal = evaluacionEmpleado3Prc.RecrearEvaluadosRamaJudicial(codEvaluacion, codEmpleado, secuencia);
                    var respuesta = new { ok = 1, tablaConsolidadaTemporal };
                    return Json(respuesta);
                }
            }
            catch (ApplicationException excepcion)
            {
                var respuesta = new { ok = 0, mensaje = excepcion.Message, tipo = "A" };
                return Json(respuesta);
            }
            catch (Exception excepcion)
            {
                var respuesta = new { ok = 0, mensaje = excepcion.Message, tipo = "E" };
                return Json(respuesta);
            }
        }

        /// <summary>
        /// Fills ViewBag.ListaEvaluacionEstado, the state list used by the Filtro view.
        /// </summary>
        private void CargarListasFiltro()
        {
            //Se carga la lista de los estados de evaluación
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
            LsSel lsSelectListItems = clasesGeneralesPrc.CargarListaEvaluacionEstado();
            ViewBag.ListaEvaluacionEstado = DataSourceASelectList(lsSelectListItems.DataSource);
        }

        /// <summary>
        /// Convierte el DataTable en una lista de tipo SelectListItem
        /// </summary>
        /// <parámetro name="Código y descripción de la lista"></parámetro>
        /// <devuelve></devuelve>
        private List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> SelectListItems = new List<SelectListItem>();
            // A null table or one with no rows gives an empty list rather than null, so views can
            // bind to it either way.
            if ((dataSource != null) && (dataSource.Rows.Count > 0))
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    var listItem = new SelectListItem();
                    // The source table must have columns named "Codigo" and "Descripcion"; a
                    // missing column throws, and a DBNull value becomes an empty string.
                    listItem.Value = dataSource.Rows[i]["Codigo"].ToString();
                    listItem.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    SelectListItems.Add(listItem);
                }
            }
            return SelectListItems;
        }

        #endregion
    }
}
