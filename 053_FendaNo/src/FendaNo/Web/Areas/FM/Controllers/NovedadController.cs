/*
 * Staff screens for periodic deductions: a filter listing, one shared Editar form for creating and
 * editing, AJAX deletion, and a partial view with JSON endpoints that link a deduction to pension
 * vinculations. Crear and Editar (GET) both fill a NovedadEditar and render the Editar view,
 * setting Modo "I" for a new record. The Editar POST reads Modo, CODORIGEN and VieneDeFiltro to
 * choose between insert and update and to pick the redirect. All data work goes through the
 * NovPeriodicaPrc built from the injected Motor. Each action catches its own exceptions and
 * reports them through AgregarMensaje, ViewBag or a JSON payload instead of letting them
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using FendaNo.Web.Controllers;
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using Microsoft.AspNetCore.Authorization;
using FendaNo.Modelo.PE;

namespace FendaNo.Web.Areas.FM.Controllers
{
    /// <summary>
    /// Staff screens for periodic deductions (NovPeriodica). Every action requires the
    /// "GalbedexAuthorization" policy.
    /// </summary>
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class NovedadController : BaseController
    {
        /// <summary>
        /// Built once per controller instance in the constructor, from the same Motor handed to the
        /// base class.
        /// </summary>
        public readonly NovPeriodicaPrc _novPeriodicaPrc;

        public NovedadController(Motor motor) : base(motor)
        {
            _novPeriodicaPrc = new NovPeriodicaPrc(motor);
        }

        /// <summary>
        /// The GET shows an empty filter form and runs no query; results come only from the POST.
        /// </summary>
        public IActionResult Filtro()
        {
            NovedadFiltro filtro = new NovedadFiltro();
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(NovedadFiltro filtro)
        {
            try
            {
                // Results go on the posted model so the same view shows the criteria and the rows;
                // if the call throws, ResultadoFiltro is left as posted and the error is added as
                // a message.
                filtro.ResultadoFiltro = await _novPeriodicaPrc.CargarFiltro(filtro);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(filtro);
        }

        /// <summary>
        /// Runs the query with a blank NovedadFiltro plus the given code and reuses the Filtro
        /// view.
        /// </summary>
        public async Task<IActionResult> FiltroXPrestacion(decimal codPrestacionEconomica)
        {
            NovedadFiltro filtro = new NovedadFiltro();
            try
            {
                filtro.ResultadoFiltro = await _novPeriodicaPrc.CargarFiltro(filtro, codPrestacionEconomica);
                // A null result and an empty result both set the notice in
                // ViewData["FiltroMensaje"].
                if (filtro.ResultadoFiltro == null || !filtro.ResultadoFiltro.Any()) 
                    ViewData["FiltroMensaje"] = "El docente no tiene novedades asociadas"; 
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View("Filtro", filtro);
        }

        /// <summary>
        /// A positive DetOrigen presets CODORIGEN 2 with the caller's origin detail, affiliate and
        /// third party, and sets VieneDeFiltro "N"; zero or negative gives CODORIGEN 1 and "S". For
        /// example, DetOrigen 15 yields CODORIGEN 2, DETORIGEN 15. Both branches set Modo "I", so
        /// the POST inserts.
        /// </summary>
        public async Task<IActionResult> Crear(NovedadCrear novPeriodica)
        {
            NovedadEditar novedadEditar = new NovedadEditar();
            try
            {
                // If loading the list throws, the catch adds the message and the Editar view still
                // renders, with a default NovedadEditar whose Modo is unset.
                await CargarListaTipoDocumento();

                if (novPeriodica.DetOrigen > 0)
                {
                    novedadEditar.VieneDeFiltro = "N";

                    novedadEditar.Modo = "I";
                    novedadEditar.NovPeriodica = new NovPeriodica_MFM
                    {
                        CODORIGEN = 2,
                        DETORIGEN = novPeriodica.DetOrigen,
                        CODAFILIADO = novPeriodica.CodAfiliado,
                        CODTERCERO = novPeriodica.CodTercero
                    };
                }
                else
                {
                    novedadEditar.VieneDeFiltro = "S";

                    novedadEditar.Modo = "I";
                    novedadEditar.NovPeriodica = new NovPeriodica_MFM
                    {
                        CODORIGEN = 1
                    };
                }
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View("Editar", novedadEditar);
        }

        public async Task<IActionResult> Editar(decimal codNovPeriodica, string vieneDeFiltro)
        {
            NovedadEditar novedadEditar = new NovedadEditar();
            try
            {
                await CargarListaTipoDocumento();
                // Replaces the empty instance; VieneDeFiltro is copied from the query string so
                // the POST knows which screen to return to.
                novedadEditar = await _novPeriodicaPrc.CargarNovedad(codNovPeriodica);

                novedadEditar.VieneDeFiltro = vieneDeFiltro;
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(novedadEditar);
        }

        [HttpPost]
        public async Task<IActionResult> Editar(NovedadEditar novedadEditar)
        {
            try
            {
                // The list is loaded first so the dropdown is available when the form is
                // redisplayed after a validation failure or any exception.
                await CargarListaTipoDocumento();
                // An invalid model is turned into an exception so the catch below adds the message
                // and the form re-renders with the posted values.
                if (!ModelState.IsValid)
                    throw new ApplicationException("Modelo Incorrecto");

                if (novedadEditar.Modo == "I")
                {
                    // The insert path stamps the connection code and sets both the creating and
                    // the modifying user to the current Motor user.
                    novedadEditar.NovPeriodica.CODCONEXION = this.Motor.Settings.FMCodConexion;
                    novedadEditar.NovPeriodica.USUARIOCREACION = this.Motor.Usuario;
                    novedadEditar.NovPeriodica.USUARIOMODIFICACION = this.Motor.Usuario;

                    decimal codNovPeriodica = await _novPeriodicaPrc.CrearNovedad(novedadEditar.NovPeriodica, novedadEditar.Valor);

                    AgregarMensaje(EnumModoMensaje.Insertar);

                    // After an insert, origin 2 returns to the Embargo edit screen for DETORIGEN;
                    // any other origin opens a fresh Crear form.
                    if(novedadEditar.NovPeriodica.CODORIGEN == 2)
                        return RedirectToAction("Editar","Embargo",new {detEmbargo = novedadEditar.NovPeriodica.DETORIGEN});
                    else
                        return RedirectToAction("Crear");
                }

                // The update path overwrites only the modifying user; USUARIOCREACION keeps
                // whatever value was posted.
                novedadEditar.NovPeriodica.CODCONEXION = this.Motor.Settings.FMCodConexion;
                novedadEditar.NovPeriodica.USUARIOMODIFICACION = this.Motor.Usuario;

                await _novPeriodicaPrc.EditarNovedad(novedadEditar.NovPeriodica, novedadEditar.Valor);

                AgregarMensaje(EnumModoMensaje.Actualizar);

                // After an update, the redirect goes to Embargo only for origin 2 when the user
                // did not come from the filter; for example, CODORIGEN 2 with VieneDeFiltro "S"
                // goes to Filtro.
                if (novedadEditar.NovPeriodica.CODORIGEN == 2 && novedadEditar.VieneDeFiltro != "S")
                    return RedirectToAction("Editar", "Embargo", new{detEmbargo = novedadEditar.NovPeriodica.DETORIGEN}); 
                else
                    return RedirectToAction("Filtro");
            }
            catch(Exception e)
            {
                AgregarMensaje(e);
            }

            // Reached only when an exception was caught, re-showing the posted form.
            return View(novedadEditar);
        }

        /// <summary>
        /// Always answers HTTP 200 for AJAX callers: rslt 1 on success, or rslt 0 with the
        /// exception message.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> EliminarNovedad(decimal codNovPeriodica)
        {
            try
            {
                await _novPeriodicaPrc.EliminarNovedadAsync(codNovPeriodica);
                return Ok(new { rslt = 1 });
            }
            catch (Exception e)
            {
                return Ok(new { rslt = 0, Msj = e.Message });
            }
        }

        /// <summary>
        /// Dropdown options use CODTIPODOCUMENTO as the value and TIPODOCUMENTO as the text.
        /// </summary>
        private async Task CargarListaTipoDocumento()
        {
            IEnumerable<TipoDocumento_MPP> lista = await CargarListaPE<TipoDocumento_MPP>();
            ViewData["TipoDocumentoLista"] = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }


        public ActionResult CargarVinculacionPension(decimal codNovedad, decimal codAfiliado)
        {
            VinculacionPension_M vinculacionPension = new VinculacionPension_M();

            try
            {
                // The state list is set before loading so the partial has it even when the load
                // fails.
                CargarListaVinculacionPension();
                vinculacionPension = _novPeriodicaPrc.CargarVinculacionPension(codNovedad, codAfiliado);
                // Offers only vinculations not yet associated, keyed by NumVinculacion with no
                // decimals and labelled "(entry date) prestación type". A null list falls back to
                // an empty dictionary. A repeated NumVinculacion makes ToDictionary throw, which
                // lands in the catch.
                ViewBag.ListaVinculacionPension = DataSourceASelectList(
                    vinculacionPension.VinculacionPensionLista?.Where(x => !x.Asociada).ToDictionary(
                        x => x.PensionadoInfo.NumVinculacion.ToString("#0"),
                        x => $"({x.PensionadoInfo.FechaIngresoEmpresa.ToShortDateString()}) {x.PensionadoInfo.TipoPrestacion}") ??
                        new Dictionary<string, string>(), "");

                // Already associated vinculations are listed separately; this value is null when
                // the list is null.
                ViewBag.ListaVinculacionPensionAsociadas = vinculacionPension.VinculacionPensionLista?.Where(x => x.Asociada).ToList();
            }
            catch (Exception e)
            {
                // The error goes to ViewBag.MensajeError and the partial still renders with
                // whatever model was loaded.
                var msj = Util.ObtenerCadenaMensajeException(e);
                ViewBag.MensajeError = "Error: " + msj;
            }

            return PartialView("_VinculacionPension", vinculacionPension);
        }

        /// <summary>
        /// JSON contract: estado "S" on success, or "N" with the exception text in msj.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion)
        {
            try
            {
                _novPeriodicaPrc.AgregarNovedadVinculacionPension(codNovedad, numVinculacion);
                return Json(new { estado = "S" });
            }
            catch (Exception e)
            {
                var msj = Util.ObtenerCadenaMensajeException(e);
                return Json(new { estado = "N", msj = msj });
            }
        }

        [HttpPost]
        public JsonResult EliminarNovedadVinculacionPension(decimal codNovedad, decimal numVinculacion)
        {
            try
            {
                _novPeriodicaPrc.EliminarNovedadVinculacionPension(codNovedad, numVinculacion);
                return Json(new { estado = "S" });
            }
            catch (Exception e)
            {
                var msj = Util.ObtenerCadenaMensajeException(e);
                return Json(new { estado = "N", msj = msj });
            }
        }

        /// <summary>
        /// A placeholder with an empty value, then Vigente and Retirado with their integer enum
        /// values as strings.
        /// </summary>
        private void CargarListaVinculacionPension()
        {
            List<SelectListItem> listaEstado = new List<SelectListItem>()
            {
                new SelectListItem(){Text= "(seleccionar)",Value=""},
                new SelectListItem(){Text= EnumNovedadVinculacionEstado.Vigente.ToString(),Value= ((int)EnumNovedadVinculacionEstado.Vigente).ToString("#0")},
                new SelectListItem(){Text= EnumNovedadVinculacionEstado.Retirado.ToString(),Value= ((int)EnumNovedadVinculacionEstado.Retirado).ToString("#0")}
            };
            ViewBag.ListaVinculacionPensionEstado = listaEstado;
        }
    }
}
