/*
 * Serves the screen where the evolution states of a recovery tied to an absence and a link number
 * are listed, added, edited and deleted. Both Editar actions end in VistaEditar, which first fills
 * ViewBag.filtros with the state dropdowns and the evolution history, then renders the recovery
 * loaded by RecobroPrc with the chosen evolution attached. The JSON actions let the page delete a
 * state or fetch only the latest one without a full reload. Each data access builds its own
 * RecobroPrc from Motor and disposes it when its using block ends.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.CL.Proceso;
using EvbeLio.SS.Modelo;
using EvbeLio.SS.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace EvbeLio.SS.Web.Controllers
{
    public class RecobroEvolucionController : HGBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Runs after the base setup so the button configuration is applied before every action
            // of this controller.
            ConfigurarBotones(true, false, false, false, true);
        }

        public ActionResult Filtro()
        {
            // Sends the user back to the Recobro filter screen, passing IDMM along from TempData.
            return RedirectToAction("Filtro", "Recobro", new { IDMM = TempData["IDMM"] });
        }

        #region Actions

        /// <summary>
        /// Abre forumulario de configurations de recobros
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> Editar(decimal secuenciaAusencia, decimal numVinculacion, decimal? secuenciaEvolucion = null, decimal? CodEmpleado = null)
        {
            List<RecobroEvolucionModelView> evoluciones = await ObtenerRecobroEvolucionPorAusenciayVinculacion(secuenciaAusencia, numVinculacion);
            // With secuenciaEvolucion, the row to edit is picked from the list just loaded;
            // without it, a blank evolution is created for the same absence and link so the form
            // adds a new state.
            RecobroEvolucionModelView model = secuenciaEvolucion.HasValue ? evoluciones.Find(x => x.SecuenciaEvolucion == secuenciaEvolucion) : new RecobroEvolucionModelView(secuenciaAusencia, numVinculacion);
            // A missing employee code is stored as 0.
            model.CodEmpleado = CodEmpleado.HasValue ? CodEmpleado.Value : 0;
            return await VistaEditar(model, secuenciaAusencia, numVinculacion, evoluciones);
        }

        /// <summary>
        /// Muestra el formulario de configuracion de recobros con el modelo dado
        /// </summary>
        private async Task<ActionResult> VistaEditar(RecobroEvolucionModelView model, decimal secuenciaAusencia, decimal numVinculacion, List<RecobroEvolucionModelView> evoluciones)
        {
            // Must run before View is returned, because the view reads the dropdowns and history
            // from ViewBag.filtros.
            await LlenarConfiguracionEditar(model, evoluciones);

            RecobroEditarModelView recobro;
            using (RecobroPrc servicio = new RecobroPrc(Motor))
            {
                // The view's model is the recovery header, not the evolution; the evolution being
                // edited travels inside it through AgregarRecobroEvolucionModelView.
                recobro = await servicio.ObtenerAusenciaRecobroPorVinculacionySecuencia(numVinculacion, secuenciaAusencia, false);
                recobro.AgregarRecobroEvolucionModelView(model);
            }

            return View("Editar", recobro);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> EliminarEstado(decimal secuenciaAusencia, decimal numVinculacion, decimal secuenciaEvolucion)
        {
            try
            {
                using (RecobroPrc servicio = new RecobroPrc(Motor))
                {
                    // On success the page receives the refreshed evolution list as an array. On a
                    // false result or any exception it receives the boolean false, so the client
                    // must tell these two shapes apart.
                    bool result = await servicio.EliminarRecobroEvolucion(secuenciaAusencia, numVinculacion, secuenciaEvolucion);
                    if (result)
                    {
                        List<RecobroEvolucionModelView> evoluciones = await ObtenerRecobroEvolucionPorAusenciayVinculacion(secuenciaAusencia, numVinculacion);
                        return Json(evoluciones, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        return Json(result, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (Exception)
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Editar un formuluario de configuracion con datos basicos
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<ActionResult> Editar(RecobroEvolucionModelView model)
        {
            try
            {
                using (RecobroPrc servicio = new RecobroPrc(Motor))
                {
                    // The saving user is always taken from the current certificate, never from
                    // posted data.
                    model.Usuario = Motor.Certificado.Usuario;
                    await servicio.Guardar(model);
                }

                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);

                // The redirect passes no secuenciaEvolucion or CodEmpleado, so the GET Editar
                // reopens with a blank evolution and employee code 0 after each save.
                return RedirectToAction("Editar", new { secuenciaAusencia = model.SecuenciaAusencia, numVinculacion = model.NumVinculacion, IDMM = TempData["IDMM"] });
            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages are shown to the user as they are; any other
                // exception goes through the generic MostrarMensajes overload.
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Only reached when saving failed: the form is shown again with the posted model and a
            // freshly loaded history, so the user's entries are kept.
            decimal secuenciaAusencia = Convert.ToDecimal(model.SecuenciaAusencia);
            decimal numVinculacion = Convert.ToDecimal(model.NumVinculacion);
            return await VistaEditar(model, secuenciaAusencia, numVinculacion, await ObtenerRecobroEvolucionPorAusenciayVinculacion(secuenciaAusencia, numVinculacion));
        }

        [HttpGet]
        public async Task<JsonResult> ObtenerRecobroEvolucion(decimal secuenciaAusencia, decimal numVinculacion)
        {
            try
            {
                List<RecobroEvolucionModelView> evoluciones = new List<RecobroEvolucionModelView>();
                // Fallback sent when the absence has no evolutions, so the client always receives
                // a list with exactly one element.
                RecobroEvolucionModelView estadoPorDefecto = new RecobroEvolucionModelView { CodEstadoRecobro = 0, CodEstadoRecobroTipo = 0, EstadoRecobro = string.Empty, EstadoRecobroTipo = string.Empty, NumVinculacion = 0, SecuenciaAusencia = 0, SecuenciaPago = 0 };


                using (RecobroPrc servicio = new RecobroPrc(Motor))
                {
                    List<RecobroEvolucionModelView> evolucionesResult = await ObtenerRecobroEvolucionPorAusenciayVinculacion(secuenciaAusencia, numVinculacion);
                    // Keeps only the latest state. For example, with evolutions numbered 1, 2 and
                    // 3, only the one with SecuenciaEvolucion 3 is returned.
                    var ultimoEstado = evolucionesResult.OrderByDescending(t => t.SecuenciaEvolucion).FirstOrDefault();
                    if (ultimoEstado != null)
                    {
                        evoluciones.Add(ultimoEstado);
                    }
                    else
                    {
                        evoluciones.Add(estadoPorDefecto);
                    }
                    return Json(evoluciones, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception)
            {
                // Errors are signalled with HTTP 500 and a false body.
                Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion Actions

        #region Métodos Privados

        /// <summary>
        /// Looks up the procedure code for the absence, then inserts a rejection notification for
        /// the employee. The notification links to that procedure opened read-only.
        /// </summary>
        private async void EnviarNotificacionRechazo(decimal codEmpleado, decimal numVinculacion, decimal secuenciaAusencia)
        {
            decimal codTramite;

            using (AusenciaPrc prcAusencia = new AusenciaPrc(Motor))
            {
                codTramite = prcAusencia.ObtenerCodTramite(numVinculacion, secuenciaAusencia);
            }

            using (NotificacionPrc prcNotificacion = new NotificacionPrc(Motor))
            {

                string url = string.Format("/Tramite/TramiteEL/Editar?codTramite={0}&esConsulta=1", codTramite);
                string Descripcion = string.Format("La incapacidad CodTramite {0} ha sido RECHAZADA por la Entidad de Salud, por favor comuniquese con el área de talento humano.", codTramite);
                // The numeric arguments and the "SSRECOBROEVOLUCION" tag are passed through to
                // NotificacionInsertar as fixed values.
                await prcNotificacion.NotificacionInsertar(codEmpleado, 0, 23, 1, Descripcion, "SSRECOBROEVOLUCION", url);
            }
            return;
        }

        /// <summary>
        /// Shared loader of the full evolution history, used by both Editar actions, EliminarEstado
        /// and ObtenerRecobroEvolucion.
        /// </summary>
        private async Task<List<RecobroEvolucionModelView>> ObtenerRecobroEvolucionPorAusenciayVinculacion(decimal secuenciaAusencia, decimal numVinculacion)
        {
            using (RecobroPrc servicio = new RecobroPrc(Motor))
            {
                return await servicio.ObtenerTodosPorAusenciayVinculacionEvolucion(secuenciaAusencia, numVinculacion);
            }
        }

        private async Task LlenarConfiguracionEditar(RecobroEvolucionModelView model, List<RecobroEvolucionModelView> evoluciones)
        {
            List<KeyValuePair<string, string>> estadosRecobrosTipos = new List<KeyValuePair<string, string>>();
            List<KeyValuePair<string, string>> estadosRecobros;

            using (RecobroPrc servicio = new RecobroPrc(Motor))
            {
                estadosRecobros = await servicio.ObtenerComboBoxTodosLosEstadosRecobros();
            }

            // Recovery types depend on the chosen state. When CodEstadoRecobro is null, the types
            // list stays empty and the second dropdown is rendered with no options.
            if (model.CodEstadoRecobro.HasValue)
            {
                using (RecobroPrc servicio = new RecobroPrc(Motor))
                {
                    estadosRecobrosTipos = await servicio.ObtenerComboBoxEstadosRecobrosTiposPorEstadoRecobro(model.CodEstadoRecobro.Value);
                }
            }

            // The selected value of each dropdown comes from the model, so an edited evolution
            // opens with its current state and type already chosen.
            RecobroEvolucionFiltro filtros = new RecobroEvolucionFiltro()
            {
                EstadosRecobros = new SelectList(estadosRecobros, "Key", "Value", model.CodEstadoRecobro),
                EstadosRecobrosTipos = new SelectList(estadosRecobrosTipos, "Key", "Value", model.CodEstadoRecobroTipo),
                Evolucion = evoluciones
            };

            ViewBag.filtros = filtros;
        }

        #endregion Métodos Privados
    }
}
