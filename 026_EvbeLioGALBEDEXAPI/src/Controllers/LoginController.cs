/*
 * An anonymous HTTP endpoint that trades a user name and password for a signed JWT, and also
 * reports a version string. Login calls AuthenticateUser, which compares the password with the
 * Jwt:Password setting and builds an administrator User. GenerateJwtToken then signs claims with
 * the Jwt:Key setting using HMAC-SHA256. The issuer, audience, subject, key and lifetime all come
 * from the injected configuration, so login depends on those settings being present.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using static Microsoft.AspNetCore.Http.StatusCodes;
using System.ComponentModel.DataAnnotations;
using FendaNo.Comun;
using Microsoft.AspNetCore.Authorization;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [AllowAnonymous]
    public class LoginController : ControllerBase
    {
        private readonly IConfiguration _configuration;

        public LoginController(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        [Route("[action]")]
        [HttpGet]
        public IActionResult ObtenerVersion()
        {
            //  Acá son los números de versión de la solución en C-Sharp
            return Ok(new RespuestaExitosaLogica<string>("2021.05.06.02"));
        }

        [Route("[action]")]
        [HttpPost]
        public IActionResult Login([FromBody] UserLogin userLogin)
        {
            var user = AuthenticateUser(userLogin);
            // A null user means the password did not match, so the client gets a 400 with an error
            // wrapper and no token.
            if (user == null)
                return BadRequest(new RespuestaErrorLogica<string>("Error en la autenticación del usuario"));

            var token = GenerateJwtToken(user);
            return Ok(new RespuestaExitosaLogica<string, User>(token, user));
        }

        private User AuthenticateUser(UserLogin userLogin)
        {
            // The null-conditional with != true rejects both a missing Jwt:Password setting and a
            // mismatch, and string.Equals compares ordinally and case-sensitively.
            if (_configuration["Jwt:Password"]?.Equals(userLogin.Password) != true)
                return null;

            // The user name doubles as the full name, and every caller that passes gets the
            // Administrador role.
            var user = new User { UserName = userLogin.UserName, FullName = userLogin.UserName, UserRole = "Administrador" };
            return user;
        }

        private string GenerateJwtToken(User userInfo)
        {
            var issueTime = DateTime.UtcNow;

            // Sub comes from configuration rather than the user, whose name goes in NameId, and
            // Jti is a fresh GUID so each login yields a distinct token id.
            var claims = new[]
            {
                new Claim( JwtRegisteredClaimNames.Sub, _configuration["Jwt:Subject"]),
                new Claim(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString()),
                new Claim(JwtRegisteredClaimNames.Iat, new DateTimeOffset(issueTime).ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64),
                new Claim( JwtRegisteredClaimNames.NameId, userInfo.UserName),
                new Claim( "FullName", userInfo.FullName),
                new Claim( "Role", userInfo.UserRole)
                
            };

            var key = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(_configuration["Jwt:Key"]));
            var signIn = new SigningCredentials(key, SecurityAlgorithms.HmacSha256);

            // Jwt:Expire is in minutes: "60" sets expiry one hour after issueTime, while a missing
            // value converts to 0 and the token expires at issue.
            var token = new JwtSecurityToken(
                _configuration["Jwt:Issuer"],
                _configuration["Jwt:Audience"],
                claims,
                issueTime,
                issueTime.Add(TimeSpan.FromMinutes(Convert.ToDouble(_configuration["Jwt:Expire"]))),
                signIn
            );

            var tokenHandler = new JwtSecurityTokenHandler();
            // WriteToken serializes the signed token to the compact header.payload.signature
            // string that Login returns.
            var encodeToken = tokenHandler.WriteToken(token);
            var response = new RespuestaSesion<string, int>(encodeToken, (int)TimeSpan.FromMinutes(Convert.ToDouble(_configuration["Jwt:Expire"])).TotalSeconds);
            return encodeToken;
        }
    }

    public class User
    {
        public string UserName
        {
            get; set;
        }

        public string FullName
        {
            get; set;
        }

        public string UserRole
        {
            get; set;
        }
    }

    /// <summary>
    /// Bound from the JSON request body, and only Password takes part in the check.
    /// </summary>
    public class UserLogin
    {
        public string UserName
        {
            get; set;
        }

        public string Password
        {
            get; set;
        }
    }
}
