/*
 * Exposes employee fund records over two Bearer-protected endpoints that both hand work to the
 * injected service and turn its reply into HTTP results. The GET converts text dates into a
 * DateTime range before querying, and the POST converts them into an entity before inserting. Each
 * service reply carries Estado for success, Resultado for the data and Errores for the failure
 * messages.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class FondoEmpleadoController : ControllerBase
    {
        private readonly IFondoEmpleadoSe _service;

        public FondoEmpleadoController(IFondoEmpleadoSe service)
        {
            _service = service;
        }

        /// <summary>
        /// Retorna los Fondos por empleado.
        /// </summary>
        /// <param name="param">Parametro de busqueda.</param>
        /// <returns>ActionResult</returns>
        [HttpGet("V1/Obtener")]
        public async Task<ActionResult> Obtener([FromQuery] FondoEmpleadoFltModel param)
        {
            // Dates must arrive day first as dd/MM/yyyy, so "05/03/2024" is read as the fifth of
            // March. This parsing runs before the try block, so a null or badly formatted date
            // throws here and never reaches the NotFound or BadRequest handling below.
            DateTime FechaInicioAux = Convert.ToDateTime(DateTime.ParseExact(param.FechaInicio, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            DateTime FechaFinAux = Convert.ToDateTime(DateTime.ParseExact(param.FechaFin, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            try
            {
                var response = await _service.ObtenerDatos(param.EmpleadoInicial, param.EmpleadoFinal, param.NovedadTipo, FechaInicioAux, FechaFinAux);
                // When Estado is false, the service's Errores list is returned as-is in a 400 body
                // instead of the result.
                if (!response.Estado)
                    return BadRequest(new { Respuesta = new { Error = true, Message = response.Errores } });
                return Ok(response.Resultado);
            }
            catch (Exception e)
            {
                // Upper-casing makes the text match case-insensitive. Any exception message
                // containing "no existe" or "not found" becomes a 404 with a fixed message, and
                // every other exception becomes a 400 carrying the raw message.
                var msjError = e.Message.ToUpper();
                if (msjError.Contains("NO EXISTE") || msjError.Contains("NOT FOUND"))
                {
                    return NotFound(new { Respuesta = new { Error = "No existe información relacionada." } });
                }
                return BadRequest(new { Respuesta = new { Error = true, Message = e.Message } });
            }
        }

        /// <summary>
        /// Inserta los Fondos por empleado.
        /// </summary>
        /// <param name="param">Parametro de busqueda.</param>
        /// <returns>ActionResult</returns>
        [HttpPost("V1/Insertar")]
        public async Task<ActionResult> Insertar([FromBody] FondoEmpleadoModel param)
        {
            // Both dates use the same dd/MM/yyyy rule. There is no try block in this method, so
            // parse or service exceptions propagate out of the action.
            DateTime FechaAfiAux = Convert.ToDateTime(DateTime.ParseExact(param.FechaAfiliacion, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            DateTime FechaEfeAux = Convert.ToDateTime(DateTime.ParseExact(param.FechaEfectiva, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            var response = await _service.Insertar(new FondoPorEmpleado_TPP
            {
                CODEMPLEADO = param.CodEmpleado,
                CODFONDO = param.CodFondo,
                CODFONDOTIPO = param.CodFondoTipo,
                FECHAAFILIACION = FechaAfiAux,
                FECHAEFECTIVA = FechaEfeAux,
                NOVEDADTIPO = param.NovedadTipo
            });
            if (response.Estado)
            {
               // The cast to object lets any result type fill the Message property of the
               // anonymous response.
               return Ok(new { Respuesta = new { Error = false, Message = (object)response.Resultado } });
            }
            else
            {
                // All service errors are joined with commas under the single "Error" key, and
                // ModelState is then serialized into the 400 body.
                ModelState.AddModelError("Error", String.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Message = "Error", ModelState } });
            }
        }        
    }
}
