/*
 * Lists Peticion records through a filter page backed by PeticionPrc.CargarFiltro. Filtro GET
 * shows an empty filter, and Filtro POST reruns the search with the posted criteria.
 * FiltroIniciado builds a filter that holds only the given codPeticion, runs the same search and
 * renders the Filtro view. A link can therefore open the page already filtered to one code.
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
    public class PeticionController : FendaNo.Web.Controllers.BaseController
    {
        private readonly PeticionPrc _peticionPrc;

        public PeticionController(Motor motor) : base(motor)
        {
            _peticionPrc = new PeticionPrc(motor);
        }

        public IActionResult Filtro()
        {
            return View(new PeticionFiltroViewModel());
        }

        public async Task<IActionResult> FiltroIniciado(decimal codPeticion)
        {
            var peticionFiltro = new PeticionFiltroViewModel
            {
                CodPeticion = codPeticion
            };

            try
            {
                peticionFiltro.ResultadoLista = await _peticionPrc.CargarFiltro(peticionFiltro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            // The view must be named because the action name differs; otherwise MVC would look for
            // a FiltroIniciado view.
            return View(nameof(Filtro), peticionFiltro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(PeticionFiltroViewModel peticionFiltro)
        {
            try
            {
                peticionFiltro.ResultadoLista = await _peticionPrc.CargarFiltro(peticionFiltro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(peticionFiltro);
        }
    }
}
