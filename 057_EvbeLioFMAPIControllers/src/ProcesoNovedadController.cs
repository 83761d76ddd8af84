using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;
using System.Threading.Tasks;

namespace EvbeLio.FM.API.Controllers
{
    /// <summary>
    /// Gestiona las operaciones relacionadas con los procesos de novedad, incluyendo consultas, creación, validación y cancelación de novedades.
    /// </summary>
    /// <remarks>Este controlador está protegido y requiere autenticación con el esquema Bearer para acceder a sus endpoints.</remarks>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class ProcesoNovedadController : ControllerBase
    {
        private readonly IProcesoNovedadService _procesoNovedadService;

        /// <summary>
        /// Constructor del controlador que recibe el servicio de procesos de novedad por inyección de dependencias.
        /// </summary>
        /// <param name="procesoNovedadService">Servicio de lógica de negocio para operaciones de procesos de novedad</param>
        public ProcesoNovedadController(IProcesoNovedadService procesoNovedadService)
        {
            _procesoNovedadService = procesoNovedadService;
        }

        /// <summary>
        /// Consulta los procesos de novedad según los criterios de filtro proporcionados.
        /// </summary>
        /// <param name="procesoNovedadFiltro">Filtros de búsqueda para procesos de novedad</param>
        /// <returns>Resultado de la consulta</returns>
        [HttpPost("V1/Filtro")]
        public async Task<ActionResult> Filtro([FromBody] ProcesoNovedadFiltroViewModel procesoNovedadFiltro)
        {
            // A null body gets the same 400 envelope as a service failure. Clients can tell them
            // apart only by the InvalidModel key.
            if (procesoNovedadFiltro != null)
            {
                var response = await _procesoNovedadService.CargarProcesoNovedadFiltro(procesoNovedadFiltro);

                // Estado is the only success signal. On success only Resultado is returned to the
                // client and Errores is not read.
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                // All service errors are folded into one comma-separated message under the key
                // Error, so a message that itself contains a comma cannot be split back apart by
                // clients. Detalle carries the whole ModelState, so any binding errors recorded
                // for this request appear beside it.
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Detalle = ModelState } });
            }
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Error = new { Estado = true, Mensaje = "Error", Detalle = ModelState } });
        }

        /// <summary>
        /// Crea un nuevo proceso de novedad en el sistema.
        /// </summary>
        /// <param name="crearViewModel">Datos del proceso de novedad a crear</param>
        /// <returns>Resultado de la operación</returns>
        [HttpPost("V1/CrearProcesoNovedad")]
        public async Task<ActionResult> CrearProcesoNovedad([FromBody] CrearViewModel crearViewModel)
        {
            if (crearViewModel != null)
            {
                var response = await _procesoNovedadService.CrearProcesoNovedad(crearViewModel);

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

        /// <summary>
        /// Valida los datos de un proceso de novedad antes de crearlo en el sistema.
        /// </summary>
        /// <param name="crearViewModel">Datos a validar para crear un proceso de novedad</param>
        /// <returns>Resultado de la validación</returns>
        [HttpPost("V1/ValidarCrearProceso")]
        public async Task<ActionResult> ValidarCrearProceso([FromBody] CrearViewModel crearViewModel)
        {
            if (crearViewModel != null)
            {
                // This takes the same model as CrearProcesoNovedad, so clients can check the exact
                // payload they will later send for creation.
                var response = await _procesoNovedadService.ValidarCrearProceso(crearViewModel);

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

        /// <summary>
        /// Cancela una novedad específica en el sistema.
        /// </summary>
        /// <param name="codNovedad">Código de la novedad a cancelar</param>
        /// <returns>Resultado de la cancelación</returns>
        [HttpPost("V1/CancelarNovedad")]
        public async Task<ActionResult> CancelarNovedad([FromBody] decimal codNovedad)
        {
            // The body is a bare JSON number such as 42, not an object. Zero counts as no code
            // given, so it is rejected before the service is called and a record with code 0
            // cannot be cancelled here.
            if (codNovedad != 0)
            {
                var response = await _procesoNovedadService.CancelarNovedad(codNovedad);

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

        /// <summary>
        /// Carga la información general de una novedad específica por su código.
        /// </summary>
        /// <param name="codNovedad">Código de la novedad a consultar</param>
        /// <returns>Información de la novedad especificada</returns>
        [HttpPost("V1/CargarInformacionGeneral")]
        public async Task<ActionResult> CargarInformacionGeneral([FromBody] decimal codNovedad)
        {
            // This takes the same bare-number body as CancelarNovedad, and a code of zero never
            // reaches the service.
            if (codNovedad != 0)
            {
                var response = await _procesoNovedadService.CargarInformacionGeneral(codNovedad);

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

        /// <summary>
        /// Verifica si un empleado tiene continuidad con cesantías considerando los parámetros de entidad y docente.
        /// </summary>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <param name="traerInformacionDocente">Indica si se debe traer información docente</param>
        /// <param name="entidad">Código de la entidad</param>
        /// <returns>Estado de continuidad con cesantías del empleado</returns>
        [HttpGet("V1/ContinuidadConCesantias")]
        public async Task<ActionResult> ContinuidadConCesantias([FromQuery]decimal codEmpleado, bool traerInformacionDocente, string entidad)
        {
            // Only codEmpleado is checked. When absent from the query, traerInformacionDocente
            // binds to false and entidad to null, and both are passed to the service as they are.
            if (codEmpleado != 0)
            {
                var response = await _procesoNovedadService.ContinuidadConCesantias(codEmpleado, traerInformacionDocente, entidad);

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

        /// <summary>
        /// Determina si un empleado y vinculación específicos están activos para la entidad indicada.
        /// </summary>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <param name="numVinculacion">Número de vinculación</param>
        /// <param name="entidad">Entidad</param>
        /// <returns>Resultado de la consulta</returns>
        [HttpGet("V1/EmpleadoActivoListaEntidad")]
        public async Task<ActionResult> EmpleadoActivoListaEntidad([FromQuery] decimal codEmpleado, decimal numVinculacion, string entidad)
        {
            // The employee code and the contract number must both be non-zero. entidad is not
            // checked and may reach the service as null.
            if (codEmpleado != 0 && numVinculacion != 0)
            {
                var response = await _procesoNovedadService.EmpleadoActivoListaEntidad(codEmpleado, numVinculacion, entidad);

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
