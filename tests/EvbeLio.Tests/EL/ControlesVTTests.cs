using Xunit;

namespace EvbeLio.Tests.EL
{
    /// <summary>
    /// The travel-allowance (viáticos) screens of the employee portal (Default.aspx?IdControl=X), loaded through the probe
    /// page of SitioEL with a signed-in session: each one's markup gives every control its code declares, and the screen
    /// runs its own Init and Load up to its first database call (module EvbeLio.VT), which fails here.
    /// </summary>
    [Collection("SitioEL")]
    public class ControlesVTTests
    {
        readonly SitioEL sitio;
        public ControlesVTTests(SitioEL sitio) { this.sitio = sitio; }

        [Theory]
        // the employee's own requests, a new request, a change (addition) and legalisation
        [InlineData("SolicitudViaticoFltUC", "")] [InlineData("SolicitudViaticoUC", "&Modo=I")] [InlineData("ModificarViaticoUC", "&CodSolicitudViatico=1")]
        [InlineData("LegalizacionViaticoELUC", "&CodSolicitudViatico=1")]
        // the approver's list, the read-only view of a request (with SolicitudViaticoVerUC inside) and the immediate superior's approval
        [InlineData("ViaticoFltELUC", "")] [InlineData("VerViaticoELUC", "&CodSolicitudViatico=1")] [InlineData("AprobarViaticoELUC", "&CodSolicitudViatico=1")]
        public async Task Cada_pantalla_de_viaticos_llega_a_su_primera_consulta(string control, string parametros)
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
    }
}
