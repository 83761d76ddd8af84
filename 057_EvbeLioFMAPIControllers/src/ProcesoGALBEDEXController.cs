/*
 * Exposes two authenticated POST endpoints that pass their request body to the injected GALBEDEX
 * process service and turn its response into HTTP results. Both actions follow the same path. A
 * null body yields 400 with an "InvalidModel" entry. Otherwise the service call is awaited, and
 * its Estado decides between 200 carrying Resultado and 400 carrying the service's Errores. Error
 * details travel inside the ModelState dictionary, wrapped in an anonymous Error object.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using System.Threading.Tasks;

namespace EvbeLio.FM.API.Controllers
{
    /// <summary>
    /// Procesos del EP que corren en el API: sincronización de datos (SincronizarDatoPrc) e inicio de la consulta de
    /// archivos (ConsultaArchivoPrc), que los llaman por HTTP.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class ProcesoGALBEDEXController : ControllerBase
    {
        /// <summary>
        /// Injected per request; every action in this controller goes through this single service.
        /// </summary>
        private readonly IProcesoGALBEDEXService _procesoGALBEDEXService;

        public ProcesoGALBEDEXController(IProcesoGALBEDEXService procesoGALBEDEXService)
        {
            _procesoGALBEDEXService = procesoGALBEDEXService;
        }

        /// <summary>
        /// Routed as api/ProcesoGALBEDEX/V1/SincronizarDatosAccion; the class-level Bearer
        /// authorization applies here too.
        /// </summary>
        [HttpPost("V1/SincronizarDatosAccion")]
        public async Task<ActionResult> SincronizarDatosAccion([FromBody] SincronizarDatosRequest_M request)
        {
            // A null request skips the service entirely and falls through to the InvalidModel
            // response below.
            if (request != null)
            {
                var response = await _procesoGALBEDEXService.SincronizarDatosAccion(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                // Errores are joined with commas, so ["a","b"] becomes "a,b"; an empty list gives
                // an empty message under the "Error" key.
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Detalle = ModelState } });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Detalle = ModelState } });
        }

        /// <summary>
        /// Same flow as SincronizarDatosAccion, but calls the service's InicializarConsultaArchivo
        /// and is routed under V1/InicializarConsultaArchivo.
        /// </summary>
        [HttpPost("V1/InicializarConsultaArchivo")]
        public async Task<ActionResult> InicializarConsultaArchivo([FromBody] ConsultaArchivoRequest_M request)
        {
            if (request != null)
            {
                var response = await _procesoGALBEDEXService.InicializarConsultaArchivo(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Detalle = ModelState } });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Detalle = ModelState } });
        }
    }
}
