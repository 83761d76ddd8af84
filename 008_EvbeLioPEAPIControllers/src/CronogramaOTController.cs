/*
 * Exposes OT schedule payment operations as authenticated HTTP POST endpoints. The class route
 * template and each action's Route attribute combine, so every action is reached at
 * api/CronogramaOT/V1/<action>. Every action follows one pattern: it rejects a null body with 400,
 * hands the request unchanged to the injected ICronogramaOTService, and turns the returned
 * IResponseService into either 200 with Resultado or 400 with the joined Errores. The controller
 * keeps no state beyond the service reference. It imposes no order between paying, removing,
 * updating and reversing calls.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Extensions.Configuration;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using System.Security.Cryptography;
using EvbeLio.PE.Interfaces;
using LogicaNegocio = EvbeLio.PE.Negocio;
using EvbeLio.PE.Recursos;
using EvbeLio.PE.Modelo;
using PagoPrestacionRequest = FendaNo.Modelo.PE.TO.PagoPrestacionRequest_TO;
using RemoverPagoPrestacionRequest = FendaNo.Modelo.PE.TO.RemoverPagoPrestacionRequest_TO;
using FMModelo = EvbeLio.FM.Modelo;

namespace EvbeLio.PE.API.Controllers
{
    /// <summary>
    /// Controlador CronogramaOT
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class CronogramaOTController : ControllerBase
    {

        /// <summary>
        /// Servicio de cronograma OT
        /// </summary>
        private readonly ICronogramaOTService _cronogramaOTService;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="cronogramaOTService"></param>
        public CronogramaOTController(ICronogramaOTService cronogramaOTService)
        {
            // The service instance comes from dependency injection. Every action uses this same
            // field, and none reassigns it.
            this._cronogramaOTService = cronogramaOTService;
        }


        #region SERVICIOS PARA GESTION DE PAGOS


        /// <summary>
        /// Servicio para gestionar el pago de OT interrumpidas cuando ya han sido finalizadas
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Route("V1/AsignarPagoOT")]
        [HttpPost]
        public async Task<ActionResult> AsignarPagoOT([FromBody] FMModelo.AsignarPagoOTRequest request)
        {

            // A null request means no body object was bound. In that case the service is never
            // called and the else branch answers 400.
            if (request != null)
            {
                // The request is passed through untouched. All checks beyond the null test happen
                // inside the service call, and an exception thrown there is not caught by this
                // action.
                IResponseService servicio = await _cronogramaOTService.AsignarPagoOT(request);
                // Estado is the success flag of the service response, and only a true value leads
                // to 200.
                if (servicio.Estado)
                {
                    // Only Resultado is sent back, so the caller receives the service payload
                    // without the Estado or Errores around it.
                    return Ok(servicio.Resultado);
                }
                else
                {
                    // Service errors are flattened into one message under the key Error. For
                    // example, Errores holding "sin saldo" and "OT cerrada" becomes the single
                    // entry "sin saldo,OT cerrada".
                    ModelState.AddModelError("Error", String.Join(",", servicio.Errores));
                    // The 400 body nests the whole ModelState under Error.Detalle, next to Error
                    // set to true and Tipo set to "Error". Every failure branch in this controller
                    // uses this same envelope, so clients can parse one shape.
                    return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
                }
            }
            else
            {
                // The key InvalidModel tells a missing body apart from a service failure, which is
                // reported under the key Error.
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
            }

        }


        /// <summary>
        /// Servicio para remover el pago de la prestación de una actividad ejecutada
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Route("V1/RemoverPagoPrestacion")]
        [HttpPost]
        public async Task<ActionResult> RemoverPagoPrestacion([FromBody] RemoverPagoPrestacionRequest request)
        {

            if (request != null)
            {
                // Same flow as AsignarPagoOT, but the body binds to
                // RemoverPagoPrestacionRequest_TO through the RemoverPagoPrestacionRequest alias
                // declared in the using directives.
                IResponseService servicio = await _cronogramaOTService.RemoverPagoPrestacion(request);
                if (servicio.Estado)
                {
                    return Ok(servicio.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", String.Join(",", servicio.Errores));
                    return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
            }

        }

        /// <summary>
        /// Servicio para actualizar el dato de respuesta del proceso de pago
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Route("V1/ActualizarRespuestaPago")]
        [HttpPost]
        public async Task<ActionResult> ActualizarRespuestaPago([FromBody] ActualizarRespuestaPagoRequest request)
        {

            if (request != null)
            {
                // ActualizarRespuestaPagoRequest carries no alias or prefix, so it resolves
                // through the imported namespaces. The OT-level update further down instead uses
                // the FMModelo-qualified ActualizarRespuestaPagoOTRequest.
                IResponseService servicio = await _cronogramaOTService.ActualizarRespuestaPago(request);
                if (servicio.Estado)
                {
                    return Ok(servicio.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", String.Join(",", servicio.Errores));
                    return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
            }

        }

        /// <summary>
        /// Servicio para pago prestación finalizada
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Route("V1/PagoPrestacion")]
        [HttpPost]
        public async Task<ActionResult> PagoPrestacion([FromBody] PagoPrestacionRequest request)
        {

            if (request != null)
            {
                // PagoPrestacionRequest is an alias for PagoPrestacionRequest_TO and is shared
                // with ReversarPagoPrestacion. Both routes accept the same body and differ only in
                // the service method they call.
                IResponseService servicio = await _cronogramaOTService.PagoPrestacion(request);
                if (servicio.Estado)
                {
                    return Ok(servicio.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", String.Join(",", servicio.Errores));
                    return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
            }

        }
        /// <summary>
        /// Servicio para reversar el pago de una prestación finalizada
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Route("V1/ReversarPagoPrestacion")]
        [HttpPost]
        public async Task<ActionResult> ReversarPagoPrestacion([FromBody] PagoPrestacionRequest request)
        {

            if (request != null)
            {
                // Because the request type matches PagoPrestacion, only the route decides whether
                // the service pays or reverses. A body posted to the wrong one of these two routes
                // is still accepted and runs the other operation.
                IResponseService servicio = await _cronogramaOTService.ReversarPagoPrestacion(request);
                if (servicio.Estado)
                {
                    return Ok(servicio.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", String.Join(",", servicio.Errores));
                    return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
            }

        }

        #endregion


        #region Servicios para Gestionar pago global OT

        /// <summary>
        /// Servicio para gestionar el pago global de la OT
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Route("V1/GestionarPagoOT")]
        [HttpPost]
        public async Task<ActionResult> GestionarPagoOT([FromBody] FMModelo.PagoOTRequest request)
        {

            if (request != null)
            {
                // GestionarPagoOT and GestionarRevesarPagoOT both take FMModelo.PagoOTRequest. As
                // with the prestación pair above, the route alone chooses between paying and
                // reversing the global OT payment.
                IResponseService servicio = await _cronogramaOTService.GestionarPagoOT(request);
                if (servicio.Estado)
                {
                    return Ok(servicio.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", String.Join(",", servicio.Errores));
                    return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
            }

        }


        /// <summary>
        /// Servicio para actualizar el mensaje de la respuesta del proceso contable de pago de la OT
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Route("V1/ActualizarMensajePago")]
        [HttpPost]
        public async Task<ActionResult> ActualizarMensajePago([FromBody] FMModelo.ActualizarRespuestaPagoOTRequest request)
        {

            if (request != null)
            {
                // The route name ActualizarMensajePago matches the service method it calls, while
                // its body type is named ActualizarRespuestaPagoOTRequest. The route is therefore
                // the name clients must use, not the model name.
                IResponseService servicio = await _cronogramaOTService.ActualizarMensajePago(request);
                if (servicio.Estado)
                {
                    return Ok(servicio.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", String.Join(",", servicio.Errores));
                    return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
            }

        }
        /// <summary>
        /// Servicio para remover el pago de la OT
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Route("V1/RemoverPagoOT")]
        [HttpPost]
        public async Task<ActionResult> RemoverPagoOT([FromBody] FMModelo.RemoverPagoPrestacionOTRequest request)
        {

            if (request != null)
            {
                // The OT-level removal binds FMModelo.RemoverPagoPrestacionOTRequest, a different
                // type from the prestación-level RemoverPagoPrestacionRequest alias. Each removal
                // route therefore has its own model.
                IResponseService servicio = await _cronogramaOTService.RemoverPagoOT(request);
                if (servicio.Estado)
                {
                    return Ok(servicio.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", String.Join(",", servicio.Errores));
                    return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
            }

        }
        /// <summary>
        /// Servicio para reversar el pago global de la OT
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Route("V1/GestionarRevesarPagoOT")]
        [HttpPost]
        public async Task<ActionResult> GestionarRevesarPagoOT([FromBody] FMModelo.PagoOTRequest request)
        {

            if (request != null)
            {
                // The route segment GestionarRevesarPagoOT is spelled exactly as in the service
                // method and forms part of the URL clients call. Renaming it changes the endpoint
                // address for every caller.
                IResponseService servicio = await _cronogramaOTService.GestionarRevesarPagoOT(request);
                if (servicio.Estado)
                {
                    return Ok(servicio.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", String.Join(",", servicio.Errores));
                    return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Error = true, Tipo = "Error", Detalle = ModelState } });
            }

        }
        #endregion
    }
}
