/*
 * Exposes certification operations as authenticated HTTP POST endpoints that pass each JSON body
 * to the injected ICertificacionService. Every action follows the same path: it checks that the
 * body is present, awaits the matching service method, and turns the returned IResponseService
 * into either 200 with Resultado or 400 with an error envelope built from ModelState. Lab and Sal
 * operations come in parallel pairs that share this handling. CargarHistoriaSalarial is the only
 * action that validates a field and passes just that value instead of the whole request. The
 * controller holds no state apart from the service reference, so the endpoints can be called in
 * any order.
 */
using log4net;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Recursos;
using EvbeLio.PP.Modelo;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PE.API.Controllers
{
    /// <summary>
    /// [controller] resolves to the class name without the Controller suffix, so each action here
    /// is reached at api/Certificacion/V1/&lt;name&gt;. All of them use POST, including the loads,
    /// and take their input from the JSON body.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class CertificacionController : ControllerBase
    {
        /// <summary>
        /// This is the controller's only state. Dependency injection sets it once per controller
        /// instance, and every action delegates its work to it.
        /// </summary>
        private readonly ICertificacionService _certificacionService;

        /// <summary>
        /// The parameter name differs from the field, but it is the same ICertificacionService
        /// instance that the container resolves.
        /// </summary>
        public CertificacionController(ICertificacionService prestacionService)
        {
            _certificacionService = prestacionService;
        }

        #region Consulta 

        /// <summary>
        /// This is the template for the actions below: a null body gives 400 under the key
        /// "InvalidModel", and otherwise the service's Estado chooses between 200 with Resultado
        /// and 400 with the joined Errores.
        /// </summary>
        [HttpPost]
        [Route("V1/CargarFiltroRespuesta")]
        public async Task<ActionResult> CargarFiltroRespuesta([FromBody] CargarFiltroRespuestaCertRequest request)
        {
            // A null request means the body bound to nothing, so the service is never called on
            // this path.
            if (request != null)
            {
                IResponseService response = await _certificacionService.CargarFiltroRespuesta(request);
                // Estado is the service's success flag. On success only Resultado is serialized,
                // and the rest of the response object is dropped.
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // ModelState is per request, so errors added here do not carry over to other
                    // calls. The messages in Errores are flattened into one comma-separated
                    // string, so "A" and "B" become "A,B" under the key "Error".
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    // Every failure path in this controller builds the same
                    // {Error:{Estado,Mensaje,Errores}} shape, so clients can parse failures in one
                    // way. Errores holds the whole ModelState dictionary, not the raw list from
                    // the service.
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                // The key "InvalidModel" separates a missing body from a service-reported failure,
                // which uses the key "Error" in the same envelope.
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        /// <summary>
        /// Same flow as CargarFiltroRespuesta, with the whole request forwarded unchanged to the
        /// service's CargarEditarRespuesta.
        /// </summary>
        [HttpPost]
        [Route("V1/CargarEditarRespuesta")]
        public async Task<ActionResult> CargarEditarRespuesta([FromBody] CargarEditarRespuestaCertRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _certificacionService.CargarEditarRespuesta(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        /// <summary>
        /// This action and GestionarHistoriaSalSolicitud below form a Lab/Sal pair. Each has its
        /// own request type and service method, but their HTTP handling is identical, so a change
        /// to one usually has to be mirrored in the other.
        /// </summary>
        [HttpPost]
        [Route("V1/GestionarHistoriaLabSolicitud")]
        public async Task<ActionResult> GestionarHistoriaLabSolicitud([FromBody] GestionarHistoriaLabCertRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _certificacionService.GestionarHistoriaLabSolicitud(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        /// <summary>
        /// This is the Sal half of the pair above. Its result and errors come only from
        /// GestionarHistoriaSalSolicitud in the service.
        /// </summary>
        [HttpPost]
        [Route("V1/GestionarHistoriaSalSolicitud")]
        public async Task<ActionResult> GestionarHistoriaSalSolicitud([FromBody] GestionarHistoriaSalCertRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _certificacionService.GestionarHistoriaSalSolicitud(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        /// <summary>
        /// This bulk variant passes the request through unchanged. Any per-item checks or
        /// partial-failure handling live in the service and reach the client only through Estado
        /// and Errores.
        /// </summary>
        [HttpPost]
        [Route("V1/ActualizarGestionMasivoAutomaticoLab")]
        public async Task<ActionResult> ActualizarGestionMasivoAutomaticoLab([FromBody] GestionMasivaLabCertRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _certificacionService.ActualizarGestionMasivoAutomaticoLab(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        /// <summary>
        /// This is the Sal counterpart of the bulk Lab action. A single failure flag covers the
        /// whole batch, so the client cannot tell which items failed except from the joined error
        /// text.
        /// </summary>
        [HttpPost]
        [Route("V1/ActualizarGestionMasivoAutomaticoSal")]
        public async Task<ActionResult> ActualizarGestionMasivoAutomaticoSal([FromBody] GestionMasivaSalCertRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _certificacionService.ActualizarGestionMasivoAutomaticoSal(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        /// <summary>
        /// A single Lab update forwarded as-is. Its 400 response looks the same whether the body
        /// was missing or the service rejected the change; only the key inside Errores tells the
        /// two apart.
        /// </summary>
        [HttpPost]
        [Route("V1/ActualizarGestionLab")]
        public async Task<ActionResult> ActualizarGestionLab([FromBody] ActualizarGestionLabCertRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _certificacionService.ActualizarGestionLab(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        /// <summary>
        /// This is the Sal counterpart of ActualizarGestionLab, with the same success and failure
        /// mapping.
        /// </summary>
        [HttpPost]
        [Route("V1/ActualizarGestionSal")]
        public async Task<ActionResult> ActualizarGestionSal([FromBody] ActualizarGestionSalCertRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _certificacionService.ActualizarGestionSal(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        /// <summary>
        /// The file-related Lab update arrives in the JSON body like every other action here, not
        /// as form or multipart data.
        /// </summary>
        [HttpPost]
        [Route("V1/ActualizarGestionArchivoLab")]
        public async Task<ActionResult> ActualizarGestionArchivoLab([FromBody] ActualizarGestionArchivoLabCertRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _certificacionService.ActualizarGestionArchivoLab(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        /// <summary>
        /// This is the Sal counterpart of ActualizarGestionArchivoLab. The request type is the only
        /// difference.
        /// </summary>
        [HttpPost]
        [Route("V1/ActualizarGestionArchivoSal")]
        public async Task<ActionResult> ActualizarGestionArchivoSal([FromBody] ActualizarGestionArchivoSalCertRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _certificacionService.ActualizarGestionArchivoSal(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        /// <summary>
        /// The deletion is requested through POST with a body rather than through DELETE, which
        /// matches the rest of the route table.
        /// </summary>
        [HttpPost]
        [Route("V1/EliminarHistoriaSalarial")]
        public async Task<ActionResult> EliminarHistoriaSalarial([FromBody] EliminarSalCertRequest request)
        {
            if (request != null)
            {
                // The service method is spelled EliminarHisoriaSalarial, unlike the route and
                // action name, so a search for the route name alone will not find it.
                IResponseService response = await _certificacionService.EliminarHisoriaSalarial(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        /// <summary>
        /// The whole AgregarSalCertRequest goes to the service, and whatever Resultado the service
        /// returns on success is sent back as the 200 body.
        /// </summary>
        [HttpPost]
        [Route("V1/AgregarHistoriaSalarial")]
        public async Task<ActionResult> AgregarHistoriaSalarial([FromBody] AgregarSalCertRequest request)
        {
            if (request != null)
            {
                IResponseService response = await _certificacionService.AgregarHistoriaSalarial(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        [HttpPost]
        [Route("V1/CargarHistoriaSalarial")]
        public async Task<ActionResult> CargarHistoriaSalarial([FromBody] CargarHistoriaSalarialCertRequest request)
        {
            // This is the only action that also checks a field: CodEmpleado must be nonzero. A
            // CodEmpleado of 0, or a missing field that binds to the default 0, gives 400 "Modelo
            // invalido" without calling the service, while 1520 leads to
            // CargarHistoriaSalarial(1520).
            if (request != null && request.CodEmpleado != Convert.ToDecimal(0))
            {
                // Only the employee code reaches the service, and any other fields in the request
                // are ignored.
                IResponseService response = await _certificacionService.CargarHistoriaSalarial(request.CodEmpleado);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Errores = ModelState } });
            }
        }

        #endregion
    }
}
