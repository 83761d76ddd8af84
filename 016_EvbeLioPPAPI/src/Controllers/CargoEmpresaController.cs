/*
 * Serves two JWT-protected read endpoints over company position records: a filtered list and a
 * lookup by code. Each passes request values to the injected service and turns the service
 * response into an HTTP result. Success returns Resultado and TotalItems. Errors are joined with
 * commas into a single ModelState entry and returned as a 400. Obtener also returns a 404 for an
 * empty failed result or for an exception whose message contains "DataNotFound".
 */
using Mapster;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    /// <summary>
    /// The [controller] token makes the base route "api/CargoEmpresa", so the endpoints are
    /// "api/CargoEmpresa/V1/...".
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    public class CargoEmpresaController : ControllerBase
    {
        private readonly ICargoEmpresaSe _service;

        public CargoEmpresaController (ICargoEmpresaSe service)
        {
            _service = service;
        }

        /// <summary>
        /// Lista de Nombres de Cargo de  Empresa
        /// </summary>
        /// <param name="param">(CargoEmpresa)=> (250), (Cargo)=> (250), (CargoNivel)=> (2), (Grado)=> (9), (Activo)=> (1), (CargoClase)=> (2), (CargoTipo)=> (2), (CodCargoOficial) => (15), (CargoEstandar) => (15) </param>
        [HttpGet]
        [Route("V1/ListarRegistros")]
        public async Task<ActionResult> ListarRegistros ([FromQuery] CargoEmpresaFltModel param)
        {
            // Filter values are passed by position, so their order must match the service method's
            // parameter order.
            var response = await _service.ListarRegistros(
                    param.CargoEmpresa,                 
                    param.Cargo, 
                    param.FechaCreacion, 
                    param.CargoNivel, 
                    param.Grado,
                    param.Activo,
                    param.CargoClase,
                    param.CargoTipo,
                    param.CodCargoOficial,
                    param.CargoEstandar);

            if (response.Estado)
                return Ok(new
                {
                    response.Resultado,
                    response.TotalItems
                });

            // Every service error goes into one "Error" key, and the ModelState is returned as
            // Detalle.
            ModelState.AddModelError("Error", string.Join(",",response.Errores));
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalle = ModelState } });
        }

        /// <summary>
        /// Obtener un registro por medio del código
        /// </summary>
        [HttpGet]
        [Route("V1/Obtener/{codigo}")]
        public async Task<ActionResult> Obtener(string codigo)
        {
            // Only this endpoint catches exceptions; an exception thrown inside ListarRegistros is
            // not caught here.
            try
            {
                var response = await _service.Obtener(codigo);

                if (response.Estado)
                    return Ok(new
                    {
                        response.Resultado,
                        response.TotalItems
                    });

                // A failure with no result and zero items counts as a missing record. It is
                // checked before the generic error path, so it gets a 404 instead of a 400.
                if (false == response.Estado && response.Resultado == null && response.TotalItems == 0)
                    return NotFound(new { Respuesta = new { Detalle = "No existe información relacionada." } });


                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", Detalle = ModelState } });

            }
            catch (Exception e)
            {
                // "Not found" is detected by matching text in the exception message; any other
                // exception becomes a 400 that carries its message.
                if (e.Message.Contains("DataNotFound"))
                    return NotFound(new { Respuesta = new { Detalle = "No existe información relacionada." } });
                return BadRequest(new { Respuesta = new { Error = true, Detalle = e.Message } });
            }
        }
    }
}
