/*
 * Exposes four bearer-authenticated GET endpoints that each take an employee code from the route,
 * await one lookup on the injected IGcc service and turn its IResponseService into an HTTP result.
 * All four map the response the same way: Estado true gives 200 with lista and total, a failed
 * response with null Resultado and zero TotalItems gives 404, and any other failure gives 400 with
 * the joined Errores. Exceptions are caught per action, with a message containing "DataNotFound"
 * mapped to 404 and anything else to 400. The actions share only the service field.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Interfaces;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to the class name minus its "Controller" suffix, so a call
    /// looks like GET api/GCC/V1/DatosBasicos/123; requests without a valid Bearer token are
    /// rejected before any action runs.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class GCCController: ControllerBase
    {
        /// <summary>
        /// Set once by the constructor and used by every action.
        /// </summary>
        private readonly IGcc _service;

        #region CONST
        /// <summary>
        /// constructor de injeccion de dependencia de la clase GCCController
        /// </summary>
        /// <param name="service"></param>
        public GCCController(IGcc service)
        {
            _service = service;
        }
        #endregion

        #region QUERYS
        
        /// <summary>
        /// Metodo para consultar los datos básicos del servidor
        /// </summary>
        /// <param name="CodEmpleado">Código del empleado</param>
        [HttpGet("V1/DatosBasicos/{CodEmpleado}")]
        public async Task<ActionResult> DatosBasicos(decimal CodEmpleado)
        {
            try
            {
                // CodEmpleado is bound from the route as decimal; with [ApiController], a segment
                // that does not parse as a number yields an automatic 400 before this line runs.
                IResponseService response = await _service.DatosBasicoServidor(CodEmpleado);
                if (response.Estado)
                    return Ok(new { lista = response.Resultado, total = response.TotalItems });
                else
                {
                    // Only a failed response that is also empty counts as "not found": Resultado
                    // null and TotalItems 0 gives 404, while a failure with data or a nonzero
                    // count falls through to 400.
                    if (response.Estado == false && response.Resultado == null && response.TotalItems == 0)
                        return NotFound(new { respuesta = new { mensaje = "No existe información relacionada." } });
                    // Errores are joined with commas, so ["a","b"] becomes "a,b"; if Errores is
                    // null, string.Join throws and the catch below returns 400 with that
                    // exception's message.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    // The whole ModelState, holding the single "Error" entry, is serialized as
                    // detalle.
                    return BadRequest(new { respuesta = new { error = true, mensaje = "Error", detalle = ModelState } });
                }
            }
            catch (Exception ex)
            {
                // A case-sensitive substring test on the message, so any exception whose text
                // contains "DataNotFound" gives the same 404 body as an empty result.
                if (ex.Message.Contains("DataNotFound"))
                    return NotFound(new { respuesta = new { mensaje = "No existe información relacionada." } });
                // The raw exception message is returned to the caller in the response body.
                return BadRequest(new { respuesta = new { error = true, mensaje = ex.Message } });
            }
        }

        /// <summary>
        /// Metodo para consultar los datos de la ultima vinculación del servidor
        /// </summary>
        /// <param name="CodEmpleado">Código del empleado</param>
        [HttpGet("V1/UltimaVinculacion/{CodEmpleado}")]
        public async Task<ActionResult> UltimaVinculacion(decimal CodEmpleado)
        {
            try
            {
                // Same flow as DatosBasicos, but with the service's last-vinculación lookup.
                IResponseService response = await _service.UltimaVinculacionServidor(CodEmpleado);
                if (response.Estado)
                    return Ok(new { lista = response.Resultado, total = response.TotalItems });
                else
                {
                    // Same emptiness test: null Resultado and zero TotalItems give 404, any other
                    // failure gives 400.
                    if (response.Estado == false && response.Resultado == null && response.TotalItems == 0)
                        return NotFound(new { respuesta = new { mensaje = "No existe información relacionada." } });
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { respuesta = new { error = true, mensaje = "Error", detalle = ModelState } });
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("DataNotFound"))
                    return NotFound(new { respuesta = new { mensaje = "No existe información relacionada." } });
                return BadRequest(new { respuesta = new { error = true, mensaje = ex.Message } });
            }
        }
        
        /// <summary>
        /// Metodo para consultar la información familiar del servidor
        /// </summary>
        /// <param name="CodEmpleado">Código del empleado</param>
        [HttpGet("V1/InformacionFamiliar/{CodEmpleado}")]
        public async Task<ActionResult> InformacionFamiliar(decimal CodEmpleado)
        {
            try
            {
                // Same flow as DatosBasicos, but with the service's family-information lookup.
                IResponseService response = await _service.InformacionFamiliarServidor(CodEmpleado);
                if (response.Estado)
                    return Ok(new { lista = response.Resultado, total = response.TotalItems });
                else
                {
                    // Same emptiness test as the other actions.
                    if (response.Estado == false && response.Resultado == null && response.TotalItems == 0)
                        return NotFound(new { respuesta = new { mensaje = "No existe información relacionada." } });
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { respuesta = new { error = true, mensaje = "Error", detalle = ModelState } });
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("DataNotFound"))
                    return NotFound(new { respuesta = new { mensaje = "No existe información relacionada." } });
                return BadRequest(new { respuesta = new { error = true, mensaje = ex.Message } });
            }
        }
        
        /// <summary>
        /// Metodo para consultar la Historia Laboral del servidor
        /// </summary>
        /// <param name="CodEmpleado">Código del empleado</param>
        [HttpGet("V1/HistoriaLaboral/{CodEmpleado}")]
        public async Task<ActionResult> HistoriaLaboral(decimal CodEmpleado)
        {
            try
            {
                // Same flow as DatosBasicos, but with the service's work-history lookup.
                IResponseService response = await _service.HistoriaLaboralServidor(CodEmpleado);
                if (response.Estado)
                    return Ok(new { lista = response.Resultado, total = response.TotalItems });
                else
                {
                    // Same emptiness test as the other actions.
                    if (response.Estado == false && response.Resultado == null && response.TotalItems == 0)
                        return NotFound(new { respuesta = new { mensaje = "No existe información relacionada." } });
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { respuesta = new { error = true, mensaje = "Error", detalle = ModelState } });
                }
            }
            catch (Exception ex)
            {
                // Same "DataNotFound" message test; every other exception becomes 400 carrying its
                // message.
                if (ex.Message.Contains("DataNotFound"))
                    return NotFound(new { respuesta = new { mensaje = "No existe información relacionada." } });
                return BadRequest(new { respuesta = new { error = true, mensaje = ex.Message } });
            }
        }
        #endregion
    }
}
