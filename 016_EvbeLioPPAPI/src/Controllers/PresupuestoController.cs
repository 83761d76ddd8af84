/*
 * Exposes Presupuesto records over HTTP behind JWT bearer authentication and hands all data work
 * to the injected IPresupuestoSe service. Request models are mapped with Mapster's Adapt into
 * PresupuestoDotacion_MPP before insert or update. Each action turns the service's
 * IResponseService result (Estado, Resultado, Errores, TotalItems) into a status code. The two
 * lookup actions also catch exceptions and turn messages about missing data into 404.
 */
using Mapster;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Modelo;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
  [Route("api/[controller]")]
  [ApiController]
  [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
  public class PresupuestoController : ControllerBase
  {
    private readonly IPresupuestoSe _service;

    public PresupuestoController(IPresupuestoSe service)
    {
      _service = service;
    }
    [Route("V1/Insertar")]
    [HttpPost]
    public async Task<ActionResult> Insertar([FromBody] PresupuestoDotacionModel param)
    {
      // A null parameter, such as a missing or unreadable body, skips the service and gets the
      // InvalidModel 400.
      if (param is object)
      {
        IResponseService response = await _service.Insertar(param.Adapt<PresupuestoDotacion_MPP>());
        if (response.Estado)
        {
          // The Location header is built from the CODPRESUPUESTO of the record the service
          // returns.
          return Created("api/PresupuestoDotacion/" + response.Resultado.CODPRESUPUESTO, response.Resultado);
        }
        // All service errors are joined into one ModelState entry, so errors "a" and "b" become
        // "a,b".
        ModelState.AddModelError("Error", string.Join(",", response.Errores));
        return BadRequest(new { respuesta = new { error = true, message = "Error", modelState = ModelState } });
      }

      ModelState.AddModelError("InvalidModel", "Modelo invalido");
      return BadRequest(new { respuesta = new { error = true, message = "Error", modelState = ModelState } });
    }
    [Route("V1/Obtener/{id}")]
    [HttpGet]
    public async Task<ActionResult> Obtener(decimal id)
    {
      try
      {
        IResponseService response = await _service.Obtener(id);
        // A successful call with zero items gives 404 instead of an empty 200, and an Estado of
        // false falls through to 400.
        if (response.Estado && response.TotalItems > 0)
          return Ok(new { datos = (object)response.Resultado, totalItems = response.TotalItems });
        if (response.Estado && response.TotalItems == 0)
          return NotFound(new { respuesta = new { mensage = "No existe información relacionada." } });
        ModelState.AddModelError("Error", string.Join(",", response.Errores));
        return BadRequest(new { respuesta = new { error = true, message = "Error", modelState = ModelState } });
      }
      catch (Exception e)
      {
        // Upper-casing lets "No existe" or "not found" match in any casing. Any other exception
        // becomes a 400 with the raw message.
        var msjError = e.Message.ToUpper();
        if (msjError.Contains("NO EXISTE") || msjError.Contains("NOT FOUND"))
          return NotFound(new { respuesta = new { mensage = "No existe información relacionada." } });
        return BadRequest(new { respuesta = new { estado = true, mensage = e.Message } });
      }
    }

    [Route("V1/ActualizarDotacion")]
    [HttpPost]
    public async Task<ActionResult> ActualizarDotacion([FromBody] PresupuestoDotacionV2Model param)
    {
      if (param is object)
      {
        // Only the Presupuesto part is mapped. Elementos goes to the service as received.
        var response = await _service.Actualizar(param.Presupuesto.Adapt<PresupuestoDotacion_MPP>(), param.Elementos);
        if (response.Estado)
          return Ok(new { respuesta = new { estado = false, mensage = "Registro modificado" } });
        ModelState.AddModelError("Error", string.Join(",", response.Errores));
        return BadRequest(new { respuesta = new { error = true, message = "Error", modelState = ModelState } });
      }

      ModelState.AddModelError("InvalidModel", "Modelo invalido");
      return BadRequest(new { respuesta = new { error = true, message = "Error", modelState = ModelState } });
    }

    /// <summary>
    /// Shares the name Obtener with the GET action but differs by verb and by having no id segment.
    /// </summary>
    [HttpPost("V1/Obtener")]
    public async Task<ActionResult> Obtener([FromBody] PresupuestoFltModel param)
    {
      try
      {
        IResponseService response = await _service.Obtener(param.PRESUPUESTO, param.FECHAINI, param.FECHAFIN);
        // Errors are returned as the raw Errores value rather than through ModelState.
        if (!(response.Estado))
          return BadRequest(new { respuesta = new { estado = true, mensage = response.Errores } });
        // There is no TotalItems check here, so a successful filter that matches nothing still
        // returns 200.
        return Ok(response.Resultado);
      }
      catch (Exception e)
      {
        var msjError = e.Message.ToUpper();
        if (msjError.Contains("NO EXISTE") || msjError.Contains("NOT FOUND"))
          return NotFound(new { respuesta = new { mensage = "No existe información relacionada." } });
        return BadRequest(new { respuesta = new { estado = true, mensage = e.Message } });
      }
    }
  }
}
