/*
 * Serves the PE-area pages for reviewing and editing responses to aid benefits (prestaciones de
 * auxilio). The GET of Filtro fills the subtype and procedure-type dropdowns. Its POST also forces
 * the status filter and asks PrestacionAuxilioPrc for matching rows. DetalleRespuesta loads a
 * result dropdown and the detail model for one prestacion and entity. EditarRespuesta saves an
 * edited response and reports the outcome as JSON. Exceptions in the page actions become messages
 * on the same view. In EditarRespuesta they become an exito flag of 0 carrying the error text.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class RespuestaAuxiliosController : Web.Controllers.BaseController
    {
        private readonly PrestacionAuxilioPrc _prestacionAuxilioPrc;
        public RespuestaAuxiliosController(Motor motor) : base(motor)
        {
            _prestacionAuxilioPrc = new PrestacionAuxilioPrc(motor);
        }
        public async Task<IActionResult> Filtro()
        {
            var filtro = new RespuestaAuxiliosFiltroViewModel();
            try
            {
                await CargarListas();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(RespuestaAuxiliosFiltroViewModel filtro)
        {
            try
            {
                // The dropdowns load before the query, so they are present even when the query
                // throws.
                await CargarListas();
                // This overwrites any status the form posted, so the list only contains
                // prestaciones in the AprobacionPagoGalbedex state.
                filtro.CodEstadoPrestacion = (decimal)EstadoPrestacionAuxilioEnum.AprobacionPagoGalbedex.Id; //Filtro en estado solo aprobadas
                filtro.FiltroLista =  await _prestacionAuxilioPrc.CargarFiltroRespuestaAuxiliosAsyncAPI(filtro);
                // Total and Cantidad both receive the count of the same list.
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        [HttpGet]
        public async Task<IActionResult> DetalleRespuesta(decimal codPrestacion,decimal codEntidad)
        {
            var modelo = new RespuestaAuxiliosViewModel();
            try
            {
                await CargarPrestacionResultado();
                // If this call throws, modelo keeps the empty instance created above, and the view
                // renders it with the error message.
                modelo = await _prestacionAuxilioPrc.DetalleRespuestaAsyncAPI(codPrestacion,codEntidad);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public async Task<IActionResult> EditarRespuesta(RespuestaAuxilio respuesta)
        {
            try
            {
                await _prestacionAuxilioPrc.EditarRespuestaAPI(respuesta);
                // Both branches return HTTP 200, so the client must read exito (1 on success, 0 on
                // failure) rather than the status code.
                return Ok(new { exito = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { exito = 0, error = ex.Message });
            }
        }

        private async Task CargarListas()
        {
            await CargarSubtipoPrestacion();
            await CargarTipoTramite(); 
        }
        private async Task CargarSubtipoPrestacion()
        {
            var lista = await CargarListaPE<TipoPrestacionAuxilio_MPE>();
            // The SelectList arguments name the catalog properties used as option value and
            // display text.
            ViewData["Aux_SubtipoPrestacionLista"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }
        private async Task CargarTipoTramite()
        {
            var lista = await CargarListaPE<TipoTramiteAuxilio_MPE>();
            ViewData["Aux_TipoTramiteLista"] = new SelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
        }

        private async Task CargarPrestacionResultado()
        {
            // Only catalog entries whose CODPRESTACIONRESULTADO appears in the list for
            // "AUXLISRESFOM" reach the dropdown. For example, if that list holds codes 3 and 5 and
            // the catalog has 1 to 6, only 3 and 5 are offered.
            var resultadosGalbedex = _prestacionAuxilioPrc.ListaFiltroEstados("AUXLISRESFOM");
            var lista = await CargarListaPE<PrestacionResultado_MPE>();
            ViewData["ListadoRespuesta"] = new SelectList(lista.Where(x=> resultadosGalbedex.Contains(x.CODPRESTACIONRESULTADO)), "CODPRESTACIONRESULTADO", "PRESTACIONRESULTADO");
        }

    }
}
