/*
 * Exposes two authenticated POST search endpoints, api/Buscar/ObtenerLista and
 * api/Buscar/ObtenerDescripcion, that pass the request model to IBuscarService and turn its result
 * into an HTTP response. Both actions follow the same path. A null request gives 400 with an
 * "InvalidModel" entry. Otherwise the service result's Estado flag chooses between 200 carrying
 * Resultado and 400 carrying the service errors. The injected service is the only state the
 * actions share.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using FendaNo.Modelo.AH;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class BuscarController : Controller
    {
        /// <summary>
        /// Set once through constructor injection; every search call in this controller goes
        /// through it.
        /// </summary>
        private readonly IBuscarService _buscarService;

        public BuscarController(IBuscarService buscarService)
        {
            _buscarService = buscarService;
        }

        #region Public

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ObtenerLista(BuscarListaRequest buscarRequest)
        {
            if (buscarRequest != null)
            {
                var response = await _buscarService.ObtenerListaAsync(buscarRequest);
                // Resultado is returned only when Estado is true; a false Estado sends the request
                // down the error path.
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }

                // Folds all service errors into one ModelState entry under the key "Error", so
                // Errores ["a","b"] becomes "a,b".
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new
                {
                    Error = true,
                    Mensaje = "Error",
                    ModelState
                });
            }
            
            // Reached when no request model was bound; the 400 body has the same shape as a
            // service failure, so clients can read both the same way.
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new
            {
                Error = true,
                Mensaje = "Error",
                ModelState
            });
        }
        
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ObtenerDescripcion(BuscarDescripcionRequest buscarDescripcion)
        {
            // Same null check, service call and error mapping as ObtenerLista, using
            // ObtenerDescripcionAsync instead.
            if (buscarDescripcion != null)
            {
                var response = await _buscarService.ObtenerDescripcionAsync(buscarDescripcion);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }

                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new
                {
                    Error = true,
                    Mensaje = "Error",
                    ModelState
                });
            }
            
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new
            {
                Error = true,
                Mensaje = "Error",
                ModelState
            });
        }

        #endregion
    }
}
