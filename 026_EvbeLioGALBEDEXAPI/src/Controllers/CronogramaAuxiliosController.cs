/*
 * Exposes one authenticated POST endpoint, api/CronogramaAuxilios/Filtro, which hands the posted
 * filter to the injected service. It returns the service result with 200, or a 400 whose body
 * nests ModelState under error and response fields.
 */
using FendaNo.Modelo.PE;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CronogramaAuxiliosController : ControllerBase
    {
        private readonly ICronogramaAuxiliosService _cronogramaService;

        public CronogramaAuxiliosController(ICronogramaAuxiliosService cronogramaService)
        {
            _cronogramaService = cronogramaService;
        }

        #region Métodos personalizados

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> Filtro(AuxiliosPagoFiltroViewModel filtro)
        {

            if (filtro is not null)
            {
                var response = await _cronogramaService.CargarFiltroAsync(filtro);
                if (response.Estado) return Ok(response.Resultado);
                // All service errors are joined with commas into one ModelState entry under the
                // key Error, so errors ["a","b"] reach the client as the single message "a,b".
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");

            return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
        }


        #endregion

    }
}
