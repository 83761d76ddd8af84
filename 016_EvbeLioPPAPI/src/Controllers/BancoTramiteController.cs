/*
 * Exposes an authorized POST endpoint that inserts a procedure for the caller's company. It takes
 * the company code from the token's CodEmpresa claim and returns the service's result with 200, or
 * its joined errors with 400.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.API.Models;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class BancoTramiteController : ControllerBase
    {
        private readonly IBancoTramiteSe _service;

        public BancoTramiteController(IBancoTramiteSe service)
        {

            _service = service;
        }

        [HttpPost("V1/InsertarTramite")]
        public async Task<ActionResult> InsertarTramite([FromBody] TramiteRequest param)
        {

            var principal = HttpContext.User;
            // Without a CodEmpresa claim the company defaults to 1; if several exist, the first
            // one is used.
            string codEmpresa = "1";
            if (principal.Claims.Any(c => c.Type == "CodEmpresa"))
                codEmpresa = principal.Claims.First(c => c.Type == "CodEmpresa").Value;

            // Convert.ToDecimal parses the claim with the current culture; a non-numeric value
            // throws, and no handler here turns it into a response.
            var response = await _service.InsertarTramite(param.CodTramite, Convert.ToDecimal(codEmpresa));
            if (response.Estado)
                return Ok(new
                {
                    response.Resultado,
                    response.TotalItems
                });
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

    }
}
