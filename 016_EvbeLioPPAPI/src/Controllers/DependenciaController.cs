/*
 * Exposes read, insert, update and delete operations on Dependencia records as JWT-protected HTTP
 * endpoints, forwarding each request to the injected IDependenciaSe service. The service answers
 * with an object whose Estado, Resultado, TotalItems and Errores the actions turn into 200, 404 or
 * 400 responses. Insert and update first convert the string fields of DependenciaModel: dates in
 * dd/MM/yyyy form and numeric codes to decimal. They then build a Dependencia_TEO entity for the
 * service. The controller keeps no state of its own beyond the service reference.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using Microsoft.AspNetCore.Cors;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using log4net;
using Microsoft.AspNetCore.Authorization;
using System.Globalization;
using EvbeLio.PP.Negocio;
using System.Data.SqlClient;
using Mapster;

namespace EvbeLio.PP.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to "Dependencia", so actions live under
    /// api/Dependencia/V1/... and every action requires a valid JWT bearer token.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    public class DependenciaController : ControllerBase
    {
        /// <summary>
        /// The only collaborator, supplied through constructor injection; every action awaits
        /// exactly one call on it.
        /// </summary>
        private readonly IDependenciaSe _service;
        public DependenciaController(IDependenciaSe service)
        {
            _service = service;
        }

        /// <summary>
        /// The codigo query value is optional and reaches the service unchanged, including as null
        /// when the query string omits it.
        /// </summary>
        [HttpGet("V1/Obtener")]
        public async Task<ActionResult> Obtener([FromQuery] string codigo = null)
        {
            try
            {
                var response = await _service.Obtener(codigo);
                // A true Estado returns only Resultado and TotalItems, dropping any Errores the
                // service may have set.
                if (response.Estado == true)
                {
                    return Ok(new { response.Resultado, response.TotalItems });
                }
                else
                {
                    // The service reports "nothing found" as a null Resultado with TotalItems
                    // equal to 0; any other failure falls through to the 400 below.
                    if (response.Resultado == null && response.Estado == false && response.TotalItems==0)
                    {
                        return NotFound(new { Message = "No existe información relacionada."});
                    }
                    // Errores are joined with commas, so ["a","b"] becomes the single model error
                    // "a,b" under the key "Error".
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }
            }
            catch (Exception e)
            {
                // Only this action catches exceptions; a message containing "DataNotFound" is
                // mapped to 404, and any other exception returns its message as a 400.
                if (e.Message.Contains("DataNotFound") == true)
                {
                    return NotFound(new { Message = "No existe información relacionada." }); //404
                }
                return BadRequest(new { Error = true, Message = e.Message }); //400
            }
        }

        [HttpPost("V1/Insertar")]
        public async Task<ActionResult> Insertar([FromBody] DependenciaModel param)
        {
            // A missing or unreadable JSON body binds to null, which skips all conversion and
            // reaches the "Modelo invalido" response at the end.
            if (param != null)
            {
                //FORMATEO FECHAS
                DateTime? FechaAA = DateTime.MinValue;
                // An empty or null administrative-act date becomes a null date; otherwise it must
                // match dd/MM/yyyy exactly, e.g. "05/03/2021" parses as 5 March 2021. A value like
                // "5/3/2021" throws FormatException, which this action does not catch.
                if (String.IsNullOrEmpty(param.ACTOADMINISTRATIVOFECHA)== true)
                {
                    FechaAA = null;
                }
                else
                {
                    FechaAA = Convert.ToDateTime(DateTime.ParseExact(
                              param.ACTOADMINISTRATIVOFECHA,
                              "dd/MM/yyyy",
                              CultureInfo.InvariantCulture));
                }

                // FECHAINI has no empty check, so a null, empty or wrongly formatted start date
                // throws here instead of producing a validation message. The Convert.ToDateTime
                // wrapper returns the parsed value unchanged.
                DateTime FechaIni = Convert.ToDateTime(DateTime.ParseExact(
                    param.FECHAINI,
                    "dd/MM/yyyy",
                    CultureInfo.InvariantCulture));

                DateTime? FechaFin = DateTime.MinValue;
                // The end date is optional in the same way as the administrative-act date, and an
                // empty value stores null.
                if (String.IsNullOrEmpty(param.FECHAFIN) == true)
                {
                    FechaFin = null;
                }
                else
                {
                    FechaFin = Convert.ToDateTime (DateTime.ParseExact(
                         param.FECHAFIN,
                         "dd/MM/yyyy",
                         CultureInfo.InvariantCulture));
                }

                //FORMATEO NUMEROS
                decimal? codActoAdmon;
                codActoAdmon = null;
                // Convert.ToDecimal(string) parses with the current thread culture, so the decimal
                // separator the client must send depends on server culture. Non-numeric text
                // throws FormatException.
                if (String.IsNullOrEmpty(param.CODACTOADMINISTRATIVO) == false)
                {
                    codActoAdmon = Convert.ToDecimal(param.CODACTOADMINISTRATIVO);
                }

                decimal codDependenciaTipo;
                // The dependency type is mandatory. An empty value returns 400 before the service
                // is called, and any dates already parsed are discarded.
                if (String.IsNullOrEmpty(param.CODDEPENDENCIATIPO) == false)
                {
                    codDependenciaTipo = Convert.ToDecimal(param.CODDEPENDENCIATIPO);
                }
                else
                {
                    ModelState.AddModelError("InvalidModel", "CODDEPENDENCIATIPO no puede ser nulo ó vacio");
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }

                decimal? CodEmpleadorResponsable;
                CodEmpleadorResponsable = null;
                if (String.IsNullOrEmpty(param.CODEMPLEADORESPONSABLE) == false)
                {
                    CodEmpleadorResponsable = Convert.ToDecimal(param.CODEMPLEADORESPONSABLE);
                }

                // NIVEL is checked last, so a request missing both it and CODDEPENDENCIATIPO
                // reports only the CODDEPENDENCIATIPO error.
                decimal codNivel;
                if (String.IsNullOrEmpty(param.NIVEL) == false)
                {
                    codNivel = Convert.ToDecimal(param.NIVEL);
                }
                else
                {
                    ModelState.AddModelError("InvalidModel", "NIVEL no puede ser nulo ó vacio");
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }

                // String fields of the model pass through as received; only the dates and the four
                // numeric codes converted above are replaced by their parsed values.
                var response = await _service.Insertar(new Dependencia_TEO
                {
                    ACTIVA = param.ACTIVA,
                    ACTOADMINISTRATIVOFECHA = FechaAA,
                    ACTOADMINISTRATIVONUMERO = param.ACTOADMINISTRATIVONUMERO,
                    CODACTOADMINISTRATIVO = codActoAdmon,
                    CODALTERNO = param.CODALTERNO,
                    CODDEPENDENCIA = param.CODDEPENDENCIA,
                    CODDEPENDENCIATIPO = codDependenciaTipo,
                    CODEMPLEADORESPONSABLE = CodEmpleadorResponsable,
                    CODESTRUCTURA = param.CODESTRUCTURA,
                    CODPADRE = param.CODPADRE,
                    DEPENDENCIA = param.DEPENDENCIA,
                    ESGRUPO = param.ESGRUPO,
                    FECHAINI = FechaIni,
                    FECHAFIN = FechaFin,
                    NIVEL = codNivel,
                    OBS = param.OBS
                });
                if (response.Estado == true)
                {
                    // On success the client receives the service's Resultado as Mensaje, whereas
                    // the update action returns the fixed text "Actualizado".
                    return Ok(new { Error = false, Mensaje = response.Resultado });
                }
                // Insert has no not-found branch, so every failed insert, including one with empty
                // Errores, produces a 400.
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", ModelState });
        }

        [HttpPut("V1/Actualizar")]
        public async Task<ActionResult> Actualizar([FromBody] DependenciaModel param)
        {
            // Conversion and validation repeat the insert action step for step; a change to the
            // date format or the required fields must be made in both actions to keep them
            // consistent.
            if (param != null)
            {
                //FORMATEO FECHAS
                DateTime? FechaAA = DateTime.MinValue;
                if (String.IsNullOrEmpty(param.ACTOADMINISTRATIVOFECHA) == true)
                {
                    FechaAA = null;
                }
                else
                {
                    FechaAA = Convert.ToDateTime(DateTime.ParseExact(
                              param.ACTOADMINISTRATIVOFECHA,
                              "dd/MM/yyyy",
                              CultureInfo.InvariantCulture));
                }

                // As in insert, the start date is parsed without a prior empty check, and a parse
                // failure escapes the action as an exception.
                DateTime FechaIni = Convert.ToDateTime(DateTime.ParseExact(
                    param.FECHAINI,
                    "dd/MM/yyyy",
                    CultureInfo.InvariantCulture));

                DateTime? FechaFin = DateTime.MinValue;
                if (String.IsNullOrEmpty(param.FECHAFIN) == true)
                {
                    FechaFin = null;
                }
                else
                {
                    FechaFin = Convert.ToDateTime(DateTime.ParseExact(
                         param.FECHAFIN,
                         "dd/MM/yyyy",
                         CultureInfo.InvariantCulture));
                }

                //FORMATEO NUMEROS
                decimal? codActoAdmon;
                codActoAdmon = null;
                if (String.IsNullOrEmpty(param.CODACTOADMINISTRATIVO) == false)
                {
                    codActoAdmon = Convert.ToDecimal(param.CODACTOADMINISTRATIVO);
                }

                decimal codDependenciaTipo;
                if (String.IsNullOrEmpty(param.CODDEPENDENCIATIPO) == false)
                {
                    codDependenciaTipo = Convert.ToDecimal(param.CODDEPENDENCIATIPO);
                } else
                {
                    ModelState.AddModelError("InvalidModel", "CODDEPENDENCIATIPO no puede ser nulo ó vacio");
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }

                decimal? CodEmpleadorResponsable;
                CodEmpleadorResponsable = null;
                if (String.IsNullOrEmpty(param.CODEMPLEADORESPONSABLE) == false)
                {
                    CodEmpleadorResponsable = Convert.ToDecimal(param.CODEMPLEADORESPONSABLE);
                }

                decimal codNivel;
                if (String.IsNullOrEmpty(param.NIVEL) == false)
                {
                    codNivel = Convert.ToDecimal(param.NIVEL);
                }
                else
                {
                    ModelState.AddModelError("InvalidModel", "NIVEL no puede ser nulo ó vacio");
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }

                // The same entity shape is sent to Actualizar. CODDEPENDENCIA comes from the body,
                // not from the route, and it is what identifies the record to update.
                var response = await _service.Actualizar(new Dependencia_TEO
                {
                    ACTIVA = param.ACTIVA,
                    ACTOADMINISTRATIVOFECHA = FechaAA,
                    ACTOADMINISTRATIVONUMERO = param.ACTOADMINISTRATIVONUMERO,
                    CODACTOADMINISTRATIVO = codActoAdmon,
                    CODALTERNO = param.CODALTERNO,
                    CODDEPENDENCIA = param.CODDEPENDENCIA,
                    CODDEPENDENCIATIPO = codDependenciaTipo,
                    CODEMPLEADORESPONSABLE = CodEmpleadorResponsable,
                    CODESTRUCTURA = param.CODESTRUCTURA,
                    CODPADRE = param.CODPADRE,
                    DEPENDENCIA = param.DEPENDENCIA,
                    ESGRUPO = param.ESGRUPO,
                    FECHAINI = FechaIni,
                    FECHAFIN = FechaFin,
                    NIVEL = codNivel,
                    OBS = param.OBS
                });
                if (response.Estado == true)
                {
                    return Ok(new { Error = false, Mensaje = "Actualizado" });
                }
                else
                {
                    // The not-found signal is the same as in Obtener (null Resultado, TotalItems
                    // 0); the 404 body here uses the key Mensaje instead of Message.
                    if (response.Resultado==null && response.Estado==false && response.TotalItems==0)
                    {
                        return NotFound(new { Error = true, Mensaje = "No existe información relacionada." });
                    }
                }
                // Any other failed update reaches this point and returns the service errors as a
                // 400.
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Message = "Error", ModelState });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = true, Message = "Error", ModelState });
        }

        /// <summary>
        /// The code comes from the route path, e.g. DELETE api/Dependencia/V1/Borrar/10 passes
        /// "10". Without a segment this route does not match at all.
        /// </summary>
        [HttpDelete("V1/Borrar/{codigo}")]
        public async Task<ActionResult> Borrar(string codigo)
        {
            // No try/catch surrounds this call, so an exception from the service leaves the action
            // unhandled here.
            var response = await _service.Borrar(codigo);
            if (response.Estado == true)
            {
                return Ok(new { Error = false, Mensaje = "Borrado" });
            }
            else
            {
                // Delete treats both TotalItems -1 and 0 with a null Resultado as "not found",
                // giving the same 404 body for either value.
                if (response.Resultado == null && response.Estado == false && response.TotalItems == -1)
                {
                    return NotFound(new { Error = true, Mensaje = "No existe información relacionada." });
                }
                if (response.Resultado == null && response.Estado == false && response.TotalItems == 0)
                {
                    return NotFound(new { Error = true, Mensaje = "No existe información relacionada." });
                }
            }
            // Any other failure, such as a false Estado with a non-null Resultado, returns the
            // comma-joined Errores as a 400.
            ModelState.AddModelError("Error", string.Join(",", response.Errores));
            return BadRequest(new { Error = true, Message = "Error", ModelState });
        }
    }   
}
