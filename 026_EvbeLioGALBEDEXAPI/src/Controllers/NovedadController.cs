/*
 * Exposes authorized HTTP endpoints that filter, create, edit, delete and read novedades and
 * manage their links to pension vinculaciones, each one forwarding to the injected
 * INovedadService. Every action follows the same path. It rejects missing or non-positive input
 * with an "InvalidModel" entry, then awaits one service call. When the response's Estado is true
 * it returns Ok with Resultado. Otherwise the service's Errores are joined into one "Error"
 * ModelState entry and returned in the same nested BadRequest payload used for invalid input.
 */
using FendaNo.Modelo.FM;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    /// <summary>
    /// The controller route combined with each action's [action] route gives paths such as
    /// api/Novedad/Filtro. Authorize with no arguments requires an authenticated caller for every
    /// action.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize()]
    public class NovedadController : Controller
    {
        /// <summary>
        /// Set once by dependency injection; it is the only state the controller holds, and every
        /// action delegates to it.
        /// </summary>
        private readonly INovedadService _novedadService;
        public NovedadController(INovedadService novedadService)
        {
            _novedadService = novedadService;
        }
        /// <summary>
        /// Filtro has no binding attribute, but under ApiController a complex parameter is bound
        /// from the request body.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> Filtro(NovedadFiltro filtro)
        {
            if (filtro != null)
            {
                // The service decides success through Estado; the controller never inspects
                // Resultado and passes it through as-is.
                IResponseService response = await _novedadService.CargarFiltroAsync(filtro);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                {
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                }
                // The client receives {error:{error:true, mensaje:"Error", Error:<ModelState>}},
                // where ModelState is serialized as a key-to-errors map.
                return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
            }
            // Reached only when the bound filter is null.
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> Editar([FromBody] NovedadEditar novPeriodica)
        {
            if (novPeriodica != null)
            {
                // "I" selects creation. Any other value, including null or a lowercase "i", takes
                // the edit branch, since string == is ordinal and case-sensitive.
                if (novPeriodica.Modo == "I")
                {
                    // Both branches pass NovPeriodica and Valor unchanged; only the service method
                    // differs.
                    IResponseService response = await _novedadService.CrearNovedadAsync(novPeriodica.NovPeriodica, novPeriodica.Valor);
                    if (response.Estado)
                    {
                        return Ok(response.Resultado);
                    }
                    {
                        ModelState.AddModelError("Error", String.Join(",", response.Errores));
                    }
                    return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
                }
                else
                {
                    IResponseService response = await _novedadService.EditarNovedadAsync(novPeriodica.NovPeriodica, novPeriodica.Valor);
                    if (response.Estado)
                    {
                        return Ok(response.Resultado);
                    }
                    {
                        ModelState.AddModelError("Error", String.Join(",", response.Errores));
                    }
                    return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// A missing codNovedad binds to the decimal default 0 and fails the positive check. For
        /// example, ?codNovedad=0 or -3 yields InvalidModel, while 12 reaches the service.
        /// </summary>
        [Route("[action]")]
        [HttpDelete]
        public async Task<ActionResult> EliminarNovedad([FromQuery] decimal codNovedad)
        {
            if (codNovedad > 0)
            {
                IResponseService response = await _novedadService.EliminarNovedadAsync(codNovedad);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                {
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                }
                return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
        }
        /// <summary>
        /// Same positive-code guard as EliminarNovedad, but over GET, returning whatever
        /// SeleccionarAsync puts in Resultado.
        /// </summary>
        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> Seleccionar([FromQuery] decimal codNovedad)
        {
            if (codNovedad > 0)
            {
                IResponseService response = await _novedadService.SeleccionarAsync(codNovedad);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                {
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                }
                return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
        }

        #region V2
        /// <summary>
        /// Takes the same positive-code input as Seleccionar but calls CargarNovedadAsync, so the
        /// two endpoints can return different shapes for the same code.
        /// </summary>
        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> CargarNovedad([FromQuery] decimal codNovedad)
        {
            if (codNovedad > 0)
            {
                IResponseService response = await _novedadService.CargarNovedadAsync(codNovedad);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                {
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                }
                return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Lists the pension vinculaciones tied to one novedad. This service call has no Async
        /// suffix but is still awaited.
        /// </summary>
        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> SeleccionarNovedadVinculacionPensionLista([FromQuery] decimal codNovedad)
        {
            if (codNovedad > 0)
            {
                IResponseService response = await _novedadService.SeleccionarNovedadVinculacionPensionLista(codNovedad);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                {
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                }
                return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Only the model itself is null-checked. Unlike the query-based actions, CodNovedad and
        /// NumVinculacion are not tested here for being positive, so that check falls to the
        /// service.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> AgregarNovedadVinculacionPension([FromBody] AgregarNovedadVinculacionPensionIn_M modelo)
        {
            if (modelo != null)
            {
                // The link is identified by the pair of novedad code and vinculacion number.
                IResponseService response = await _novedadService.AgregarNovedadVinculacionPension(modelo.CodNovedad, modelo.NumVinculacion);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                {
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                }
                return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// This DELETE reads its model from the request body, so clients must send a JSON body
        /// rather than query parameters.
        /// </summary>
        [Route("[action]")]
        [HttpDelete]
        public async Task<ActionResult> EliminarNovedadVinculacionPension([FromBody] EliminarNovedadVinculacionPensionIn_M modelo)
        {
            if (modelo != null)
            {
                // Uses the same code-and-number pair as AgregarNovedadVinculacionPension to
                // identify which link to remove.
                IResponseService response = await _novedadService.EliminarNovedadVinculacionPension(modelo.CodNovedad, modelo.NumVinculacion);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                {
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                }
                return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { error = new { error = true, mensaje = "Error", Error = ModelState } });
        }
        #endregion
    }
}
