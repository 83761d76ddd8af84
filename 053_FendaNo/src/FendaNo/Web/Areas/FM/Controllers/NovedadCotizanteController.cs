/*
 * Two read-only screens for querying contributor novelties, each with a GET that shows an empty
 * form and a POST that runs the query. Each POST builds a new NovedadPPrc from Motor and the
 * entity code the user chose, puts the returned list on the posted model, and re-renders the same
 * view. An empty list adds the no-results message. Both the GET and the POST reload the
 * novelty-type dropdown so the form can always be redisplayed; errors are reported through
 * AgregarMensaje.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using FendaNo.BD;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using FendaNo.Proceso.Particular.FM;
using FendaNo.Modelo.PE;
namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class NovedadCotizanteController : BaseController
    {
        public NovedadCotizanteController(Motor motor) : base(motor)
        {

        }

        /// <summary>
        /// Shows the empty form with only the dropdown loaded; if loading fails, the form still
        /// renders with the message.
        /// </summary>
        public async Task<IActionResult> Filtro()
        {
            NovedadCotizanteFiltroViewModel filtro = new NovedadCotizanteFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(NovedadCotizanteFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                await CargarListaTipoNovCotizante();
                // The processor is created per request for the posted CodEntidad, so each query is
                // tied to the entity selected in the form.
                var novedadPPrc = new NovedadPPrc(Motor, novedadCotizanteFiltro.CodEntidad, null);
                novedadCotizanteFiltro.NovCotizanteLista = await novedadPPrc.ConsultaNovedadesIXDEDOR(novedadCotizanteFiltro);
                // Zero rows still return the view, with the criteria kept and a no-results message
                // added.
                if (novedadCotizanteFiltro.NovCotizanteLista.Count == 0)
                {
                    AgregarMensaje(EnumModoMensaje.SinResultados);
                }
                    
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// The second screen works like Filtro but uses the IXDEDOR filter model.
        /// </summary>
        public async Task<IActionResult> FiltroCotizante()
        {
            NovedadCotizanteIXDEDORFiltroViewModel filtro = new NovedadCotizanteIXDEDORFiltroViewModel();
            try
            {
                await CargarListaTipoNovCotizante();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> FiltroCotizante(NovedadCotizanteIXDEDORFiltroViewModel novedadCotizanteFiltro)
        {
            try
            {
                await CargarListaTipoNovCotizante();
                var novedadPPrc = new NovedadPPrc(Motor, novedadCotizanteFiltro.CodEntidad, null);
                // This query differs from the one in Filtro only in the processor method called
                // and the filter type passed to it.
                novedadCotizanteFiltro.NovCotizanteLista = await novedadPPrc.ConsultaNovedadesCotizanteIXDEDOR(novedadCotizanteFiltro);
                if (novedadCotizanteFiltro.NovCotizanteLista.Count == 0)
                {
                    AgregarMensaje(EnumModoMensaje.SinResultados);
                }
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(novedadCotizanteFiltro);
        }

        /// <summary>
        /// Shared by both screens: stores the options in ViewData["ListaTipoNovCotizante"], with
        /// CODNOVEDAD as the value and NOVEDAD as the text.
        /// </summary>
        private async Task CargarListaTipoNovCotizante()
        {
            var lista = await CargarListaFM<NovedadIXDEDOR_MFM>();
            ViewData["ListaTipoNovCotizante"] = new SelectList(lista, "CODNOVEDAD", "NOVEDAD");
        }

    }
}
