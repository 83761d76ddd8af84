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

        // the reimbursement claim opened from SS/Recobro/Filtro, and its states (RecobroEvolucion/Editar, from the claim):
        // each view compiles, and HGBaseController asks for the sign-in first
        [Theory]
        [InlineData("Recobro")]
        [InlineData("RecobroEvolucion")]
        public async Task Cada_pantalla_de_recobro_tiene_su_vista_y_su_ruta(string controlador)
        {
            Assert.Equal("WebViewPage`1", await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString("~/SS/Views/" + controlador + "/Editar.cshtml")));
            var respuesta = await sitio.Cliente.GetAsync("SS/" + controlador + "/Editar?secuenciaAusencia=1&numVinculacion=2");
            Assert.Equal(System.Net.HttpStatusCode.Found, respuesta.StatusCode);
            Assert.Contains("/Ingresar.aspx?ReturnUrl=%2fSS%2f" + controlador + "%2fEditar", respuesta.Headers.Location!.ToString());
        }

        [Fact]
        // a postback of the absence screen (IdControl=SS/AusenciaUC) without the anti-forgery token field stops at its check
        public async Task Una_devolucion_de_ausencias_sin_el_token_se_detiene_en_la_validacion()
        {
            Assert.Contains("anti-forgery", await Web012.PeticionFltUCTests.DevolucionSinToken(sitio, "SondaTokenSS.aspx", "SS/AusenciaUC"));
        }

        [Theory]
        // deleting a payment or a state of the claim changes data: a followed link (GET) does not reach it, a POST does (and meets the sign-in)
        [InlineData("SS/Recobro/EliminarPago?secuenciaAusencia=1&numVinculacion=2&secuenciaPago=3&codNomina=N1")]
        [InlineData("SS/RecobroEvolucion/EliminarEstado?secuenciaAusencia=1&numVinculacion=2&secuenciaEvolucion=3")]
        public async Task Borrar_un_pago_de_recobro_no_se_alcanza_con_un_GET(string url)
        {
            Assert.Null((await sitio.Cliente.GetAsync(url)).Headers.Location);
            var post = await sitio.Cliente.PostAsync(url, new StringContent(""));
            Assert.Contains("Ingresar.aspx", post.Headers.Location?.ToString());
        }
    }
}
