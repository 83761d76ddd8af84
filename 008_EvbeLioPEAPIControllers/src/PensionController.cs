/*
 * Exposes four POST endpoints, each of which forwards its JSON body to the matching
 * IPensionService method and turns the IResponseService it returns into an HTTP result. When
 * Estado is true, the action returns 200 with Resultado. Otherwise the service errors become a
 * ModelState entry and the action returns 400 inside a Respuesta envelope. A null body gets the
 * same 400 envelope under the key InvalidModel. The injected service is the only state the actions
 * share, and nothing requires the calls to come in any order.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using UltimaAfiliacionRequest = FendaNo.Modelo.PE.TO.UltimaAfiliacionRequest_TO;
using EvbeLio.PP.Modelo;
using System.Threading.Tasks;

namespace EvbeLio.PE.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to Pension, giving routes such as
    /// api/Pension/V1/UltimaAfiliacion. The Bearer requirement below applies to every action in the
    /// class.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class PensionController : ControllerBase
    {
        /// <summary>
        /// Each action makes exactly one awaited call on this service and never touches it again.
        /// </summary>
        private readonly IPensionService _pensionService;
        public PensionController(IPensionService prestacionService)
        {
            // The parameter name differs from the field, but the value is the same IPensionService
            // instance supplied by dependency injection.
            _pensionService = prestacionService;
        }
        [HttpPost("V1/UltimaAfiliacion")]
        public async Task<ActionResult> UltimaAfiliacion([FromBody] UltimaAfiliacionRequest request)
        {
            // A missing or literal null JSON body leaves request null; that case skips the service
            // call entirely.
            if (request != null)
            {
                IResponseService response = await _pensionService.UltimaAfiliacion(request);
                // Estado alone chooses success or failure; Resultado is returned as-is and is not
                // inspected here.
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // All service errors collapse into one message under the key Error. For
                    // example, Errores of "a" and "b" become "a,b".
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    // The anonymous envelope serializes as Respuesta with Error, Mensaje and
                    // Resultado, and Resultado carries the ModelState dictionary of keys and their
                    // error messages.
                    return BadRequest(new
                    {
                        Respuesta = new
                        {
                            Error = true,
                            Mensaje = "Error",
                            Resultado = ModelState
                        }
                    });
                }
            }
            else
            {
                // This key is different from Error, so clients can tell an absent body from a
                // service-reported failure.
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    Respuesta = new
                    {
                        Error = true,
                        Mensaje = "Error",
                        Resultado = ModelState
                    }
                });
            }
        }

        /// <summary>
        /// Same pattern as UltimaAfiliacion: a null check, one service call, then 200 or a 400
        /// envelope.
        /// </summary>
        [HttpPost("V1/AccionEsquemaPensionados")]
        public async Task<ActionResult> AccionEsquemaPensionados([FromBody] AccionEsquemaPensionadosRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _pensionService.AccionEsquemaPensionados(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // Errors are joined with commas, as in UltimaAfiliacion.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        Respuesta = new
                        {
                            Error = true,
                            Mensaje = "Error",
                            Resultado = ModelState
                        }
                    });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    Respuesta = new
                    {
                        Error = true,
                        Mensaje = "Error",
                        Resultado = ModelState
                    }
                });
            }
        }
        /// <summary>
        /// Binds PasoANominaRequest_M and delegates to PasoANominaAccion with the same response
        /// mapping.
        /// </summary>
        [HttpPost("V1/PasoANominaAccion")]
        public async Task<ActionResult> PasoANominaAccion([FromBody] PasoANominaRequest_M request)
        {
            if (request != null)
            {
                IResponseService response = await _pensionService.PasoANominaAccion(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        Respuesta = new
                        {
                            Error = true,
                            Mensaje = "Error",
                            Resultado = ModelState
                        }
                    });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    Respuesta = new
                    {
                        Error = true,
                        Mensaje = "Error",
                        Resultado = ModelState
                    }
                });
            }
        }
        /// <summary>
        /// Binds PensionadoConsultaApiRequest_M. Although it is named as a query, it is still
        /// exposed as POST with a JSON body.
        /// </summary>
        [HttpPost("V1/PensionadoConsultaAccion")]
        public async Task<ActionResult> PensionadoConsultaAccion([FromBody] PensionadoConsultaApiRequest_M request)
        {
            if (request != null)
            {
                IResponseService response = await _pensionService.PensionadoConsultaAccion(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        Respuesta = new
                        {
                            Error = true,
                            Mensaje = "Error",
                            Resultado = ModelState
                        }
                    });
                }
            }
            else
            {
                // Produces the same null-body response as the other three actions.
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    Respuesta = new
                    {
                        Error = true,
                        Mensaje = "Error",
                        Resultado = ModelState
                    }
                });
            }
        }
    }
}
