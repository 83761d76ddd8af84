/*
 * Exposes the prestation-query operations as authenticated HTTP endpoints and hands each one
 * straight to an injected IConsultaPrestacionService. Every action follows one pattern: reject a
 * missing input with 400, await the matching service call, and read the returned envelope. When
 * Estado is true, the action returns Resultado with 200. Otherwise it joins Errores into one model
 * error and returns 400. The controller keeps no state of its own beyond the service reference.
 * Validation, persistence and business rules are all left to the service, so two actions never
 * depend on each other or on call order.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Polly;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    /// <summary>
    /// Token replacement turns the route into api/ConsultaPrestacion, and [action] on each method
    /// appends the method name, so routes follow method names and renaming a method changes its
    /// URL. [Authorize] at class level means every action, including the GET at the end, needs an
    /// authenticated caller. Unauthenticated requests are turned away before any action body runs.
    /// [ApiController] makes complex parameters bind from the request body, so callers send the
    /// request models as a body payload rather than as query values.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ConsultaPrestacionController : Controller
    {
        /// <summary>
        /// This is the single dependency every action uses; it is set once in the constructor and
        /// never reassigned, so each request goes through the instance the container supplied.
        /// </summary>
        private readonly IConsultaPrestacionService _consultaPrestacionService;

        /// <summary>
        /// The dependency-injection container provides the service when it creates the controller;
        /// no null check is done here, so a registration problem surfaces when the service is first
        /// called.
        /// </summary>
        public ConsultaPrestacionController(IConsultaPrestacionService consultaPrestacionService)
        {
            _consultaPrestacionService = consultaPrestacionService;
        }

        /// <summary>
        /// Reached as POST api/ConsultaPrestacion/Filtro; the body binds to
        /// ConsultaPrestacionFiltroRequest and the action forwards it to CargarFiltroAsync.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> Filtro(ConsultaPrestacionFiltroRequest request)
        {
            // This guard covers the case where binding yields no object. That branch skips the
            // service call entirely and answers with the InvalidModel error further down.
            if (request != null)
            {
                // The service returns an envelope whose Estado, Resultado and Errores members
                // drive the response. The await keeps the request thread free while the service
                // works.
                var response = await _consultaPrestacionService.CargarFiltroAsync(request);
                // Estado alone chooses the status code. Resultado goes out untouched; if it is
                // null, ASP.NET Core's default formatters send 204 No Content instead of 200 with
                // a body.
                if(response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    // The messages are flattened into one comma-separated string under the key
                    // Error. For example, Errores of "a" and "b" becomes the single entry "a,b",
                    // so a client cannot tell messages apart if they contain commas themselves.
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    // The 400 body has a fixed shape: error true, message "Error", and the
                    // ModelState dictionary under ObjError. Clients find the real reason inside
                    // ObjError, keyed by Error or InvalidModel, rather than in message.
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                // The InvalidModel key lets clients tell a missing request apart from a
                // service-reported failure, which uses the key Error.
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// POST api/ConsultaPrestacion/ConsultarProceso forwards a ConsultaPrestacionProcesoRequest
        /// to CargarProcesoAsync and maps the envelope exactly as Filtro does.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ConsultarProceso(ConsultaPrestacionProcesoRequest request)
        {
            if (request != null)
            {
                // As in Filtro, success returns only Resultado, and failure turns the service's
                // error list into the ModelState-based 400.
                var response = await _consultaPrestacionService.CargarProcesoAsync(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// POST api/ConsultaPrestacion/ListaUltimaVinculacion takes a RequestListaVinculaciones
        /// body; the route name matches the service method it calls.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ListaUltimaVinculacion(RequestListaVinculaciones request)
        {
            if (request != null)
            {
                // The service method has no Async suffix but is still awaited like the others, so
                // it must return an awaitable envelope with Estado, Resultado and Errores.
                var response = await _consultaPrestacionService.ListaUltimaVinculacion(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// POST api/ConsultaPrestacion/CargarVinculacionesLista binds RequestVinculaciones, a
        /// different model from the RequestListaVinculaciones used by the action above.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarVinculacionesLista(RequestVinculaciones request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.CargarVinculacionesLista(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// Takes an AplicarCronogramaIntCesantiasFiltro. The next action takes the same body type
        /// but calls a different service method, so the URL alone decides which query runs.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarFiltroIntCesantias(AplicarCronogramaIntCesantiasFiltro request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.CargarFiltroIntCesantias(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// Same input model as CargarFiltroIntCesantias, routed to CargarFiltroIntCesantiasEntidad;
        /// a change to that shared model affects both endpoints.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarFiltroIntCesantiasEntidad(AplicarCronogramaIntCesantiasFiltro request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.CargarFiltroIntCesantiasEntidad(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// RequestConsultarAsignado is the body for this action and the three that follow. Each one
        /// only chooses a different service method, so changing that model changes four endpoints
        /// at once.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarAsignadoIntCesantias(RequestConsultarAsignado request)
        {
            if (request != null)
            {
                // Forwards to CargarAsignadoIntCesantias; failures come back as the usual 400 with
                // the comma-joined Errores.
                var response = await _consultaPrestacionService.CargarAsignadoIntCesantias(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// POST api/ConsultaPrestacion/CargarPrestacionEPaga; same RequestConsultarAsignado input,
        /// different service method.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarPrestacionEPaga(RequestConsultarAsignado request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.CargarPrestacionEPaga(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// POST api/ConsultaPrestacion/CargarPagosCesantias; third action built on
        /// RequestConsultarAsignado.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarPagosCesantias(RequestConsultarAsignado request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.CargarPagosCesantias(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// POST api/ConsultaPrestacion/CargarValoresCesantias; last of the four actions on
        /// RequestConsultarAsignado.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarValoresCesantias(RequestConsultarAsignado request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.CargarValoresCesantias(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// Binds a FiltroConsultaEntidadInt and calls CargarFiltroIntEntidades; the null guard and
        /// envelope mapping match every other POST here.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> CargarFiltroIntEntidades(FiltroConsultaEntidadInt request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.CargarFiltroIntEntidades(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// AsignadoNovedad_MFM is the body for inserting, listing, selecting and deleting a
        /// novelty, and also for listing observations. Which fields the service reads for each
        /// operation is decided in the service, not here.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> InsertarNovedad(AsignadoNovedad_MFM request)
        {
            if (request != null)
            {
                // Writes go through the same envelope as reads, so a rejected insert is reported
                // as a 400 with the service's messages, not as a thrown exception.
                var response = await _consultaPrestacionService.InsertarNovedad(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// POST api/ConsultaPrestacion/ConsultarNovedadLista lists novelties from the same model
        /// used to insert one.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ConsultarNovedadLista(AsignadoNovedad_MFM request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.ConsultarNovedadLista(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// POST api/ConsultaPrestacion/SeleccionarNovedad fetches one novelty; the body is again an
        /// AsignadoNovedad_MFM.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> SeleccionarNovedad(AsignadoNovedad_MFM request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.SeleccionarNovedad(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// Deletion is exposed as POST, not DELETE, at api/ConsultaPrestacion/EliminarNovedad, so
        /// clients must post the AsignadoNovedad_MFM body to remove an entry.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> EliminarNovedad(AsignadoNovedad_MFM request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.EliminarNovedad(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// Insertion uses AsignadoObservacionReq, while ConsultarObservacionLista below takes
        /// AsignadoNovedad_MFM. Writing and reading observations therefore use two different
        /// request shapes.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> InsertarObservacion(AsignadoObservacionReq request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.InsertarObservacion(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// Lists observations from an AsignadoNovedad_MFM body. The controller does not map between
        /// this model and AsignadoObservacionReq.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ConsultarObservacionLista(AsignadoNovedad_MFM request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.ConsultarObservacionLista(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// AsignadoDocumento_MFM is the body for this action and the two after it: insert, list and
        /// select a document.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> InsertarDocumento(AsignadoDocumento_MFM request)
        {
            if (request != null)
            {
                // The service decides what InsertarDocumento needs from the model; here only a
                // missing body is rejected.
                var response = await _consultaPrestacionService.InsertarDocumento(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// POST api/ConsultaPrestacion/ConsultarDocumentoLista lists documents from the same model
        /// used to insert one.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ConsultarDocumentoLista(AsignadoDocumento_MFM request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.ConsultarDocumentoLista(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// POST api/ConsultaPrestacion/SeleccionarDocumento is the last document action and follows
        /// the same 200/400 mapping.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> SeleccionarDocumento(AsignadoDocumento_MFM request)
        {
            if (request != null)
            {
                var response = await _consultaPrestacionService.SeleccionarDocumento(request);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }

        /// <summary>
        /// The only GET here. The role comes from the query string, for example
        /// api/ConsultaPrestacion/ObtenerUsuarioAsignarGALBEDEX?rol=X, and it lists the users who
        /// can be assigned for that role.
        /// </summary>
        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> ObtenerUsuarioAsignarGALBEDEX([FromQuery] string rol)
        {
            // IsNullOrEmpty rejects both a missing rol and an empty rol=, but a value of only
            // spaces passes and reaches the service.
            if (!string.IsNullOrEmpty(rol))
            {
                // The role string goes to the service exactly as received; any trimming or case
                // handling is left to it.
                var response = await _consultaPrestacionService.ObtenerUsuarioAsignarGALBEDEX(rol);
                if (response.Estado)
                    return Ok(response.Resultado);
                else
                {
                    this.ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new
                    {
                        error = true,
                        message = "Error",
                        ObjError = this.ModelState
                    });
                }

            }
            else
            {
                // A missing role is still reported under InvalidModel with "Modelo invalido", even
                // though no body model is involved, so clients handle it like the other 400s.
                this.ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new
                {
                    error = true,
                    message = "Error",
                    ObjError = this.ModelState
                });
            }
        }
    }
}
