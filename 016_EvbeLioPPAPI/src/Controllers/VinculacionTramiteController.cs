/*
 * Exposes one bearer-protected endpoint. It reads CodTramite from the JSON request body and passes
 * it to the injected service. Success returns 200 with Data and TotalItems; otherwise it returns
 * 400 with Errores joined into ModelState.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore.Diagnostics;
using EvbeLio.PP.API.Models;
using EvbeLio.PP.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class VinculacionTramiteController : ControllerBase
    {
        private readonly IVinculacionTramiteSe _service;

        public VinculacionTramiteController
            (IVinculacionTramiteSe service)
        {
            _service = service;
        }

        /// <summary>
        /// The request model is bound from the body, and CodTramite is its only field read.
        /// </summary>
        [HttpGet("V1/InsertarTramite")]
        public async Task<ActionResult> InsertarTramite([FromBody] TramiteRequest param)
        {
           // There is no try/catch here, so an exception from the service is not turned into a 400
           // by this method.
           IResponseService? response = await _service.InsertarTramite(param.CodTramite);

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
    }
}
