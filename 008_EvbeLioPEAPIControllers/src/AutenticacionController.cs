/*
 * Issues a signed JWT that carries the caller's connection and user data as claims. Each POST
 * builds a fresh id and an issued-at time, nine claims in all, and signs them with HMAC-SHA256
 * using the configured key. It returns the token with its lifetime in seconds. Any exception while
 * building or signing comes back as a 400 with its message instead of a token.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using EVROLIN.HG.Proceso.ClienteHttp;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace EvbeLio.PE.API.Controllers
{
    /// <summary>
    /// Ingreso de los clientes de EvbeLio.PE.API y EvbeLio.FM.API (este archivo entra en los dos, ver build/partes/057.props):
    /// recibe los datos de conexión que envían (GenerarTokenEntradaFM) y los devuelve como los claims que lee el Startup
    /// de cada API, en un token firmado con su Jwt:Key.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class AutenticacionController : ControllerBase
    {
        private readonly IConfiguration _configuration;

        public AutenticacionController(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        [HttpPost("V1/GenerarToken")]
        public ActionResult GenerarToken(GenerarTokenEntradaFM entrada)
        {
            try
            {
                DateTime issuedAt = System.DateTime.UtcNow;
                // Jwt:Expired is read as minutes: "30" gives 30 minutes and expires_in 1800. A
                // missing setting converts to 0, so the token expires as it is issued, and
                // non-numeric text throws into the catch.
                TimeSpan duracion = TimeSpan.FromMinutes(Convert.ToDouble(_configuration["Jwt:Expired"]));

                // A null field in entrada makes the Claim constructor throw, so an incomplete
                // request also ends in BadRequest.
                var claims = new Claim[] {
                    new Claim("jti", Guid.NewGuid().ToString()),
                    new Claim("iat", new DateTimeOffset(issuedAt).ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64),
                    new Claim("CadenaConexion", entrada.CadenaConexion),
                    new Claim("UsuarioBD", entrada.UsuarioBD),
                    new Claim("ClaveBD", entrada.ClaveBD),
                    new Claim("ProveedorBD", entrada.ProveedorBD),
                    new Claim("TipoBD", entrada.TipoBD),
                    new Claim("Usuario", entrada.Usuario),
                    new Claim("Entidad", entrada.Entidad),
                };

                var token = new JwtSecurityToken(
                    claims: claims,
                    notBefore: issuedAt,
                    expires: issuedAt.Add(duracion),
                    signingCredentials: new SigningCredentials(
                        new SymmetricSecurityKey(System.Text.Encoding.ASCII.GetBytes(_configuration["Jwt:Key"])),
                        SecurityAlgorithms.HmacSha256)
                );

                var tokenString = new JwtSecurityTokenHandler().WriteToken(token);

                return Ok(new { access_token = tokenString, expires_in = (int)duracion.TotalSeconds });
            }
            catch (Exception ex)
            {
                return BadRequest(new { mensaje = ex.Message, ModelState });
            }
        }
    }
}
