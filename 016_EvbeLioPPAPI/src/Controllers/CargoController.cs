/*
 * Exposes Bearer-authenticated HTTP endpoints that list, fetch, insert, update and delete cargo
 * records by delegating each request to the injected ICargoSe service. Each action awaits one
 * service call and then turns the returned response into an HTTP result: Estado true means
 * success, and otherwise the Errores list is joined with commas and returned in a 400 body built
 * from ModelState. Get, update and delete also return 404 when the failed response has a null
 * Resultado and zero TotalItems.
 */
using Mapster;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using System;
using System.Threading.Tasks;


namespace EvbeLio.PP.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to "api/Cargo", so the list action answers at
    /// api/Cargo/V1/ListarRegistros, and the Bearer scheme applies to every action.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class CargoController : ControllerBase
    {
        private readonly ICargoSe _service;
        public CargoController(ICargoSe service)
        {
            _service = service;
        }
        /// <summary>
        /// Métodos GET
        /// </summary>       

        [HttpGet("V1/ListarRegistros")]
        public async Task<ActionResult> ListarRegistros([FromQuery] CargoFltModel param)
        {
            // The filter fields are passed by position, so their order must match the parameter
            // order of the service's ListarRegistros.
            var response = await _service.ListarRegistros(param.Cargo, param.FechaCreacion, param.CargoNivel, param.Grado, param.Activo, param.CargoClase, param.CargoTipo, param.CodCargoOficial, param.CargoEstandar);

            // TotalRows carries the service's TotalItems so the caller gets the row count
            // alongside the data.
            if (response.Estado)
                return Ok(new { Data = response.Resultado, TotalRows = response.TotalItems });
            ModelState.AddModelError("Error", string.Join(",", response.Errores));
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Message = ModelState } });

        }

        [HttpGet("V1/Obtener/{codigo}")]
        public async Task<ActionResult> Obtener(string codigo)
        {
            try
            {
                var response = await _service.Obtener(codigo);
                if (response.Estado)
                    return Ok(new { Data = response.Resultado, TotalRows = response.TotalItems });
                // A not-found case is recognised only from this combination of Estado, Resultado
                // and TotalItems. The Errores list is not checked here.
                if (!response.Estado && response.Resultado == null && response.TotalItems == 0)
                    return NotFound(new { Respuesta = new { Message = "No existe información relacionada." } });
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Message = ModelState } });

            }
            catch (Exception e)
            {
                // Only exceptions whose message contains "DataNotFound" become 404. Any other
                // exception becomes 400 with its raw message.
                if (e.Message.Contains("DataNotFound"))
                    return NotFound(new { Respuesta = new { Message = "No existe información relacionada." } });

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = e.Message } });

            }

        }
        /// <summary>
        /// Métodos POST
        /// </summary>
        [HttpPost("V1/Insertar")]
        public async Task<ActionResult> Insertar([FromBody] CargoModel param)
        {
            if (param != null)
            {
                // Mapster's Adapt maps matching properties of the incoming CargoModel onto a new
                // Cargo_TPP before it reaches the service.
                var response = await (_service.Insertar(param.Adapt<Cargo_TPP>()));
                if (response.Estado)
                    return Created("api/Cargo/" + response.Resultado.CodCargo, response.Resultado);

                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Message = ModelState } });
            }
            // This branch runs when the request body binds to null, for example when it is empty.
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Message = ModelState } });
        }
        /// <summary>
        /// Métodos PUT
        /// </summary>
        [HttpPut("V1/Actualizar")]
        public async Task<ActionResult> Actualizar([FromBody] CargoModel param)
        {

            if (param != null)
            {
                var response = await _service.Actualizar(param.Adapt<Cargo_TPP>());
                if (response.Estado)
                    return Ok(new { Respuesta = new { Error = false, Mensaje = "" } });
                // This uses the same not-found test as Obtener. A successful update returns an
                // empty message and no data.
                if (!response.Estado && response.Resultado == null && response.TotalItems == 0)
                    return NotFound(new { Respuesta = new { Error = true, Mensaje = "" } });
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Message = ModelState } });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Message = ModelState } });
        }
        /// <summary>
        /// Métodos DELETE
        /// </summary>
        [HttpDelete("V1/Borrar/{codigo}")]
        public async Task<ActionResult> Borrar(string codigo)
        {
            // Unlike Obtener, there is no try/catch here, so any exception from Borrar leaves this
            // action unhandled.
            var response = await _service.Borrar(codigo);
            if (response.Estado)
                return Ok(new { Respuesta = new { Error = false, Mensaje = "" } });
            if (!response.Estado && response.Resultado == null && response.TotalItems == 0)
                return NotFound(new { Respuesta = new { Error = true, Mensaje = "" } });
            ModelState.AddModelError("Error", string.Join(",", response.Errores));
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Message = ModelState } });
        }

    }
}
