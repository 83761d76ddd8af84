/*
 * Exposes two authenticated GET endpoints for looking up affiliates, one by numeric code and one
 * by a text filter, and each delegates to the injected affiliate service. Both follow the same
 * pattern. If the input fails a simple local check, they return a 400 with the invalid-model
 * message. Otherwise they await the service and return its Resultado as 200 when Estado is true,
 * or a 400 carrying its joined Errores in ModelState.
 */
using FendaNo.Comun;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using EvbeLio.GALBEDEX.Recursos.Comun;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    #region Afiliado

    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class AfiliadoController : Controller
    {
        private readonly IAfiliadoService _afiliadoService;

        public AfiliadoController(IAfiliadoService afiliadoService)
        {
            _afiliadoService = afiliadoService;
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> SeleccionarAfiliado([FromQuery] decimal codAfiliado)
        {
            // Only strictly positive codes reach the service, so 0 and negatives such as -3 get
            // the invalid-model 400 without a service call.
            if (codAfiliado > 0)
            {
                var response = await _afiliadoService.SeleccionarAfiliadoAsync(codAfiliado);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError(Error.ERROR_T.ToString(), string.Join(",", response.Errores));
                    // The anonymous body serializes with the properties error, ERROR_T and
                    // ModelState, and the last of these holds the message added just above.
                    return BadRequest(new { errors = new { error = true, Error.ERROR_T, ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError(Error.InvalidModel_T.ToString(), Error.InvalidModel_M);
                return BadRequest(new { errors = new { error = true, Error.ERROR_T, ModelState } });
            }
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> SeleccionarAfiliadosAsync([FromQuery] string filtro)
        {
            // Only a null filter is rejected here, and any other value goes to the service as
            // received.
            if (filtro != null)
            {
                var response = await _afiliadoService.SeleccionarAfiliadosAsync(filtro);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError(Error.ERROR_T.ToString(), string.Join(",", response.Errores));
                    return BadRequest(new { errors = new { error = true, Error.ERROR_T, ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError(Error.InvalidModel_T.ToString(), Error.InvalidModel_M);
                return BadRequest(new { errors = new { error = true, Error.ERROR_T, ModelState } });
            }
        }
    }
    #endregion
}
