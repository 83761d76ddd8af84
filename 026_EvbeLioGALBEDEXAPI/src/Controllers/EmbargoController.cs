/*
 * Exposes HTTP endpoints for embargo records and for the documents and observations attached to
 * them, passing each request to the injected IEmbargoService. Every action follows the same path:
 * it checks its input (a non-null body, a positive code or a non-empty string) and then awaits one
 * service call. It maps the returned Estado flag to 200 OK carrying Resultado, or to 400 Bad
 * Request carrying the joined Errores. When the input check fails, it returns 400 with an
 * "InvalidModel" entry and never calls the service. The controller keeps no state besides the
 * service reference, so calls need no particular order.
 */
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.API.Controllers;

/// <summary>
/// The [controller] token resolves to "Embargo" and each action adds its own name through [action],
/// so URLs look like api/Embargo/Filtro. The class-level Authorize attribute requires an
/// authenticated caller on every action.
/// </summary>
[Route("api/[controller]")]
[ApiController, Microsoft.AspNetCore.Authorization.Authorize]
public class EmbargoController : Controller
{
    /// <summary>
    /// This is the only dependency and is set once by the constructor; all data access and business
    /// rules live behind it.
    /// </summary>
    private readonly IEmbargoService _embargoService;

    public EmbargoController(IEmbargoService embargoService)
    {
        _embargoService = embargoService;
    }

    /// <summary>
    /// No binding attribute is given, so with [ApiController] the complex EmbargoFiltro parameter
    /// is inferred to come from the request body.
    /// </summary>
    [Route("[action]"), HttpPost]
    public async Task<ActionResult> Filtro(EmbargoFiltro filtro)
    {
        // A null filter takes the else branch and returns 400 without calling the service.
        if (filtro != null)
        {
            var response = await _embargoService.CargarFiltroAsync(filtro);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                // Service errors are flattened into one ModelState entry under the key "Error";
                // for example, the errors "a" and "b" become "a,b".
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                // The 400 body always has the shape { Respuesta: { Error: true, Mensaje: "Error",
                // ModelState } }, with the serialized ModelState nested inside it. Every failure
                // branch in this class uses this same envelope, so clients can parse them all the
                // same way.
                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }
    /// <summary>
    /// Under [ApiController] the simple decimal parameter binds from the query string or route, not
    /// from the POST body.
    /// </summary>
    [Route("[action]"), HttpPost]
    public async Task<ActionResult> FiltroXPrestacion(decimal codPrestacionEconomica)
    {
        // An empty filter is built here, so the only selection criterion passed to the service is
        // the benefit code given as the second argument of the CargarFiltroAsync overload.
        EmbargoFiltro filtro = new EmbargoFiltro();
        // A code of 0 or below is rejected before the service is called.
        if (codPrestacionEconomica > 0)
        {
            var response = await _embargoService.CargarFiltroAsync(filtro, codPrestacionEconomica);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }

    [Route("[action]"), HttpPost]
    public async Task<ActionResult> Editar([FromBody] EditarEmbargoIn_M modeloIn)
    {
        // The body and both nested objects, Embargo and EmbargoEditar, must be present; if any one
        // is null, the request gets the InvalidModel 400.
        if (modeloIn != null && modeloIn.Embargo != null && modeloIn.EmbargoEditar != null)
        {
            // Mode selection uses an exact, case-sensitive comparison: only "I" creates a new
            // embargo. Any other value, including "i" or null, falls through to the edit path.
            if (modeloIn.EmbargoEditar.Modo == "I")
            {
                var response = await _embargoService.CrearEmbargoAsync(modeloIn.Embargo, modeloIn.EmbargoEditar);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));

                    return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
                }
            }
            else
            {
                // The edit path receives the same two objects as the create path, so
                // EditarEmbargoAsync gets the full embargo plus the edit settings.
                var response = await _embargoService.EditarEmbargoAsync(modeloIn.Embargo, modeloIn.EmbargoEditar);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));

