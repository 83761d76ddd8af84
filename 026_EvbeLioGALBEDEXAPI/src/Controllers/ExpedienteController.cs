/*
 * Exposes expediente operations as authenticated HTTP endpoints, each passing its one input to a
 * single method of the injected IExpedienteService. Every action runs the same three steps: a
 * guard on the input (non-null model, non-zero code or non-negative code), an awaited service
 * call, then Ok with the service's Resultado when Estado is true, or BadRequest with the
 * comma-joined Errores written into ModelState. The controller keeps no state beyond the service
 * reference, so actions are independent and need no call order. ModelState is per request, so
 * errors added by one call never appear in another.
 */
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    /// <summary>
    /// "[controller]" resolves to "Expediente" and each "[action]" appends the method name, so
    /// Filtro is served at api/Expediente/Filtro. [ApiController] infers binding sources: complex
    /// parameters of the POST actions come from the JSON body, while simple decimal and string
    /// parameters come from the query string. [Authorize] at class level covers every action, so an
    /// unauthenticated request is rejected before any action body runs.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ExpedienteController : Controller
    {
        /// <summary>
        /// The only dependency. It is assigned once in the constructor and read by every action,
        /// and no other field exists, so nothing carries over between requests.
        /// </summary>
        private readonly IExpedienteService _expedienteService;
        /// <summary>
        /// The instance is supplied by the dependency injection container when the framework
        /// creates the controller for a request.
        /// </summary>
        public ExpedienteController(IExpedienteService expedienteService)
        {
            _expedienteService = expedienteService;
        }

        /// <summary>
        /// Cargar filtro de expediente
        /// </summary>

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> Filtro(ExpedienteFiltroViewModel filtro)
        {
            // With default [ApiController] options, a missing or unreadable JSON body already
            // produces an automatic 400 before this code runs. This branch covers the case where
            // binding yields null without failing validation.
            if (filtro != null)
            {
                // There is no try/catch. An exception thrown by the service therefore leaves the
                // action and reaches the ASP.NET Core pipeline instead of becoming the BadRequest
                // envelope below.
                IResponseService response = await _expedienteService.CargarFiltroAsync(filtro);
                // Estado is the success flag. Resultado is read only when it is true, and Errores
                // only when it is false.
                if (response.Estado)
                {
                    // Ok sends Resultado through the normal output formatters. With the default
                    // formatters a null Resultado becomes a 204 No Content response rather than a
                    // JSON null.
                    return Ok(response.Resultado);
                }
                else
                {
                    // The errors are joined with a bare comma under the key "Error". For example,
                    // ["falta fecha", "código inválido"] becomes "falta fecha,código inválido". An
                    // empty collection gives an empty message.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    // Mensaje is always the literal "Error". Clients must read the actual text
                    // from the serialized ModelState entry, which is why the message is placed
                    // there rather than in Mensaje.
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                // The key "InvalidModel" marks a rejected input, while a service failure uses the
                // key "Error". Both return the same 400 envelope, so the key is the only thing
                // that tells the two cases apart.
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar filtro de expediente
        /// </summary>

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> FiltroTotal(ExpedienteFiltroViewModel filtro)
        {
            // This takes the same filter type and applies the same guard as Filtro but calls
            // CargarTotalFiltroAsync. Both endpoints accept identical bodies, and only the service
            // method differs.
            if (filtro != null)
            {
                IResponseService response = await _expedienteService.CargarTotalFiltroAsync(filtro);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Método generico que lee un registro del repositorio data.
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador solicitado.</param>
        /// <returns>El registro con el identificador recibido.</returns>
        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> Detalle([FromQuery] decimal codPrestacionEconomica)
        {
            // The code is a non-nullable decimal, so an absent query parameter binds as 0 and is
            // rejected here. A non-numeric value fails binding and gets the automatic 400.
            // Negative values pass the != 0 test: ?codPrestacionEconomica=-3 reaches
            // CargarDetalleAsync(-3).
            if (codPrestacionEconomica != 0)
            {
                IResponseService response = await _expedienteService.CargarDetalleAsync(codPrestacionEconomica);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> Seleccionar([FromQuery] decimal codPrestacionEconomica)
        {
            // This uses the same non-zero guard as Detalle but delegates to SeleccionarAsync. Only
            // the service decides how the result differs from the detail read.
            if (codPrestacionEconomica != 0)
            {
                IResponseService response = await _expedienteService.SeleccionarAsync(codPrestacionEconomica);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> SeleccionarEncabezado([FromQuery] decimal codPrestacionEconomica)
        {
            // Absent, zero and non-zero values are handled exactly as in Detalle. The code goes to
            // SeleccionarEncabezadoAsync unchanged.
            if (codPrestacionEconomica != 0)
            {
                IResponseService response = await _expedienteService.SeleccionarEncabezadoAsync(codPrestacionEconomica);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> CargarDocumento([FromQuery] decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            // codTipoDocumento has no attribute, but [ApiController] still binds it from the query
            // string. Only codPrestacionEconomica is checked here. When codTipoDocumento is
            // omitted it arrives as 0 and is forwarded as is, so ?codPrestacionEconomica=10 calls
            // SeleccionarDocumentoAsync(10, 0).
            if (codPrestacionEconomica != 0)
            {
                // The URL segment is CargarDocumento while the service method is
                // SeleccionarDocumentoAsync. Search by the service name when tracing this
                // endpoint.
                IResponseService response = await _expedienteService.SeleccionarDocumentoAsync(codPrestacionEconomica, codTipoDocumento);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> CargarDocumentoActo([FromQuery] decimal codPrestacionEconomica, decimal codPrestacionActo)
        {
            // As in CargarDocumento, only the first code is guarded. codPrestacionActo is bound
            // from the query, defaults to 0 when absent, and reaches SeleccionarActoAsync
            // unchecked.
            if (codPrestacionEconomica != 0)
            {
                IResponseService response = await _expedienteService.SeleccionarActoAsync(codPrestacionEconomica, codPrestacionActo);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> ActualizarValorConfirmado([FromQuery] decimal codPrestacionEconomica, string valorConfirmado)
        {
            // This GET action hands both values to a service method named for an update.
            // valorConfirmado is a query string value that is null when omitted, and it is
            // forwarded without any check; only the code is validated.
            if (codPrestacionEconomica != 0)
            {
                IResponseService response = await _expedienteService.ActualizarValorConfirmado(codPrestacionEconomica, valorConfirmado);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> GenerarCertificadoCesantias([FromQuery] decimal codPrestacionEconomica)
        {
            // Only a non-zero code is required. Whatever GenerarCertificadoCesantias returns in
            // Resultado is sent back as the response body.
            if (codPrestacionEconomica != 0)
            {
                IResponseService response = await _expedienteService.GenerarCertificadoCesantias(codPrestacionEconomica);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> DescargarCertificadoCesantias([FromQuery]decimal codPrestacionEconomica)
        {
            // The result goes out through Ok and the output formatters, not through File(). The
            // downloaded content therefore reaches the client in whatever serialized form the
            // Resultado object takes.
            if (codPrestacionEconomica != 0)
            {
                IResponseService response = await _expedienteService.DescargarCertificadoCesantias(codPrestacionEconomica);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> SeleccionarPrestacion([FromQuery] decimal codPrestacion)
        {
            // The query key here is codPrestacion, not codPrestacionEconomica. A request that
            // sends codPrestacionEconomica leaves codPrestacion at 0 and receives the InvalidModel
            // 400.
            if (codPrestacion != 0)
            {
                IResponseService response = await _expedienteService.SeleccionarPrestacion(codPrestacion);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar filtro de Auxilio
        /// </summary>

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> FiltroAuxilio(AuxiliosFiltroViewModel filtro)
        {
            // AuxiliosFiltroViewModel is read from the JSON body. The controller only checks for
            // null and leaves every filter field to FiltroAuxilio.
            if (filtro != null)
            {
                IResponseService response = await _expedienteService.FiltroAuxilio(filtro);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar filtro de Auxilio para reparto
        /// </summary>

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> FiltroAuxilioReparto(AuxiliosFiltroViewModel filtro)
        {
            // This uses the same body type as FiltroAuxilio. The two endpoints differ only in that
            // this one calls FiltroAuxilioReparto.
            if (filtro != null)
            {
                IResponseService response = await _expedienteService.FiltroAuxilioReparto(filtro);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar detalle de auxilio
        /// </summary>

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> ExpedienteAuxilio([FromQuery] decimal codPrestacion)
        {
            if (codPrestacion != 0)
            {
                // The non-zero rule matches the other single-code GET actions, so ?codPrestacion=0
                // or a missing key never reaches ExpedienteAuxilio.
                IResponseService response = await _expedienteService.ExpedienteAuxilio(codPrestacion);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar filtro de Auxilio Respuesta
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> FiltroAuxilioRespuesta(RespuestaAuxiliosFiltroViewModel filtro)
        {
            // RespuestaAuxiliosFiltroViewModel comes from the body. Null is the only input
            // rejected by the controller itself.
            if (filtro != null)
            {
                IResponseService response = await _expedienteService.FiltroAuxilioRespuesta(filtro);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Editar Auxilio Respuesta
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> EditarAuxilioRespuesta(RespuestaAuxilio respuesta)
        {
            // A RespuestaAuxilio object is bound straight from the body. Any validation attributes
            // that type declares are enforced by [ApiController] before this code runs, and the
            // controller adds no field checks of its own.
            if (respuesta != null)
            {
                IResponseService response = await _expedienteService.EditarAuxilioRespuesta(respuesta);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar Registrar Auxilio
        /// </summary>

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> PrestacionAuxilio(PrestacionAuxilioApiRequest modelo)
        {
            // PrestacionAuxilioApiRequest is forwarded whole to PrestacionAuxilio. Success or
            // failure is decided entirely by the returned Estado.
            if (modelo != null)
            {
                IResponseService response = await _expedienteService.PrestacionAuxilio(modelo);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        #region Pension
        /// <summary>
        /// Cargar filtro de Pension
        /// </summary>

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> FiltroPension(FiltroPensionViewModel filtro)
        {
            // FiltroPensionViewModel is bound from the body. The guard and the response envelope
            // are identical to the other filter endpoints.
            if (filtro != null)
            {
                IResponseService response = await _expedienteService.FiltroPension(filtro);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar detalle de Pension
        /// </summary>

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> ExpedientePension([FromQuery] decimal codPrestacion)
        {
            if (codPrestacion != 0)
            {
                // The code is forwarded only when it is non-zero. Negative values still reach
                // ExpedientePension.
                IResponseService response = await _expedienteService.ExpedientePension(codPrestacion);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar Registrar Pension
        /// </summary>

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> PrestacionPension(PrestacionPensionApiRequest modelo)
        {
            // The request model goes to PrestacionPension unchanged. A service failure surfaces as
            // a 400 with the joined Errores under "Error".
            if (modelo != null)
            {
                IResponseService response = await _expedienteService.PrestacionPension(modelo);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar Certificación de Cesantía
        /// </summary>

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> Certificacion(CertificacionApiRequest modelo)
        {
            if (modelo != null)
            {
                // CertificacionApiRequest is passed through. Errors reported by Certificacion come
                // back as a 400 with the "Error" key, and a null model comes back with the
                // "InvalidModel" key.
                IResponseService response = await _expedienteService.Certificacion(modelo);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar filtro de SXMOT
        /// </summary>

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> FiltroSXMOT(FiltroOTViewModel filtro)
        {
            // This takes FiltroOTViewModel, the same type as FiltroOT, so both endpoints accept
            // identical bodies. The request is sent to FiltroSXMOT instead of FiltroOT.
            if (filtro != null)
            {
                IResponseService response = await _expedienteService.FiltroSXMOT(filtro);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar detalle de SXMOT
        /// </summary>

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> ExpedienteSXMOT([FromQuery] decimal codPrestacion)
        {
            if (codPrestacion != 0)
            {
                // A zero or missing codPrestacion is turned away before ExpedienteSXMOT is called.
                IResponseService response = await _expedienteService.ExpedienteSXMOT(codPrestacion);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }
        #endregion

        #region Orden de Trabajo
        /// <summary>
        /// Cargar filtro de OT
        /// </summary>

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> FiltroOT(FiltroOTViewModel filtro)
        {
            if (filtro != null)
            {
                // The guard matches FiltroSXMOT. The same body type is dispatched to FiltroOT.
                IResponseService response = await _expedienteService.FiltroOT(filtro);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar detalle de OT
        /// </summary>
        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> ExpedienteOT([FromQuery] decimal codPrestacion)
        {
            if (codPrestacion != 0)
            {
                // The same non-zero rule applies as in ExpedientePension and ExpedienteSXMOT
                // before ExpedienteOT is called.
                IResponseService response = await _expedienteService.ExpedienteOT(codPrestacion);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar Registrar OT
        /// </summary>

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> PrestacionOT(PresOTApiRequest modelo)
        {
            if (modelo != null)
            {
                // PresOTApiRequest is forwarded whole. The controller does not inspect any of its
                // fields.
                IResponseService response = await _expedienteService.PrestacionOT(modelo);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar filtro de OT Respuesta
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> FiltroOTRespuesta(RespuestaOTFiltroViewModel filtro)
        {
            if (filtro != null)
            {
                // RespuestaOTFiltroViewModel comes from the body. Only a null model is rejected
                // here.
                IResponseService response = await _expedienteService.FiltroOTRespuesta(filtro);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar datos de OT Respuesta
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> DetalleOTRespuesta(decimal codPrestacion)
        {
            // The action is a POST, but codPrestacion is a simple type, so [ApiController] binds
            // it from the query string. A JSON body carrying codPrestacion is ignored and the
            // value stays 0. The guard is >= 0, so zero, including an absent value, is accepted: a
            // POST with no query calls DetalleOTRespuesta(0). Only negatives are rejected.
            if (codPrestacion >= 0)
            {
                IResponseService response = await _expedienteService.DetalleOTRespuesta(codPrestacion);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Editar OT Respuesta
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> EditarOTRespuesta(RespuestaOT respuesta)
        {
            if (respuesta != null)
            {
                // RespuestaOT is bound from the body and passed on unchanged. Its Resultado is
                // returned on success.
                IResponseService response = await _expedienteService.EditarOTRespuesta(respuesta);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }
        #endregion

        /// <summary>
        /// Cargar datos de Auxilio Respuesta
        /// </summary>
        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> DetalleAuxilioRespuesta(decimal codPrestacion)
        {
            // The >= 0 guard lets 0 through, so a request without codPrestacion calls
            // DetalleAuxilioRespuesta(0). Only a value such as -1 gets the InvalidModel 400.
            if (codPrestacion >= 0)
            {
                IResponseService response = await _expedienteService.DetalleAuxilioRespuesta(codPrestacion);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar consultar Observación Embargo
        /// </summary>
        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> ConsultarObservacionEmbargo(decimal codPrestacion)
        {
            // The same >= 0 rule applies. A missing or zero codPrestacion still reaches
            // ConsultarObservacionEmbargo, and only negative codes are refused.
            if (codPrestacion >= 0)
            {
                IResponseService response = await _expedienteService.ConsultarObservacionEmbargo(codPrestacion);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }

        /// <summary>
        /// Cargar registrar Observación Embargo
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> InsertarObservacionEmbargo(ObservacionEmbargoVM filtro)
        {
            if (filtro != null)
            {
                // The ObservacionEmbargoVM body goes to InsertarObservacionEmbargo. The 200
                // response carries whatever Resultado that method returns.
                IResponseService response = await _expedienteService.InsertarObservacionEmbargo(filtro);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores.ToArray()));
                    return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Error = true, Mensaje = "Error", ModelState });
            }
        }
    }
}
