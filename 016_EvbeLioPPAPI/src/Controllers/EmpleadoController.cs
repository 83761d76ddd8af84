/*
 * Exposes employee HTTP endpoints under api/Empleado that all require bearer authentication and
 * hand each request to the injected employee service. The service returns wrappers carrying
 * Estado, Resultado and Errores, which each action turns into a 200 on success or a 400 on
 * failure. Insert and update unpack the body model into a long positional argument list. The
 * lookup by code turns exceptions whose message reads as not-found into a 404. The SSO action
 * makes three service calls in a fixed order (check the employee is active, generate a token,
 * store that token) before returning a login URL built from configuration.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using EvbeLio.PP.Interfaces;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class EmpleadoController : ControllerBase
    {
        /// <summary>
        /// Only the SSO action reads configuration, to get the base URL of the login page.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Holds all business logic; every action awaits it at least once, except PruebaFecha,
        /// which calls it synchronously.
        /// </summary>
        private readonly IEmpleadoSe _service;
        public EmpleadoController(IConfiguration configuration, IEmpleadoSe service)
        {
            _configuration = configuration;
            _service = service;
        }


        [Route("V1/Insertar")]
        [HttpPost]

        public async Task<ActionResult> Insertar([FromBody] EmpleadoModel param)
        {
            // Arguments are positional, so their order must match the service's parameter list
            // exactly; swapping two of the same type would still compile but send values to the
            // wrong fields. There is no try block here, so a thrown exception is not turned into a
            // 400 by this action.
            var response = await _service.Insertar(
                param.Email, param.emailPersonal, param.ParamCodNivelEducacion, param.Movil, param.Telefono, param.ParamFechaExpDocumento, param.CodEstadoCivil,
                param.CodEmpleado, param.Nombre1, param.Nombre2, param.Apellido1, param.Apellido2, param.CodProfesion, param.Direccion, param.Sexo, param.Libreta,
                param.Distrito, param.NumDocumento, param.CodEstadoEmpleado, param.FechaNacimiento, param.CodCiudadNacimiento, param.CodTipoDocumento, param.LibretaClase,
                param.CodCiudadResidencia, param.GrupoSanguineo, param.CodCiudadExpedicion, param.CodPaisNacionalidad, param.CodEtnia, param.CodActividad,
                param.TipoViaPrincipal, param.NumTipoViaPrincipal, param.LiteralViaPrincipal, param.Prefijo, param.LiteralPrefijo, param.OrientacionViaPrincipal,
                param.NumeroViaSecundaria, param.LiteralViaSecundaria, param.Sufijo, param.LiteralSufijo, param.NumPlaca, param.OrientacionViaSecundaria, param.Complemento,
                param.CodGrupo, param.CodGeneroEmpleado, param.SubtipoDiscapacidad, param.Observacion, param.FechaCabezaDeFamilia, param.FechaTipoDiscapacidad, param.FechaDiscapacidad, param.FechaGenero, param.codTipoDiscapacidad, param.EsPortabilidad
                );
            if (response.Estado)
                return Ok(new { Error = false, response.Resultado });
            // Errors are joined with commas into one model-state entry keyed "Error", e.g.
            // ["a","b"] becomes "a,b".
            ModelState.AddModelError("Error", string.Join(",", response.Errores));
            return BadRequest(new { Error = true, Errmsg = "Error", ModelState });

        }



        [Route("V1/Obtener")]
        [HttpPost]
        public async Task<ActionResult> Obtener([FromQuery] decimal codEmpleado)
        {
            // Exceptions are handled here because the service may signal a missing employee by
            // throwing rather than through Estado.
            try
            {
                var response = await _service.Obtener(codEmpleado);
                if (!response.Estado) return BadRequest(new { Error = true, response.Errores });

                return Ok(response.Resultado);
            }
            catch (Exception e)
            {
                // The message is uppercased so the match ignores case, e.g. "Empleado no existe"
                // becomes "EMPLEADO NO EXISTE", which contains "NO EXISTE" and yields a 404; any
                // other message gives a 400 with the raw text.
                string msjError = e.Message.ToUpper();
                if (msjError.Contains("NO EXISTE") || msjError.Contains("NOT FOUND")) return NotFound(new { msg = "No existe información relacionada." });

                return BadRequest(new { Error = true, e.Message });
            }
        }

        [Route("V1/Actualizar")]
        [HttpPost]

        public async Task<ActionResult> Actualizar([FromBody] EmpleadoModel param)
        {
            // Same argument list as Insertar, with CodDireccion appended at the end.
            var response = await _service.Actualizar(
                param.Email, param.emailPersonal, param.ParamCodNivelEducacion, param.Movil, param.Telefono, param.ParamFechaExpDocumento, param.CodEstadoCivil,
                param.CodEmpleado, param.Nombre1, param.Nombre2, param.Apellido1, param.Apellido2, param.CodProfesion, param.Direccion, param.Sexo, param.Libreta,
                param.Distrito, param.NumDocumento, param.CodEstadoEmpleado, param.FechaNacimiento, param.CodCiudadNacimiento, param.CodTipoDocumento, param.LibretaClase,
                param.CodCiudadResidencia, param.GrupoSanguineo, param.CodCiudadExpedicion, param.CodPaisNacionalidad, param.CodEtnia, param.CodActividad,
                param.TipoViaPrincipal, param.NumTipoViaPrincipal, param.LiteralViaPrincipal, param.Prefijo, param.LiteralPrefijo, param.OrientacionViaPrincipal,
                param.NumeroViaSecundaria, param.LiteralViaSecundaria, param.Sufijo, param.LiteralSufijo, param.NumPlaca, param.OrientacionViaSecundaria, param.Complemento,
                param.CodGrupo, param.CodGeneroEmpleado, param.SubtipoDiscapacidad, param.Observacion, param.FechaCabezaDeFamilia, param.FechaTipoDiscapacidad, param.FechaDiscapacidad, param.FechaGenero, param.codTipoDiscapacidad, param.EsPortabilidad, param.CodDireccion
                );
            if (response.Estado)
                return Ok(new { Error = false, Mensaje = "Registro modificado", response.Resultado });
            ModelState.AddModelError("Error", string.Join(",", response.Errores));
            return BadRequest(new { Error = true, Errmsg = "Error", ModelState });

        }
        /// <summary>
        /// The document number comes from the route segment; on success the response also carries
        /// TotalItems from the service.
        /// </summary>
        [HttpGet("V1/ObtenerDatosBasicosPorNumDocumento/{numDocumento}")]
        public async Task<ActionResult> ObtenerDatosBasicosPorNumDocumento(string numDocumento)
        {
            try
            {
                var response = await _service.ObtenerDatosBasicosPorNumDocumento(numDocumento);
                if (response.Estado) return Ok(new { response.Resultado, response.TotalItems });

                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Errmsg = "Error", ModelState });

            }
            catch (Exception e)
            {
                return BadRequest(new { Error = true, e.Message });
            }
        }
        [Route("V1/SSO")]
        [HttpPost]

        public async Task<ActionResult> SSO([FromBody] EmpleadoSingleSignOnModel model)
        {
            try
            {
                // The other two service calls run only when this check's Resultado is true.
                var response = await _service.LGValidarEmpleadoActivoSSO(model.Usuario);
                if (response.Resultado)
                {
                    string url = _configuration["HumanoConfig:UrlBaseHumanoEL"];
                    // If the configuration key is missing, url stays null; interpolating null adds
                    // nothing, so the returned Mensaje would be the bare token.
                    if (url is not null)
                    {
                        url += $"/Ingresar.aspx?Ent={model.Entidad}&token=";
                    }

                    var response2 = await _service.LGGenerarcionTokenSingleSignOnAplicacion(model.Entidad, model.Usuario, model.Email);
                    if (response2.Estado)
                    {
                        string token = response2.Resultado;

                        // The URL is returned only when both token generation and saving the token
                        // against the user succeed; any other path falls through to the 400 below.
                        var guardoToken = await _service.LGActualizarEmpleadoCodigoSSO(model.Usuario, response2.Resultado);
                        url = $"{url}{token}";
                        if (guardoToken.Estado)
                        {
                            return Ok(new { Error = false, Mensaje = url, response.Estado });
                        }
                    }
                    url = null;
                }
                else
                {
                    // An inactive employee gets a 200 with Error=false and an explanatory message,
                    // not an error status.
                    return Ok(new { Error = false, Mensaje = "Empleado no activo para ingresar por SSO" });
                }


                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { Error = true, Errmsg = "Error", ModelState });

            }
            catch (Exception e)
            {

                return BadRequest(new { Error = true, e.Message });
            }
        }

        [Route("V1/PruebaFecha")]
        [HttpPost]

        public String PruebaFecha()
        {
            // Returns the service's string as is, without the Error/Resultado wrapper the other
            // actions use.
            return _service.PruebaFecha();

        }
    }
}
