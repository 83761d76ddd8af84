/*
 * Exposes four bearer-protected GET endpoints. Each passes its route value, or nothing, to the
 * injected service and maps the returned IResponseService to an HTTP result. Most map success to
 * 200 with Data and TotalItems, map failure to 400 with Errores joined into ModelState, and map
 * any exception to 400 with its message. The existence check differs: a success with zero items
 * returns 400 with a message, and a failed response returns 404.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;
using EvbeLio.PP.Interfaces;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class TrasladoController : ControllerBase
    {
        private readonly ITrasladoSe _service;

        public TrasladoController(ITrasladoSe service)
        {
            _service = service;
        }

        /// <summary>
        /// The document number is taken from the route as a string and passed to the service
        /// unchanged.
        /// </summary>
        [HttpGet("V1/ExisteEmpleadoPorNumDocumento/{numDocumento}")]
        public async Task<ActionResult> ExisteEmpleadoPorNumDocumento(string numDocumento)
        {
            try
            {
                IResponseService? response = await _service.ExisteEmpleadoPorNumDocumento(numDocumento);

                if (response.Estado)
                {
                    // A successful call that found nothing still answers 400, not 200, and
                    // includes whatever Resultado the service returned.
                    if (response.TotalItems == 0)
                        return BadRequest(new
                        {
                            Message = "No existe información relacionada.",
                            Data = response.Resultado
                        });

                    return Ok(new
                    {
                        Data = response.Resultado,
                        TotalItems = response.TotalItems
                    });
                }
                // Control reaches this point only when Estado is false, so every failed response
                // here answers 404 with a fixed message, and its Errores are not sent.
                if (!response.Estado)
                    return NotFound(new { Message = "No existe información relacionada." });
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, messsage = "Error", ModelState });
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the service call, becomes a 400 whose body
                // carries the exception message.
                return BadRequest(new { error = true, messsage = ex.Message });
            }
        }

        /// <summary>
        /// The route segment is bound as a decimal. With [ApiController], a non-numeric value fails
        /// model binding and gets an automatic 400 before this method runs.
        /// </summary>
        [HttpGet("V1/ObtenerInformacionPorCodEmpleado/{codEmpleado}")]
        public async Task<ActionResult> ObtenerInformacionPorCodEmpleado(decimal codEmpleado)
        {
            try
            {
                IResponseService? response = await _service.ObtenerInformacionPorCodEmpleado(codEmpleado);

                if (response.Estado)

                    return Ok(new
                    {
                        Data = response.Resultado,
                        TotalItems = response.TotalItems
                    });
                else
                {
                    // All Errores are joined with commas into a single ModelState entry under
                    // "Error", and the serialized ModelState is sent back in the 400 body.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, messsage = "Error", ModelState });
                }
            }
            catch (Exception ex)
            {
                return BadRequest(new { error = true, messsage = ex.Message });
            }
        }

        [HttpGet("V1/ObtenerInformacionPorNumDocumento/{numDocumento}")]
        public async Task<ActionResult> ObtenerInformacionPorNumDocumento(string numDocumento)
        {
            try
            {
                IResponseService? response = await _service.ObtenerInformacionPorNumDocumento(numDocumento);

                if (response.Estado)

                    return Ok(new
                    {
                        Data = response.Resultado,
                        TotalItems = response.TotalItems
                    });
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, messsage = "Error", ModelState });
                }
            }
            catch (Exception ex)
            {
                return BadRequest(new { error = true, messsage = ex.Message });
            }
        }

        /// <summary>
        /// This endpoint takes no input; the service alone decides which users are returned.
        /// </summary>
        [HttpGet("V1/ObtenerInformacionDeUsuariosParaPermuta/")]
        public async Task<ActionResult> ObtenerInformacionDeUsuariosParaPermuta()
        {
            try
            {
                IResponseService? response = await _service.ObtenerInformacionDeUsuariosParaPermuta();

                if (response.Estado)

                    return Ok(new
                    {
                        Data = response.Resultado,
                        TotalItems = response.TotalItems
                    });
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, messsage = "Error", ModelState });
                }
            }
            catch (Exception ex)
            {
                return BadRequest(new { error = true, messsage = ex.Message });
            }
        }
    }
}
