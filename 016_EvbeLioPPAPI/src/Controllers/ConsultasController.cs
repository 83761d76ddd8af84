/*
 * Exposes four authenticated GET queries that read filter values from the query string, pass them
 * to the injected service and turn its reply into an HTTP response. Three of the endpoints first
 * parse two day-first date strings and return 400 with the exception message if either fails,
 * before the service is called. Every endpoint then branches on the reply's Estado flag: true
 * gives 200 with Resultado and TotalItems, and false joins Errores into a ModelState entry and
 * returns 400.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.API.Models;
using EvbeLio.PP.Interfaces;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class ConsultasController : ControllerBase
    {
        /// <summary>
        /// Supplied through the constructor and shared by every action; each action makes exactly
        /// one awaited call to it.
        /// </summary>
        private readonly IConsultasCNSCSe _service;

        public ConsultasController(IConsultasCNSCSe service)
        {
            _service = service;
        }

        [HttpGet("V1/NuevasVinculacionesPruebaPropiedad")]
        public async Task<ActionResult> NuevasVinculacionesPruebaPropiedad([FromQuery] ConsultasFltModel param)
        {
            // These defaults are never passed on, because the catch block returns before the
            // service call.
            var FechaInicioAux = new DateTime();
            var FechaFinAux = new DateTime();
            try
            {
                // The format needs two-digit day and month, so "5/3/2024" throws while
                // "05/03/2024" gives 5 March at midnight; a null string also throws and is caught
                // below.
                FechaInicioAux = DateTime.ParseExact(param.FechaInicio, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                FechaFinAux = DateTime.ParseExact(param.FechaFin, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                // Returns the parser's message as Resultado, together with any errors model
                // binding already recorded.
                return BadRequest(new
                {
                    Error = true,
                    Resultado = e.Message,
                    ModelState
                });
            }

            var response = await _service.NuevasVinculacionesPruebaPropiedad(param.EntidadInicial, param.EntidadFinal, FechaInicioAux, FechaFinAux);

            // Success is decided only by the service's Estado flag, not by whether Resultado holds
            // data.
            if (response.Estado)
                return Ok(new
                {
                    Resultado = response.Resultado,
                    TotalItems = response.TotalItems
                });

            // Errores ["a","b"] becomes one entry "a,b" under the key "Error", which is returned
            // inside ModelState.
            ModelState.AddModelError("Error", string.Join(",", response.Errores));

            return BadRequest(new
            {
                Error = true,
                Resultado = "Error",
                ModelState
            });

        }

        [HttpGet("V1/NuevasVacantes")]
        public async Task<ActionResult> NuevasVacantes([FromQuery] ConsultasFltModel param)
        {

            // These can stay unassigned because the catch block returns, so both are definitely
            // assigned after the try block.
            DateTime fechaInicio;
            DateTime fechaFin;

            try
            {
                fechaInicio = DateTime.ParseExact(param.FechaInicio, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                fechaFin = DateTime.ParseExact(param.FechaFin, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                return BadRequest(new
                {
                    Error = true,
                    Resultado = e.Message,
                    ModelState
                });
            }

            var response = await _service.NuevasVacantes(param.EntidadInicial, param.EntidadFinal, fechaInicio, fechaFin);

            if (response.Estado)
                return Ok(new
                {
                    Resultado = response.Resultado,
                    TotalItems = response.TotalItems
                });

            ModelState.AddModelError("Error", string.Join(",", response.Errores));

            return BadRequest(new
            {
                Error = true,
                Resultado = "Error",
                ModelState
            });

        }
        
        /// <summary>
        /// Takes no dates, so there is no parse step and only the entity range is forwarded.
        /// </summary>
        [HttpGet("V1/CargosEntidadesTerritoriales")]
        public async Task<ActionResult> CargosEntidadesTerritoriales([FromQuery] ConsultasFltModelCargos param)
        {
            var response = await _service.CargosEntidadesTerritoriales(param.EntidadInicial, param.EntidadFinal);

            if (response.Estado)
                return Ok(new
                {
                    Resultado = response.Resultado,
                    TotalItems = response.TotalItems
                });

            ModelState.AddModelError("Error", string.Join(",", response.Errores));

            return BadRequest(new
            {
                Error = true,
                Resultado = "Error",
                ModelState
            });
        }

        /// <summary>
        /// The route segment and the method name differ; clients call it through the route.
        /// </summary>
        [HttpGet("V1/RegistroPublicoCarreraAdministrativa")]
        public async Task<ActionResult> NovedadInscripcion([FromQuery] NovedadDocenteFltModel param)
        {
            DateTime fechaInicio;
            DateTime fechaFin;

            try
            {
                // Reads FechaNovedadInicio and FechaNovedadFinal and uses the same exact day-first
                // format as the other actions.
                fechaInicio = DateTime.ParseExact(param.FechaNovedadInicio, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                fechaFin = DateTime.ParseExact(param.FechaNovedadFinal, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                return BadRequest(new
                {
                    Error = true,
                    Resultado = e.Message,
                    ModelState
                });
            }

            // Empleado is forwarded unchanged as the fifth argument; the controller does not check
            // it.
            var response = await _service.NovedadRegistroPublicoCarreraAdministrativa(param.EntidadInicial, param.EntidadFinal, fechaInicio, fechaFin, param.Empleado );

            if (response.Estado)
                return Ok(new
                {
                    Resultado = response.Resultado,
                    TotalItems = response.TotalItems
                });

            ModelState.AddModelError("Error", string.Join(",", response.Errores));

            return BadRequest(new
            {
                Error = true,
                Resultado = "Error",
                ModelState
            });
        }

    }
}
