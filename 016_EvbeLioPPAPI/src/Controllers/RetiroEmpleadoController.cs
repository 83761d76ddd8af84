/*
 * ASP.NET Core API controller, requiring a Bearer token, that queries employee retirement records
 * and confirms an employee's retirement through the injected service. The GET action checks the
 * filter, turns text dates into DateTime with FormatoFecha, calls the service and maps its result
 * to an HTTP status. The PUT action parses two dd/MM/yyyy dates, builds a Vinculacion_TPP entity
 * and passes it to the service. Both actions return 200 when Estado is true and 404 when Estado is
 * false with a null Resultado and zero TotalItems. Any other outcome returns 400 with the service
 * errors in ModelState.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Modelo;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class RetiroEmpleadoController : ControllerBase
    {
        /// <summary>
        /// Every data read and update in this controller goes through this injected service.
        /// </summary>
        private readonly IRetiroEmpleadoSe _service;
        public RetiroEmpleadoController(IRetiroEmpleadoSe service)
        {
            _service = service;
        }

        #region Api Get Información

        [HttpGet("V1/Obtener")]
        public async Task<ActionResult> Obtener([FromQuery] EmpleadoReritoFltModel Empleado)
        {
            try
            {
                // Se valida que para obtener la información se ingrese el código del empleado o un rango de fechas.
                if (!Empleado.CodEmpleado.HasValue && (string.IsNullOrEmpty(Empleado.FechaInicio) || string.IsNullOrEmpty(Empleado.FechaFin)))
                    return NotFound(new
                    {
                        Error = new
                        {
                            Mensaje = "Debe ingresar CodEmpleado o un rango de fechas (Fecha Inicio y Fecha Fin en formato dd/MM/yyyy (ej: 26/06/2025))."
                        }
                    });

                // An empty date becomes null, so a request with only CodEmpleado passes null dates
                // to the service. A badly formatted date throws, and the catch below turns that
                // into a 400 carrying the format message, e.g. "2025-06-26" fails while
                // "26/06/2025" parses.
                DateTime? fechaInicio = FormatoFecha(Empleado.FechaInicio);
                DateTime? fechaFin = FormatoFecha(Empleado.FechaFin);
                var response = await _service.Obtener(Empleado.CodEmpleado, fechaInicio, fechaFin); 

                if (response.Estado)
                    return Ok(new
                    {
                        Result = response.Resultado,
                        response.TotalItems
                    });
                else if (!response.Estado && response.Resultado == null && response.TotalItems == 0)
                    return NotFound(new { Error = new { Mensaje = "No existe información relacionada." } });

                // All service errors are joined with commas into one ModelState entry under the
                // key "Error".
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = new { HayError = true, Mensaje = "Error", Detalle = ModelState } });
            }
            catch (Exception e)
            {
                // Any exception whose message contains "DataNotFound" becomes a 404. Every other
                // exception, including the date format error, becomes a 400 with its message.
                if (e.Message.Contains("DataNotFound"))
                    return NotFound(new { Error = new { Mensaje = "No existe información relacionada." } });

                return BadRequest(new { Error = new { HayError = true, Mensaje = e.Message } });

            }

        }

        #endregion Api Get Información

        #region Api Put Actualizar

        [HttpPut("V1/Actualizar")]
        public async Task<ActionResult> Actualizar([FromBody] RetiroEmpleadoFltModel param)
        {
            if (param != null)
            {

                // ParseExact with the invariant culture accepts only the exact dd/MM/yyyy form,
                // and unlike FormatoFecha it does not URL-unescape the text first.
                var FechaIngreso = Convert.ToDateTime(DateTime.ParseExact(param.FECHAINGRESOEMPRESA, "dd/MM/yyyy", CultureInfo.InvariantCulture));
                var RetiroFecha = Convert.ToDateTime(DateTime.ParseExact(param.RETIROFECHA, "dd/MM/yyyy", CultureInfo.InvariantCulture));

                // RETIROCONFIRMADO "S" and CODVINCULACIONESTADO 1 are fixed here and do not come
                // from the request.
                var entidad = await _service.Actualizar(new Vinculacion_TPP()
                {
                    CODEMPLEADO = param.CODEMPLEADO,
                    FECHAINGRESOEMPRESA = FechaIngreso,
                    CODCAUSARETIRO = param.CODCAUSARETIRO,
                    RETIROFECHA = RetiroFecha,
                    RETIROCONFIRMADO = "S",
                    CODVINCULACIONESTADO = 1
                });

                // This uses the same status mapping as Obtener, except that the 404 body has an
                // empty message.
                if (entidad.Estado)
                    return Ok(new { Error = new { HayError = false, Mensaje = "" } });
                else if (!entidad.Estado && entidad.Resultado == null && entidad.TotalItems == 0)
                    return NotFound(new { Error = new { HayError = true, Mensaje = "" } });

                ModelState.AddModelError("Error", string.Join(",", entidad.Errores));
                return BadRequest(new { Error = new { HayError = true, Mensaje = "Error", Detalle = ModelState } });
            }

            // This point is reached only when the body is bound as null.
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = new { HayError = true, Mensaje = "Error", Detalle = ModelState } });
        }

        #endregion Api Put Actualizar

        #region Función para convertir el texto a fecha (DateTime)

        /// <summary>
        /// Percent-encoded input is unescaped before parsing, so "26%2F06%2F2025" is read as 26
        /// June 2025. Null, empty or whitespace text yields null rather than an error.
        /// </summary>
        private DateTime? FormatoFecha(string fecha)
        {
            //Se válida que la fecha llegue nula o vacía
            if(string.IsNullOrEmpty(fecha) || string.IsNullOrWhiteSpace(fecha))
                return null;
            
            //Se válida que la fecha ingresada cumpla con el formato dd/MM/yyyy
            if (!DateTime.TryParseExact
            (
                Uri.UnescapeDataString(fecha),
                "dd/MM/yyyy",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out var fechaConvertida
            ))
            {
                // The client sees this message, because the catch in Obtener returns it in the 400
                // body.
                throw new Exception("La fecha debe tener el formato dd/MM/yyyy (ej: 26/06/2025)");
            }

            return fechaConvertida;
        }

        #endregion Función para convertir el texto a fecha (DateTime)
    }
}
