/*
 * Exposes Bearer-protected HTTP endpoints under api/PosicionContratacion and hands all data work
 * to the injected service. Read and delete take a code from the route. Insert and update take a
 * JSON body, parse its day-first date strings and copy the fields into a PosicionContratacion_TEO
 * entity before calling the service. Each action maps the service response's Estado, Resultado,
 * TotalItems and Errores to a 200, 404 or 400 with an anonymous JSON wrapper. The service
 * reference is the only shared state.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Mapster;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using log4net;

using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.API.Controllers
{
    /// <summary>
    /// Controlador para el módulo <see cref="PosicionContratacion"/> Implementa los metodos de la operación (GET, POST, PUT, DELETE)
    /// </summary>
    /// <remarks>
    /// Crea un nueva instancia de la clase <see cref="PosicionContratacionController"/>
    /// </remarks>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class PosicionContratacionController : ControllerBase
    {
        /// <summary>
        /// Set once by the constructor and used by every action; this is the controller's only
        /// dependency.
        /// </summary>
        private readonly IPosicionContratacionSe _service;

        public PosicionContratacionController(IPosicionContratacionSe service)
        {
            _service = service;
        }

        /// <summary>
        /// Obtener la lista de objetos <see cref="PosicionContratacionModel"/> filtradas por Codigo
        /// </summary>
        [HttpGet("V1/Obtener/{codigo}")]
        public async Task<ActionResult> Obtener(string codigo)
        {
            try
            {
                // Obtener is the only action wrapped in try/catch, so exceptions thrown by the
                // service are turned into responses here.
                var response = await _service.Obtener(codigo);

                // On success the result and its count are sent together; the JSON property for
                // Resultado takes its name from that member.
                if (response.Estado)
                    return Ok(new { response.Resultado, total = response.TotalItems });
                else
                {
                    // A failed response with a null Resultado and zero TotalItems means nothing
                    // matched the code, so it becomes a 404 instead of a 400.
                    if (response.Resultado == null && response.TotalItems == 0)
                        return NotFound(new { response = new { message = "No existe información relacionada." } });

                    // Errores are joined with commas, so ["a","b"] becomes the single message
                    // "a,b" under the "Error" key of the returned ModelState.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { response = new { error = true, message = "Error", data = ModelState } });
                }
            }
            catch (Exception e)
            {
                // Exception messages containing "DataNotFound" give the same 404 as an empty
                // result. Any other exception message is returned to the caller in the 400 body.
                if (e.Message.Contains("DataNotFound"))
                    return NotFound(new { response = new { message = "No existe información relacionada." } });

                return BadRequest(new { response = new { error = true, message = e.Message } });
            }
        }

        /// <summary>
        /// Insertar el objeto <see cref="PosicionContratacion"/> utilizando el modelo <see cref="PosicionContratacionModel"/>
        /// </summary>
        [HttpPost("V1/Insertar")]
        public async Task<ActionResult> Insertar([FromBody] PosicionContratacionModel param)
        {
            // A null body skips parsing and the service call, and answers with the "InvalidModel"
            // entry below.
            if (param != null)
            {
                // ParseExact accepts only the dd/MM/yyyy shape, so "05/03" reads as day 5 of month
                // 3. A null or differently shaped FECHAINI throws, and this action has no catch,
                // so the exception leaves the method.
                var FechaIni = Convert.ToDateTime(
                    DateTime.ParseExact(param.FECHAINI, "dd/MM/yyyy", CultureInfo.InvariantCulture));

                // This starting value never reaches the entity, because both branches below
                // overwrite it.
                DateTime? FechaFin = new DateTime();

                // A null or empty end date is stored as null rather than parsed. Only a non-empty
                // FECHAFIN must match dd/MM/yyyy.
                if (string.IsNullOrEmpty(param.FECHAFIN))
                    FechaFin = null;
                else
                    FechaFin = Convert.ToDateTime(DateTime.ParseExact(param.FECHAFIN, "dd/MM/yyyy",
                        CultureInfo.InvariantCulture));

                //mapeando el modelo con la entidad
                PosicionContratacion_TEO parametros = new PosicionContratacion_TEO
                {
                    CARGO = param.CARGO,
                    CODCARGO = param.CODCARGO,
                    CODDEPENDENCIA = param.CODDEPENDENCIA,
                    CODESTADO = param.CODESTADO,
                    CODPOSICION = param.CODPOSICION,
                    DEPENDENCIA = param.DEPENDENCIA,
                    ESTADO = param.ESTADO,
                    FECHAFIN = FechaFin,
                    FECHAINI = FechaIni,
                    POSICION = param.POSICION
                };

                // The whole entity is passed to the service. Success returns Resultado as the
                // message text.
                var response = await _service.Insertar(parametros);
                if (response.Estado)
                    return Ok(new { response = new { error = false, message = response.Resultado } });
                else
                {
                    // Unlike Actualizar and Borrar, an insert failure has no not-found case and
                    // always yields a 400.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { response = new { error = true, message = "Error", data = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { response = new { error = true, message = "Error", data = ModelState } });
            }
        }

        /// <summary>
        /// Actualizar el objeto <see cref="PosicionContratacion"/> utilizando el modelo <see cref="PosicionContratacionModel"/>
        /// </summary>
        [HttpPut("V1/Actualizar")]
        public async Task<ActionResult> Actualizar([FromBody] PosicionContratacionModel param)
        {
            // Same null-body guard and date parsing as Insertar. The entity is built field for
            // field the same way.
            if (param != null)
            {
                var FechaIni = Convert.ToDateTime(
                    DateTime.ParseExact(param.FECHAINI, "dd/MM/yyyy", CultureInfo.InvariantCulture));

                DateTime? FechaFin = new DateTime();

                if (string.IsNullOrEmpty(param.FECHAFIN))
                    FechaFin = null;
                else
                    FechaFin = Convert.ToDateTime(DateTime.ParseExact(param.FECHAFIN, "dd/MM/yyyy",
                        CultureInfo.InvariantCulture));

                //mapeando el modelo con la entidad
                PosicionContratacion_TEO parametros = new PosicionContratacion_TEO
                {
                    CARGO = param.CARGO,
                    CODCARGO = param.CODCARGO,
                    CODDEPENDENCIA = param.CODDEPENDENCIA,
                    CODESTADO = param.CODESTADO,
                    CODPOSICION = param.CODPOSICION,
                    DEPENDENCIA = param.DEPENDENCIA,
                    ESTADO = param.ESTADO,
                    FECHAFIN = FechaFin,
                    FECHAINI = FechaIni,
                    POSICION = param.POSICION
                };

                // On success the reply carries an empty message rather than the service's
                // Resultado.
                var response = await _service.Actualizar(parametros);
                if (response.Estado)
                    return Ok(new { response = new { error = false, message = "" } });
                else
                {
                    // A null Resultado with zero TotalItems is read as "no record to update" and
                    // returns 404 with an empty message.
                    if (response.Resultado == null && response.TotalItems == 0)
                        return NotFound(new { response = new { error = true, message = "" } });

                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { response = new { error = true, message = "Error", data = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { response = new { error = true, message = "Error", data = ModelState } });
            }
        }

        /// <summary>
        /// Borrar el objeto <see cref="PosicionContratacion"/> con el Texto Código
        /// </summary>
        [HttpDelete("V1/Borrar/{codigo}")]
        public async Task<ActionResult> Borrar(string codigo)
        {
            // Borrar has no try/catch, so exceptions from the service are not turned into
            // responses here.
            var response = await _service.Borrar(codigo);
            if (response.Estado)
                return Ok(new { response = new { error = false, message = "" } });
            else
            {
                // Zero TotalItems with a null Resultado gives 404.
                if (response.Resultado == null && response.TotalItems == 0)
                    return NotFound(new { response = new { error = true, message = "" } });

                // A TotalItems of -1 with a null Resultado is also mapped to 404, with the same
                // body as the zero case.
                if (response.Resultado == null && response.TotalItems == -1)
                    return NotFound(new { response = new { error = true, message = "" } });

                // Any other failure returns 400 with the comma-joined Errores in ModelState.
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { response = new { error = true, message = "Error", data = ModelState } });
            }
        }
    }
}
