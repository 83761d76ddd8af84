using EvbeLio.Tests.HGWeb;
using Xunit;

namespace EvbeLio.Tests.SS
{
    [Collection("SitioHG")]
    public class ControlesSSTests
    {
        readonly SitioHG sitio;
        public ControlesSSTests(SitioHG sitio) { this.sitio = sitio; }

        [Theory]
        // absences (IdControl=SS/AusenciaFltUC, Flt -> UC)
        [InlineData("AusenciaFltUC")] [InlineData("AusenciaUC")]
        public async Task Cada_pantalla_de_ausencias_carga_con_los_controles_de_su_codigo(string control)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?uc=" + Uri.EscapeDataString("~/SS/" + control + ".ascx"));
            Assert.Equal("EvbeLio.SS.Web." + control + ":", texto);
        }

        // the states of a reimbursement claim (SS/RecobroEvolucion/Editar, from the claim): its view, and HGBaseController asks for the sign-in first
        [Fact]
        public async Task RecobroEvolucion_tiene_su_vista_y_su_ruta()
        {
            Assert.Equal("WebViewPage`1", await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString("~/SS/Views/RecobroEvolucion/Editar.cshtml")));
            var respuesta = await sitio.Cliente.GetAsync("SS/RecobroEvolucion/Editar?secuenciaAusencia=1&numVinculacion=2");
            Assert.Equal(System.Net.HttpStatusCode.Found, respuesta.StatusCode);
            Assert.Contains("/Ingresar.aspx?ReturnUrl=%2fSS%2fRecobroEvolucion%2fEditar", respuesta.Headers.Location!.ToString());
        }
    }
}
