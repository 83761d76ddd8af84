/*
 * Serves the administrator's review of concertaciones: a filter screen that lists them and can
 * export, a detail view, approving, returning and saving the radicado number, plus partial views
 * for an evaluated person's data and an evaluation lookup. Each action creates its own process
 * object over Motor inside a using block, so nothing is kept between requests. Application errors
 * are added to Mensajes and shown, and other errors go to MostrarMensajes(Ex). The JSON actions
 * instead return an ok flag and a message. Return paths carry the IDMM value from TempData back to
 * Filtro.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.ED.Modelo;
using EvbeLio.ED.Proceso;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.ED.Web;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.ED.Web.Areas.EvaluacionDesempeno.Controllers
{
    /// <summary>
    /// Controlador MVC de Evaluacion Concertacion.
    /// </summary>
    public class EvaluacionConcertacionController : HGBaseController
    {
        #region "Funciones Eventos"

        /// <summary>
        /// Configura los botones de la página.
        /// </summary>
        /// <param name="filterContext">Contexto de acción.</param>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The base handling runs first. The button flags set here then apply to every action:
            // filter and export on; new, delete and save off.
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(bImplementaBtnFiltro: true, bImplementaBtnEliminar: false, bImplementaBtnNuevo: false, bImplementaBtnExportar: true, bImplementaBtnGuardar: false);
        }

        #endregion

        #region "Funciones Metodos"

        /// <summary>
        /// Muestra la vista de filtros base de la pantalla de concertación.
        /// </summary>
        /// <returns>Vista Filtro.</returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            // Same flags as in OnActionExecuting, set again for this GET view.
            ConfigurarBotones(bImplementaBtnFiltro: true, bImplementaBtnEliminar: false, bImplementaBtnNuevo: false, bImplementaBtnExportar: true, bImplementaBtnGuardar: false);
            // An empty model, so the screen opens with no criteria filled in.
            var m = new ConcertacionFiltroVM();

            try
            {
            }
            catch (ApplicationException AppEx)
            {
                Mensajes.Agregar(AppEx.Message, Tipo: ExcepcionTipo.Aplicacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception Ex)
            {
                MostrarMensajes(Ex);
            }

            return View(m);
        }

        /// <summary>
        /// Procesa la consulta del filtro base de la pantalla de concertación.
        /// </summary>
        /// <param name="model">Filtro capturado.</param>
        /// <param name="HG_Exportar">Indica si se exporta.</param>
        /// <returns>Vista Filtro.</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Filtro(ConcertacionFiltroVM model, bool HG_Exportar = false)
        {
            try
            {
                using (var CT = new EvaluacionConcertacionPrc(Motor))
                {
                    // A code of zero or less and a blank state become null, so that criterion is
                    // dropped. For example, CodEvaluacion 0 is sent as null and CodEmpleado 15 as
                    // 15. Dates are passed as captured.
                    List<ConcertacionFiltroVM> ary = CT.ConsultarConcertaciones(
                        model.CodEvaluacion > 0 ? (decimal?)model.CodEvaluacion : null,
                        model.CodEmpleado > 0 ? (decimal?)model.CodEmpleado : null,
                        model.CodEvaluador > 0 ? (decimal?)model.CodEvaluador : null,
                        string.IsNullOrWhiteSpace(model.EstadoFlujo) ? null : model.EstadoFlujo,
                        model.FechaInicioEvaluacion,
                        model.FechaFinEvaluacion);

                    // The rows go to ViewBag.Filtro while the view receives the posted model, so
                    // the form keeps the entered criteria beside the results.
                    ViewBag.Filtro = ary;

                    // Uses exactly the same normalized arguments as the query above, so the SQL
                    // condition built here matches the criteria behind the rows shown.
                    string where_sql = CT.GenerarSqlWhereFiltroConcertacion(
                        model.CodEvaluacion > 0 ? (decimal?)model.CodEvaluacion : null,
                        model.CodEmpleado > 0 ? (decimal?)model.CodEmpleado : null,
                        model.CodEvaluador > 0 ? (decimal?)model.CodEvaluador : null,
                        string.IsNullOrWhiteSpace(model.EstadoFlujo) ? null : model.EstadoFlujo,
                        model.FechaInicioEvaluacion,
                        model.FechaFinEvaluacion);

                    string vista = CT.ObtenerVistaUsuarioFiltroConcertacion();

                    // Export runs only when HG_Exportar is true. The query still runs and the
                    // Filtro view is still returned either way.
                    if (HG_Exportar)
                        Exportar(vista, "ED", where_sql, "EvaluacionDesempeno");
                }
            }
            catch (ApplicationException AppEx)
            {
                Mensajes.Agregar(AppEx.Message, Tipo: ExcepcionTipo.Aplicacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception Ex)
            {
                MostrarMensajes(Ex);
            }

            // Success and error paths both return the posted model, so the criteria survive a
            // failure.
            return View(model);
        }

        /// <summary>
        /// Muestra el detalle de una concertación para revisión del administrador.
        /// </summary>
        /// <param name="codConcertacion">Código de la concertación.</param>
        /// <returns>Vista VerConcertacion.</returns>
        [HttpGet]
        public ActionResult VerConcertacion(decimal codConcertacion)
        {
            ConfigurarBotones(bImplementaBtnFiltro: true, bImplementaBtnExportar: false, bImplementaBtnNuevo: false, bImplementaBtnGuardar: false, bImplementaBtnEliminar: false);
            // Stays null if loading fails, so the view must cope with a null model.
            EvbeLio.ED.Modelo.ConcertacionVM m = null;

            try
            {
                using (var CT = new EvaluacionConcertacionPrc(Motor))
                {
                    m = CT.CargarConcertacion(codConcertacion);

                    // A missing concertación is raised as an ApplicationException so it is
                    // reported through Mensajes like other application errors.
                    if (m == null)
                        throw new ApplicationException("No se encontró la concertación solicitada.");
                }
            }
            catch (ApplicationException AppEx)
            {
                Mensajes.Agregar(AppEx.Message, Tipo: ExcepcionTipo.Aplicacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception Ex)
            {
                MostrarMensajes(Ex);
            }

            return View(m);
        }

        /// <summary>
        /// Aprueba una concertación desde la vista del administrador.
        /// </summary>
        /// <param name="codConcertacion">Código de la concertación.</param>
        /// <returns>Resultado JSON.</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult AprobarConcertacion(decimal codConcertacion)
        {
            try
            {
                using (var CT = new EvaluacionConcertacionPrc(Motor))
                {
                    CT.AprobarAdministrativo(codConcertacion);
                }

                // The client receives a redirectUrl to Filtro with IDMM from TempData, so it can
                // navigate back after approval.
                return Json(new
                {
                    ok = true,
                    msg = "Concertación aprobada correctamente.",
                    redirectUrl = Url.Action("Filtro", "EvaluacionConcertacion", new { IDMM = TempData["IDMM"] })
                });
            }
            catch (ApplicationException AppEx)
            {
                return Json(new { ok = false, msg = AppEx.Message });
            }
            catch
            {
                return Json(new { ok = false, msg = "Ocurrió un error inesperado al aprobar la concertación." });
            }
        }

        /// <summary>
        /// Devuelve una concertación desde la vista del administrador.
        /// </summary>
        /// <param name="codConcertacion">Código de la concertación.</param>
        /// <param name="motivoDevolucion">Motivo de devolución.</param>
        /// <returns>Redirección.</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Devolver(decimal codConcertacion, string motivoDevolucion)
        {
            try
            {
                using (var CT = new EvaluacionConcertacionPrc(Motor))
                {
                    CT.DevolverAdministrativo(codConcertacion, motivoDevolucion);
                }

                // The confirmation is only added when DevolverAdministrativo returns without
                // throwing.
                Mensajes.Agregar("Concertación devuelta correctamente.", Tipo: ExcepcionTipo.Informar);
                MostrarMensajes(Mensajes);
            }
            catch (ApplicationException AppEx)
            {
                Mensajes.Agregar(AppEx.Message, Tipo: ExcepcionTipo.Aplicacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception Ex)
            {
                MostrarMensajes(Ex);
            }

            // Reached after success or failure alike, so the user always lands back on Filtro with
            // the current IDMM.
            return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"] });
        }

        /// <summary>
        /// Guarda o actualiza el número de radicado de una concertación desde el administrador.
        /// </summary>
        /// <param name="codConcertacion">Código de la concertación.</param>
        /// <param name="radicado">Número de radicado.</param>
        /// <returns>Resultado JSON.</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult GuardarRadicado(decimal codConcertacion, string radicado)
        {
            try
            {
                // Null becomes empty and the value is trimmed. Whitespace-only input therefore
                // fails the check below, and the stored number has no surrounding spaces.
                radicado = (radicado ?? string.Empty).Trim();

                // Codes of zero or less are rejected before any process object is opened.
                if (codConcertacion <= 0)
                    throw new ApplicationException("No se encontró la concertación.");

                if (string.IsNullOrWhiteSpace(radicado))
                    throw new ApplicationException("Debe ingresar el número de radicado.");

                using (var CT = new EvbeLio.ED.Proceso.EvaluacionConcertacionPrc(Motor))
                {
                    // The current record is read to check its state before anything is written.
                    var itm = CT.SeleccionarPorCodigo(codConcertacion);
                    if (itm == null)
                        throw new ApplicationException("No se encontró la concertación.");

                    // Only state "CO" is accepted, compared ignoring case, so "co" also passes.
                    // Any other state stops the save with this message.
                    if (!string.Equals(itm.EstadoFlujo, "CO", StringComparison.OrdinalIgnoreCase))
                        throw new ApplicationException("El administrador solo puede actualizar el radicado cuando la concertación está en estado concertado.");

                    CT.GuardarRadicado(codConcertacion, radicado, "ADMINISTRADOR");
                }

                return Json(new
                {
                    ok = true,
                    msg = "Radicado guardado correctamente."
                });
            }
            catch (Exception Ex)
            {
                // Unlike AprobarConcertacion, this action returns the message of every exception,
                // including unexpected ones.
                return Json(new
                {
                    ok = false,
                    msg = Ex.Message
                });
            }
        }

        /// <summary>
        /// Renders the _InfoGeneralEvaluado partial for one evaluation, employee and sequence.
        /// </summary>
        [HttpGet]
        public PartialViewResult InfoGeneralEvaluado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            var m = CargarInfoGeneralEvaluado(codEvaluacion, codEmpleado, secuencia);
            return PartialView("_InfoGeneralEvaluado", m);
        }

        /// <summary>
        /// Loads through EvaluacionAdmProvisionalELPrc. A null result is replaced by an empty
        /// instance, so the partial always gets a non-null model.
        /// </summary>
        private EvbeLio.ED.Modelo.EvaluadoInfoGeneralEL CargarInfoGeneralEvaluado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            using (var CT = new EvaluacionAdmProvisionalELPrc(Motor))
            {
                var model = CT.CargarDatosEvaluado(codEvaluacion, codEmpleado, secuencia)
                            ?? new EvbeLio.ED.Modelo.EvaluadoInfoGeneralEL();

                return model;
            }
        }

        /// <summary>
        /// Builds the generic "Buscar" partial for picking an evaluation, filtered by class and
        /// type pairs taken from configuration.
        /// </summary>
        public PartialViewResult BuscarEvaluacionProvisional(string CampoCodigo = "CodEvaluacion", string CampoDescripcion = "Evaluacion", string CodEvaluacion = "", string Evaluacion = "", string CampoEtiqueta = "Evaluación", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            // Each setting is read with a default string and converted with Convert.ToDecimal,
            // which throws FormatException on non-numeric text. No try block here catches it.
            decimal intCodClaseFinalizada = Convert.ToDecimal(Motor.LeerConfiguracion(6196, "1"));
            decimal intCodTipoAdministrador = Convert.ToDecimal(Motor.LeerConfiguracion(6197, "8"));

            decimal intCodClaseProvisional = Convert.ToDecimal(Motor.LeerConfiguracion(9440, "1"));
            decimal intCodTipoEvaluador = Convert.ToDecimal(Motor.LeerConfiguracion(9441, "36"));

            // With the default settings the condition is "(codevaluacionclase = 1 AND
            // codevaluaciontipo = 8) OR (codevaluacionclase = 1 AND codevaluaciontipo = 36)".
            string condicion = string.Format("(codevaluacionclase = {0} AND codevaluaciontipo = {1}) OR (codevaluacionclase = {2} AND codevaluaciontipo = {3})",
                                             intCodClaseFinalizada, intCodTipoAdministrador, intCodClaseProvisional, intCodTipoEvaluador);

            // The lookup script receives the same condition and the names of the code and
            // description fields it should fill.
            ViewBag.JsBuscar = BuscarEDJs.BuscarEvaluacionIl(condicion, CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;

            // The current code and description are passed in, so the lookup opens showing the
            // existing selection.
            ViewBag.Codigo = CodEvaluacion;
            ViewBag.Descripcion = Evaluacion;

            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;

            // The partial resolves typed codes through BuscarEvaluacionProvisionalDescripcion,
            // which reads the same four settings.
            ViewBag.NombreAccion = Url.Action("BuscarEvaluacionProvisionalDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarEvaluacionProvisionalDescripcion(string Codigo)
        {
            string descripcion = string.Empty;
            var clsGeneralesPrc = new ClasesGeneralesPrc(Motor);

            // These four reads must stay in step with BuscarEvaluacionProvisional, or a typed code
            // could be accepted under different rules than the lookup list.
            decimal intCodClaseFinalizada = Convert.ToDecimal(Motor.LeerConfiguracion(6196, "1"));
            decimal intCodTipoAdministrador = Convert.ToDecimal(Motor.LeerConfiguracion(6197, "8"));

            decimal intCodClaseProvisional = Convert.ToDecimal(Motor.LeerConfiguracion(9440, "1"));
            decimal intCodTipoEvaluador = Convert.ToDecimal(Motor.LeerConfiguracion(9441, "36"));


            // A code is looked up only when it is non-blank and numeric. Otherwise, for example
            // "abc", the response is empty content.
            if (!string.IsNullOrWhiteSpace(Codigo) && Validar.EsNumero(Codigo))
                descripcion = clsGeneralesPrc.ValidarEvaluacionProvisionales(Codigo, intCodClaseFinalizada, intCodTipoAdministrador, intCodClaseProvisional, intCodTipoEvaluador, false);

            // The response is the plain description text, or empty when no lookup was made.
            return Content(descripcion);
        }

        #endregion
    }
}
