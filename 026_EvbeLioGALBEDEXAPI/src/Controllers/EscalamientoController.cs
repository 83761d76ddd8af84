/*
 * Exposes authenticated POST endpoints that pass each request body to the injected
 * IEscalamientoService and turn its reply into an HTTP result. Each action awaits one service call
 * and reads three members of the reply. When Estado is true, Resultado is sent back with 200.
 * Otherwise the Errores are recorded in ModelState and a 400 carries that ModelState. Actions that
 * take an object body check it for null before calling the service, while actions that take a
 * decimal have no such check. No state is shared between requests apart from the service instance.
 */
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using FendaNo.Modelo.PE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;

namespace EvbeLio.GALBEDEX.API.Controllers

{
    /// <summary>
    /// Routes resolve to api/Escalamiento/V1/&lt;action&gt;, and [Authorize] on the class means the
    /// authorization middleware must accept the caller before any action here runs.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class EscalamientoController : ControllerBase
    {

        /// <summary>
        /// Assigned once by dependency injection in the constructor and read by every action; the
        /// controller keeps no other state.
        /// </summary>
        private readonly IEscalamientoService _escalamientoService;

        public EscalamientoController(IEscalamientoService escalamientoService)
        {
            _escalamientoService = escalamientoService;
        }

        [HttpPost("V1/CargarFiltro")]
        public async Task<ActionResult> CargarFiltro([FromBody] FiltroEscalamientoViewModel? request)
        {
            // Casting to object makes ReferenceEquals a pure null test that ignores any ==
            // overload on the model. A JSON body of null lands here as null and skips straight to
            // the InvalidModel response below.
            if (!ReferenceEquals((object?)request, (object?)null))
            {
                var response = await _escalamientoService.CargarFiltro(request);
                // Estado alone picks the response. Resultado is returned only on success, and
                // Errores is read only on failure.
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // Errores are joined into one string under the "Error" key, so ["a","b"]
                    // becomes "a,b". The 400 body then carries it through the serialized
                    // ModelState.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Success = true, Message = "Error", ModelState });
                }
            }
            // Reached only for a null body; the service is never called in this case.
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Success = true, Message = "Error", ModelState });
        }

        /// <summary>
        /// A decimal is a value type, so there is no null branch and the body must be a bare JSON
        /// number such as 15. Binding failures are handled by [ApiController] model validation
        /// before this method runs.
        /// </summary>
        [HttpPost("V1/CargarEditar")]
        public async Task<ActionResult> CargarEditar([FromBody] decimal request)
        {
            var response = await _escalamientoService.CargarEditar(request);

            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Success = true, Message = "Error", ModelState });
            }
        }

        /// <summary>
        /// Same flow as CargarFiltro, but the body is an Escalamiento_MTH passed whole to the
        /// service's Editar.
        /// </summary>
        [HttpPost("V1/Editar")]
        public async Task<ActionResult> Editar([FromBody] Escalamiento_MTH? request)
        {
            if (!ReferenceEquals((object?)request, (object?)null))
            {
                var response = await _escalamientoService.Editar(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Success = true, Message = "Error", ModelState });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo inválido");
            return BadRequest(new { Success = true, Message = "Error", ModelState });
        }

        /// <summary>
        /// Takes a bare decimal like CargarEditar and returns the service's document result on
        /// success.
        /// </summary>
        [HttpPost("V1/CargarDocumentos")]
        public async Task<ActionResult> CargarDocumentos([FromBody] decimal request)
        {
            var response = await _escalamientoService.CargarDocumentos(request);

            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Success = true, Message = "Error", ModelState });
            }
        }

        /// <summary>
        /// Looks up a single document using the EscalamientoDocConsulta_M criteria, following the
        /// same null check and reply mapping as the other actions.
        /// </summary>
        [HttpPost("V1/CargarDocumento")]
        public async Task<ActionResult> CargarDocumento([FromBody] EscalamientoDocConsulta_M? request)
        {
            if (!ReferenceEquals((object?)request, (object?)null))
            {
                var response = await _escalamientoService.CargarDocumento(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Success = true, Message = "Error", ModelState });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Success = true, Message = "Error", ModelState });
        }

        /// <summary>
        /// Deletion is delegated entirely to the service; this action only maps Estado to 200 or
        /// 400.
        /// </summary>
        [HttpPost("V1/EliminarDocumento")]
        public async Task<ActionResult> EliminarDocumento([FromBody] EscalamientoDocEliminar_M? request)
        {
            if (!ReferenceEquals((object?)request, (object?)null))
            {
                var response = await _escalamientoService.EliminarDocumento(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Success = true, Message = "Error", ModelState });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Success = true, Message = "Error", ModelState });
        }

        /// <summary>
        /// Passes the new document model to the service and returns its Resultado on success.
        /// </summary>
        [HttpPost("V1/InsertarDocumento")]
        public async Task<ActionResult> InsertarDocumento([FromBody] EscalamientoDocumento_MTH? request)
        {
            if (!ReferenceEquals((object?)request, (object?)null))
            {
                var response = await _escalamientoService.InsertarDocumento(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Success = true, Message = "Error", ModelState });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Success = true, Message = "Error", ModelState });
        }


        /// <summary>
        /// The route segment ValidarUsuarioAsignacion differs from the method name, and clients
        /// must call the route name.
        /// </summary>
        [HttpPost("V1/ValidarUsuarioAsignacion")]
        public async Task<ActionResult> ValidarUsuarioAsignado([FromBody] EscalamientoValidarUsuarioRequest? request)
        {
            if (!ReferenceEquals((object?)request, (object?)null))
            {
                var response = await _escalamientoService.ValidarUsuarioAsignado(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Success = true, Message = "Error", ModelState });
                }
            }
            // Unlike the other null paths, no InvalidModel entry is added here, so ModelState
            // holds only what model binding placed in it, if anything.
            return BadRequest(new { Success = true, Message = "Error", ModelState });
        }

    }
}
