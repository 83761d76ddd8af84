/*
 * Exposes read-only GET endpoints that forward route values to the injected ISicofSe service and
 * turn its response into an HTTP result. Every action follows the same order. If Estado is true,
 * it returns 200 with data and totalItems. If Estado is false with no Resultado and zero
 * TotalItems, it returns 404. Any other failure returns 400 listing Errores. Exceptions are turned
 * into 404 when their message mentions DataNotFound, and into 400 with the raw message otherwise.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to the class name without its Controller suffix, so every
    /// route below starts with api/Sicof. Authorization is required on all actions with the Bearer
    /// scheme, so a request without an accepted token is rejected before any action runs.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class SicofController : ControllerBase
    {
        /// <summary>
        /// This is the only state the controller holds, and every action delegates its lookup to
        /// it.
        /// </summary>
        private readonly ISicofSe _service;

        /// <summary>
        /// Supplied by dependency injection; the controller never creates or replaces the service
        /// itself.
        /// </summary>
        public SicofController(ISicofSe service)
        {
            _service = service;
        }

        // http://localhost:5000/api/Sicof/V1/FuncionariosActivos/55
        [HttpGet("V1/FuncionariosActivos/{Seccional}")]
        public async Task<ActionResult> FuncionariosActivos(int Seccional)
        {
            // The try block also covers the result mapping below, so a throw from building the
            // response takes the same catch path as a throw from the service.
            try
            {
                // The route has no int constraint. A value that is not a number or is outside the
                // int range fails binding, and [ApiController] answers 400 before this line runs.
                var response = await _service.FuncionariosActivos(Seccional);

                // On success, Resultado is returned under data and the count under totalItems,
                // with no further checks.
                if (response.Estado) return Ok(new { data = response.Resultado, totalItems = response.TotalItems });

                // All three conditions must hold for a 404. For example, Estado false with
                // TotalItems 3 or a non-null Resultado is not treated as empty and falls through
                // to the 400 branch.
                if (response.Estado == false && response.Resultado == null && response.TotalItems == 0) return NotFound(new { result = new { message = "No existe información relacionada." } });

                // Errores is flattened into one comma-separated entry under the key Error. For
                // example, the errors "a" and "b" become "a,b".
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                // ModelState is serialized as errors, so the response carries the Error entry
                // added above and any binding entries that are present.
                return BadRequest(new { result = new { error = true, message = "Error", errors = ModelState } });
            }
            catch (Exception e)
            {
                // The match is an ordinal, case-sensitive substring search on the message, so
                // "datanotfound" does not count. Any other exception becomes a 400 carrying the
                // exception text rather than a 500.
                if (e.Message.Contains("DataNotFound")) return NotFound(new { result = new { message = "No existe información relacionada." } });

                else return BadRequest(new { result = new { error = true, message = e.Message } });
            }
        }

        // http://localhost:5000/api/Sicof/V1/IngresosDePersonal/0101/0125
        [HttpGet("V1/IngresosDePersonal/{FecInic}/{FecFina}")]
        public async Task<ActionResult> IngresosDePersonal(string FecInic, string FecFina)
        {
            try
            {
                // Both range bounds are passed to the service as raw strings. The controller does
                // not check their format or whether FecInic comes before FecFina, so those rules
                // rest with the service.
                var response = await _service.IngresosDePersonal(FecInic, FecFina);

                // This uses the same mapping as FuncionariosActivos, so a client gets an identical
                // response shape from every endpoint.
                if (response.Estado) return Ok(new { data = response.Resultado, totalItems = response.TotalItems });

                if (response.Estado == false && response.Resultado == null && response.TotalItems == 0) return NotFound(new { result = new { message = "No existe información relacionada." } });

                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { result = new { error = true, message = "Error", errors = ModelState } });
            }
            catch (Exception e)
            {
                if (e.Message.Contains("DataNotFound")) return NotFound(new { result = new { message = "No existe información relacionada." } });

                else return BadRequest(new { result = new { error = true, message = e.Message } });
            }
        }

        // http://localhost:5000/api/Sicof/V1/RetirosDePersonal/0101/0125
        [HttpGet("V1/RetirosDePersonal/{FecInic}/{FecFina}")]
        public async Task<ActionResult> RetirosDePersonal(string FecInic, string FecFina)
        {
            try
            {
                // Departures use the same two unchecked string bounds as the hires endpoint, and
                // both segments are required. A URL missing the second segment matches no route
                // and never reaches this action.
                var response = await _service.RetirosDePersonal(FecInic, FecFina);

                if (response.Estado) return Ok(new { data = response.Resultado, totalItems = response.TotalItems });

                if (response.Estado == false && response.Resultado == null && response.TotalItems == 0) return NotFound(new { result = new { message = "No existe información relacionada." } });

                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { result = new { error = true, message = "Error", errors = ModelState } });
            }
            catch (Exception e)
            {
                if (e.Message.Contains("DataNotFound")) return NotFound(new { result = new { message = "No existe información relacionada." } });

                else return BadRequest(new { result = new { error = true, message = e.Message } });
            }
        }

        // http://localhost:5000/api/Sicof/V1/AusentismosDePersonal/0101/0125
        [HttpGet("V1/AusentismosDePersonal/{FecInic}/{FecFina}")]
        public async Task<ActionResult> AusentismosDePersonal(string FecInic, string FecFina)
        {
            try
            {
                // The absence range is forwarded exactly as received. Any string accepted by
                // routing arrives here, including values that are not dates.
                var response = await _service.AusentismosDePersonal(FecInic, FecFina);

                if (response.Estado) return Ok(new { data = response.Resultado, totalItems = response.TotalItems });

                if (response.Estado == false && response.Resultado == null && response.TotalItems == 0) return NotFound(new { result = new { message = "No existe información relacionada." } });

                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { result = new { error = true, message = "Error", errors = ModelState } });
            }
            catch (Exception e)
            {
                if (e.Message.Contains("DataNotFound")) return NotFound(new { result = new { message = "No existe información relacionada." } });

                else return BadRequest(new { result = new { error = true, message = e.Message } });
            }
        }

        // http://localhost:5000/api/Sicof/V1/Cargos/PAR036
        [HttpGet("V1/Cargos/{CodCarg}")]
        public async Task<ActionResult> Cargos(string CodCarg)
        {
            try
            {
                // CodCarg is bound as a string, so alphanumeric codes such as PAR036 and any
                // leading zeros reach the service unchanged.
                var response = await _service.Cargos(CodCarg);

                if (response.Estado) return Ok(new { data = response.Resultado, totalItems = response.TotalItems });

                if (response.Estado == false && response.Resultado == null && response.TotalItems == 0) return NotFound(new { result = new { message = "No existe información relacionada." } });

                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { result = new { error = true, message = "Error", errors = ModelState } });
            }
            catch (Exception e)
            {
                if (e.Message.Contains("DataNotFound")) return NotFound(new { result = new { message = "No existe información relacionada." } });

                else return BadRequest(new { result = new { error = true, message = e.Message } });
            }
        }

        // http://localhost:5000/api/Sicof/V1/ConceptosDeAusentismos/PAR036
        [HttpGet("V1/ConceptosDeAusentismos/{CodConc}")]
        public async Task<ActionResult> ConceptosDeAusentismos(string CodConc)
        {
            try
            {
                // The concept code is kept as a string for the same reason as the position code,
                // and is passed through without trimming or case changes.
                var response = await _service.ConceptosDeAusentismos(CodConc);

                if (response.Estado) return Ok(new { data = response.Resultado, totalItems = response.TotalItems });

                if (response.Estado == false && response.Resultado == null && response.TotalItems == 0) return NotFound(new { result = new { message = "No existe información relacionada." } });

                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { result = new { error = true, message = "Error", errors = ModelState } });
            }
            catch (Exception e)
            {
                if (e.Message.Contains("DataNotFound")) return NotFound(new { result = new { message = "No existe información relacionada." } });

                else return BadRequest(new { result = new { error = true, message = e.Message } });
            }
        }

        // http://localhost:5000/api/Sicof/V1/Despachos/16
        [HttpGet("V1/Despachos/{CodDesp}")]
        public async Task<ActionResult> Despachos(string CodDesp)
        {
            try
            {
                // CodDesp is a string even though the example value is numeric, so "016" and "16"
                // reach the service as different values.
                var response = await _service.Despachos(CodDesp);

                if (response.Estado) return Ok(new { data = response.Resultado, totalItems = response.TotalItems });

                if (response.Estado == false && response.Resultado == null && response.TotalItems == 0) return NotFound(new { result = new { message = "No existe información relacionada." } });

                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { result = new { error = true, message = "Error", errors = ModelState } });
            }
            catch (Exception e)
            {
                if (e.Message.Contains("DataNotFound")) return NotFound(new { result = new { message = "No existe información relacionada." } });

                else return BadRequest(new { result = new { error = true, message = e.Message } });
            }
        }

        // http://localhost:5000/api/Sicof/V1/UnidadEjecutora/106013
        [HttpGet("V1/UnidadEjecutora/{CodCcos}")]
        public async Task<ActionResult> UnidadEjecutora(int CodCcos)
        {
            try
            {
                // CodCcos is bound as an int, so leading zeros are lost. For example, 0106013
                // arrives here as 106013, and a negative value such as -5 binds without error.
                var response = await _service.UnidadEjecutora(CodCcos);

                if (response.Estado) return Ok(new { data = response.Resultado, totalItems = response.TotalItems });

                if (response.Estado == false && response.Resultado == null && response.TotalItems == 0) return NotFound(new { result = new { message = "No existe información relacionada." } });

                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { result = new { error = true, message = "Error", errors = ModelState } });
            }
            catch (Exception e)
            {
                if (e.Message.Contains("DataNotFound")) return NotFound(new { result = new { message = "No existe información relacionada." } });

                else return BadRequest(new { result = new { error = true, message = e.Message } });
            }
        }

        // http://localhost:5000/api/Sicof/V1/Seccionales/1
        [HttpGet("V1/Seccionales/{CodNive}")]
        public async Task<ActionResult> Seccionales(int CodNive)
        {
            try
            {
                // CodNive is also an int. A zero or negative level is not rejected here and goes
                // straight to the service.
                var response = await _service.Seccionales(CodNive);

                if (response.Estado) return Ok(new { data = response.Resultado, totalItems = response.TotalItems });

                // An empty lookup for a level yields the same 404 body as every other endpoint, so
                // clients cannot tell from the body which query found nothing.
                if (response.Estado == false && response.Resultado == null && response.TotalItems == 0) return NotFound(new { result = new { message = "No existe información relacionada." } });

                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { result = new { error = true, message = "Error", errors = ModelState } });
            }
            catch (Exception e)
            {
                // This is the same exception mapping used throughout, so a failure inside the
                // service never escapes as an unhandled error from this action.
                if (e.Message.Contains("DataNotFound")) return NotFound(new { result = new { message = "No existe información relacionada." } });

                else return BadRequest(new { result = new { error = true, message = e.Message } });
            }
        }
    }
}
