/*
 * Maintains DTF rate records in the PE area, using the same pattern as the bank rate screens but
 * with one rate value. All work goes through a TasaDTFPrc built from Motor. The posted filter
 * model is filled in place and shown again. Crear and Editar share the "Editar" view and parse
 * TasaString into Tasa before saving. Each exception becomes an on-page message, and Eliminar
 * replies with a JSON resultado flag.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using FendaNo.Modelo.PE;
using FendaNo.Proceso;
using FendaNo.Proceso.PE;
using FendaNo.Modelo.AH;
using FendaNo.BD;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class TasaDTFController : Web.Controllers.BaseController
    {
        private readonly TasaDTFPrc _tasaDTFPrc;

        public TasaDTFController(Motor motor) : base(motor)
        {
            _tasaDTFPrc = new TasaDTFPrc(motor);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            return View(new TasaDTFFiltro_M());
        }

        [HttpPost]
        public ActionResult Filtro(TasaDTFFiltro_M modelo)
        {
            try
            {
                // The results are expected on the model itself, since nothing is returned.
                _tasaDTFPrc.CargarFiltro(modelo);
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
            // Opens the shared form in insert mode ("I") with an empty record.
            return View("Editar", new TasaDTF_M { Modo = "I" });
        }

        [HttpPost]
        public async Task<ActionResult> Crear(TasaDTF_M modelo)
        {
            try
            {
                // A value with "." is parsed with the invariant culture ("7.25" gives 7.25);
                // without it the current culture decides, so "7,25" gives 7.25 where the comma is
                // the decimal mark. A null TasaString throws into the catch below.
                modelo.Tasa = modelo.TasaString.Contains(".") ? decimal.Parse(modelo.TasaString, System.Globalization.CultureInfo.InvariantCulture) : decimal.Parse(modelo.TasaString);
                await _tasaDTFPrc.Insertar(modelo);
                AgregarMensaje(EnumModoMensaje.Insertar);
                // Returns to a blank Crear form so further rates can be entered, passing IDMM from
                // TempData.
                return RedirectToAction("Crear", new { IDMM = TempData["IDMM"], Modo = "I" });
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // The failed insert redisplays the Editar view with the user's input and the message.
            return View("Editar", modelo);
        }

        [HttpGet]
        public ActionResult Editar(decimal CodTasaDTF)
        {
            var modelo = new TasaDTF_M();
            try
            {
                // If the lookup fails, the blank model created above is rendered instead.
                modelo = _tasaDTFPrc.SeleccionarParaEditar(CodTasaDTF);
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
        public async Task<ActionResult> Editar(TasaDTF_M modelo)
        {
            try
            {
                modelo.Tasa = modelo.TasaString.Contains(".") ? decimal.Parse(modelo.TasaString, System.Globalization.CultureInfo.InvariantCulture) : decimal.Parse(modelo.TasaString);
                await _tasaDTFPrc.Actualizar(modelo);
                AgregarMensaje(EnumModoMensaje.Actualizar);
                // A successful update returns to the search screen.
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], Modo = "I" });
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
        public async Task<JsonResult> Eliminar(decimal CodTasaDTF)
        {
            try
            {
                // Failures are caught below and reported as resultado 0 with the exception text
                // instead of an error status.
                await _tasaDTFPrc.Eliminar(CodTasaDTF);
                return Json(new { resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, error = ex.Message });
            }
        }

    }
}
