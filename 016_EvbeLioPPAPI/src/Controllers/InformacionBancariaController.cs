/*
 * Exposes bearer-authenticated endpoints that query and insert bank information records through
 * the injected service. Each action turns dd/MM/yyyy text into DateTime and calls the service. It
 * then maps the response's Estado, Resultado and Errores onto Ok or BadRequest.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using EvbeLio.PP.API.Models;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;

namespace EvbeLio.PP.API.Controllers {
    /// <summary>
    /// The [controller] token becomes the class name without its Controller suffix, so these routes
    /// sit under api/InformacionBancaria.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class InformacionBancariaController : ControllerBase {
        private readonly IInformacionBancariaSe _service;

        public InformacionBancariaController(IInformacionBancariaSe service) {
            _service = service;
        }

        [HttpGet("V1/Obtener")]
        public async Task<ActionResult> Obtener([FromQuery] InformacionBancariaFltModel param) {
            
            // ParseExact with the invariant culture accepts only two-digit day and month and a
            // four-digit year, and Convert.ToDateTime returns the parsed value unchanged. Both
            // parses run before the try block, so a format error here is not handled by the catch
            // below.
            DateTime FechaInicioAux = Convert.ToDateTime(DateTime.ParseExact(param.FechaInicio, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            DateTime FechaFinAux = Convert.ToDateTime(DateTime.ParseExact(param.FechaFin, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            try {
                var response = await _service.ObtenerDatos(param.EmpleadoInicial, param.EmpleadoFinal, FechaInicioAux, FechaFinAux);
                if (!response.Estado)
                    return BadRequest(new { Error = true, Message = response.Errores });

                return Ok(response.Resultado);
            } catch (Exception e) {
                // Upper-casing makes the check case-insensitive. A message containing no existe or
                // not found becomes 404, and any other exception becomes 400 with its original
                // message.
                string msjError = e.Message.ToUpper();
                if (msjError.Contains("NO EXISTE") || msjError.Contains("NOT FOUND"))
                    return NotFound(new { Menssage = "No existe información relacionada." });
                return BadRequest(new { Error = true, Message = e.Message });
            }
        }


        [HttpPost("V1/Insertar")]
        public async Task<ActionResult> Insertar([FromBody] InformacionBancariaModel param) {
            DateTime FechaIniAux = Convert.ToDateTime(DateTime.ParseExact(param.fechaIni, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));

            // Request fields are copied onto the entity as received; only the start date is
            // converted from text.
            var entidad = new InformacionBancaria_TPP {
                CODEMPLEADO = param.CodEmpleado,
                CODBANCO = param.codBanco,
                CODCIUDAD = param.codCiudad,
                NUMCUENTA = param.numCuenta,
                FECHAINI = FechaIniAux,
                CODCUENTATIPO = param.codCuentaTipo,
                CUENTANOMINA = param.cuentaNomina
            };

            var response = await _service.Insertar(entidad);

            if (response.Estado) {
                return Ok(new { Error = false, Message = response.Resultado });
            } else {
                // All service errors are joined with commas into one ModelState entry under the
                // key Error, and the whole ModelState is sent back in the body.
                this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", Errors = this.ModelState });
            }
        }
    }
       
    
}
