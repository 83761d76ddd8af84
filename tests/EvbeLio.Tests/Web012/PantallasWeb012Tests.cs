using EvbeLio.Tests.HGWeb;
using Xunit;

namespace EvbeLio.Tests.Web012
{
    // 012's screens loaded as Humano loads them (LoadControl of IdControl + ".ascx"), through SitioHG's probe page: the class
    // compiles against its markup and every control field of the code-behind is bound.
    [Collection("SitioHG")]
    public class PantallasWeb012Tests
    {
        readonly SitioHG sitio;
        public PantallasWeb012Tests(SitioHG sitio) { this.sitio = sitio; }

        [Theory]
        // reports launcher (IdControl=wfrmReportesUC): its reports 100222/100223 link the peticion to the partial-severance tramite
        [InlineData("~/wfrmReportesUC.ascx", "EvbeLio.Web.ReportesUC:")]
        // flat-file imports (IdControl=ImportarDatosFltUC): each grid row runs the import process of the chosen table
        [InlineData("~/ImportarDatosFltUC.ascx", "EvbeLio.Web.ImportarDatosFltUC:")]
        public async Task La_pantalla_carga_con_sus_controles(string control, string esperado)
        {
            var respuesta = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?uc=" + Uri.EscapeDataString(control));
            Assert.Equal(esperado, respuesta);
        }

        [Fact]
        // transfer request edit (Tramite/Traslado/Editar, from TR/TramiteFltUC): the Default route finds 012's TrasladoController, whose
        // base HGBaseController is [Authorize], so before sign-in forms authentication sends it to Ingresar (an unknown controller
        // gets no such redirect)
        public async Task Editar_traslado_sin_ingresar_va_a_Ingresar()
        {
            var respuesta = await sitio.Cliente.GetAsync("Tramite/Traslado/Editar?TipoTramite=2&CodTramite=1&Origen=1");
            Assert.Equal(System.Net.HttpStatusCode.Found, respuesta.StatusCode);
            Assert.Contains("/Ingresar.aspx?ReturnUrl=%2fTramite%2fTraslado%2fEditar", respuesta.Headers.Location!.ToString());
        }

        [Fact]
        // the view Editar renders ("Crear", in ~/Views/Traslado/ of the site) compiles against TramiteXTrasladoGeneral
        public async Task La_vista_del_traslado_compila_en_el_sitio()
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString("~/Views/Traslado/Crear.cshtml"));
            Assert.Contains("WebViewPage`1", texto);
        }

        [Theory]
        // deleting a transfer request's file and a stored query answers POST only: a GET finds no action (Global's
        // Application_Error clears the 404), a POST reaches the controller, which asks for the sign-in
        [InlineData("Tramite/Traslado/EliminarArchivo?CodArchivo=1")]
        [InlineData("HG/EditorConsultas/Eliminar?Id=1")]
        public async Task Borrar_no_se_alcanza_con_un_GET(string url)
        {
            Assert.NotEqual(System.Net.HttpStatusCode.Found, (await sitio.Cliente.GetAsync(url)).StatusCode);
            Assert.Equal(System.Net.HttpStatusCode.Found, (await sitio.Cliente.PostAsync(url, new StringContent(""))).StatusCode);
        }
    }
}
