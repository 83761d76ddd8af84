/*
 * Exposes an authorized GET endpoint that reads start and end dates as dd/MM/yyyy text from the
 * query and parses both with FormatoFecha. It passes them to the service's AusentismoDePersonal
 * and turns Estado, Resultado, TotalItems and Errores into a 200, 404 or 400 response. Any
 * exception, including a bad date, is caught and mapped by its message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.API.Models;
using EvbeLio.PP.Interfaces.ServiciosEntidad;
using EvbeLio.PP.Negocio.ServiciosEntidad;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class AusentismoDePersonalController : ControllerBase
    {
        private readonly IPlantaActivaSe _service;

        public AusentismoDePersonalController(IPlantaActivaSe service)
        {
            _service = service;
        }

        [HttpGet("V1/AusentismosDePersonal")]
        public async Task<ActionResult> AusentismosDePersonal([FromQuery] PlantaActivaFechasReq param)
        {
            try
            {
                DateTime fechaIni = FormatoFecha(param.FechaInicio);
                DateTime fechaFin = FormatoFecha(param.FechaFin);

                var response = await _service.AusentismoDePersonal(fechaIni, fechaFin);

                if (response.Estado)
                    return Ok(new
                    {
                        response.Resultado,
                        response.TotalItems
                    });
                else if (!response.Estado && response.Resultado == null && response.TotalItems == 0)
                    return NotFound(new { Mensaje = "No existe información relacionada." });
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            catch (Exception ex)
            {
                // A date that fails to parse lands here and returns 400 with its format message;
                // only messages containing DataNotFound become 404.
                if (ex.Message.Contains("DataNotFound"))
                    return NotFound(new { Mensaje = "No existe información relacionada." });
                return BadRequest(new { error = true, Mensaje = ex.Message });
            }
        }

        #region Privados
        private DateTime FormatoFecha(string fecha)
        {
            const string formato = "dd/MM/yyyy";
            // The text is unescaped first, so 26%2F06%2F2025 becomes 26/06/2025; exact matching
            // with the invariant culture rejects 26/6/2025 or 2025-06-26.
            if (!DateTime.TryParseExact(Uri.UnescapeDataString(fecha), formato, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsed))
            {
                throw new Exception($"La fecha debe tener el formato {formato} (ej: 26/06/2025)");
            }
            return parsed;
        }

        #endregion
    }
}
