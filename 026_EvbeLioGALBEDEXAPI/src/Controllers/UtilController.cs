/*
 * Exposes two authorized endpoints under api/Util that call an injected IUtilService. A true
 * Estado becomes 200 with Resultado. Otherwise the result becomes 400, with the service's Errores
 * joined by commas into a ModelState entry.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using System;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class UtilController : Controller
    {
        private readonly IUtilService _utilService;

        public UtilController(IUtilService utilService)
        {
            _utilService = utilService;
        }

        /// <summary>
        /// Takes no input; this POST only triggers the service's Validar call and reports its
        /// outcome.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> Validar()
        {
            var response = await _utilService.Validar();
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { error = true, Error = "Error", message = ModelState }); // Error en la solicitud
            }
        }

        /// <summary>
        /// A GET that reads email from the query string, as in ?email=value, and hands it straight
        /// to the service with no model check beforehand.
        /// </summary>
        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> EnviarCorreo([FromQuery] string email)
        {
            var response = await _utilService.EnviarCorreo(email);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { error = true, Error = "Error", message = ModelState }); // Error en la solicitud
            }
        }
    }
}
