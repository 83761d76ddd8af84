/*
 * Exposes one bearer-protected GET endpoint. It parses two dd/MM/yyyy query dates, passes them
 * with an entity range to the injected service, and turns the service response into an HTTP
 * result. Success returns 200 with Data and TotalItems, a failure returns 400, and a thrown
 * exception returns 404 or 400 depending on its message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Interfaces.ServiciosEntidad;
using EvbeLio.PP.Recursos;
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class SistemaMaestroController : ControllerBase
    {
        private readonly IDocentesDirectivosDocentesInactivosSe _service;

        public SistemaMaestroController
            (IDocentesDirectivosDocentesInactivosSe service)
        {
            _service = service;
        }

        [HttpGet("V1/DocentesRetirados")]
        public async Task<ActionResult> DocentesDirectivosDocentesInactivos([FromQuery] ParamsFltModel param)
        {
            try
            {
                // Both dates are parsed before the service call, so a malformed date throws here,
                // never reaches the service, and ends as a 400 carrying the format message.
                var fechaInicio = FormatoFecha(param.FechaInicio);
                var fechaFin = FormatoFecha(param.FechaFin);

                IResponseService? response = await _service.ObtenerDocentesInactivos(param.EntidadInicial, param.EntidadFinal, fechaInicio, fechaFin);

                if (response.Estado)

                    return Ok(new
                    {
                        Data = response.Resultado,
                        TotalItems = response.TotalItems
                    });
                // A failure with no result and zero items is returned unchanged. Any other failure
                // has its Errores joined into ModelState, so ["a","b"] becomes "a,b" under the key
                // "Error".
                if (!response.Estado && response.Resultado == null && response.TotalItems == 0)
                    return BadRequest(response);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, messsage = "Error", ModelState });
                }
            }
            catch (Exception ex)
            {
                // Only exceptions whose message contains "DataNotFound" become 404; every other
                // exception, including the date-format one, becomes 400.
                if (ex.Message.Contains("DataNotFound"))
                    return NotFound(new { Message = "No existe información relacionada." });
                else
                    return BadRequest(new { error = true, messsage = ex.Message });
            }
        }

        /// <summary>
        /// The value is URL-decoded first, so "26%2F06%2F2025" parses as 26/06/2025. The exact
        /// pattern needs two-digit day and month, so "6/6/2025" is rejected.
        /// </summary>
        private DateTime FormatoFecha(string fecha)
        {
            if (!DateTime.TryParseExact(
                   Uri.UnescapeDataString(fecha),
                   "dd/MM/yyyy",
                   CultureInfo.InvariantCulture,
                   DateTimeStyles.None,
                   out DateTime fechaInicio
               ))
            {
                throw new Exception
                    ("La fecha debe tener el formato dd/MM/yyyy (ej: 26/06/2025)");
            }
            return fechaInicio;
        }
    }
}
