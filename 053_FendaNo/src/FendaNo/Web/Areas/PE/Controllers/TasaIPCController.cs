/*
 * Handles listing, creating, editing and deleting rows of an adjustment table detail, identified
 * by codTablaAjuste, periodo and mes. Each action hands the actual work to a TasaIPCPrc built from
 * the same Motor the base controller receives. Form posts first turn the typed factor text into a
 * decimal, then call the process. Failures become on-screen messages through AgregarMensaje, and
 * the posted model is shown again. Delete is called from script and answers with a JSON status
 * instead of a view.
 */
using FendaNo.BD;
using FendaNo.Proceso.PE;
using Microsoft.AspNetCore.Authorization;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.AH;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class TasaIPCController : BaseController
    {

        private readonly TasaIPCPrc _tasaIPCPrc;

        public TasaIPCController(Motor motor) : base(motor)
        {
            _tasaIPCPrc = new TasaIPCPrc(motor);
        }

        #region Filtro
        [HttpGet]
        public ActionResult Filtro()
        {
            var modelo = new TablaAjusteDetFiltro_M();
            return View(modelo);
        }

        [HttpPost]
        public ActionResult Filtro(TablaAjusteDetFiltro_M modelo)
        {
            try
            {
                _tasaIPCPrc.CargarFiltro(modelo);
            }
            catch (ApplicationException ex)
            {
                // ApplicationException must be caught before Exception, because it derives from it
                // and the reverse order does not compile; both branches record the error the same
                // way.
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            // The same model comes back, so the filter values stay in the form and the rows loaded
            // by CargarFiltro are shown.
            return View(modelo);
        }
        #endregion

        #region Insertar
        [HttpGet]
        public ActionResult Crear()
        {
            var modelo = new TablaAjusteDet_M { Modo = "I" };
            return View("Editar", modelo);
        }

        [HttpPost]
        public async Task<ActionResult> Crear(TablaAjusteDet_M modelo)
        {
            try
            {
                // A text with a dot is read with the invariant culture, so "1.25" gives 1.25
                // whatever the server culture. Any other text uses the current culture, so "1,25"
                // gives 1.25 where a comma is the decimal mark. A bad value throws and lands in
                // the Exception catch.
                modelo.Factor = modelo.FactorStr.Contains(".") ? decimal.Parse(modelo.FactorStr, CultureInfo.InvariantCulture) : decimal.Parse(modelo.FactorStr);
                await _tasaIPCPrc.Insertar(modelo);
                AgregarMensaje(EnumModoMensaje.Insertar);
                // After a successful insert, this opens an empty create form again, carrying IDMM
                // from TempData and mode "I".
                return RedirectToAction("Crear", new { IDMM = TempData["IDMM"], M = "I" });
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View("Editar", modelo);
        }
        #endregion

        #region Editar
        [HttpGet]
        public ActionResult Editar(decimal codTablaAjuste, decimal periodo, decimal mes)
        {
            var modelo = new TablaAjusteDet_M();
            try
            {
                // If loading fails, the empty model created above is rendered together with the
                // error message.
                modelo = _tasaIPCPrc.SeleccionarParaEditar(codTablaAjuste, periodo, mes);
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
        public async Task<ActionResult> Editar(TablaAjusteDet_M modelo)
        {
            try
            {
                modelo.Factor = modelo.FactorStr.Contains(".") ? decimal.Parse(modelo.FactorStr, CultureInfo.InvariantCulture) : decimal.Parse(modelo.FactorStr);
                await _tasaIPCPrc.Actualizar(modelo);
                AgregarMensaje(EnumModoMensaje.Actualizar);
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], M = "I" });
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
        #endregion

        #region Eliminar
        [HttpPost]
        public async Task<JsonResult> Eliminar(decimal codTablaAjuste, decimal periodo, decimal mes)
        {
            try
            {
                await _tasaIPCPrc.Eliminar(codTablaAjuste, periodo, mes);
                return Json(new { status = 1 });
            }
            catch (Exception ex)
            {
                // A status of 0 and the exception text tell the calling script that the delete
                // failed.
                return Json(new { status = 0, mensaje = ex.Message });
            }
        }
        #endregion
    }
}
