/*
 * Serves the member search and detail pages, plus a contributor query limited to one entity. Each
 * GET action builds an empty model and fills the dropdown lists it needs in ViewData. Each POST
 * action reloads those lists before querying, because ViewData does not carry over from the
 * earlier request. Every action catches any exception, records it with AgregarMensaje and still
 * renders its view with whatever model it holds at that point. The detail action gathers the
 * member's novedades, the member record and, for one member type, the beneficiaries.
 */
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Proceso;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.Particular.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.FM.Controllers
{
    /// <summary>
    /// Member (afiliado) search and detail, plus the IXDEDOR contributor query that is scoped to
    /// one entity.
    /// </summary>
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class AfiliacionController : BaseController
    {
        public readonly AfiliadoPrc _afiliacionPrc;
        public readonly NovedadPrc _novedadPrc;
        private readonly BD.Motor _motor;
        
        public AfiliacionController(BD.Motor motor) : base(motor)
        {
            _afiliacionPrc = new AfiliadoPrc(motor);
            _novedadPrc = new NovedadPrc(motor);
            _motor = motor;
        }

        public async Task<IActionResult> Filtro()
        {
            AfiliadoViewModel filtro = new AfiliadoViewModel();
            try
            {
                await CargarListaTipoAfiliado();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }            
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(AfiliadoViewModel filtro)
        {
            try
            {
                await CargarListaTipoAfiliado();
                // The results are stored on the posted model, so the view shows the filter values
                // and the matching list together.
                filtro.FiltroLista = await _afiliacionPrc.CargarFiltroAsync(filtro);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(filtro);
        }

        [HttpGet]
        public async Task<IActionResult> DetalleAfiliacion(string numDocumento,decimal codTipoDocumento)
        {
            Afiliado_M detalle = new Afiliado_M();
            try
            {
                // Novedades load first. If that call throws, the member lookup is skipped and the
                // view gets the empty Afiliado_M built above.
                await CargarListaNovedadesAfiliado(numDocumento);
                detalle = await _afiliacionPrc.CargarDetalleAfiliacion(numDocumento,codTipoDocumento);
                // Beneficiaries are fetched only when CODTIPOAFILIADO is 1. For any other type,
                // the "BeneficiarioLista" key is never set.
                if (detalle.CODTIPOAFILIADO == 1)
                {
                    ViewData["BeneficiarioLista"] = await _afiliacionPrc.CargarDetalleBeneficiarios(numDocumento,codTipoDocumento);
                }
                               
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(detalle);
        }

        #region Afiliados IXDEDOR        
        public async Task<IActionResult> FiltroAfiliados()
        {
            AfiliadoCotizanteFiltroViewModel filtro = new AfiliadoCotizanteFiltroViewModel();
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
        public async Task<IActionResult> FiltroAfiliados(AfiliadoCotizanteFiltroViewModel afiliadoCotizanteFiltro)
        {
            try
            {
                await CargarListaTipoNovCotizante();
                // The process object is built per request because it takes the entity code from
                // the posted filter rather than from the constructor.
                AfiliadoPPrc afiliadoPPrc = new AfiliadoPPrc(Motor, afiliadoCotizanteFiltro.CodEntidad);
                afiliadoCotizanteFiltro.AfiliadoCotizanteLista = await afiliadoPPrc.ConsultaAfiliadosCotizanteIXDEDOR(afiliadoCotizanteFiltro);
                // An empty result still renders the view, with a "no results" message added.
                if (afiliadoCotizanteFiltro.AfiliadoCotizanteLista.Count == 0)
                {
                    AgregarMensaje(EnumModoMensaje.SinResultados);
                }

            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(afiliadoCotizanteFiltro);
        }
        #endregion

        #region Metodos Privados
        private async Task CargarListaTipoAfiliado()
        {
            var lista = await CargarListaFM<TipoAfiliado_MFM>();

            // "CODTIPOAFILIADO" and "TIPOAFILIADO" are the property names the SelectList reads for
            // each option's value and text.
            ViewData["TipoAfiliadoLista"] = new SelectList(lista, "CODTIPOAFILIADO", "TIPOAFILIADO");
        }

        private async Task CargarListaNovedadesAfiliado(string codEmpleado)
        {
            ViewData["novedadesLista"] = await _novedadPrc.TraerListadoNovedades(codEmpleado);
        }

        private async Task CargarListaTipoNovCotizante()
        {
            var lista = await CargarListaFM<NovedadIXDEDOR_MFM>();

            ViewData["ListaTipoNovCotizante"] = new SelectList(lista, "CODNOVEDAD", "NOVEDAD");
        }
        
        #endregion
    }
}
