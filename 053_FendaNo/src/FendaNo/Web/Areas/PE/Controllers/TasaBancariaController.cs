/*
 * Maintains bank rate records in the PE area: search, create, edit and delete, all through one
 * TasaBancariaPrc built from Motor. The posted filter model is handed to CargarFiltro, which fills
 * it in place before it is shown again. Crear and Editar share the "Editar" view. Their POSTs turn
 * the two rate strings into decimals, save, add a message and redirect. On any exception they
 * redisplay the posted model with the error. Eliminar answers JSON with a resultado flag.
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
    public class TasaBancariaController : Web.Controllers.BaseController
    {
        private readonly TasaBancariaPrc _tasaBancariaPrc;

        public TasaBancariaController(Motor motor) : base(motor)
        {
            _tasaBancariaPrc = new TasaBancariaPrc(motor);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            return View(new TasaBancariaFiltro_M());
        }

        [HttpPost]
        public ActionResult Filtro(TasaBancariaFiltro_M modelo)
        {
            try
            {
                // The return value is not used; CargarFiltro is expected to put its results on the
                // model passed in.
                _tasaBancariaPrc.CargarFiltro(modelo);
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks do the same thing; ApplicationException gets no separate
                // handling here.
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
            // Modo "I" tells the shared Editar view it is inserting, not updating.
            return View("Editar", new TasaBancaria_M { Modo = "I" });
        }

        [HttpPost]
        public async Task<ActionResult> Crear(TasaBancaria_M modelo)
        {
            try
            {
                // A string containing "." is parsed with the invariant culture, so "1.5" gives 1.5
                // on any server. Otherwise the current culture is used, so "1,5" gives 1.5 under a
                // comma-decimal culture. A null or malformed string throws and ends in the catch
                // below.
                modelo.Tasa = modelo.TasaStr.Contains(".") ? decimal.Parse(modelo.TasaStr, System.Globalization.CultureInfo.InvariantCulture) : decimal.Parse(modelo.TasaStr);
                modelo.TasaCorriente = modelo.TasaCorrienteStr.Contains(".") ? decimal.Parse(modelo.TasaCorrienteStr, System.Globalization.CultureInfo.InvariantCulture) : decimal.Parse(modelo.TasaCorrienteStr);
                await _tasaBancariaPrc.Insertar(modelo);
                AgregarMensaje(EnumModoMensaje.Insertar);
                // Redirects back to an empty Crear form for the next entry, carrying IDMM read
                // from TempData.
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
            // Passes the view name explicitly, because this action is Crear but the form lives in
            // "Editar"; the user's entered values are kept.
            return View("Editar", modelo);
        }

        [HttpGet]
        public ActionResult Editar(decimal codTasaBancaria)
        {
            var modelo = new TasaBancaria_M();
            try
            {
                // If the lookup throws, the empty model created above is shown with the error
                // message.
                modelo = _tasaBancariaPrc.SeleccionarParaEditar(codTasaBancaria);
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
        public async Task<ActionResult> Editar(TasaBancaria_M modelo)
        {
            try
            {
                modelo.Tasa = modelo.TasaStr.Contains(".") ? decimal.Parse(modelo.TasaStr, System.Globalization.CultureInfo.InvariantCulture) : decimal.Parse(modelo.TasaStr);
                modelo.TasaCorriente = modelo.TasaCorrienteStr.Contains(".") ? decimal.Parse(modelo.TasaCorrienteStr, System.Globalization.CultureInfo.InvariantCulture) : decimal.Parse(modelo.TasaCorrienteStr);
                await _tasaBancariaPrc.Actualizar(modelo);
                AgregarMensaje(EnumModoMensaje.Actualizar);
                // After an update, control goes back to the search screen rather than the form.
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
            // The action name matches the view, so the Editar form is shown again with the posted
            // values.
            return View(modelo);
        }

        [HttpPost]
        public async Task<JsonResult> Eliminar(decimal codTasaBancaria)
        {
            try
            {
                await _tasaBancariaPrc.Eliminar(codTasaBancaria);
                // JSON for the calling script; a failure still returns normally, with resultado 0
                // and the exception text.
                return Json(new { resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, error = ex.Message });
            }
        }

    }
}
