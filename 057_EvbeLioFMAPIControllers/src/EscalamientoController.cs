/*
 * An ASP.NET Core API controller that exposes escalation operations as POST endpoints, each
 * forwarding its JSON body to the injected IEscalamientoService. Every action maps the service's
 * IResponseService the same way: when Estado is true, Resultado goes back as 200 OK; otherwise the
 * Errores are joined into one ModelState entry and returned as a 400 wrapped in a data object. The
 * controller holds no state beyond the service reference, so the endpoints have no required call
 * order. Actions that take an object body reject a null body with a fixed "InvalidModel" error
 * before the service is called.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.FM.Interfaces;

using System;
using System.Linq;
using System.Threading.Tasks;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.FM.Recursos;
using EvbeLio.FM.Negocio;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using FiltroEscalamientoViewModel = FendaNo.Modelo.PE.FiltroEscalamientoViewModel;
using EscalamientoDocConsulta_M = FendaNo.Modelo.PE.EscalamientoDocConsulta_M;
using EscalamientoDocEliminar_M = FendaNo.Modelo.PE.EscalamientoDocEliminar_M;

namespace EvbeLio.FM.API.Controllers
{ 
    /// <summary>
    /// The [controller] token resolves to "Escalamiento", so for example CargarFiltro is served at
    /// api/Escalamiento/V1/CargarFiltro.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]

    public class EscalamientoController : ControllerBase
    {
        /// <summary>
        /// The only dependency, assigned once in the constructor and shared by all actions.
        /// </summary>
        private readonly IEscalamientoService _escalamientoService;

        /// <summary>
        /// Receives the service from dependency injection; the controller does no further setup.
        /// </summary>
        public EscalamientoController(IEscalamientoService escalamientoService)
        {
            _escalamientoService = escalamientoService;
        }

        [HttpPost("V1/CargarFiltro")]
        public async Task<ActionResult> CargarFiltro([FromBody] FiltroEscalamientoViewModel request)
        {
            // A null body is answered here so the service never receives null.
            if (request != null)
            {
                // The service decides success or failure; this action only translates its Estado
                // flag into an HTTP status.
                IResponseService response = await _escalamientoService.CargarFiltro(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                // Select(a => a) passes each error through unchanged, so errors ["A", "B"] become
                // the single message "A,B" under the key "Error".
                ModelState.AddModelError("Error", string.Join(",", response.Errores.Select(a => a)));

                // Clients get the ModelState dictionary as entidad, nested under data together
                // with statusDesc "Error".
                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }
            else
            {
                // Uses a different key ("InvalidModel") from the service-failure path, so clients
                // can tell a missing body from a rejected one.
                ModelState.AddModelError("InvalidModel", "Modelo invalido");

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }

        }
        /// <summary>
        /// Same flow as CargarFiltro, with an EscalamientoEditarRequest passed to the service's
        /// CargarEditar.
        /// </summary>
        [HttpPost("V1/CargarEditar")]
        public async Task<ActionResult> CargarEditar([FromBody] EscalamientoEditarRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _escalamientoService.CargarEditar(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores.Select(a => a)));

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }

        }
        /// <summary>
        /// Same success and error mapping, using an EscalamientoRespuestaRequest and the service's
        /// Editar.
        /// </summary>
        [HttpPost("V1/Editar")]
        public async Task<ActionResult> Editar([FromBody] EscalamientoRespuestaRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _escalamientoService.Editar(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores.Select(a => a)));

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });

            }
            else
            {
                // This message is spelled "Modelo inválido" with an accent, unlike the other
                // actions, so clients matching the text must allow for both forms.
                ModelState.AddModelError("InvalidModel", "Modelo inválido");

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }

        }

        /// <summary>
        /// The body is a bare JSON number such as 12. Because decimal is a value type it cannot be
        /// null, so this action has no null branch and always calls the service.
        /// </summary>
        [HttpPost("V1/CargarDocumentos")]
        public async Task<ActionResult> CargarDocumentos([FromBody] decimal request)
        {
            IResponseService response = await _escalamientoService.CargarDocumentos(request);

            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            ModelState.AddModelError("Error", string.Join(",", response.Errores.Select(a => a)));

            // Same 400 shape as the other actions, so clients can parse every failure the same
            // way.
            return  BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
        }

        /// <summary>
        /// Takes an EscalamientoDocConsulta_M and passes it to the service's CargarDocumento; the
        /// success and error mapping is the same as in the other actions.
        /// </summary>
        [HttpPost("V1/CargarDocumento")]
        public async Task<ActionResult> CargarDocumento([FromBody] EscalamientoDocConsulta_M request)
        {
            if (request != null) { 

            IResponseService response = await _escalamientoService.CargarDocumento(request);

            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            ModelState.AddModelError("Error", string.Join(",", response.Errores.Select(a => a)));

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }

        }

        /// <summary>
        /// Passes an EscalamientoDocEliminar_M to the service's EliminarDocumento, with the same
        /// null check and status mapping.
        /// </summary>
        [HttpPost("V1/EliminarDocumento")]
        public async Task<ActionResult> EliminarDocumento([FromBody] EscalamientoDocEliminar_M request)
        {
            if (request != null)
            {
                IResponseService response = await _escalamientoService.EliminarDocumento(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores.Select(a => a)));

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }

        }

        /// <summary>
        /// Passes an EscalamientoDocumento_MTH to the service's InsertarDocumento; whatever
        /// Resultado holds is returned unchanged on success.
        /// </summary>
        [HttpPost("V1/InsertarDocumento")]
        public async Task<ActionResult> InsertarDocumento([FromBody] EscalamientoDocumento_MTH request)
        {
            if (request != null)
            {
                IResponseService response = await _escalamientoService.InsertarDocumento(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores.Select(a => a)));

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }

        }


        /// <summary>
        /// The route segment is UsuarioAsignacion even though the method is named
        /// ObtenerUsuarioAsignacion, so clients must call V1/UsuarioAsignacion.
        /// </summary>
        [HttpPost("V1/UsuarioAsignacion")]
        public async Task<ActionResult> ObtenerUsuarioAsignacion([FromBody] EscalamientoAsignacion_M request)
        {
            if (request != null)
            {
                IResponseService response = await _escalamientoService.ObtenerUsuarioAsignacion(request);

                if (response.Estado)
                {
                    // Unlike the other actions, the result is not returned raw: it is placed in
                    // the Usuario property of a new EscalamientoAsigRespuesta_M, which changes the
                    // JSON shape clients receive.
                    return Ok(new EscalamientoAsigRespuesta_M() { Usuario = response.Resultado });
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores.Select(a => a)));

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }

        }


        /// <summary>
        /// Passes an EscalamientoValUsuarioRequest to the service's ValidarUsuarioInactivo. Any
        /// validation outcome carried in Resultado comes back with 200, and a 400 is returned only
        /// when the service sets Estado to false.
        /// </summary>
        [HttpPost("V1/ValidarUsuarioInactivo")]
        public async Task<ActionResult> ValidarUsuarioInactivo([FromBody] EscalamientoValUsuarioRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _escalamientoService.ValidarUsuarioInactivo(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores.Select(a => a)));

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }
            else
            {
                // A null body here also gets the "InvalidModel" key and the same wrapper as every
                // other action.
                ModelState.AddModelError("InvalidModel", "Modelo invalido");

                return BadRequest(new { data = new { estado = true, statusDesc = "Error", entidad = ModelState } });
            }

        }

    }

}
