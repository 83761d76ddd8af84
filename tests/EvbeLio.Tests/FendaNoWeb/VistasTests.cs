using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.Pensionado;
using FendaNo.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace EvbeLio.Tests.FendaNoWeb
{
    /// <summary>
    /// Views whose screens read the database before they show: each is rendered through the services of the program's
    /// own start (Program, Startup, the views built into FendaNo.Web) with a model built here, as its action would pass it.
    /// </summary>
    public class VistasTests
    {
        private static async Task<string> Renderizar(string area, string controlador, string vista, object modelo)
        {
            // the file watchers of the settings and of the views poll instead of taking inotify instances (shared machine)
            Environment.SetEnvironmentVariable("DOTNET_USE_POLLING_FILE_WATCHER", "true");
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            using var host = Program.CreateHostBuilder(new[] { "--contentRoot", Path.Combine(raiz, "053_FendaNo", "src", "FendaNo", "Web"), "--urls", "http://127.0.0.1:0" }).Build();
            // started, so that Startup.Configure maps the routes the views' links are made from
            await host.StartAsync();
            try
            {
                using var alcance = host.Services.CreateScope();
                var contexto = new DefaultHttpContext { RequestServices = alcance.ServiceProvider };
                contexto.SetEndpoint(new Endpoint(null, null, vista));
                contexto.Response.Body = new MemoryStream();
                var ruta = new RouteData();
                ruta.Values["area"] = area;
                ruta.Values["controller"] = controlador;
                ruta.Values["action"] = vista;
                var datos = new ViewDataDictionary(alcance.ServiceProvider.GetRequiredService<IModelMetadataProvider>(), new ModelStateDictionary()) { Model = modelo };
                await new ViewResult { ViewName = vista, ViewData = datos }.ExecuteResultAsync(new ActionContext(contexto, ruta, new ActionDescriptor()));
                contexto.Response.Body.Position = 0;
                return await new StreamReader(contexto.Response.Body).ReadToEndAsync();
            }
            finally
            {
                await host.StopAsync();
            }
        }

        // PE: withdrawing a pension claim posts the motive and note of the claim back to Desistir.
        [Fact]
        public async Task PrestacionPension_Desistir_muestra_el_formulario_del_desistimiento()
        {
            var modelo = new DesistirPensionViewModel_TO { CodPrestacion = 15, CodMotivoDesistimiento = 2, ObsDesistimiento = "solicitud del docente" };
            string html = await Renderizar("PE", "PrestacionPension", "Desistir", modelo);
            Assert.Contains("<title>PrestacionPension - Desistir</title>", html);
            Assert.Matches("<form method=\"post\"", html);
            Assert.Matches("name=\"CodPrestacion\"[^>]*value=\"15.00\"", html);
            Assert.Matches("name=\"ObsDesistimiento\"[^>]*value=\"solicitud del docente\"", html);
            Assert.Contains("name=\"CodMotivoDesistimiento\"", html);
        }

        // Pensionado: the garnishment schedule filter shows the rows found and the three actions its POST tells apart.
        [Fact]
        public async Task Cronograma_FiltroEmbargo_muestra_las_filas_y_las_acciones()
        {
            var modelo = new CronogramaFiltroEmbargo_M
            {
                CodCronogramaFiltro = "7",
                CodNomina = "N1",
                FiltroLista = new List<CronogramaItemEmbargo_M> { new() { CodNomina = "N1", NumeroDocumento = "1234", NombreCompleto = "ANA PEREZ", Estado = "PENDIENTE" } }
            };
            string html = await Renderizar("Pensionado", "Cronograma", "FiltroEmbargo", modelo);
            Assert.Matches("name=\"CodCronogramaFiltro\"[^>]*value=\"7\"", html);
            Assert.Contains("<td>1234</td><td>ANA PEREZ</td><td>PENDIENTE</td>", html);
            foreach (string accion in new[] { "Consultar", "Asignar", "Reversar" })
                Assert.Contains($"name=\"{accion}\" value=\"S\"", html);
        }
    }
}
