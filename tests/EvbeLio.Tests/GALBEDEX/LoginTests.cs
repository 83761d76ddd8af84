/*
 * Unit tests of LoginController built directly on an in-memory configuration, with no host. They
 * check the version it reports, that it issues a token only for the configured Jwt:Password, and
 * that the token validates with Jwt:Key and fails with any other key.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Text;
using EvbeLio.GALBEDEX.API;
using EvbeLio.GALBEDEX.API.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using Xunit;

namespace EvbeLio.Tests.GALBEDEX
{
    public class LoginTests
    {
        /// <summary>
        /// Each call builds a fresh configuration, so no test sees another's changes.
        /// </summary>
        private static IConfiguration Configuracion() => new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Jwt:Key"] = "ClaveDePruebaDeFirmaJwtGalbedex0123456789",
                ["Jwt:Subject"] = "GALBEDEX",
                ["Jwt:Issuer"] = "http://127.0.0.1",
                ["Jwt:Audience"] = "http://127.0.0.1",
                ["Jwt:Expire"] = "60",
                ["Jwt:Password"] = "clave-del-api",
            }).Build();

        [Fact]
        public void ObtenerVersion_responde_la_version()
        {
            var resultado = Assert.IsType<OkObjectResult>(new LoginController(Configuracion()).ObtenerVersion());
            Assert.Equal("2021.05.06.02", Assert.IsType<RespuestaExitosaLogica<string>>(resultado.Value).Resultado);
        }

        [Fact]
        public void Login_entrega_token_firmado_con_Jwt_Key_para_el_usuario()
        {
            var configuracion = Configuracion();
            // The password equals Jwt:Password, the only input that differs from the failing case
            // below.
            var resultado = Assert.IsType<OkObjectResult>(new LoginController(configuracion).Login(new UserLogin { UserName = "humano", Password = "clave-del-api" }));
            var respuesta = Assert.IsType<RespuestaExitosaLogica<string, User>>(resultado.Value);
            Assert.Equal("Administrador", respuesta.UserDetails.UserRole);

            // The same checks Startup sets for the Bearer scheme: signature and lifetime only.
            var parametros = new TokenValidationParameters
            {
                ValidateIssuer = false,
                ValidateAudience = false,
                ValidateLifetime = true,
                ValidateIssuerSigningKey = true,
                IssuerSigningKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(configuracion["Jwt:Key"])),
            };
            // MapInboundClaims = false keeps short JWT claim names such as nameid instead of
            // mapping them to long ClaimTypes URIs, so FindFirst with
            // JwtRegisteredClaimNames.NameId finds the user name.
            var principal = new JwtSecurityTokenHandler { MapInboundClaims = false }.ValidateToken(respuesta.Token, parametros, out _);
            Assert.Equal("humano", principal.FindFirst(JwtRegisteredClaimNames.NameId).Value);

            // Only the key changes, so the failure comes from the signature check; ThrowsAny also
            // accepts the derived signature exceptions.
            parametros.IssuerSigningKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes("OtraClaveDistintaDeFirmaJwtGalbedex98765"));
            Assert.ThrowsAny<SecurityTokenException>(() => new JwtSecurityTokenHandler().ValidateToken(respuesta.Token, parametros, out _));
        }

        [Fact]
        public void Login_con_otra_clave_no_entrega_token()
        {
            var resultado = new LoginController(Configuracion()).Login(new UserLogin { UserName = "humano", Password = "otra-clave" });
            // A wrong password yields 400 instead of a token.
            Assert.IsType<BadRequestObjectResult>(resultado);
        }
    }
}
