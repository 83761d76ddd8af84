/*
 * Builds the FM API's service container from an in-memory configuration. It gives the request a
 * Bearer user whose claims carry the connection string and database credentials. It then calls the
 * Cesantias service's schedule removal, checking that the database failure comes back inside the
 * response rather than as a thrown exception.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EvbeLio.Tests.FMAPI
{
    /// <summary>
    /// EvbeLio.FM.API's Cesantias job (019 CesantiasService over 010 AsignarIntCesantiasPrc and 035 InteresesCesantiasBD),
    /// resolved from the API's Startup with the client's token. No SQL Server listens on 127.0.0.1.
    /// </summary>
    public class CesantiasFMTests
    {
        /// <summary>
        /// The caller owns the returned scope and disposes it, as the test does with using.
        /// </summary>
        private static IServiceScope Peticion()
        {
            // Only these two keys are supplied, so ConfigureServices and the resolved services
            // must get by with them.
            var configuracion = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Jwt:Key"] = "clave-de-prueba-de-al-menos-32-caracteres", ["SeguridadIntegrada"] = "N"
            }).Build();
            var servicios = new ServiceCollection();
            new EvbeLio.FM.API.Startup(configuracion).ConfigureServices(servicios);
            IServiceScope alcance = servicios.BuildServiceProvider().CreateScope();
            var usuario = new ClaimsPrincipal(new ClaimsIdentity(new[]
            {
                new Claim("CadenaConexion", "Data Source=127.0.0.1,1433;Connect Timeout=3"), new Claim("UsuarioBD", "humano"), new Claim("ClaveBD", ""),
                new Claim("ProveedorBD", "1"), new Claim("TipoBD", "1"), new Claim("Entidad", "1"), new Claim("Usuario", "humano")
            }, "Bearer"));
            // The HttpContext with the claims is set before any service is resolved from the
            // scope, so services created afterwards can read the user.
            alcance.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = usuario };
            return alcance;
        }

        [Fact]
        public async Task Remover_cronograma_de_la_entidad_llega_a_la_BD_y_devuelve_el_error()
        {
            using IServiceScope peticion = Peticion();

            var cesantias = peticion.ServiceProvider.GetRequiredService<EvbeLio.FM.Interfaces.ServiciosEntidad.ICesantiasService>();
            EvbeLio.FM.Interfaces.IResponseService respuesta = await cesantias.RemoverCronogramaEntidadIntCesantias(
                new EvbeLio.CL.Modelo.RequesAsignarCronogramaIntereses { CodEntidad = 1, Periodo = 2024 });

            Assert.False(respuesta.Estado);
            // Assert.Single also requires exactly one error. That error must start with the Entity
            // Framework message for a connection that could not be opened.
            Assert.StartsWith("The underlying provider failed on Open", Assert.Single(respuesta.Errores));
        }
    }
}
