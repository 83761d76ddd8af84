/*
 * Exposes cesantías operations as authenticated HTTP POST endpoints, each passing the JSON request
 * body to one method of the injected ICesantiasService. Every action follows one path: a null body
 * gets a 400 with an "InvalidModel" entry. Otherwise the service call is awaited, and its Estado
 * flag chooses between a 200 carrying Resultado and a 400 carrying the joined Errores. The
 * controller keeps no state besides the service reference, so it imposes no order between calls
 * and each request stands alone.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using System.Threading.Tasks;

namespace EvbeLio.FM.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to the class name without its "Controller" suffix. Every
    /// action below is therefore reached at "api/Cesantias/" followed by its own "V1/..." template,
    /// for example POST api/Cesantias/V1/CargarVinculacionLista.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class CesantiasController : ControllerBase
    {
        /// <summary>
        /// The only dependency. The dependency injection container supplies it through the
        /// constructor, and each action makes one call on it per request.
        /// </summary>
        private readonly ICesantiasService _cesantiasService;

        public CesantiasController(ICesantiasService cesantiasService)
        {
            _cesantiasService = cesantiasService;
        }

        /// <summary>
        /// Template for the other actions: the body is bound from JSON into the request type, and
        /// the service response decides the status code. Each action repeats this code instead of
        /// sharing a helper, so changing the error shape here means changing every copy below.
        /// </summary>
        [HttpPost("V1/CargarVinculacionLista")]
        public async Task<ActionResult> CargarVinculacionLista([FromBody] CargarVinculacionListaRequest request)
        {
            // Catches a body that binds to null. A non-null but partly filled request is passed on
            // unchanged, since no field validation happens in this method.
            if (request != null)
            {
                // Awaited directly with no try/catch. An exception thrown by the service escapes
                // the action and is handled by the ASP.NET Core pipeline, not by the 400 branches
                // below.
                var response = await _cesantiasService.CargarVinculacionLista(request);
                // Estado is the success flag of the service response. True sends Resultado as the
                // 200 body whatever its type, and false falls through to the error branch.
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                // All service errors are flattened into one ModelState entry under the key
                // "Error". For example, Errores holding "A" and "B" becomes the single message
                // "A,B".
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                // Both failure branches return the same envelope with Error true and Message
                // "Error". A client tells a service failure from a missing body only by the key
                // inside Data: "Error" or "InvalidModel".
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            // Reached only when the request is null; in that case the service is not called at
            // all.
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// Same pattern as above; only the request type and the service method differ.
        /// </summary>
        [HttpPost("V1/SeleccionarCesantias")]
        public async Task<ActionResult> SeleccionarCesantias([FromBody] SeleccionarCesantiasRequest request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.SeleccionarCesantias(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// Shares RequestCandidatosAsigIntereses with ObtenerCandidatosIntCesantias further down,
        /// but each sends it to its own service method.
        /// </summary>
        [HttpPost("V1/CargarCandidatos")]
        public async Task<ActionResult> CargarCandidatos([FromBody] RequestCandidatosAsigIntereses request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.CargarCandidatos(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// Binds RequestListaVinculaciones, which no other action in this controller accepts.
        /// </summary>
        [HttpPost("V1/ListaUltimaVinculacion")]
        public async Task<ActionResult> ListaUltimaVinculacion([FromBody] RequestListaVinculaciones request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.ListaUltimaVinculacion(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// The route segment and the method name differ here. Clients post to
        /// V1/PagoCesantiaEmpleados, while the action and the service method are
        /// ObtenerPagoCesantiasEmpleado, so renaming the method does not change the URL.
        /// </summary>
        [HttpPost("V1/PagoCesantiaEmpleados")]
        public async Task<ActionResult> ObtenerPagoCesantiasEmpleado([FromBody] RequestPagoCesantias request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.ObtenerPagoCesantiasEmpleado(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// Takes the same RequestPagoCesantias as the payment endpoint above, so one body can be
        /// sent to both routes. Its route, V1/ValoresCesantiaEmpleados, also differs from the
        /// method name.
        /// </summary>
        [HttpPost("V1/ValoresCesantiaEmpleados")]
        public async Task<ActionResult> ObtenerValoresCesantiasEmpleado([FromBody] RequestPagoCesantias request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.ObtenerValoresCesantiasEmpleado(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// Six actions bind RequesAsignarCronogramaIntereses: this one,
        /// AsignarCronogramaEntidadIntCesantias, RemoverCronogramaEntidadIntCesantias,
        /// LiquidarIntCesantias, LiquidarIntCesantiasEntidad and SelecBeneficiariosIntCes. Only the
        /// route decides which service method receives the body.
        /// </summary>
        [HttpPost("V1/AsignarCronogramaIntCesantias")]
        public async Task<ActionResult> AsignarCronogramaIntCesantias([FromBody] RequesAsignarCronogramaIntereses request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.AsignarCronogramaIntCesantias(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        [HttpPost("V1/AsignarCronogramaEntidadIntCesantias")]
        public async Task<ActionResult> AsignarCronogramaEntidadIntCesantias([FromBody] RequesAsignarCronogramaIntereses request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.AsignarCronogramaEntidadIntCesantias(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// Removal is exposed as a POST taking the same body type used for assignment, not as a
        /// DELETE.
        /// </summary>
        [HttpPost("V1/RemoverCronogramaEntidadIntCesantias")]
        public async Task<ActionResult> RemoverCronogramaEntidadIntCesantias([FromBody] RequesAsignarCronogramaIntereses request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.RemoverCronogramaEntidadIntCesantias(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        [HttpPost("V1/LiquidarIntCesantias")]
        public async Task<ActionResult> LiquidarIntCesantias([FromBody] RequesAsignarCronogramaIntereses request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.LiquidarIntCesantias(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        [HttpPost("V1/LiquidarIntCesantiasEntidad")]
        public async Task<ActionResult> LiquidarIntCesantiasEntidad([FromBody] RequesAsignarCronogramaIntereses request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.LiquidarIntCesantiasEntidad(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// Binds AsignadoIntCesantias_MFM, the type also accepted by ActualizarEstadoReportado
        /// below, instead of one of the request types.
        /// </summary>
        [HttpPost("V1/LiquidarSaldoIntCesantias")]
        public async Task<ActionResult> LiquidarSaldoIntCesantias([FromBody] AsignadoIntCesantias_MFM request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.LiquidarSaldoIntCesantias(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        [HttpPost("V1/ObtenerCandidatosIntCesantias")]
        public async Task<ActionResult> ObtenerCandidatosIntCesantias([FromBody] RequestCandidatosAsigIntereses request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.ObtenerCandidatosIntCesantias(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// The body binds to a plain string, so with the JSON input formatter the client must send
        /// a quoted JSON string literal rather than an object. An empty string is not null and
        /// still reaches the service.
        /// </summary>
        [HttpPost("V1/ArchivoPagoIntCes")]
        public async Task<ActionResult> ArchivoPagoIntCes([FromBody] string request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.ArchivoPagoIntCes(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// Second action taking AsignadoIntCesantias_MFM; its null check and response mapping match
        /// the others.
        /// </summary>
        [HttpPost("V1/ActualizarEstadoReportado")]
        public async Task<ActionResult> ActualizarEstadoReportado([FromBody] AsignadoIntCesantias_MFM request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.ActualizarEstadoReportado(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// decimal is a value type and can never be null, so this action has no null check. Once
        /// binding succeeds the service is always called, and the body must be a bare JSON number.
        /// </summary>
        [HttpPost("V1/SeleccionarPagoPres")]
        public async Task<ActionResult> SeleccionarPagoPres([FromBody] decimal request)
        {
            // A failed service call still produces the "Error" entry below, but this action has no
            // "InvalidModel" branch.
            var response = await _cesantiasService.SeleccionarPagoPres(request);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            ModelState.AddModelError("Error", string.Join(",", response.Errores));
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }

        /// <summary>
        /// The last action binding RequesAsignarCronogramaIntereses; it uses the same null check
        /// and mapping from Estado to status code.
        /// </summary>
        [HttpPost("V1/SelecBeneficiariosIntCes")]
        public async Task<ActionResult> SelecBeneficiariosIntCes([FromBody] RequesAsignarCronogramaIntereses request)
        {
            if (request != null)
            {
                var response = await _cesantiasService.SelecBeneficiariosIntCes(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", Data = ModelState });
        }
    }
}
