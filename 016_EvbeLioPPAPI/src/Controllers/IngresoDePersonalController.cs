/*
 * Serves a bearer-authenticated endpoint that lists personnel entries between two dates through
 * IPlantaActivaSe. Both dates arrive as URL-escaped dd/MM/yyyy text and are parsed by
 * FormatoFecha. The service response then becomes 200 with the data and a __count total, 404 when
 * there is no data, or 400 with the errors.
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
    public class IngresoDePersonalController : ControllerBase {
        private readonly IPlantaActivaSe _service;

        public IngresoDePersonalController(IPlantaActivaSe service) {
            _service = service;
        }

        [HttpGet("V1/IngresoPersonal")]
        public async Task<ActionResult> IngresosPersonal([FromQuery] PlantaActivaFechasReq param) {
            
            try {
                DateTime fechaIni = FormatoFecha(param.FechaInicio);
                DateTime fechaFin = FormatoFecha(param.FechaFin);
                // The end date keeps its day but takes the current time of day. For a request made
                // at 14:30, the upper bound becomes that day at 14:30.
                fechaFin = fechaFin.Date + DateTime.Now.TimeOfDay;

                var response = await _service.IngresosDePersonal(fechaIni, fechaFin);
                // A failed response with a null result and a zero total counts as no data and
                // returns 404. Any other failure returns 400 with the service errors.
                if (response.Estado) {
                    return Ok(new { Data = response.Resultado, 
                                    __count = response.TotalItems });
                }else if (!response.Estado && response.Resultado == null

                    && response.TotalItems == 0) // NO EXISTE INFO
                {

                    return NotFound(new { Menssage = "No existe información relacionada." });
                }
                else {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, Message = "Error", Errors = this.ModelState });
                }
            }
                catch (Exception e) {                
    
                    // Messages containing DataNotFound map to 404. Format errors thrown by
                    // FormatoFecha, and any other exception, return 400 with their message.
                    if (e.Message.Contains("DataNotFound"))
                        return NotFound(new { Menssage = "No existe información relacionada." });

                    return BadRequest(new { Error = true, Message = e.Message });
            }
        }

        /// <summary>
        /// Unescapes the text first, so %2F becomes a slash, then parses it strictly as dd/MM/yyyy.
        /// A mismatch throws a plain Exception with a format hint, which the caller's catch turns
        /// into 400.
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
