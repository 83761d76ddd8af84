/*
 * Serves a bearer-authenticated endpoint that returns staff working on a cutoff date through
 * IPlantaActivaSe, passing the Dependencia and CentroCosto filters along. The cutoff date is
 * parsed by FormatoFecha. The response then becomes 200 with data and __count, 404 for no data, or
 * 400 with the errors.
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
using EvbeLio.PP.Interfaces.ServiciosEntidad;

namespace EvbeLio.PP.API.Controllers {
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class PlantaActivaController : ControllerBase {
        private readonly IPlantaActivaSe _service;

        public PlantaActivaController(IPlantaActivaSe service) {
            _service = service;
        }

        [HttpGet("V1/FuncionariosActivos")]
        // Funcionarios que se encuentran trabajando en una fecha de corte
        public async Task<ActionResult> FuncionariosActivos([FromQuery] PlantaActivaReq param) {


            try {
                // Only the cutoff date is parsed; the two filters reach the service as received.
                // No time of day is added, so the cutoff stays at midnight.
                DateTime fechaEmpresa = FormatoFecha(param.FechaCorte);

                var response = await _service.FuncionariosActivos(fechaEmpresa, param.Dependencia, param.CentroCosto);
                if (response.Estado) {
                    return Ok(new {
                        Data = response.Resultado,
                        __count = response.TotalItems
                    });
                } else if (!response.Estado && response.Resultado == null

                    && response.TotalItems == 0) // NO EXISTE INFO
                  {
                    // Reached when the service fails with a null result and a zero total, which is
                    // treated as missing data rather than as an error.
                    return NotFound(new { Menssage = "No existe información relacionada." });
                } else {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, Message = "Error", Errors = this.ModelState });
                }
            } catch (Exception e) {

                // A DataNotFound message maps to 404. The format exception from FormatoFecha, or
                // any other exception, returns 400 with its message.
                if (e.Message.Contains("DataNotFound"))
                    return NotFound(new { Menssage = "No existe información relacionada." });

                return BadRequest(new { Error = true, Message = e.Message });
            }
        }

        /// <summary>
        /// Percent-escapes are decoded before the strict dd/MM/yyyy invariant parse. A null value
        /// makes UnescapeDataString throw, and that also ends as 400 in the caller's catch.
        /// </summary>
        private DateTime FormatoFecha(string fecha) {
            string fechaCadena = Uri.UnescapeDataString(fecha);

            if (!DateTime.TryParseExact(
                fechaCadena,
                "dd/MM/yyyy",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None,
                out DateTime fechaFormateada)) {
                throw new Exception("La fecha debe tener el formato dd/MM/yyyy (ej: 26/06/2025)");
            }

            return fechaFormateada;
        }
    }
}
