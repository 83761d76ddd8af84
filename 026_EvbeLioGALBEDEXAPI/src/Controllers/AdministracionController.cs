/*
 * Exposes one authenticated POST endpoint that passes a user-replication model to the injected
 * administration service. On success it returns the service's Resultado as 200; on a null model or
 * a service failure it returns a 400 whose body wraps ModelState.
 */
using FendaNo.Modelo.AH;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using EvbeLio.GALBEDEX.Recursos.Comun;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    #region Administracion

    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class AdministracionController : Controller
    {
        private readonly IAdministraciontService _administracionService;

        public AdministracionController(IAdministraciontService administracionService)
        {
            _administracionService = administracionService;
        }

        /// <summary>
        /// Combined with the controller route, this action is reached at
        /// api/Administracion/ReplicarUsuario.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ReplicarUsuario(ReplicarUsuario_M modelo)
        {
            if (modelo != null)
            {
                var response = await _administracionService.ReplicarUsuario(modelo);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // The service's error list is flattened into one comma-separated message under
                    // the ERROR_T key, so errors A and B become "A,B".
                    ModelState.AddModelError(Error.ERROR_T.ToString(), string.Join(",", response.Errores));
                    return BadRequest(new { errors = new { error = true, Error.ERROR_T, ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError(Error.InvalidModel_T.ToString(), Error.InvalidModel_M);
                return BadRequest(new { errors = new { error = true, Error.ERROR_T, ModelState } });
            }
        }
    }
    #endregion
}
