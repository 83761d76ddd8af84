using Xunit;

namespace EvbeLio.Tests.EL
{
    /// <summary>
    /// Other screens of the employee portal (Default.aspx?IdControl=X), loaded through the probe page of SitioEL with a
    /// signed-in session: each runs its own Init and Load up to its first database call, which fails here.
    /// </summary>
    [Collection("SitioEL")]
    public class ControlesELTests
    {
        readonly SitioEL sitio;
        public ControlesELTests(SitioEL sitio) { this.sitio = sitio; }

        [Theory]
        // report requests (with the PIN of paid reports, EvbeLio.FD) and sign-up for health and safety activities
        [InlineData("SolicitarReporteUC")] [InlineData("InscripcionActividadUC")]
        public async Task Cada_pantalla_llega_a_su_primera_consulta(string control)
        {
            // no cookies: the probe's signed-in session must not reach the other tests of the site
            using var cliente = new HttpClient(new HttpClientHandler { UseCookies = false }) { BaseAddress = sitio.Cliente.BaseAddress, Timeout = sitio.Cliente.Timeout };
            var respuesta = await cliente.GetAsync("SondaEL049.aspx?uc=" + Uri.EscapeDataString("~/" + control + ".ascx"));
            string texto = await respuesta.Content.ReadAsStringAsync();
            Assert.Contains("SNI", texto);
            // the markup gives every control field of the code a control (none left null)
            string campos = await cliente.GetStringAsync("SondaEL049.aspx?campos=1&uc=" + Uri.EscapeDataString("~/" + control + ".ascx"));
            Assert.Contains("EvbeLio.EL." + control + ":<", campos);
        }
    }
}
