using Xunit;

namespace EvbeLio.Tests.EL
{
    /// <summary>
    /// The transfer request's MVC view of the Tramite area (module EvbeLio.TR), compiled through the probe page of SitioEL
    /// (its user controls are in ControlesELTests).
    /// </summary>
    [Collection("SitioEL")]
    public class ControlesTRTests
    {
        readonly SitioEL sitio;
        public ControlesTRTests(SitioEL sitio) { this.sitio = sitio; }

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
