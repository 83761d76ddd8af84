/*
 * Exposes a set of POST endpoints under api/Prestacion/V1. Each one hands a JSON request body to
 * the injected prestacion service and turns the service's reply into an HTTP result. Every action
 * takes the same path: a null body gets a 400, otherwise it awaits one service method. It then
 * returns 200 with the service's Resultado when Estado is true, or a 400 carrying the service's
 * Errores when it is not. The only shared state is the service reference set in the constructor,
 * and no endpoint depends on another being called first.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.FM.Modelo;
using System.Threading.Tasks;
using System;

namespace EvbeLio.PE.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to the class name minus "Controller", so every route below
    /// is prefixed api/Prestacion. The Bearer scheme set on the class applies to all actions, and
    /// none of them opts out.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class PrestacionController : ControllerBase
    {
        /// <summary>
        /// Set once per controller instance and used by every action; the controller adds no logic
        /// of its own on top of the service results.
        /// </summary>
        private readonly IPrestacionService _prestacionService;

        /// <summary>
        /// The ASP.NET Core dependency injection container supplies this argument, so
        /// IPrestacionService must be registered there or the controller cannot be built for any
        /// route.
        /// </summary>
        public PrestacionController(IPrestacionService prestacionService)
        {
            _prestacionService = prestacionService;
        }

        #region Historia laboral
        /// <summary>
        /// The URL comes from this attribute, not from the method name, so the route spells
        /// Historia while the method spells Histora, and renaming the method leaves the route
        /// unchanged.
        /// </summary>
        [Route("V1/CargarHistoriaLaboral")]
        [HttpPost]
        public async Task<ActionResult> CargarHistoraLaboral([FromBody] CargarHistoriaLaboralRequest request)
        {
            // A body that binds to null skips the service entirely and falls through to the
            // InvalidModel 400 at the end of the method.
            if (request != null)
            {
                // The service replies with an envelope: Estado marks success, Resultado carries
                // the payload and Errores the failure messages. These three members are all the
                // action reads.
                var response = await _prestacionService.CargarHistoraLaboral(request);
                if (response.Estado)
                {
                    // Resultado is returned as-is; with the default output formatters a null
                    // Resultado is sent as 204 No Content rather than 200.
                    return Ok(response.Resultado);
                }
                else
                {
                    // All service messages are flattened into one comma-joined string under the
                    // key "Error", so ["A", "B"] becomes "A,B". string.Join throws
                    // ArgumentNullException if Errores is null, and that exception escapes the
                    // action instead of producing this 400.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    // Both failure paths build this same wrapper with Error = true and Mensaje =
                    // "Error", so a client tells them apart only by the ModelState key, "Error" or
                    // "InvalidModel".
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            // Reached only when the body is null, because both branches above return.
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }

        /// <summary>
        /// Takes the same request type as the labor history endpoint, so one payload shape drives
        /// both endpoints and only the service method called differs.
        /// </summary>
        [Route("V1/CargarHistoriaSalarial")]
        [HttpPost]
        public async Task<ActionResult> CargarHistoraSalarial([FromBody] CargarHistoriaLaboralRequest request)
        {
            if (request != null)
            {
                var response = await _prestacionService.CargarHistoraSalarial(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }
        #endregion

        #region Tiempo vinculacion
        /// <summary>
        /// Follows the identical sequence of null check, service call and Estado branch. Any change
        /// to the error shape has to be repeated in every action, since none of them share a
        /// helper.
        /// </summary>
        [Route("V1/CargarTiempoVinculacion")]
        [HttpPost]
        public async Task<ActionResult> CargarTiempoVinculacion([FromBody] CargarTiempoVinculacionRequest request)
        {
            if (request != null)
            {
                var response = await _prestacionService.CargarTiempoVinculacion(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }
        #endregion

        #region Cesantias anualizadas
        /// <summary>
        /// This endpoint and Anticipos both take LiquidacionFactorRequest, so changing that type
        /// changes the contract of both.
        /// </summary>
        [Route("V1/CesantiasAnualizadas")]
        [HttpPost]
        public async Task<ActionResult> CesantiasAnualizadas([FromBody] LiquidacionFactorRequest request)
        {
            if (request != null)
            {
                var response = await _prestacionService.CesantiasAnualizadas(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }
        #endregion

        #region Anticipos
        /// <summary>
        /// Shares its request type with CesantiasAnualizadas; only the service method decides which
        /// operation runs.
        /// </summary>
        [Route("V1/Anticipos")]
        [HttpPost]
        public async Task<ActionResult> Anticipos([FromBody] LiquidacionFactorRequest request)
        {
            if (request != null)
            {
                var response = await _prestacionService.Anticipos(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }
        #endregion

        #region Descuento Entidad
        [Route("V1/CargarDescuentoEntidad")]
        [HttpPost]
        public async Task<ActionResult> CargarDescuentoEntidad([FromBody] CargarDescuentoEntidadRequest request)
        {
            if (request != null)
            {
                var response = await _prestacionService.CargarDescuentoEntidad(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // The individual service messages are not kept as separate ModelState entries;
                    // the client sees them only inside the single joined string.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }
        #endregion

        #region Anticipos y pagos sobre cesantias
        [Route("V1/CargarAnticiposPagosCesantias")]
        [HttpPost]
        public async Task<ActionResult> CargarAnticiposPagosCesantias([FromBody] CargarAnticiposPagosCesantiasRequest request)
        {
            if (request != null)
            {
                var response = await _prestacionService.CargarAnticiposPagosCesantias(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }
        #endregion

        #region Novedad Galbedex
        /// <summary>
        /// The body type PrestacionEmbargoRequest_M does not match the route name. Clients call the
        /// route string, not the type or method name.
        /// </summary>
        [Route("V1/NovedadGalbedex")]
        [HttpPost]
        public async Task<ActionResult> NovedadGalbedex([FromBody] PrestacionEmbargoRequest_M request)
        {
            if (request != null)
            {
                var response = await _prestacionService.NovedadGalbedex(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }
        #endregion

        #region Tiene Vinculacion Inactiva
        /// <summary>
        /// Exposed as a POST with a JSON body like the other actions, so clients must send the
        /// request object in the body rather than as query parameters.
        /// </summary>
        [Route("V1/TieneVinculacionInactiva")]
        [HttpPost]
        public async Task<ActionResult> TieneVinculacionInactiva([FromBody] TieneVinculacionInactivaRequest request)
        {
            if (request != null)
            {
                var response = await _prestacionService.TieneVinculacionInactiva(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }
        #endregion
        #region Certificacion laboral
        /// <summary>
        /// Of the three certification endpoints, the first two share
        /// CargarHistoriaLaboralCertRequest, in the same way the plain labor and salary endpoints
        /// share their request type.
        /// </summary>
        [Route("V1/CargarHistoriaLaboralCert")]
        [HttpPost]
        public async Task<ActionResult> CargarHistoraLaboralCert([FromBody] CargarHistoriaLaboralCertRequest request)
        {
            if (request != null)
            {
                var response = await _prestacionService.CargarHistoraLaboralCert(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }

        [Route("V1/CargarHistoriaSalarialCert")]
        [HttpPost]
        public async Task<ActionResult> CargarHistoraSalarialCert([FromBody] CargarHistoriaLaboralCertRequest request)
        {
            if (request != null)
            {
                var response = await _prestacionService.CargarHistoraSalarialCert(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }

        /// <summary>
        /// This is the only action whose body type is a view model. It is still bound with
        /// [FromBody], so the data must arrive as JSON.
        /// </summary>
        [Route("V1/CargarConsolidadoCertificacionIngRet")]
        [HttpPost]
        public async Task<ActionResult> CargarConsolidadoCertificacionIngRet([FromBody] CertificadoIngRetFiltroViewModel request)
        {
            if (request != null)
            {
                var response = await _prestacionService.CargarConsolidadoCertificacionIngRet(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }
        #endregion

        #region Reporte RUAF
        /// <summary>
        /// The route segment CargarInfoReporteRuaf differs from the method name CargarReporteRUAF,
        /// and clients must use the route string.
        /// </summary>
        [Route("V1/CargarInfoReporteRuaf")]
        [HttpPost]
        public async Task<ActionResult> CargarReporteRUAF([FromBody] ReporteRuafRequest request)
        {
            if (request != null)
            {
                var response = await _prestacionService.CargarReporteRUAF(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }
        #endregion

        #region Descuento por tiempo de servicio
        /// <summary>
        /// Like the rest, it returns 400 only for failures the service reports through Estado.
        /// Exceptions thrown by the service are not caught here and propagate out of the action.
        /// </summary>
        [Route("V1/CargarDescuentoTiempoServicio")]
        [HttpPost]
        public async Task<ActionResult> CargarDescuentoTiempoServicio([FromBody] TiempoServicioRequest request)
        {
            if (request != null)
            {
                // Awaiting the call frees the request thread while the service works; the response
                // envelope is read only after the task completes.
                var response = await _prestacionService.CargarDescuentoTiempoServicio(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Response = new { Error = true, Mensaje = "Error", ModelState = ModelState } });
        }
        #endregion
    }
}
