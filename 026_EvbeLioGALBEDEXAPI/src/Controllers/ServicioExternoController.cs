/*
 * Exposes one authorized POST endpoint, api/ServicioExterno/ConsultarPrestacionesRegistraduria,
 * which passes its request model to an injected IServicioExternoService. A true Estado maps to 200
 * with Resultado. Any other outcome maps to 400 carrying ModelState, with the service's Errores
 * joined into one comma-separated entry.
 */
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using FendaNo.Modelo.PE;
using System.Threading.Tasks;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]

    [Authorize]
    public class ServicioExternoController : Controller
    {
        private readonly IServicioExternoService _servicioExternoService;

        public ServicioExternoController(IServicioExternoService servicioExternoService)
        {
            _servicioExternoService = servicioExternoService;
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ConsultarPrestacionesRegistraduria(PrestacionesConsultarApi_M prestaciones)
        {
            // Guard clause returns early, so the service is never called with a null model.
            if (prestaciones == null)
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { error = true, Error = "Error", message = ModelState }); // Error en la solicitud
            }

            var response = await _servicioExternoService.ConsultarPrestacionesRegistraduria(prestaciones);
            if (response.Estado)
            {
                return Ok(response.Resultado);
            }
            else
            {
                // With two service errors "x" and "y", ModelState holds one entry under Error with
                // the value "x,y".
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { error = true, Error = "Error", message = ModelState }); // Error en la solicitud
            }
        }
    }
}
