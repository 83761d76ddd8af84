using Xunit;

namespace EvbeLio.Tests.EL
{
    /// <summary>
    /// The GALBEDEX views of the older severance act flow (PrestacionActoController, ValidacionInformacionController),
    /// compiled through the probe page of SitioEL (their routes are in PrestacionesELTests).
    /// </summary>
    [Collection("SitioEL")]
    public class ActosELTests
    {
        readonly SitioEL sitio;
        public ActosELTests(SitioEL sitio) { this.sitio = sitio; }

        [Theory]
        [InlineData("~/Areas/GALBEDEX/Views/PrestacionActo/Consultar.cshtml")]
        [InlineData("~/Areas/GALBEDEX/Views/ValidacionInformacion/HistoriaLaboral.cshtml")]
        public async Task La_vista_compila_con_su_modelo(string vista)
        {
            using var cliente = new HttpClient(new HttpClientHandler { UseCookies = false }) { BaseAddress = sitio.Cliente.BaseAddress, Timeout = sitio.Cliente.Timeout };
            string texto = await cliente.GetStringAsync("SondaEL049.aspx?vista=" + Uri.EscapeDataString(vista));
            Assert.Contains("WebViewPage`1", texto);
        }
    }
}
