/*
 * Serves the FNA pages of the FM area: a filtered list, an edit form, a create form and an FNA
 * liquidation by document number. Each action builds or receives a view model and passes it to the
 * single FNAPrc instance for loading, saving or calculation. Page actions return views and report
 * errors through AgregarMensaje. The save actions return JSON shaped as Respuesta plus Mensaje, so
 * the calling script can tell success from failure.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using FendaNo.BD;

using FendaNo.Web.Controllers;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;


namespace FendaNo.Web.Areas.FM.Controllers
{


    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class FNAController : BaseController
    {
        private readonly FNAPrc _fnaPrc;
        public FNAController(Motor motor) : base(motor)
        {
            // One process object per controller instance, built from the injected Motor; every
            // action below goes through it.
            _fnaPrc = new FNAPrc(motor);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            FNAFiltroVM filtro = new FNAFiltroVM();
            return View(filtro);
        }

        [HttpPost]
        public async Task<ActionResult> Filtro(FNAFiltroVM filtro)
        {
            try
            {
                // CargarFiltroAsync fills filtro.FiltroLista in place, and both counts are read
                // from that list afterwards; if loading throws, the counts are never set and the
                // view gets the filter as it was posted.
                await _fnaPrc.CargarFiltroAsync(filtro);
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (ApplicationException e)
            {
                this.AgregarMensaje(e);
            }
            catch (System.Exception e)
            {
                this.AgregarMensaje(e);
            }
            return View(filtro);
        }

        [HttpGet]
        public async Task<IActionResult> Editar(decimal CodFNA)
        {
            FNA_M modelo = new FNA_M();

            try
            {

                // Zero or negative codes are rejected before any lookup, so the catch below
                // reports the message and the view renders the empty FNA_M built above.
                if (CodFNA <= 0)
                {
                    throw new System.Exception("El codigo FNA no es válido. Por favor, intente nuevamente.");
                }

                modelo = await _fnaPrc.Editar(CodFNA);
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }
            catch (System.Exception e)
            {
                AgregarMensaje(e);
            }

            return View(modelo);
        }


        [HttpPost]
        public async Task<JsonResult> GuardarEdicion(FNA_M modelo)
        {
            try
            {
                await _fnaPrc.GuardarEdicion(modelo);
                // An empty Mensaje marks success; on failure Respuesta is false and Mensaje
                // carries the exception text for the client to show.
                return Json(new { Respuesta = true, Mensaje = "" });
            }
            catch (System.Exception e)
            {
                return Json(new { Respuesta = false, Mensaje = e.Message });
            }
        }


        [HttpGet]
        public IActionResult CrearRegistro()
        {

            FNA_M modelo = new FNA_M();

            return View(modelo);
        }

        [HttpPost]
        public async Task<JsonResult> GuardarRegistro(FNA_M modelo)
        {
            try
            {
                await _fnaPrc.GuardarRegistro(modelo);
                return Json(new { Respuesta = true, Mensaje = "" });
            }
            catch (System.Exception e)
            {
                return Json(new { Respuesta = false, Mensaje = e.Message });
            }
        }

        [HttpGet]
        public IActionResult LiquidarFNA()
        {
            FNALiquidacion modelo = new FNALiquidacion();
            // Visualizar false with ValoresReportadosFNA at 0 gives the first, empty form; the
            // POST sets Visualizar true once values are loaded.
            ViewBag.Visualizar = false;
            modelo.ValoresReportadosFNA = 0;
            return View(modelo);
        }
        [HttpPost]
        public async Task<IActionResult> LiquidarFNA(FNALiquidacion modelo)
        {
            // The posted model keeps what the user typed; only the four calculated values from the
            // process result are copied onto it before it is rendered again.
            ValoresInteresesFNAVM valores = await _fnaPrc.LiquidarInteresesFNA(modelo.NumeroDocumento);
            modelo.AnticiposFNA = valores.AnticiposFNA;
            modelo.SaldoTotalFNA = valores.SaldoTotalFNA;
            modelo.ValoresFNA = valores.ListaValoresIntereses;
            modelo.ValoresReportadosFNA = valores.ValoresReportadosFNA;
            ViewBag.Visualizar = true;
            AgregarMensaje(EnumModoMensaje.EnMemoria);
            return View(modelo);
        }
    }

}
