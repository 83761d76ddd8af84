/*
 * Exposes a set of authenticated POST endpoints that forward each request body to the one injected
 * novedad service and turn its IResponseService reply into an HTTP result. Every action runs the
 * same steps: a guard on the bound model, an awaited service call, then a branch on
 * response.Estado. A true Estado returns 200 with response.Resultado. A false Estado, or a failed
 * guard, adds a ModelState entry and returns 400 with an object carrying Error, MedioTag and
 * ModelState. The service is the only shared state, and the actions need no call order among
 * themselves.
 */
using FendaNo.Modelo.FM;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to the class name without its "Controller" suffix, so every
    /// route below sits under api/PadreCotizanteNovedad. [Authorize] here covers all actions, so
    /// unauthenticated callers are rejected before any guard runs.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class PadreCotizanteNovedadController : Controller
    {
        /// <summary>
        /// Set once by the constructor and never reassigned. It is the only collaborator, so all
        /// business rules, persistence and validation beyond the simple guards live behind it.
        /// </summary>
        private readonly IPadreCotizanteNovedadService _padrecotizanteNovedadService;

        /// <summary>
        /// Receives the service from the dependency-injection container. Its lifetime is whatever
        /// the container registration gives it, not something this class controls.
        /// </summary>
        public PadreCotizanteNovedadController(IPadreCotizanteNovedadService novedadService)
        {
            _padrecotizanteNovedadService = novedadService;
        }

        /// <summary>
        /// Combined with the class route, this gives POST api/PadreCotizanteNovedad/Filtro. Every
        /// other action uses the same [action] token, so renaming a method changes its URL.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> Filtro(PadreCotizanteFiltro filtro)
        {
            // Only this action and a few others check the bound object itself for null. The rest
            // check one property, and the guard differs per action.
            if (filtro != null)
            {
                // The filter object is passed through unchanged. Exceptions from the service are
                // not caught in this controller and propagate to the pipeline.
                IResponseService response = await _padrecotizanteNovedadService.CargarFiltroAsync(filtro);
                // With the default output formatters, an Ok result whose Resultado is null is
                // written as 204 No Content rather than 200.
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    // Errors are concatenated without spaces. For example, Errores ["A","B"]
                    // becomes "A,B" under the key "Error", and an empty list yields an empty
                    // message.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    // The whole ModelState is serialized, so any model-binding errors already
                    // recorded for this request appear alongside the service errors.
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                // The "InvalidModel" key separates a guard rejection from a service failure, which
                // uses the "Error" key. In this case the service is never called.
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarNovedad(RequestPC modelo)
        { 
            // The guard passes only for a positive CodNovedad. If the property is nullable, a null
            // value makes the lifted comparison false and leads to the 400 branch.
            if (modelo.CodNovedad >0)
            {
                IResponseService response = await _padrecotizanteNovedadService.CargarNovedadAsync(modelo);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarNovedadPC(RequestPC modelo)
        {
            // Uses the same positive-CodNovedad guard and RequestPC model as CargarNovedad, but
            // calls the service's CargarNovedadPC method instead of CargarNovedadAsync.
            if (modelo.CodNovedad > 0)
            {
                IResponseService response = await _padrecotizanteNovedadService.CargarNovedadPC(modelo);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> GuardarNovedad(PadreCotizanteViewModel datosRequest)
        {
            // The guard checks only the Novedad property, not the other members of the view model,
            // before handing the whole object to GuardarNovedad.
            if (datosRequest.Novedad != null)
            {
                IResponseService response = await _padrecotizanteNovedadService.GuardarNovedad(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarFiltroPagoMensual(PadreCotizanteFiltroPagoMensual datosRequest)
        {
            // This endpoint is gated on CODENTIDAD rather than CodNovedad. A value of 0 or below
            // is rejected without calling the service.
            if (datosRequest.CODENTIDAD > 0)
            {
                IResponseService response = await _padrecotizanteNovedadService.CargarFiltroPagoMensual(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }

        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarPagoMensualDetalle(RequestPC datosRequest)
        {
            // Like CargarPagoMensualDetalle, the next action shares this RequestPC guard. The two
            // differ only in which service method they call.
            if (datosRequest.CodNovedad >0)
            {
                IResponseService response = await _padrecotizanteNovedadService.CargarPagoMensualDetalle(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }

        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarPagoMensualDetalleAlterno(RequestPC datosRequest)
        {
            // A positive CodNovedad is required here as well. The body is forwarded whole to
            // CargarPagoMensualDetalleAlterno.
            if (datosRequest.CodNovedad > 0)
            {
                IResponseService response = await _padrecotizanteNovedadService.CargarPagoMensualDetalleAlterno(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }

        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ActualizarEsValido(NovBenApiRequest datosRequest)
        {
            // CodNovedad is nullable here, since the next line reads .Value. The lifted comparison
            // is false for null, so reaching the call means CodNovedad has a value.
            if (datosRequest.CodNovedad > 0)
            {
                // Unlike the other actions, this one unpacks the request into separate arguments:
                // the novedad code, document type code, EsValido flag and entity code, in that
                // order.
                IResponseService response = await _padrecotizanteNovedadService.ActualizarEsValidoApi(datosRequest.CodNovedad.Value,datosRequest.CodTipodocumento.Value,datosRequest.EsValido, datosRequest.CodEntidad.Value);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }

        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ActualizarDetallePagoMensual(PadreCotizantePagoMensualDetalle datosRequest)
        {
            // The guard reads CodNovedad from the payment-detail model itself, not from a
            // RequestPC wrapper.
            if (datosRequest.CodNovedad > 0)
            {
                IResponseService response = await _padrecotizanteNovedadService.ActualizarDetallePagoMensual(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }

        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ActualizarNovedad(PadreCotizanteViewModel datosRequest)
        {
            // Only null is rejected here. Unlike GuardarNovedad, which receives the same view
            // model type, this action does not require Novedad to be set.
            if (datosRequest != null)
            {
                IResponseService response = await _padrecotizanteNovedadService.ActualizarNovedad(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarDocumentosNovedadPC(RequestPC datosRequest)
        {
            // Accepts any non-null RequestPC, even with a CodNovedad of zero. Checking field
            // values is left to CargarDocumentosNovedadPC.
            if (datosRequest != null)
            {
                IResponseService response = await _padrecotizanteNovedadService.CargarDocumentosNovedadPC(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarDocumentosNovedadPCSinFase(RequestPC datosRequest)
        {
            if (datosRequest != null)
            {
                // Same null-only guard as the action above, forwarding to the service's SinFase
                // variant of the document load.
                IResponseService response = await _padrecotizanteNovedadService.CargarDocumentosNovedadPCSinFase(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> GuardarMensualidadPago(PadreCotizanteViewModel datosRequest)
        {
            // Shares the PadreCotizanteViewModel with GuardarNovedad and ActualizarNovedad, but
            // guards only against a null object.
            if (datosRequest != null)
            {
                IResponseService response = await _padrecotizanteNovedadService.GuardarMensualidadPago(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> EditarAfiliadoMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            // The guard checks the wrapped Modelo, yet the whole ClaseAfiliacionMultiplataforma
            // wrapper is passed to the service, so its other members travel with it.
            if (request.Modelo != null)
            {
                IResponseService response = await _padrecotizanteNovedadService.EditarAfiliadoMP(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> AprobarDetallePagoMensual(RequestPC request)
        {
            // Approval is gated by a positive CodNovedad. A zero or negative code returns the
            // "InvalidModel" 400 without reaching AprobarDetallePagoMensual.
            if (request.CodNovedad > 0)
            {
                IResponseService response = await _padrecotizanteNovedadService.AprobarDetallePagoMensual(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> GuardarNovedadAcDat(PadreCotizanteViewModel datosRequest)
        {
            if (datosRequest != null)
            {
                // Forwards the same view model type as GuardarNovedad, but this action's guard
                // accepts a null Novedad.
                IResponseService response = await _padrecotizanteNovedadService.GuardarNovedadAcDat(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> SeleccionarNovedadDocumentoCupon(PadreCotizantePagoMensualDetalle datosRequest)
        {
            if (datosRequest != null)
            {
                // The payment-detail model is checked only for null here.
                // ActualizarDetallePagoMensual, by contrast, requires a positive CodNovedad on the
                // same type.
                IResponseService response = await _padrecotizanteNovedadService.SeleccionarNovedadDocumentoCupon(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> SeleccionarMensPag(RequestPC datosRequest)
        {
            if (datosRequest != null)
            {
                // This endpoint mirrors the RequestPC actions but applies only a null check. The
                // service's reply passes through the same Estado branch as every other action.
                IResponseService response = await _padrecotizanteNovedadService.SeleccionarMensPag(datosRequest);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, MedioTag = "Error", ModelState });
            }
        }
    }
}
