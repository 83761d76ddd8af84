/*
 * Exposes four authenticated POST endpoints that hand the request body to the injected
 * IProcesoNovedadService and turn its result envelope into HTTP responses. Each action takes the
 * same path. A null body is rejected with 400. Otherwise the service call is awaited: a true
 * Estado returns 200 with Resultado, and a false Estado joins Errores into a model-state error
 * returned with 400. The controller keeps no state besides the service reference, so calls are
 * independent and need no particular order.
 */
using FendaNo.Modelo.Particular.FM;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    /// <summary>
    /// The [controller] and [action] tokens make each route api/ProcesoNovedad/&lt;method name&gt;,
    /// for example api/ProcesoNovedad/InsertarProcesoNovedad; [Authorize] here applies to every
    /// action.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ProcesoNovedadController : Controller
    {
        /// <summary>
        /// Set once by dependency injection and only read afterwards; every action delegates its
        /// work to it.
        /// </summary>
        private readonly IProcesoNovedadService _procesoNovedadService;

        public ProcesoNovedadController(IProcesoNovedadService procesoNovedadService)
        {
            _procesoNovedadService = procesoNovedadService;
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> SeleccionarProcesoNovedad(SeleccionarProcesoNovedadRequest request)
        {
            // Stops a body that binds to null from reaching the service.
            if (request != null)
            {
                var response = await _procesoNovedadService.SeleccionarProcesoNovedad(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // Errores is flattened into one message under the key "Error"; for example
                    // errors ["A", "B"] become "A,B".
                    ModelState.AddModelError("Error", string.Join(",",response.Errores));
                    // The 400 body nests ModelState inside a Respuesta object next to Estado and
                    // Mensaje, so clients read the error text from Respuesta.ModelState.
                    return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
                }
            }
            else
            {
                // The key "InvalidModel" lets clients tell a missing body apart from a service
                // failure keyed "Error".
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
            }
        }

        /// <summary>
        /// Same flow as SeleccionarProcesoNovedad, delegating to the service's
        /// SeleccionarProcesoAccion.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> SeleccionarProcesoAccion(SeleccionarProcesoAccionRequest request)
        {
            if (request != null)
            {
                var response = await _procesoNovedadService.SeleccionarProcesoAccion(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",",response.Errores));
                    return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> InsertarProcesoNovedad(ProcesoNovedad_MFM procesoNovedad)
        {
            if (procesoNovedad != null)
            {
                // This service method carries the Async suffix, but its envelope (Estado,
                // Resultado, Errores) is read the same way as in the other actions.
                var response = await _procesoNovedadService.InsertarProcesoNovedadAsync(procesoNovedad);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",",response.Errores));
                    return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
            }
        }
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ActualizarEstadoProcesoNovedad(ActualizarProcesoNovedadRequest request)
        {
            if (request != null)
            {
                // The whole request goes to the service, and only the returned Estado decides
                // between 200 and 400.
                var response = await _procesoNovedadService.ActualizarEstadoProcesoNovedadAsync(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",",response.Errores));
                    return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
            }
        }
    }
}