                    return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
                }
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }

    /// <summary>
    /// This delete takes its key from the query string, for example DELETE
    /// api/Embargo/EliminarEmbargo?codEmbargo=5. A key of 0 or below is rejected.
    /// </summary>
    [Route("[action]"), HttpDelete]
    public async Task<ActionResult> EliminarEmbargo([FromQuery] decimal codEmbargo)
    {
        if (codEmbargo > 0)
        {
            var response = await _embargoService.EliminarEmbargoAsync(codEmbargo);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }

    /// <summary>
    /// Seleccionar and CargarEmbargo below share the same guard and response mapping. They differ
    /// only in which service method they call, SeleccionarAsync or CargarEmbargoAsync.
    /// </summary>
    [Route("[action]"), HttpGet]
    public async Task<ActionResult> Seleccionar([FromQuery] decimal codEmbargo)
    {
        if (codEmbargo > 0)
        {
            var response = await _embargoService.SeleccionarAsync(codEmbargo);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }

    /// <summary>
    /// This action loads an embargo by its code through CargarEmbargoAsync. Codes of 0 or below are
    /// rejected before the service is reached.
    /// </summary>
    [Route("[action]"), HttpGet]
    public async Task<ActionResult> CargarEmbargo([FromQuery] decimal codEmbargo)
    {
        if (codEmbargo > 0)
        {
            var response = await _embargoService.CargarEmbargoAsync(codEmbargo);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }

    /// <summary>
    /// The whole document model comes from the JSON body. Only nullness is checked here; any
    /// field-level validation is left to the service.
    /// </summary>
    [Route("[action]"), HttpPost]
    public async Task<ActionResult> InsertarDocumentoEmbargo([FromBody] DocumentoEmbargo_MFM modeloIn)
    {
        if (modeloIn != null)
        {
            var response = await _embargoService.InsertarDocumentoEmbargo(modeloIn);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }

    /// <summary>
    /// This action returns whatever the service computes as the document consecutive for the given
    /// embargo. Only a positive embargo code reaches the service.
    /// </summary>
    [Route("[action]"), HttpGet]
    public async Task<ActionResult> ObtenerConsecutivoDocumentoEmbargo([FromQuery] decimal codEmbargo)
    {
        if (codEmbargo > 0)
        {
            var response = await _embargoService.ObtenerConsecutivoDocumentoEmbargo(codEmbargo);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }

    /// <summary>
    /// Unlike EliminarEmbargo, this DELETE reads a full document model from the request body
    /// instead of a query key. Clients must therefore send a body with the DELETE request.
    /// </summary>
    [Route("[action]"), HttpDelete]
    public async Task<ActionResult> EliminarDocumentoEmbargo([FromBody] DocumentoEmbargo_MFM modeloIn)
    {
        if (modeloIn != null)
        {
            var response = await _embargoService.EliminarDocumentoEmbargo(modeloIn);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }

    /// <summary>
    /// This action lists the documents of one embargo, using the same positive-code guard as the
    /// other lookups.
    /// </summary>
    [Route("[action]"), HttpGet]
    public async Task<ActionResult> CargarDocumentoEmbargoLista([FromQuery] decimal codEmbargo)
    {
        if (codEmbargo > 0)
        {
            var response = await _embargoService.CargarDocumentoEmbargoLista(codEmbargo);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }

    /// <summary>
    /// The consecutivo parameter has no attribute, so under [ApiController] it binds from the query
    /// string like codEmbargo. Both values must be greater than 0; for example,
    /// codEmbargo=5&amp;consecutivo=0 returns the InvalidModel 400.
    /// </summary>
    [Route("[action]"), HttpGet]
    public async Task<ActionResult> SeleccionarDocumentoEmbargoObsLista([FromQuery] decimal codEmbargo, decimal consecutivo)
    {
        if (codEmbargo > 0 && consecutivo > 0)
        {
            var response = await _embargoService.SeleccionarDocumentoEmbargoObsLista(codEmbargo, consecutivo);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }

    /// <summary>
    /// The observation insert receives its full input model from the body. As with the other
    /// body-based actions, only a null body is rejected here.
    /// </summary>
    [Route("[action]"), HttpPost]
    public async Task<ActionResult> InsertarDocumentoEmbargoObs([FromBody] InsertarDocumentoEmbargoObsIn_M modeloIn)
    {
        if (modeloIn != null)
        {
            var response = await _embargoService.InsertarDocumentoEmbargoObs(modeloIn);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }

    [Route("[action]"), HttpGet]
    public async Task<ActionResult> ObtenerEmbargosSXM([FromQuery] string numDocumento)
    {        
        // string.IsNullOrEmpty rejects only null and "". A whitespace-only value such as " "
        // passes this check and is forwarded to the service.
        if (!string.IsNullOrEmpty(numDocumento) )
        {
            var response = await _embargoService.ObtenerEmbargosSXM(numDocumento);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));

                return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
            }
        }
        else
        {
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }   
}
