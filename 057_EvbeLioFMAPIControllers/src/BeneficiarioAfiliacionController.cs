/*
 * Exposes POST endpoints for beneficiary and affiliate operations and hands each request to the
 * injected IBeneficiarioAfiliacionService. Every action follows the same path. It first checks its
 * input, either by requiring a non-zero decimal code or a non-null body. It then awaits the
 * service and turns the returned IResponseService into an HTTP result: a true Estado gives 200
 * with Resultado, and a false one gives 400 with the service errors placed in ModelState. The
 * service is the only state the actions share, and only CrearNovedadesBeneficiarios reshapes the
 * input before passing it on.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.FM.API.Controllers
{

    /// <summary>
    /// The [controller] token resolves to the class name without its Controller suffix, so these
    /// routes live under api/BeneficiarioAfiliacion. Requests that fail Bearer authentication are
    /// rejected before any action runs.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class BeneficiarioAfiliacionController : ControllerBase
    {
        /// <summary>
        /// Assigned once in the constructor and read by every action; no other field or shared
        /// state exists.
        /// </summary>
        private readonly IBeneficiarioAfiliacionService _beneficiarioAfiliacionService;

        /// <summary>
        /// The framework's dependency injection container supplies the service when it builds the
        /// controller.
        /// </summary>
        public BeneficiarioAfiliacionController(IBeneficiarioAfiliacionService beneficiarioAfiliacionService)
        {
            _beneficiarioAfiliacionService = beneficiarioAfiliacionService;
        }

        /// <summary>
        /// Método para consultar si un afiliado tiene novedades activas y pendientes por aprobar
        /// </summary>
        [HttpPost("V1/Consultar")]
        public async Task<ActionResult> Consultar([FromBody] decimal codNovedad)
        {
            // Zero is the only rejected value. Negative or fractional codes go on to the service
            // unchanged.
            if (codNovedad != 0)
            {
                IResponseService response = await _beneficiarioAfiliacionService.ConsultarAfiliacion(codNovedad);

                // Estado is the service's success flag, and Resultado is returned as the 200 body
                // exactly as the service built it.
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    // All service errors are joined with commas under the key "Error", so errors
                    // ["x","y"] become the single message "x,y".
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    // The 400 body is an anonymous object whose ModelState member carries the
                    // accumulated errors keyed by name.
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }
            }
            else
            {
                // The service is never called here, so the client receives the fixed
                // "InvalidModel" message instead of a service error.
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Message = "Error", ModelState });
            }
        }

        /// <summary>
        /// Método para consultar si existe una novedad activa
        /// </summary>
        [HttpPost("V1/ConsultarNovedad")]
        public async Task<ActionResult> ConsultarNovedad([FromBody] decimal codNovedad)
        {
            // Uses the same zero-check and response mapping as Consultar; only the service method
            // differs.
            if (codNovedad != 0)
            {
                IResponseService response = await _beneficiarioAfiliacionService.ConsultarNovedad(codNovedad);

                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Message = "Error", ModelState });
            }
        }

        /// <summary>
        /// Método para traer lista de benificiarios
        /// </summary>
        [HttpPost("V1/TraerBeneficiarios")]
        public async Task<ActionResult> TraerBeneficiarios([FromBody] decimal codAfiliadoRef)
        {
            // Here the decimal is an affiliate reference code rather than a novelty code, but zero
            // is rejected in the same way.
            if (codAfiliadoRef != 0)
            {
                IResponseService response = await _beneficiarioAfiliacionService.TraerBeneficiarios(codAfiliadoRef);

                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    // Like Consultar, this joins every service error, unlike the actions further
                    // down that keep only the first.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Message = "Error", ModelState });
            }
        }

        /// <summary>
        /// Método para agregar un beneficiario
        /// </summary>
        [HttpPost("V1/AfiliacionBeneficiario")]
        public async Task<ActionResult> AfiliacionBeneficiario([FromBody] BeneficiarioViewModel beneficiarioViewModel)
        {
            // Only null is rejected here; field-level checks are left to the service. With
            // [ApiController], a body that fails model binding is answered with 400 before this
            // method runs.
            if (beneficiarioViewModel != null)
            {
                IResponseService response = await _beneficiarioAfiliacionService.AfiliacionBeneficiario(beneficiarioViewModel);

                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Message = "Error", ModelState });
            }
        }

        /// <summary>
        /// Método para cargar la lista de afiliados
        /// </summary>
        [HttpPost("V1/CargarListaAfiliados")]
        public async Task<ActionResult> CargarListaAfiliados([FromBody] AfiliadosRequest request)
        {
            // A null AfiliadosRequest is the only case rejected here. Any content checks on the
            // request are left to the service.
            if (request != null)
            {
                IResponseService response = await _beneficiarioAfiliacionService.CargarListaAfiliados(request);

                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Message = "Error", ModelState });
            }
        }


        /// <summary>
        /// Método para crear novedades de beneficiarios
        /// </summary>
        [HttpPost("V1/CrearNovedadesBeneficiarios")]
        public async Task<ActionResult> CrearNovedadesBeneficiarios([FromBody] NovResponse request)
        {
            if (request != null)
            {

                // Novedad arrives as JSON text inside NovResponse and is turned into a
                // NovedadViewModel here. Malformed JSON makes Newtonsoft throw before the service
                // is called, so no 400 is built for it in this method.
                var novedad =
                JsonConvert.DeserializeObject<NovedadViewModel>(request.Novedad);
                // Retiro and TpNov are passed through untouched, next to the deserialized novelty.
                IResponseService response = await _beneficiarioAfiliacionService.NovedadesBeneficiario(novedad, request.Retiro, request.TpNov);

                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    // Only the first error is kept, and the interpolation puts a space in front of
                    // it. Joining that one string adds no comma, so errors ["a","b"] yield " a",
                    // and an empty error list yields a lone space.
                    ModelState.AddModelError("Error", string.Join(",", $" {response.Errores.FirstOrDefault()}"));
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Message = "Error", ModelState });
            }
        }

        /// <summary>
        /// Método para editar un afiliado multiplataforma
        /// </summary>
        [HttpPost("V1/EditarAfiliadoMP")]
        public async Task<ActionResult> EditarAfiliadoMP([FromBody] ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            // The multiplatform endpoints share this body type and guard; they differ only in
            // which service method receives the request.
            if (request != null)
            {
                IResponseService response = await _beneficiarioAfiliacionService.EditarAfiliadoMP(request);

                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    // As in CrearNovedadesBeneficiarios, any errors after the first are dropped
                    // from the 400 response.
                    ModelState.AddModelError("Error", string.Join(",", $" {response.Errores.FirstOrDefault()}"));
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Message = "Error", ModelState });
            }
        }


        /// <summary>
        /// Takes the same ClaseAfiliacionMultiplataforma&lt;Afiliado_MFM&gt; payload as
        /// EditarAfiliadoMP but routes it to ProteccionLaboralBeneficiarios.
        /// </summary>
        [HttpPost("V1/ProteccionLaboralBeneficiarios")]
        public async Task<ActionResult> ProteccionLaboralBeneficiarios([FromBody] ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            if (request != null)
            {
                IResponseService response = await _beneficiarioAfiliacionService.ProteccionLaboralBeneficiarios(request);

                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    // The first-error-only formatting means a client sees at most one message,
                    // with a leading space.
                    ModelState.AddModelError("Error", string.Join(",", $" {response.Errores.FirstOrDefault()}"));
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Message = "Error", ModelState });
            }
        }



        /// <summary>
        /// Same guard and mapping as ProteccionLaboralBeneficiarios, but the request goes to
        /// ProteccionLaboralMP.
        /// </summary>
        [HttpPost("V1/ProteccionLaboralMP")]
        public async Task<ActionResult> ProteccionLaboralMP([FromBody] ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            if (request != null)
            {
                IResponseService response = await _beneficiarioAfiliacionService.ProteccionLaboralMP(request);

                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    // An empty Errores collection still produces a 400 here, with a message that
                    // is just a space.
                    ModelState.AddModelError("Error", string.Join(",", $" {response.Errores.FirstOrDefault()}"));
                    return BadRequest(new { Error = true, Message = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Message = "Error", ModelState });
            }
        }

    }
}
