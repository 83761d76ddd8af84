using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.Pensionado;
using FendaNo.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace EvbeLio.Tests.FendaNoWeb
{
    /// <summary>
    /// Views of the AH, FM, PE and Pensionado screens, found by FendaNo.Web's own view engine (the host started through its Program
    /// and Startup) where the action looks for them, and rendered with a model built here, as the action passes it.
    /// </summary>
    public class VistasTests : IAsyncLifetime
    {
        private IHost _host;

        public async Task InitializeAsync()
        {
            // the file watchers of the settings and of the views poll instead of taking inotify instances
            Environment.SetEnvironmentVariable("DOTNET_USE_POLLING_FILE_WATCHER", "true");
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            _host = Program.CreateHostBuilder(new[] { "--contentRoot", Path.Combine(raiz, "053_FendaNo", "src", "FendaNo", "Web"), "--urls", "http://127.0.0.1:0" }).Build();
            await _host.StartAsync();
        }

        public async Task DisposeAsync()
        {
            await _host.StopAsync();
            _host.Dispose();
        }

        private async Task<string> Renderizar(string area, string controlador, string accion, string vista, object modelo, Action<ViewDataDictionary> datos = null)
        {
            using var alcance = _host.Services.CreateScope();
            var servicios = alcance.ServiceProvider;
            var contexto = new DefaultHttpContext { RequestServices = servicios };
            // links are generated from the program's routes (endpoint routing) with the action's route values, as in a request
            contexto.SetEndpoint(new Endpoint(null, null, accion));
            contexto.Request.RouteValues = new RouteValueDictionary { ["area"] = area, ["controller"] = controlador, ["action"] = accion };
            var contextoAccion = new ActionContext(contexto, new RouteData(contexto.Request.RouteValues), new ActionDescriptor());

            var hallada = servicios.GetRequiredService<ICompositeViewEngine>().FindView(contextoAccion, vista, isMainPage: true);
            Assert.True(hallada.Success, string.Join(", ", hallada.SearchedLocations));

            var datosVista = new ViewDataDictionary(servicios.GetRequiredService<IModelMetadataProvider>(), new ModelStateDictionary()) { Model = modelo };
            datos?.Invoke(datosVista);
            using var escritor = new StringWriter();
            var contextoVista = new ViewContext(contextoAccion, hallada.View, datosVista,
                new TempDataDictionary(contexto, servicios.GetRequiredService<ITempDataProvider>()), escritor, new HtmlHelperOptions());
            await hallada.View.RenderAsync(contextoVista);
            return escritor.ToString();
        }

        // AH Usuario/GestionarPermisos: each user's roles and each parent's child roles, and the forms that post a
        // user and role to the actions its buttons call.
        [Fact]
        public async Task GestionarPermisos_muestra_los_roles_y_envia_a_las_acciones_de_sus_botones()
        {
            var modelo = new GestionarPermisoViewModel
            {
                RolUsuarioLista = new List<RolUsuario_M>
                {
                    new RolUsuario_M { Usuario = new Usuario_MH { USUARIO = "jperez" }, RolLista = new List<Rol_MH> { new Rol_MH { ROL = "FM.Embargo" }, new Rol_MH { ROL = "AH.Usuario" } } }
                },
                RolPadreHijoLista = new List<RolPadreHijo_M>
                {
                    new RolPadreHijo_M { RolPadre = new Rol_MH { ROL = "Coordinador" }, RolHijoLista = new List<Rol_MH> { new Rol_MH { ROL = "FM.Novedad" } } }
                }
            };
            var roles = new SelectList(new[] { new Rol_MH { ROL = "FM.Embargo", DESCRIPCIONROL = "Embargos (FM.Embargo)" } }, "ROL", "DESCRIPCIONROL");

            string html = await Renderizar("AH", "Usuario", "GestionarPermisos", "GestionarPermisos", modelo, d => { d["RolLista"] = roles; d["RolHijoLista"] = roles; });

            Assert.Contains("<title>Usuario - GestionarPermisos</title>", html);
            Assert.Contains("<td>jperez </td><td>FM.Embargo, AH.Usuario</td>", html);
            Assert.Contains("<td>Coordinador </td><td>FM.Novedad</td>", html);
            Assert.Contains("action=\"/AH/Usuario/AgregarRolUsuario\"", html);
            Assert.Contains("action=\"/AH/Usuario/AgregarRolHijo\"", html);
            Assert.Contains("<option value=\"FM.Embargo\">Embargos (FM.Embargo)</option>", html);
            Assert.Contains("name=\"rolPadre\"", html);
        }

        // FM Consulta/Ejecutar: each parameter is posted as "p" + its code, which the POST reads back
        // (a list parameter as a select of its values, a hidden one with its default), and the entities as EntidadLista.
        [Fact]
        public async Task Ejecutar_consulta_nombra_cada_parametro_como_lo_lee_el_POST()
        {
            var modelo = new ConsultaEjecutar
            {
                CodConsulta = 31,
                ParametroLista = new List<ConsultaParametro>
                {
                    new ConsultaParametro { CodParametro = 12, Parametro = "Vigencia", ValorDefecto = "2024" },
                    new ConsultaParametro { CodParametro = 13, Parametro = "Estado", Lista = new Dictionary<string, string> { ["A"] = "Activo", ["R"] = "Retirado" }, Valor = "R" },
                    new ConsultaParametro { CodParametro = 14, Parametro = "Usuario", ValorDefecto = "auditor", EsOculto = true }
                }
            };
            var entidades = new SelectList(new[] { new FendaNo.Modelo.PE.Entidad_MH { CODENTIDAD = 9999999, ENTIDAD = "Todos" } }, "CODENTIDAD", "ENTIDAD");

            string html = await Renderizar("FM", "Consulta", "Ejecutar", "Ejecutar", modelo, d => d["EntidadLista"] = entidades);

            Assert.Contains("<title>Consulta - Ejecutar</title>", html);
            Assert.Contains("name=\"CodConsulta\" value=\"31\"", html);
            Assert.Contains("name=\"p12\" value=\"2024\"", html);
            Assert.Contains("<option selected=\"selected\" value=\"R\">Retirado</option>", html);
            Assert.Contains("<input type=\"hidden\" name=\"p14\" value=\"auditor\" />", html);
            Assert.DoesNotContain("for=\"p14\"", html);
            Assert.Contains("<select id=\"EntidadLista\" name=\"EntidadLista\" multiple>", html);
            Assert.Contains("<option value=\"9999999\">Todos</option>", html);
        }

        // PE PrestacionPension/Desistir: withdrawing a pension claim posts the claim, motive and note back to Desistir.
        [Fact]
        public async Task PrestacionPension_Desistir_muestra_el_formulario_del_desistimiento()
        {
            var modelo = new DesistirPensionViewModel_TO { CodPrestacion = 15, CodMotivoDesistimiento = 2, ObsDesistimiento = "solicitud del docente" };

            string html = await Renderizar("PE", "PrestacionPension", "Desistir", "Desistir", modelo);

            Assert.Contains("<title>PrestacionPension - Desistir</title>", html);
            Assert.Contains("<form method=\"post\">", html);
            Assert.Matches("name=\"CodPrestacion\"[^>]*value=\"15.00\"", html);
            Assert.Matches("name=\"ObsDesistimiento\"[^>]*value=\"solicitud del docente\"", html);
            Assert.Contains("name=\"CodMotivoDesistimiento\"", html);
        }

        // Pensionado Cronograma/FiltroEmbargo: the rows found and the three buttons whose names the POST tells apart.
        [Fact]
        public async Task Cronograma_FiltroEmbargo_muestra_las_filas_y_las_acciones()
        {
            var modelo = new CronogramaFiltroEmbargo_M
            {
                CodCronogramaFiltro = "7",
                CodNomina = "N1",
                FiltroLista = new List<CronogramaItemEmbargo_M> { new() { CodNomina = "N1", NumeroDocumento = "1234", NombreCompleto = "ANA PEREZ", Estado = "PENDIENTE" } }
            };

            string html = await Renderizar("Pensionado", "Cronograma", "FiltroEmbargo", "FiltroEmbargo", modelo);

            Assert.Matches("name=\"CodCronogramaFiltro\"[^>]*value=\"7\"", html);
            Assert.Contains("<td>1234</td><td>ANA PEREZ</td><td>PENDIENTE</td>", html);
            foreach (string accion in new[] { "Consultar", "Asignar", "Reversar" })
                Assert.Contains($"name=\"{accion}\" value=\"S\"", html);
        }

        // PE PrestacionOT and PrestacionSXM _TabSolicitud: in review (state 9) a document whose criteria the request API
        // left out (null) gets the gray status button, and the tab goes on.
        [Theory]
        [InlineData("PrestacionOT")]
        [InlineData("PrestacionSXM")]
        public async Task TabSolicitud_en_revision_muestra_el_documento_sin_criterios(string controlador)
        {
            var modelo = new FendaNo.Modelo.PE.SolicitudPrestacionOTViewModel
            {
                CodEstadoPrestacion = 9,
                HistoriaFondoPrivado = new List<FendaNo.Modelo.PE.HistoriaFondoPrivado_M>(),
                Documentos = new List<FendaNo.Modelo.PE.PrestacionDocumentoOT> { new() { CodTipoDocumento = 4, TipoDocumento = "Registro civil" } }
            };

            string html = await Renderizar("PE", controlador, "DetalleExpediente", "_TabSolicitud", modelo, d => d["EsConsultor"] = false);

            Assert.Contains("value=\"Registro civil\"", html);
            Assert.Matches("class=\"btn docDefault\"[^>]*id=\"btnProp4\"", html);
        }

        // PE Conciliacion _TabSolicitudConciliacion: a document with a criterion not met ("N") gets the red status button.
        [Fact]
        public async Task TabSolicitudConciliacion_marca_en_rojo_el_documento_que_no_cumple()
        {
            var modelo = new FendaNo.Modelo.PE.Conciliacion_M
            {
                FaseActual = FendaNo.Modelo.PE.FasesEnum.ValidacionDocumentos,
                Documentos = new List<FendaNo.Modelo.PE.DocumentoConciliacion>
                {
                    new() { CodTipoDocumento = 4, TipoDocumento = "Acta", Existe = 1, Criterios = new() { new() { Criterio = "Legible", Cumple = "S", Fase = 1 }, new() { Criterio = "Firmada", Cumple = "N", Fase = 1 } } }
                }
            };

            string html = await Renderizar("PE", "Conciliacion", "Editar", "_TabSolicitudConciliacion", modelo, d => d["EsAprobacionPago"] = false);

            Assert.Matches("class=\"btn docFail\"[^>]*id=\"btnProp4\"", html);
        }
    }
}
