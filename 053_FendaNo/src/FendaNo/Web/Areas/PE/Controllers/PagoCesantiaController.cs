/*
 * Serves the PE area's search, create, edit and delete pages for severance payment records through
 * one PagoCesantiaPrc built from the injected Motor. Every action that renders the Editar view
 * first fills three dropdown lists in ViewData by way of CargarListas. An empty filter is shown on
 * GET, and the POST of that filter fills its ResultadoFiltro. Errors are reported through
 * AgregarMensaje, except in EliminarPagoCesantia, which returns JSON with success 1 or 0.
 */
using FendaNo.BD;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Runtime;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class PagoCesantiaController : FendaNo.Web.Controllers.BaseController
    {
        public readonly PagoCesantiaPrc _pagoCesantiaPrc;

        public PagoCesantiaController(Motor motor) : base(motor)
        {
            _pagoCesantiaPrc = new PagoCesantiaPrc(motor);
        }

       
        public IActionResult Filtro()
        {     

            PagoCesantiaFiltro filtroPagoCesantia = new PagoCesantiaFiltro();
            return View(filtroPagoCesantia);
        }

        /// <summary>
        /// The same filter object goes back to the view, carrying both the user's criteria and the
        /// results, so the form keeps its values.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Filtro(PagoCesantiaFiltro filtro)
        {
            try
            {                              
                filtro.ResultadoFiltro = await _pagoCesantiaPrc.CargarFiltro(filtro);
            }
            catch (System.Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        public async Task<IActionResult> Crear()
        {
            try
            {
                await CargarListas();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // The dropdowns are loaded first, so a failure there still shows an empty insert form
            // with an error message.
            return View(nameof(Editar), new PagoCesantiaEditar { Modo = "I" });
        }

        public async Task<IActionResult> Editar(decimal codPagoCesantia)
        {
            PagoCesantiaEditar pagoCesantiaEditar = new PagoCesantiaEditar();

            try
            {
               await CargarListas();
               pagoCesantiaEditar = await _pagoCesantiaPrc.CargarPagoCesantia(codPagoCesantia);
    

            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(pagoCesantiaEditar);
        }

        [HttpPost]
        public async Task<IActionResult> Editar(PagoCesantiaEditar pagoCesantiaEditar)
        {
      
            try
            {
                // Lists are loaded before validation, so the dropdowns are filled again if the
                // form is shown after an error.
                await CargarListas();

                // An invalid model becomes an exception so it reaches the same AgregarMensaje path
                // as any other failure.
                if (ModelState.IsValid == false) throw new ApplicationException("Modelo Incorrecto");

                // Both branches call the same GuardarPagoCesantia. Modo only chooses the message
                // and the next page: after an insert the user gets a fresh Crear form, and after
                // an update the user returns to Filtro.
                if (pagoCesantiaEditar.Modo == "I")
                {
                    await _pagoCesantiaPrc.GuardarPagoCesantia(pagoCesantiaEditar.PagoCesantia);
                    AgregarMensaje(Modelo.AH.EnumModoMensaje.Insertar);
                    return RedirectToAction(nameof(Crear));
                }
                await _pagoCesantiaPrc.GuardarPagoCesantia(pagoCesantiaEditar.PagoCesantia);
                AgregarMensaje(Modelo.AH.EnumModoMensaje.Actualizar);
                return RedirectToAction(nameof(Filtro));
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(pagoCesantiaEditar);
        }
     
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> EliminarPagoCesantia(decimal codPagoCesantia)
        {
            try
            {
                await _pagoCesantiaPrc.EliminarPagoCesantia(codPagoCesantia);

                return Ok(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { success = 0, message = ex.Message });
            }
        }
        
        /// <summary>
        /// The strings "CODESTADOPAGOCESANTIA" and "ESTADOPAGOCESANTIA" must match property names
        /// on the list type, because SelectList reads the value and text fields by name.
        /// </summary>
        private async Task CargarEstadoPagoCesantia()
        {
            var lista = await this.CargarListaPE<EstadoPagoCesantia_MCL>();
            ViewData["EstadoPagoCesantia"] = new SelectList(lista, "CODESTADOPAGOCESANTIA", "ESTADOPAGOCESANTIA");
        }

        private async Task CargarTipoValorCesantia()
        {
            var lista = await this.CargarListaPE<TipoValorCesantia_MCL>();
            ViewData["TipoValorCesantia"] = new SelectList(lista, "CODTIPOVALORCESANTIA", "TIPOVALORCESANTIA");
        }

        private async Task CargarTipocuentas()
        {
            var lista = await this.CargarListaPE<CuentaTipo_MPP>();
            ViewData["TipoCuentas"] = new SelectList(lista, "CODCUENTATIPO", "CUENTATIPO");
        }

        /// <summary>
        /// The three loads run one after another. If one throws, the later lists stay unset and the
        /// exception goes to the calling action's catch.
        /// </summary>
        private async Task CargarListas()
        {
            await this.CargarEstadoPagoCesantia();
            await this.CargarTipoValorCesantia();
            await this.CargarTipocuentas();
        }
    }
}
