using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

// The site tests start Mono hosts on fixed ports over the same site folders: the classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvbeLio.Tests.Web012
{
    /// <summary>
    /// Serves the assembled EvbeLio.Web site folder (build/EvbeLio.Web/bin/sitio) with the stand-in host under Mono,
    /// as the README's start command does, and stops it at the end.
    /// </summary>
    public sealed class SitioWeb : IDisposable
    {
        public const int Puerto = 18012;
        readonly Process proceso;
        public readonly HttpClient Cliente = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false })
        {
            BaseAddress = new Uri("http://127.0.0.1:" + Puerto + "/"),
            Timeout = TimeSpan.FromSeconds(180)
        };

        public SitioWeb()
        {
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            var inicio = new ProcessStartInfo("mono")
            {
                WorkingDirectory = raiz,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            inicio.ArgumentList.Add("stubs/HostWeb/bin/Debug/net48/HostWeb.exe");
            inicio.ArgumentList.Add("build/EvbeLio.Web/bin/sitio");
            inicio.ArgumentList.Add(Puerto.ToString());
            proceso = Process.Start(inicio)!;
            proceso.BeginOutputReadLine();
            proceso.BeginErrorReadLine();
            var limite = DateTime.Now.AddSeconds(60);
            while (true)
            {
                try { using (new TcpClient("127.0.0.1", Puerto)) break; }
                catch (SocketException) when (DateTime.Now < limite && !proceso.HasExited) { Thread.Sleep(250); }
            }
        }

        public void Dispose()
        {
            if (!proceso.HasExited) proceso.Kill();
            proceso.Dispose();
        }
    }

    public class ArranqueWebTests : IClassFixture<SitioWeb>
    {
        readonly SitioWeb sitio;
        public ArranqueWebTests(SitioWeb sitio) { this.sitio = sitio; }

        [Theory]
        // Global.Application_Start -> RouteConfig: "{codmoduloUI}/{controller}/{action}/{id}"; Home/Index sends to the host page.
        [InlineData("HG/Home/Index", true)]
        [InlineData("AH/Home/Index", true)]
        // RegisterAllAreas put the PP area route ("PP/{controller}/...", PP controller namespaces only) first: it takes the URL
        // and finds no HomeController there.
        [InlineData("PP/Home/Index", false)]
        public async Task Las_rutas_del_arranque_llevan_al_HomeController_salvo_el_area_PP(string url, bool llegaAlHome)
        {
            var respuesta = await sitio.Cliente.GetAsync(url);
            Assert.Equal(llegaAlHome, respuesta.StatusCode == HttpStatusCode.Found
                && respuesta.Headers.Location!.ToString().EndsWith("/Default.aspx"));
        }

        [Fact]
        public async Task ValidarSesion_responde_0_sin_sesion()
        {
            // SeguridadController.ValidarSesion (AllowAnonymous): the pages' session check gets "0" before sign-in.
            var respuesta = await sitio.Cliente.PostAsync("HG/Seguridad/ValidarSesion", new StringContent(""));
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            Assert.Equal("{\"data\":\"0\"}", await respuesta.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task La_pagina_principal_sin_sesion_lleva_a_Ingresar()
        {
            // Humano_Init (Default.aspx): no Session["Certificado"] -> sign out and go to the sign-in page.
            var respuesta = await sitio.Cliente.GetAsync("Default.aspx?IdControl=Inicio");
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            Assert.EndsWith("/Ingresar.aspx", respuesta.Headers.Location!.ToString());
        }

        [Fact]
        public async Task Ingresar_muestra_el_formulario_y_el_ingreso_llega_a_la_base_de_datos()
        {
            var pagina = await sitio.Cliente.GetStringAsync("Ingresar.aspx");
            Assert.Contains("IngresarUC1$txtUsuario", pagina);
            string Campo(string nombre) => System.Text.RegularExpressions.Regex.Match(pagina, "id=\"" + nombre + "\" value=\"([^\"]*)\"").Groups[1].Value;
            var formulario = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__VIEWSTATE"] = Campo("__VIEWSTATE"),
                ["__EVENTVALIDATION"] = Campo("__EVENTVALIDATION"),
                ["IngresarUC1$txtUsuario"] = "HUMANO",
                ["IngresarUC1$txtClave"] = "x",
                ["IngresarUC1$btnAceptar"] = "Ingresar"
            });
            // No SQL Server here: Motor's first read (security setting 27) fails and IngresarUC shows its own message.
            var respuesta = await (await sitio.Cliente.PostAsync("Ingresar.aspx", formulario)).Content.ReadAsStringAsync();
            Assert.Contains("Error en leerConfiguracionSeguridad (var=27)", respuesta);
        }
    }
}
