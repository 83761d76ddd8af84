using System.Net;
using EvbeLio.Tests.HGWeb;
using Xunit;

// The site tests start Mono hosts on fixed ports over the same site folders: the classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvbeLio.Tests.Web012
{
    // the site served as the README's start command does (build/EvbeLio.Web/bin/sitio on the stand-in host)
    [Collection("SitioHG")]
    public class ArranqueWebTests
    {
        readonly SitioHG sitio;
        public ArranqueWebTests(SitioHG sitio) { this.sitio = sitio; }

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

        [Theory]
        [InlineData("Default.aspx?IdControl=Inicio")]
        // 055's Nombramientos/Encargo redirect to the site's IIS folder /Humano/: the host serves the site there too
        [InlineData("Humano/Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionUC&Modo=I")]
        public async Task La_pagina_principal_sin_sesion_lleva_a_Ingresar(string url)
        {
            // Humano_Init (Default.aspx): no Session["Certificado"] -> sign out and go to the sign-in page.
            var respuesta = await sitio.Cliente.GetAsync(url);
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
