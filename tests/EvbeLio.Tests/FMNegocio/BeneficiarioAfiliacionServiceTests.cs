/*
 * Resolves the beneficiary affiliation service from the FM API's Startup registrations and
 * attaches a Bearer user whose claims hold the connection data. It then asks for an affiliate
 * list. Since the database cannot be reached, the call must return a failed response carrying one
 * error rather than throw.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EvbeLio.Tests.FMNegocio
{
    /// <summary>
    /// 019's BeneficiarioAfiliacionService as EvbeLio.FM.API registers it (057 BeneficiarioAfiliacionController).
    /// No SQL Server listens on 127.0.0.1: the job stops at its first database call.
    /// </summary>
    public class BeneficiarioAfiliacionServiceTests
    {
        [Fact]
        public async Task CargarListaAfiliados_llega_a_la_BD_y_devuelve_el_error()
        {
            IConfiguration configuracion = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Jwt:Key"] = "clave-de-prueba-de-al-menos-32-caracteres", ["SeguridadIntegrada"] = "N"
            }).Build();
            var servicios = new ServiceCollection();
            // ConfigureServices fills the collection as the API does, so the interface resolves to
            // the API's own registration.
            new EvbeLio.FM.API.Startup(configuracion).ConfigureServices(servicios);
            using IServiceScope peticion = servicios.BuildServiceProvider().CreateScope();
            peticion.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
            {
                User = new ClaimsPrincipal(new ClaimsIdentity(new[]
                {
                    new Claim("CadenaConexion", "Data Source=127.0.0.1,1433;Connect Timeout=3"), new Claim("UsuarioBD", "humano"),
                    new Claim("ClaveBD", ""), new Claim("ProveedorBD", "1"), new Claim("TipoBD", "1"), new Claim("Entidad", "1"),
                    new Claim("Usuario", "humano")
                }, "Bearer"))
            };

            var servicio = peticion.ServiceProvider.GetRequiredService<EvbeLio.FM.Interfaces.ServiciosEntidad.IBeneficiarioAfiliacionService>();
            EvbeLio.FM.Interfaces.IResponseService respuesta = await servicio.CargarListaAfiliados(new EvbeLio.FM.Modelo.AfiliadosRequest { CodAfiliado = 7, Activo = true });

            Assert.False(respuesta.Estado);
            // Single requires exactly one error. NotEmpty checks only that it has text, since its
            // wording is not fixed here.
            Assert.NotEmpty(Assert.Single(respuesta.Errores));
        }
    }
}
