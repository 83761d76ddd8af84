/*
 * Uses the same filter-page pattern with ProcesoPrc. Filtro GET shows an empty filter, and Filtro
 * POST searches with the posted criteria. FiltroIniciado runs the search with a default, empty
 * filter so the page opens with results already listed. All three actions render the Filtro view
 * and report exceptions through AgregarMensaje instead of failing the request.
 */
using System;
using FendaNo.Modelo.AH;
using FendaNo.Proceso.AH;
using FendaNo.BD;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace FendaNo.Web.Areas.AH.Controllers
{
    [Area("AH")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class ProcesoController : FendaNo.Web.Controllers.BaseController
    {
        private readonly ProcesoPrc _procesoPrc;

        public ProcesoController(Motor motor) : base(motor)
        {
            _procesoPrc = new ProcesoPrc(motor);
        }

        public IActionResult Filtro()
        {
            return View(new ProcesoFiltroViewModel());
        }

        public async Task<IActionResult> FiltroIniciado()
        {
            var procesoFiltro = new ProcesoFiltroViewModel();

            try
            {
                procesoFiltro.ResultadoLista = await _procesoPrc.CargarFiltro(procesoFiltro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            // The explicit view name makes this action reuse the Filtro view.
            return View(nameof(Filtro), procesoFiltro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(ProcesoFiltroViewModel procesoFiltro)
        {
            try
            {
                procesoFiltro.ResultadoLista = await _procesoPrc.CargarFiltro(procesoFiltro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(procesoFiltro);
        }
    }
}
