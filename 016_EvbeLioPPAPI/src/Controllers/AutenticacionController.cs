/*
 * Issues HS256-signed JWTs through two POST endpoints and returns each token with its lifetime in
 * seconds. The user endpoint first compares the caller's Key and ApiKey with configuration. It
 * then passes the connection code, user, password and the client and server IP addresses to
 * Negocio.ConexionDB for validation. Only when that succeeds does it build claims that carry the
 * connection code and user. The second endpoint needs an existing Bearer token and builds its
 * claims from the Test configuration section, and both endpoints turn any exception into a 400
 * response carrying the exception message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using EvbeLio.PP.API.Models;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AutenticacionController : ControllerBase
    {
        /// <summary>
        /// Source of every Jwt and Test setting used below; values are read on each request, not
        /// cached in fields.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Gives access to the current request's connection, used only to read the remote and local
        /// IP addresses.
        /// </summary>
        private IHttpContextAccessor _accessor;

        public AutenticacionController(IConfiguration configuration, IHttpContextAccessor accessor)
        {
            _configuration = configuration;
            _accessor = accessor;
        }

        [HttpPost("V1/GenerarTokenUsuario")]
        public ActionResult GenerarTokenUsuario(ConexionModel param)
        {
            try
            {
                string Key = _configuration["Jwt:Key"];
                string ApiKey = _configuration["Jwt:ApiKey"];

                // A null param.Key or param.ApiKey just fails the comparison and returns 400; a
                // missing Jwt:Key or Jwt:ApiKey setting throws here and reaches the catch, which
                // also returns 400 with the exception text.
                if (!Key.Equals(param.Key) || !ApiKey.Equals(param.ApiKey))
                {
                    return BadRequest(new { mensaje = "Datos incorrectos -Incorrecto KEY/APIKEY ", ModelState });
                }

                // ip and ipord both hold the remote client address, while ippr holds the server's
                // local address; all three go to ValidarDatosConexion.
                string ip = _accessor.HttpContext.Connection.RemoteIpAddress.ToString();
                string ipord = _accessor.HttpContext.Connection.RemoteIpAddress.ToString();
                string ippr = _accessor.HttpContext.Connection.LocalIpAddress.ToString();

                Negocio.ConexionDB.ConexionModel conexion = new Negocio.ConexionDB.ConexionModel();
                Negocio.ConexionDB conexionDb = new Negocio.ConexionDB(_configuration);

                #region ValidarConexion

                // Filled through the ref argument with the reason validation failed, then appended
                // to the 400 message.
                string mMensajeErrorResultado = string.Empty;

                if (!conexionDb.ValidarDatosConexion(param.CodigoConexion, param.Usuario, param.Clave, ip, ipord, ippr, ref mMensajeErrorResultado))
                {
                    return BadRequest(new { mensaje = $"Datos incorrectos - {mMensajeErrorResultado}", ModelState });
                }

                #endregion

                // UTC instant used only for the iat claim, written as Unix seconds.
                DateTime issuedAt = System.DateTime.UtcNow;

                var claims = new Claim[] {
                    new Claim("sub", _configuration["Jwt:Subject"]),
                    new Claim("jti", Guid.NewGuid().ToString()),
                    new Claim("iat", new DateTimeOffset(issuedAt).ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64),
                    new Claim("CodConexion", param.CodigoConexion),
                    new Claim("Usuario", param.Usuario)
                };

                // The signing key is the UTF-8 bytes of Jwt:SecretPassword.
                var key = new SymmetricSecurityKey(System.Text.Encoding.UTF8.GetBytes(_configuration["Jwt:SecretPassword"]));
                var signIn = new SigningCredentials(key, SecurityAlgorithms.HmacSha256);
                var header = new JwtHeader(signIn);
                // notBefore and expiry use local DateTime.Now while iat uses UTC; the lifetime is
                // Jwt:Expired converted to a whole number of minutes.
                var payload = new JwtPayload(
                    _configuration["Jwt:Issuer"],
                    _configuration["Jwt:Audience"],
                    claims,
                    System.DateTime.Now,
                    System.DateTime.Now.AddMinutes(Convert.ToInt32(_configuration["Jwt:Expired"]))
                    );

                var token = new JwtSecurityToken(header, payload);
                var tokenString = new JwtSecurityTokenHandler().WriteToken(token);

                // timeout reports the lifetime in seconds, so a Jwt:Expired of 30 gives 1800.
                var result = new { token = tokenString, timeout = (int)TimeSpan.FromMinutes(Convert.ToDouble(_configuration["Jwt:Expired"])).TotalSeconds };
                return Ok(result);
            }
            catch (Exception ex)
            {
                return BadRequest(new { mensaje = ex.Message, ModelState });
            }
        }

        /// <summary>
        /// The caller must already present a Bearer token, but none of its claims are copied; the
        /// new token always carries the fixed user "humano".
        /// </summary>
        [HttpPost("V1/GenerarToken")]
        [Authorize(AuthenticationSchemes = "Bearer")]
        public ActionResult GenerarToken()
        {
            try
            {
                // Unlike the user endpoint, this single UTC instant drives iat, notBefore and
                // expiry alike.
                DateTime issuedAt = System.DateTime.UtcNow;

                // Sin cadena, usuario ni clave de la BD: el payload se lee sin la clave del token y el API no los usa
                var claims = new Claim[] {
                    new Claim("sub", _configuration["Jwt:Subject"]),
                    new Claim("jti", Guid.NewGuid().ToString()),
                    new Claim("iat", new DateTimeOffset(issuedAt).ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64),
                    new Claim("ProveedorBD", _configuration["Test:ProveedorBD"]),
                    new Claim("TipoBD", _configuration["Test:TipoBD"]),
                    new Claim("Usuario", "humano"),
                    new Claim("Entidad", _configuration["Test:Entidad"]),
                    new Claim("CodEmpresa", _configuration["Test:CodEmpresa"]),
                };

                // Crear JWT directamente usando los claims
                var tokenDescriptor = new JwtSecurityToken(
                    issuer: _configuration["Jwt:Issuer"],
                    audience: _configuration["Jwt:Audience"],
                    claims: claims,
                    notBefore: issuedAt,
                    expires: issuedAt.Add(TimeSpan.FromMinutes(Convert.ToDouble(_configuration["Jwt:Expired"]))),
                    signingCredentials: new SigningCredentials(
                        new SymmetricSecurityKey(System.Text.Encoding.ASCII.GetBytes(_configuration["Jwt:Key"])),
                        SecurityAlgorithms.HmacSha256)
                );

                // The signature here uses the ASCII bytes of Jwt:Key, the same setting compared as
                // the client key above, not Jwt:SecretPassword.
                var tokenString = new JwtSecurityTokenHandler().WriteToken(tokenDescriptor);

                // Expiry and this timeout both read Jwt:Expired as a double, so a fractional value
                // such as 1.5 gives 90 seconds.
                var result = new { token = tokenString, timeout = (int)TimeSpan.FromMinutes(Convert.ToDouble(_configuration["Jwt:Expired"])).TotalSeconds };
                return Ok(result);
            }
            catch (Exception ex)
            {
                return BadRequest(new { mensaje = ex.Message, ModelState });
            }
        }
    }
}
