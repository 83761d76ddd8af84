/*
 * An MVC controller in the PE area, behind the named authorization policy, that lets users filter,
 * create, edit and delete factor records. Every action hands its work to one process object built
 * from the Motor passed to the constructor. GET actions build an empty or loaded model for a view.
 * POST actions call the process and, on any exception, record it through AgregarMensaje and
 * redisplay the posted model. After a successful create or edit they redirect instead of
 * rendering, while Eliminar answers with JSON.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using FendaNo.Modelo.AH;
using FendaNo.BD;
using FendaNo.Modelo.PE;
using Microsoft.AspNetCore.Authorization;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class PrestacionFactorController : Web.Controllers.BaseController
    {
        /// <summary>
        /// Created per controller instance and shared by all actions.
        /// </summary>
        private readonly Proceso.PE.PrestacionFactorPrc _prestacionFactorPrc;

        public PrestacionFactorController(Motor motor) : base(motor)
        {
            _prestacionFactorPrc = new Proceso.PE.PrestacionFactorPrc(motor);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            var modelo = new PrestacionFactorFiltro_M();
            return View(modelo);
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<ActionResult> Filtro(PrestacionFactorFiltro_M modelo)
        {
            try
            {
                // If loading the filter results fails, the error is recorded and the same model is
                // still rendered, so the form keeps the user's criteria.
                await _prestacionFactorPrc.CargarFiltro(modelo);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpGet]
        public ActionResult Crear()
        {
            // Creation has no view of its own; it reuses the Editar view with Modo set to "I".
            var modelo = new PrestacionFactor_M { Modo = "I" };
            return View("Editar", modelo);
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<ActionResult> Crear(PrestacionFactor_M modelo)
        {
            try
            {
                await _prestacionFactorPrc.Insertar(modelo);
                AgregarMensaje(EnumModoMensaje.Insertar);
                // On success it redirects to a fresh create form, passing the TempData "IDMM"
                // value along as a route value.
                return RedirectToAction("Crear", new { IDMM = TempData["IDMM"], modo = "I" });
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // Reached only after an exception, so the posted values reappear for correction.
            return View("Editar", modelo);
        }

        [HttpGet]
        public ActionResult Editar(string codFactor)
        {
            var modelo = new PrestacionFactor_M();
            try
            {
                // This call is synchronous; if it throws, the empty model created above is
                // rendered instead.
                modelo = _prestacionFactorPrc.SeleccionarParaEditar(codFactor);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<ActionResult> Editar(PrestacionFactor_M modelo)
        {
            try
            {
                await _prestacionFactorPrc.Actualizar(modelo);
                AgregarMensaje(EnumModoMensaje.Actualizar);
                // A successful update returns to the filter page rather than to the edit form.
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], modo = "I" });
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<JsonResult> Eliminar(string codFactor)
        {
            try
            {
                await _prestacionFactorPrc.Eliminar(codFactor);
                // Callers get Estado 1 on success, or Estado 0 with the exception message on any
                // failure.
                return Json(new { Estado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Estado = 0, Mensaje = ex.Message });
            }
        }
    }
}
