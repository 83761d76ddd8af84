/*
 * Exposes cost-center lookup, date-range listing, insert, update and delete over HTTP behind
 * Bearer authentication, handing each operation to the injected ICentroCostoSe service. Every
 * action reads the service's response envelope (Estado, Resultado, TotalItems, Errores) in a fixed
 * order: success gives 200, a null result with a zero count gives 404, and anything else gives 400
 * with the errors placed in ModelState. Only the two read actions wrap the service call in
 * try/catch. Insert, update and delete let service exceptions propagate out of the controller.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Recursos;
using System;
using System.Linq;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to "CentroCosto", so for example Obtener is reached at
    /// api/CentroCosto/V1/Obtener/{codigo}.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class CentroCostoController : ControllerBase
    {
        /// <summary>
        /// The service is the controller's only state and is supplied through the constructor by
        /// dependency injection.
        /// </summary>
        private readonly ICentroCostoSe _service;

        public CentroCostoController(ICentroCostoSe service)
        {
            _service = service;
        }


        /// <summary>
        /// Get a CentroCosto by unique identifier
        /// </summary>
        /// <param name="codigo">unique identifier</param>
        /// <returns>Data associated with a id.</returns>
        [HttpGet("V1/Obtener/{codigo}")]
        public async Task<ActionResult> Obtener(string codigo)
        {
            try
            {
                var response = await _service.Obtener(codigo);
                // Estado is tested first, so a successful response returns 200 with whatever
                // TotalItems the service reported, even if that is zero.
                if (response.Estado) return Ok(new { Resultado = response.Resultado, TotalItems = response.TotalItems });
                // Both conditions must hold. A failed response with a non-null result or a
                // non-zero count falls through to the 400 branch.
                if (response.Resultado == null && response.TotalItems == 0) return NotFound(new { Respuesta = new { Informacion = "No existe información relacionada." } });
                // All service errors are merged into one ModelState entry keyed "Error". For
                // example, errors "a" and "b" become "a,b".
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalles = ModelState } });
            }
            catch (Exception e)
            {
                // Matching is by substring of the exception message, so any exception whose text
                // contains "DataNotFound" becomes 404. All other exceptions return 400 carrying
                // the raw message.
                if (e.Message.Contains("DataNotFound")) return NotFound(new { Respuesta = new { Informacion = "No existe información relacionada." } });
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = e.Message } });
            }
        }

        /// <summary>
        /// Get a list of CentroCosto in a range of dates.
        /// </summary>
        /// <returns>data associated with business entity.</returns>
        [HttpGet("V1/ObtenerPorFechas")]
        public async Task<ActionResult> ObtenerPorFechas([FromQuery]FechasModel param)
        {
            DateTime FechaInicioAux;
            DateTime FechaFinAux;

            try
            {
                // Both dates must match "dd/MM/yyyy" exactly, with two-digit day and month and a
                // four-digit year. A value such as "5/3/..." fails, and so does a missing
                // parameter.
                FechaInicioAux = DateTime.ParseExact(param.FechaInicio, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                FechaFinAux = DateTime.ParseExact(param.FechaFin, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                // Any parse failure on either date ends the request here with 400 and the
                // exception message. The order of start and end is not checked before the service
                // is called.
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = e.Message, Detalles = ModelState } });
            }

            try
            {
                var response = await _service.ObtenerFechas(FechaInicioAux, FechaFinAux);
                if (response.Estado) return Ok(new { Resultado = response.Resultado, TotalItems = response.TotalItems });
                if (response.Resultado == null && response.TotalItems == 0) return NotFound(new { Respuesta = new { Informacion = "No existe información relacionada." } });
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalles = ModelState } });
            }
            catch (Exception e)
            {
                if (e.Message.Contains("DataNotFound")) return NotFound(new { Respuesta = new { Informacion = "No existe información relacionada." } });
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = e.Message } });
            }
        }

        /// <summary>
        /// Insert a new CentroCosto.
        /// </summary>
        /// <returns>BusinessEntity.</returns>
        [HttpPost("V1/Insertar")]
        public async Task<ActionResult> Insertar([FromBody]CentroCostoModel param)
        {
            // Since the parameter is declared as CentroCostoModel, this test is false only when
            // the bound body is null.
            if (param is CentroCostoModel)
            {
                var response = await _service.Insertar(param);
                // Resultado is cast to object so the anonymous response can carry whatever type
                // the service returned.
                if (response.Estado) return Ok(new { Respuesta = new { Error = false, Resultado = (object)response.Resultado } });
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalles = ModelState } });
            }

            // A null body is reported under the separate "InvalidModel" key, not "Error".
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalles = ModelState } });
        }

        /// <summary>
        /// Update an existing CentroCosto.
        /// </summary>
        /// <returns>Boolean.</returns>
        [HttpPut("V1/Actualizar")]
        public async Task<ActionResult> Actualizar([FromBody]CentroCostoModel param)
        {
            if (param is CentroCostoModel)
            {
                var response = await _service.Actualizar(param);
                // A successful update returns only a confirmation message, not the updated record.
                if (response.Estado) return Ok(new { Respuesta = new { Error = false, Mensaje = "Registro modificado" } });
                // This uses the same not-found rule as the read actions, but there is no
                // "DataNotFound" exception mapping here.
                if (response.Resultado == null && response.TotalItems == 0) return NotFound(new { Respuesta = new { Error = true, Mensaje = "No existe información relacionada." } });
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalles = ModelState } });
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalles = ModelState } });
        }

        /// <summary>
        /// Delete a CentroCosto by unique identifier. 
        /// </summary>
        /// <param name="codigo">unique identifier</param>
        /// <returns>Boolean.</returns>
        [HttpDelete("V1/Borrar/{codigo}")]
        public async Task<ActionResult> Borrar(string codigo)
        {
            // No try/catch surrounds this call, so an exception from the service is not turned
            // into a JSON error body.
            var response = await _service.Borrar(codigo);
            if (response.Estado) return Ok(new { Respuesta = new { Error = false, Mensaje = "Registro eliminado" } });
            if (response.Resultado == null && response.TotalItems == 0) return NotFound(new { Respuesta = new { Error = true, Mensaje = "No existe información relacionada." } });
            // On failure TotalItems doubles as a reason code: 0 means the record does not exist,
            // -1 means it is tied to a link, and -2 means other related data blocks deletion. All
            // three return 404, and any other count falls through to 400.
            if (response.Resultado == null && response.TotalItems == -1) return NotFound(new { Respuesta = new { Error = true, Mensaje = "Centro de costo asociado a vinculacion. No es posible eliminar registro." } });
            if (response.Resultado == null && response.TotalItems == -2) return NotFound(new { Respuesta = new { Error = true, Mensaje = "Datos relacionados. No es posible eliminar registro." } });
            ModelState.AddModelError("Error", string.Join(",", response.Errores));
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalles = ModelState } });
        }
    }
}
