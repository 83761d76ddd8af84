/*
 * Serves the screens and AJAX calls that list, create, edit, delete, annul and recreate
 * provisional evaluation records keyed by evaluation, employee and sequence. Each action opens an
 * EvaluacionAdmProvisionalPrc over the shared Motor inside a using block and disposes it when
 * done. Form actions reload their dropdown lists into ViewBag before doing any work, so the view
 * can be shown again with the lists filled after a failure. ApplicationException is shown as a
 * warning and any other exception as an error, while the JSON actions instead return a
 * Valido/Mensaje pair. The lookup actions read configuration entries to limit the selectable
 * evaluations to two class and type pairs.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.ED.Modelo;
using EvbeLio.ED.Proceso;
using EvbeLio.ED.Web.Areas.EvaluacionDesempeno.Controllers;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Mvc;


namespace EvbeLio.ED.Web.Areas.EvaluacionDesempeno.Controllers
{
    public class EvaluacionAdmProvisionalController : HGBaseController
    {
        /// <summary>
        /// Runs before every action in this controller: the base setup first, then all five toolbar
        /// button flags turned on.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            base.ConfigurarBotones(true, true, true, true, true);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            try
            {
                // The lists are loaded before anything else so the view still has its dropdown, or
                // has nothing to lose, when loading throws.
                CargarListasFiltro();
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Filtro(EvaluacionEmpleado3Filtro evaluacionEmpleado3Filtro, bool HG_Exportar = false)
        {
            try
            {
                CargarListasFiltro();
                using (var prc = new EvaluacionAdmProvisionalPrc(Motor))
                {
                    // CargarFiltro's result goes to the view through ViewBag.Filtro. The file name
                    // it returns is used only when the request asks for an export.
                    ViewBag.Filtro = prc.CargarFiltro(evaluacionEmpleado3Filtro, out var nombreArchivo);
                    // When HG_Exportar is set, the export runs with the generated file name. The
                    // action then still falls through and returns the filter view with the posted
                    // filter.
                    if (HG_Exportar)
                        Exportar("EvaluacionEmpleado3_VED", "ED", nombreArchivo, "EvaluacionDesempeno");
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(evaluacionEmpleado3Filtro);
        }

        [HttpGet]
        public ActionResult Crear()
        {
            var model = new EvaluacionEmpleado3ViewModel();
            try
            {
                // Mode "I" tells the shared Editar view to show itself for insert. Crear has no
                // view of its own and renders "Editar".
                ViewBag.Modo = "I";
                CargarListasEditar();
                var clasGeneralProcesos = new ClasesGeneralesPrc(Motor);
                // The new model's evaluation state comes from ValidarEvaluacionEstado called with
                // "1" and false. If that throws, the view gets a model with no state set.
                model.EvaluacionEstado = clasGeneralProcesos.ValidarEvaluacionEstado("1", false);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View("Editar", model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Crear(EvaluacionEmpleado3ViewModel evaluacionEmpleado3ViewModel)
        {
            try
            {
                ViewBag.Modo = "I";
                CargarListasEditar();

                using (var prc = new EvaluacionAdmProvisionalPrc(Motor))
                {
                    prc.Insertar(evaluacionEmpleado3ViewModel);
                    Mensajes.AgregarExitoso("I");
                    MostrarMensajes(Mensajes);
                    // After a successful insert the browser is redirected to a blank Crear form,
                    // carrying IDMM from TempData and HGA "I". A refresh then cannot post the same
                    // insert again.
                    return RedirectToAction("Crear", new { IDMM = TempData["IDMM"], HGA = "I" });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Only reached on failure. The posted model is shown again so the user keeps what was
            // typed, and the lists come from the load at the top of the action.
            return View("Editar", evaluacionEmpleado3ViewModel);
        }

        [HttpGet]
        public ActionResult Editar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            var model = new EvaluacionEmpleado3ViewModel();
            try
            {
                ViewBag.Modo = "U";
                CargarListasEditar();

                using (var prc = new EvaluacionAdmProvisionalPrc(Motor))
                {
                    // The empty model is replaced by the stored record. If loading throws, the
                    // view is rendered with the blank model created above.
                    model = prc.CargarDatos(codEvaluacion, codEmpleado, secuencia);
                }

                // ViewBag.AvanceConcertacion is set only when the evaluation matches the
                // configured TempyProv class and type, so the view must cope with it being absent.
                ViewBag.EsTempyProv = EsTempyProv(codEvaluacion);
                if (ViewBag.EsTempyProv == true)
                {
                    using (var prcConcertacion = new EvaluacionConcertacionPrc(Motor))
                    {
                        ViewBag.AvanceConcertacion = prcConcertacion.ObtenerAvanceConcertacion(codEvaluacion, codEmpleado, secuencia);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Editar(EvaluacionEmpleado3ViewModel evaluacionEmpleado3ViewModel)
        {
            try
            {
                ViewBag.Modo = "U";
                CargarListasEditar();

                using (var prc = new EvaluacionAdmProvisionalPrc(Motor))
                {
                    prc.Actualizar(evaluacionEmpleado3ViewModel);
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    // A successful update returns to the filter screen, not to the edit form.
                    return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], HGA = "I" });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(evaluacionEmpleado3ViewModel);
        }

        [HttpPost]
        public ActionResult Eliminar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // eliminadoOk is true when the query string HGA equals "C" in any letter case. For
            // example, HGA=c gives true and a redirect, while a missing HGA compares null with
            // "C", gives false, and the caller gets JSON.
            var eliminadoOk = string.Compare(Request.QueryString["HGA"], "C", true) == 0;
            try
            {
                using (var prc = new EvaluacionAdmProvisionalPrc(Motor))
                {
                    prc.Eliminar(codEvaluacion, codEmpleado, secuencia);
                    if (eliminadoOk)
                    {
                        Mensajes.AgregarExitoso("D");
                        MostrarMensajes(Mensajes);
                        // This path reads IDMM from the request parameters, not from TempData as
                        // Crear and Editar do.
                        return RedirectToAction("Crear", new { IDMM = Request.Params["IDMM"], HGA = "I" });
                    }
                    // In the non-redirect mode, Valor 1 signals success to the calling script.
                    return Json(new { Valor = 1 });
                }
            }
            catch (ApplicationException ex)
            {
                if (eliminadoOk)
                {
                    Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia);
                    MostrarMensajes(Mensajes);
                    // In redirect mode a failure sends the browser back to the same URL with the
                    // action name replaced by "Editar", so the key query values carry over. For
                    // example, .../Eliminar?codEvaluacion=5... becomes
                    // .../Editar?codEvaluacion=5.... String.Replace swaps every occurrence of that
                    // text in the URL.
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                // Tipo "A" marks a warning from ApplicationException, and the general handler
                // below sends "E" for any other error.
                return Json(new { Valor = 0, Mensaje = ex.Message, Tipo = "A" });
            }
            catch (Exception ex)
            {
                if (eliminadoOk)
                {
                    Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                    MostrarMensajes(Mensajes);
                    return Redirect(Request.Url.AbsoluteUri.Replace(Url.RequestContext.RouteData.Values["action"].ToString(), "Editar"));
                }
                return Json(new { Valor = 0, Mensaje = ex.Message, Tipo = "E" });
            }
        }

        [HttpPost]
        public JsonResult Anular(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // A single catch turns any exception into Valido 0 with the exception message, so the
            // client always gets a Resultado.
            var Resultado = new Resultado();
            try
            {
                using (var prc = new EvaluacionAdmProvisionalPrc(Motor))
                {
                    prc.Anular(codEvaluacion, codEmpleado, secuencia);
                    Resultado.Valido = 1;
                    Resultado.Mensaje = "Ok";
                }
            }
            catch (Exception ex)
            {
                Resultado.Valido = 0;
                Resultado.Mensaje = ex.Message;
            }
            return Json(Resultado);
        }

        [HttpPost]
        public JsonResult Actualizar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            var Resultado = new Resultado();
            try
            {
                using (var prc = new EvaluacionAdmProvisionalPrc(Motor))
                {
                    // Recrear's returned text is passed back to the client unchanged as the
                    // success message.
                    var mensaje = prc.Recrear(codEvaluacion, codEmpleado, secuencia);
                    Resultado.Valido = 1;
                    Resultado.Mensaje = mensaje;
                }
            }
            catch (Exception ex)
            {
                Resultado.Valido = 0;
                Resultado.Mensaje = ex.Message;
            }
            return Json(Resultado);
        }

        /// <summary>
        /// The filter screen asks for the evaluation list with flags (true, false, false), unlike
        /// the edit screens, which use (false, true, false).
        /// </summary>
        private void CargarListasFiltro()
        {
            var clasGeneralPrc = new ClasesGeneralesPrc(Motor);
            var listas = clasGeneralPrc.CargarListaEvaluacion(true, false, false);
            ViewBag.ListaEvaluacion = DataSourceASelectList(listas.DataSource);
        }

        private void CargarListasEditar()
        {
            var clasGeneralPrc = new ClasesGeneralesPrc(Motor);
            var listas = clasGeneralPrc.CargarListaEvaluacion(false, true, false);
            ViewBag.ListaEvaluacion = DataSourceASelectList(listas.DataSource);

            listas = clasGeneralPrc.CargarListaMotivoCambio(false, true, false);
            ViewBag.ListaMotivoCambio = DataSourceASelectList(listas.DataSource);
        }

        /// <summary>
        /// Turns each row into a SelectListItem, with the Codigo column as the value and the
        /// Descripcion column as the text. A null or empty table yields an empty list, and a table
        /// without those columns makes the row indexer throw ArgumentException.
        /// </summary>
        private List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            var ele = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    var er = new SelectListItem();
                    // ToString turns a DBNull cell into an empty string, so null codes or
                    // descriptions appear as blank options instead of failing.
                    er.Value = dataSource.Rows[i]["Codigo"].ToString();
                    er.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    ele.Add(er);
                }
            }
            return ele;
        }

        private bool EsTempyProv(decimal codEvaluacion)
        {
            // Configuration entries 9440 and 9441 are read with defaults "1" and "36".
            // Convert.ToDecimal throws if a stored value is not numeric.
            var codigoClase = Convert.ToDecimal(Motor.LeerConfiguracion(9440, "1"));
            var codigoTipo = Convert.ToDecimal(Motor.LeerConfiguracion(9441, "36"));
            using (var prc = new EvaluacionPrc(Motor))
            {
                // Seleccionar must run first, because it fills CodEvaluacionClase and
                // CodEvaluacionTipo on the processor. The check is true only when both match,
                // compared as their string forms.
                prc.Seleccionar(codEvaluacion);
                return prc.CodEvaluacionClase.ToString() == codigoClase.ToString() && prc.CodEvaluacionTipo.ToString() == codigoTipo.ToString();
            }
        }

        [HttpGet]
        public JsonResult CargarInformacionLaboral(decimal codEvaluacion, decimal codEmpleado)
        {
            var info = new EmpleadoInformacionLaboral();
            try
            {
                using (var prc = new EvaluacionAdmProvisionalPrc(Motor))
                {
                    // On success the whole object is replaced by the loaded one and marked valid.
                    // On failure the empty object created above carries Valido 0 and the message.
                    info = prc.CargarInformacionLaboral(codEvaluacion, codEmpleado);
                    info.Valido = 1;
                    info.Mensaje = "Ok";
                }
            }
            catch (Exception ex)
            {
                info.Valido = 0;
                info.Mensaje = ex.Message;
            }
            // AllowGet is required because MVC refuses JSON results on GET requests by default.
            return Json(info, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public JsonResult CargarInformacionLaboralEvaluador(decimal codEmpleado)
        {
            EmpleadoInformacionLaboral info = new EmpleadoInformacionLaboral();
            try
            {
                using (var prc = new EvaluacionAdmProvisionalPrc(Motor))
                {
                    // Unlike CargarInformacionLaboral, success does not set Valido or Mensaje
                    // here, so they keep whatever values the returned object already has.
                    info = prc.CargarInformacionLaboralEvaluador(codEmpleado);
                }
            }
            catch (Exception ex)
            {
                info.Valido = 0;
                info.Mensaje = ex.Message;
            }
            return Json(info, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Renders the shared "Buscar" lookup partial view. The field names, label, current value
        /// and flags are passed through ViewBag for the view and its script.
        /// </summary>
        public PartialViewResult BuscarEvaluacionProvisional(string CampoCodigo = "CodEvaluacion", string CampoDescripcion = "Evaluacion", string CodEvaluacion = "", string Evaluacion = "", string CampoEtiqueta = "Evaluación", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            decimal codigoClaseAAE = Convert.ToDecimal(Motor.LeerConfiguracion(6196, "1"));
            decimal codigoTipoAAE = Convert.ToDecimal(Motor.LeerConfiguracion(6197, "8"));
            decimal codigoClaseTempyProv = Convert.ToDecimal(Motor.LeerConfiguracion(9440, "1"));
            decimal codigoTipoTempyProv = Convert.ToDecimal(Motor.LeerConfiguracion(9441, "36"));
            // Builds the filter text the lookup script uses to restrict evaluations. With every
            // default in place it reads "(codevaluacionclase = 1 AND codevaluaciontipo = 8) OR
            // (codevaluacionclase = 1 AND codevaluaciontipo = 36)".
            var camposRetorno = $"(codevaluacionclase = {codigoClaseAAE} AND codevaluaciontipo = {codigoTipoAAE}) OR (codevaluacionclase = {codigoClaseTempyProv} AND codevaluaciontipo = {codigoTipoTempyProv})";
            ViewBag.JsBuscar = BuscarEDJs.BuscarEvaluacionIl(camposRetorno, CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodEvaluacion;
            ViewBag.Descripcion = Evaluacion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The partial calls this action, BuscarEvaluacionProvisionalDescripcion, to resolve a
            // typed code into its description.
            ViewBag.NombreAccion = Url.Action("BuscarEvaluacionProvisionalDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarEvaluacionProvisionalDescripcion(string Codigo)
        {
            string mensaje = string.Empty;
            var clasGenerales = new ClasesGeneralesPrc(Motor);
            decimal codigoClaseAAE = Convert.ToDecimal(Motor.LeerConfiguracion(6196, "1"));
            decimal codigoTipoAAE = Convert.ToDecimal(Motor.LeerConfiguracion(6197, "8"));
            decimal codigoClaseTempyProv = Convert.ToDecimal(Motor.LeerConfiguracion(9440, "1"));
            decimal codigoTipoTempyProv = Convert.ToDecimal(Motor.LeerConfiguracion(9441, "36"));
            // Only a non-blank numeric code is checked against the same two class and type pairs
            // as the lookup filter. Any other input returns empty content.
            if (!String.IsNullOrWhiteSpace(Codigo) && Validar.EsNumero(Codigo))
                mensaje = clasGenerales.ValidarEvaluacionProvisionales(Codigo, codigoClaseAAE, codigoTipoAAE, codigoClaseTempyProv, codigoTipoTempyProv, false);
            return Content(mensaje);
        }
    }
}
