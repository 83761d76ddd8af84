/*
 * Exposes an authenticated HTTP API over a single injected IBeneficiarioNovedadService, with one
 * action per service operation. Each action applies at most one cheap guard to its input (null
 * request, a positive CodNovedad, a non-null inner model or a non-blank NumeroDocumento), awaits
 * the matching service call, and turns the service's response wrapper into HTTP. When Estado is
 * true, Resultado goes back as 200 OK. When Estado is false, the Errores list is joined into one
 * ModelState entry and returned as 400. A failed guard returns 400 with an "InvalidModel" entry
 * and skips the service. The controller holds no state of its own beyond the service reference, so
 * the actions can be called in any order.
 */
using FendaNo.Modelo.FM;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using FendaNo.Modelo.PE;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    /// <summary>
    /// Combined with each action's [Route("[action]")], this gives paths of the form
    /// api/{controller}/{action}; the controller token drops the "Controller" suffix, so Filtro is
    /// reached at api/BeneficiarioNovedad/Filtro. [ApiController] makes complex parameters bind
    /// from the body and simple ones such as decimal from the query string. It also returns 400
    /// automatically when model validation fails, before any action body runs. [Authorize] requires
    /// an authenticated caller for every action here.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class BeneficiarioNovedadController : Controller
    {
        /// <summary>
        /// The only collaborator; every action delegates its real work to it and only reads Estado,
        /// Resultado and Errores from what comes back.
        /// </summary>
        private readonly IBeneficiarioNovedadService _beneficiarioNovedadService;
        /// <summary>
        /// Dependency injection supplies the service, so its lifetime and registration are set by
        /// the host's container configuration, not by this class.
        /// </summary>
        public BeneficiarioNovedadController(IBeneficiarioNovedadService novedadService)
        {

            _beneficiarioNovedadService = novedadService;
        }

        /// <summary>
        /// POST with the filter bound from the JSON body; the action name doubles as the route
        /// segment, so renaming the method changes the public URL.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> Filtro(NovedadBeneficiarioViewModel filtro)
        {
            // Only a null filter is rejected here; any content checks on the filter's fields are
            // left to the service.
            if (filtro != null)
            {
                // Awaited so the request thread is not held while the service works; exceptions
                // thrown by the service are not caught here and propagate to the framework.
                var response = await _beneficiarioNovedadService.CargarFiltroAsync(filtro);

                // Estado is the service's success flag; the HTTP status is chosen from it alone,
                // regardless of what Resultado holds.
                if (response.Estado)
                {
                    // Resultado is serialized as the response body exactly as the service produced
                    // it, with no extra envelope on success.
                    return Ok((response.Resultado));
                }
                else
                {
                    // The service's messages are flattened into one string under the key "Error";
                    // for example, Errores ["A", "B"] becomes the single entry "A,B".
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    // Failures use an envelope that success responses do not: Respuesta.Errors is
                    // true, Mensaje is "Error", and Error carries the whole ModelState dictionary,
                    // so clients must read the messages from there.
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }

            // Reached only when the guard fails; the key "InvalidModel" lets a client tell an
            // input rejection apart from a service-side failure, which uses "Error".
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// GET, so codNovedad comes from the query string, e.g.
        /// api/BeneficiarioNovedad/CargarNovedad?codNovedad=15.
        /// </summary>
        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> CargarNovedad(decimal codNovedad)
        {
            // A missing query value binds as 0, so it fails this check the same way an explicit 0
            // or -3 does, and the caller gets 400 "Modelo invalido" without the service being
            // called.
            if (codNovedad > 0)
            {
                var response = await _beneficiarioNovedadService.CargarNovedadAsync(codNovedad);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// POST that receives a request wrapper and forwards the whole wrapper, not just the inner
        /// novedad, to the service.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> GuardarNovedad(NovedadBeneficiarioRequest datosRequest)
        {
            // The guard looks at the inner NovedadBeneficiario rather than the wrapper itself; a
            // wrapper that arrives without that member is rejected with 400.
            if (datosRequest.NovedadBeneficiario != null)
            {

                var response = await _beneficiarioNovedadService.GuardarNovedad(datosRequest);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// POST taking NovBenApiRequest; several later actions bind this same type but each reads
        /// different members from it.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> SeleccionarNovedadDocumento(NovBenApiRequest datosRequest)
        {
            // Only a null wrapper is rejected; the whole request is handed to the service
            // unchanged.
            if (datosRequest != null)
            {
                var response = await _beneficiarioNovedadService.SeleccionarNovedadDocumento(datosRequest);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Unlike CargarNovedad, this GET has no guard, so a missing or non-positive codNovedad
        /// (bound as 0 when absent) is passed straight to the service, and the outcome depends on
        /// its Estado.
        /// </summary>
        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> SeleccionarNovedadObservacion(decimal codNovedad)
        {
            // There is no InvalidModel path in this action; every response comes from the service
            // result.
            var response = await _beneficiarioNovedadService.SeleccionarNovedadObservacion(codNovedad);

            if (response.Estado)
            {
                return Ok((response.Resultado));
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
            }
        }

        /// <summary>
        /// Shares the NovBenApiRequest shape with SeleccionarNovedadDocumento and also forwards the
        /// full object.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> SeleccionarDocumentoObservacion(NovBenApiRequest datosRequest)
        {
            if (datosRequest != null)
            {
                var response = await _beneficiarioNovedadService.SeleccionarDocumentoObservacion(datosRequest);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> InsertarNovedadObservacion(NovBenApiRequest request)
        {
            // A CodNovedad of 0 or less stops the call; other members of the request are not
            // examined here.
            if (request.CodNovedad > 0)
            {
                var response = await _beneficiarioNovedadService.InsertarNovedadObservacionApiAsync(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Assigns a value to one novedad using only two members of the bound request.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> AsignarSustanciador(NovBenApiRequest datosRequest)
        {
            if (datosRequest.CodNovedad > 0)
            {
                // Only CodNovedad and Sustanciador reach the service; any other members of the
                // request are ignored. The cast to decimal runs after the positive check, so it
                // sees a value above 0.
                var response = await _beneficiarioNovedadService.AsignarSustanciadorAsync((decimal)datosRequest.CodNovedad, datosRequest.Sustanciador);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Updates the validity flag of one document type on one novedad.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ActualizarEsValido(NovBenApiRequest datosRequest)
        {
            // The check covers only CodNovedad; CodTipodocumento and CodEntidad are cast and
            // passed on without their own test.
            if (datosRequest.CodNovedad > 0)
            {
                // The request is unpacked into four separate arguments in a fixed order (novedad,
                // document type, validity flag, entity); reordering them would silently swap the
                // values.
                var response = await _beneficiarioNovedadService.ActualizarEsValidoApi((decimal)datosRequest.CodNovedad, (decimal)datosRequest.CodTipodocumento, datosRequest.EsValido, (decimal)datosRequest.CodEntidad);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Binds a DocumentoObservacionNovedad directly instead of the NovBenApiRequest wrapper
        /// used by InsertarNovedadObservacion.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> InsertarObservacion(DocumentoObservacionNovedad documentoObservacion)
        {
            // Same positive-CodNovedad rule as the other observation actions; the whole object
            // then goes to the service.
            if (documentoObservacion.CodNovedad > 0)
            {
                var response = await _beneficiarioNovedadService.InsertarObservacionApiAsync(documentoObservacion);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }


        /// <summary>
        /// Takes the generic multiplatform wrapper closed over Afiliado_MFM.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> EditarAfiliadoMP(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            // The guard requires the wrapped Modelo; the wrapper is still passed whole, so the
            // service can read its other members too.
            if (request.Modelo != null)
            {
                var response = await _beneficiarioNovedadService.EditarAfiliadoMP(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Binds the same wrapper type as EditarAfiliadoMP but guards on a different member.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ActualizarProteccionLaboral(ClaseAfiliacionMultiplataforma<Afiliado_MFM> request)
        {
            // IsNullOrWhiteSpace treats null, "" and "   " alike, so all three give 400 before the
            // service is called.
            if (!String.IsNullOrWhiteSpace(request.NumeroDocumento))
            {
                var response = await _beneficiarioNovedadService.ActualizarProteccionLaboral(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// The action name (and so its URL segment) differs from the service method it calls,
        /// CargarFiltroNombramientos; client calls must use the action name.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> FitroNombramientos(NombramientosFiltroViewModel filtro)
        {
            if (filtro != null)
            {
                // The filter goes to the service unchanged; only its null case was handled above.
                var response = await _beneficiarioNovedadService.CargarFiltroNombramientos(filtro);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }


        /// <summary>
        /// Starts a run of POST actions that all bind RequestNombramientos, check it only for null
        /// and forward it to the service method of the same name.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> DatosBasicos(RequestNombramientos request)
        {
            if (request != null)
            {
                // Which records are returned depends entirely on how the service reads the
                // request.
                var response = await _beneficiarioNovedadService.DatosBasicos(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Same request type and null-only guard as DatosBasicos; only the service method differs.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> DatosVinculacion(RequestNombramientos request)
        {
            if (request != null)
            {
                var response = await _beneficiarioNovedadService.DatosVinculacion(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Companion to DatosVinculacion in the same request family; it calls a separate service
        /// method.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> DatosVinculacionDet(RequestNombramientos request)
        {
            if (request != null)
            {
                var response = await _beneficiarioNovedadService.DatosVinculacionDet(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Same pattern: null check, forward the request unchanged, map Estado to 200 or 400.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> DetalleVinculacion(RequestNombramientos request)
        {
            if (request != null)
            {
                var response = await _beneficiarioNovedadService.DetalleVinculacion(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }


        /// <summary>
        /// Also uses RequestNombramientos; the action passes no separate key, so any absence filter
        /// must come from the request body.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> DatosAusencias(RequestNombramientos request)
        {
            if (request != null)
            {
                var response = await _beneficiarioNovedadService.DatosAusencias(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Same null-only guard; the service alone decides which fields of the request it needs.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> DatosOrigenVinculacion(RequestNombramientos request)
        {
            if (request != null)
            {
                var response = await _beneficiarioNovedadService.DatosOrigenVinculacion(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Lists documents through the same request shape used for the appointment data.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarDocumentos(RequestNombramientos request)
        {
            if (request != null)
            {
                var response = await _beneficiarioNovedadService.CargarDocumentos(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Whatever the service puts in Resultado is sent through Ok like every other action, so
        /// the document arrives inside the serialized body and not as a separate file response.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> DescargarDocumento(RequestNombramientos request)
        {
            if (request != null)
            {
                // The request is forwarded as is; the choice of document is made from its contents
                // by the service.
                var response = await _beneficiarioNovedadService.DescargarDocumento(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Same guard and mapping as the other document actions.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> SeleccionarDoc(RequestNombramientos request)
        {
            if (request != null)
            {
                var response = await _beneficiarioNovedadService.SeleccionarDoc(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }


        /// <summary>
        /// Last of the RequestNombramientos actions; it follows the same null-check and forwarding
        /// steps.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> DetalleAusenciasVinculacion(RequestNombramientos request)
        {
            if (request != null)
            {
                var response = await _beneficiarioNovedadService.DetalleAusenciasVinculacion(request);

                if (response.Estado)
                {
                    return Ok((response.Resultado));
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Begins the actions that bind ValidarAfiliacionRequest_M; each checks only the top-level
        /// object for null.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> SeleccionarUltimosAfiliados(ValidarAfiliacionRequest_M request)
        {
            if (request != null)
            {
                // The whole request goes to the service, and its Resultado is returned on success.
                var response = await _beneficiarioNovedadService.SeleccionarUltimosAfiliados(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }


        /// <summary>
        /// Same request type and guard as SeleccionarUltimosAfiliados, with a different service
        /// call.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> SeleccionarAfiliacion(ValidarAfiliacionRequest_M request)
        {
            if (request != null)
            {
                var response = await _beneficiarioNovedadService.SeleccionarAfiliacion(request);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }

        /// <summary>
        /// Creates an affiliate from the request's Afiliado member.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CrearAfiliadoSincronizacion(ValidarAfiliacionRequest_M request)
        {
            // Only the outer request is checked; its Afiliado member is not tested before the
            // call.
            if (request != null)
            {
                // Unlike the two actions above, only request.Afiliado reaches the service; every
                // other member of the bound request is dropped here.
                var response = await _beneficiarioNovedadService.CrearAfiliadoSincronizacion(request.Afiliado);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
                }
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Errors = true, Mensaje = "Error", Error = ModelState } });
        }
    }
}
