using Xunit;

namespace EvbeLio.Tests.EL
{
    /// <summary>
    /// The request (trámites) screens of the employee portal (Default.aspx?IdControl=X), loaded through the probe page of
    /// SitioEL with a signed-in session: each runs its own Init and Load up to its first database call (module EvbeLio.TR),
    /// which fails here.
    /// </summary>
    [Collection("SitioEL")]
    public class ControlesTRTests
    {
        readonly SitioEL sitio;
        public ControlesTRTests(SitioEL sitio) { this.sitio = sitio; }

        [Theory]
        // the request types menu, the employee's own requests, the head's validation list and a request's history
        [InlineData("TramiteUC", "")] [InlineData("TramiteFltUC", "")] [InlineData("TramiteValidaFltUC", "")]
        [InlineData("TramiteEvolucionUC", "&CodTramite=1&TipoTramite=2")]
        public async Task Cada_pantalla_de_tramites_llega_a_su_primera_consulta(string control, string parametros)
        {
            // no cookies: the probe's signed-in session must not reach the other tests of the site
            using var cliente = new HttpClient(new HttpClientHandler { UseCookies = false }) { BaseAddress = sitio.Cliente.BaseAddress, Timeout = sitio.Cliente.Timeout };
            var respuesta = await cliente.GetAsync("SondaEL049.aspx?uc=" + Uri.EscapeDataString("~/" + control + ".ascx") + parametros);
            string texto = await respuesta.Content.ReadAsStringAsync();
            Assert.Contains("SNI", texto);
            // the markup gives every control field of the code a control (none left null)
            string campos = await cliente.GetStringAsync("SondaEL049.aspx?campos=1&uc=" + Uri.EscapeDataString("~/" + control + ".ascx"));
            Assert.Contains("EvbeLio.EL." + control + ":<", campos);
        }

        [Fact]
        // The transfer request's view (Crear, which Editar renders too) compiles against its model TramiteXTrasladoGeneral.
        public async Task La_vista_del_traslado_compila_con_su_modelo()
        {
            using var cliente = new HttpClient(new HttpClientHandler { UseCookies = false }) { BaseAddress = sitio.Cliente.BaseAddress, Timeout = sitio.Cliente.Timeout };
            string texto = await cliente.GetStringAsync("SondaEL049.aspx?vista=" + Uri.EscapeDataString("~/Areas/Tramite/Views/Traslado/Crear.cshtml"));
            Assert.Contains("WebViewPage`1", texto);
        }
    }
}
