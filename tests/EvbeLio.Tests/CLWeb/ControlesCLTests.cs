using System.Net;
using EvbeLio.Tests.HGWeb;
using Xunit;

namespace EvbeLio.Tests.CLWeb
{
    /// <summary>
    /// The CL MVC screens (060) through the site, with the HG fixture's host and probe page.
    /// </summary>
    [Collection("SitioHG")]
    public class ControlesCLTests
    {
        readonly SitioHG sitio;
        public ControlesCLTests(SitioHG sitio) { this.sitio = sitio; }

        [Theory]
        // interrupted vacations (menu CL/VacacionesInterrumpidas/Filtro): the filter, the create/edit screen and the two partials it loads
        [InlineData("~/CL/Views/VacacionesInterrumpidas/Filtro.cshtml")]
        [InlineData("~/CL/Views/VacacionesInterrumpidas/Crear.cshtml")]
        [InlineData("~/CL/Views/VacacionesInterrumpidas/_VacacionesTomadas.cshtml")]
        [InlineData("~/CL/Views/VacacionesInterrumpidas/_Reintegro.cshtml")]
        public async Task Las_vistas_de_vacaciones_interrumpidas_compilan(string vista)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString(vista));
            Assert.Equal("WebViewPage`1", texto);
        }

        [Fact]
        public async Task La_ruta_de_vacaciones_interrumpidas_llega_al_controlador()
        {
            // an HGBaseController: it asks for the sign-in before anything else
            var respuesta = await sitio.Cliente.GetAsync("CL/VacacionesInterrumpidas/Filtro");
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            Assert.EndsWith("/Ingresar.aspx?ReturnUrl=%2fCL%2fVacacionesInterrumpidas%2fFiltro", respuesta.Headers.Location!.ToString());
        }

        [Theory]
        // the interruption's refunds (periodic and occasional novelties, liquidation history) are deleted by POST only: a GET
        // finds no action (the site's Application_Error answers an empty page), a POST meets the sign-in first
        [InlineData("CL/VacacionesInterrumpidas/EliminarNovPeriodica?NumVinculacion=1&DetOrigen=1&Secuencia=1")]
        [InlineData("CL/VacacionesInterrumpidas/EliminarNovOcasional?NumVinculacion=1&DetOrigen=1&Secuencia=1")]
        [InlineData("CL/VacacionesInterrumpidas/EliminarHistoricoLiquidacion?NumVinculacion=1&CodNomina=1&CodProceso=1&CodConcepto=1&Fecha=2024-01-31")]
        // likewise a severance-interest assignee and its novelty
        [InlineData("CL/CandidatoIntCesantias/Eliminar?codEntidad=1&codAsignado=1")]
        [InlineData("CL/CandidatoIntCesantias/EliminarNovedad?codAsignadoNovedad=1")]
        public async Task Los_reintegros_de_vacaciones_interrumpidas_se_borran_solo_por_POST(string url)
        {
            var lectura = await sitio.Cliente.GetAsync(url);
            Assert.Equal(HttpStatusCode.OK, lectura.StatusCode);
            Assert.Equal("", await lectura.Content.ReadAsStringAsync());
            var envio = await sitio.Cliente.PostAsync(url, new StringContent(""));
            Assert.Contains("/Ingresar.aspx?ReturnUrl=", envio.Headers.Location?.ToString());
        }

        [Theory]
        // the severance-interest candidate screen loads its observations, documents and novelties by GET (the only verb these
        // actions take), and deletes a novelty (by POST); with no database each reports the missing server
        [InlineData("CargarObservaciones")]
        [InlineData("CargarDocumentos")]
        [InlineData("CargarNovedades")]
        [InlineData("EliminarNovedad")]
        public async Task Las_acciones_GET_de_candidatos_a_intereses_responden_en_JSON(string accion)
        {
            var respuesta = await Web012.PeticionFltUCTests.ConSonda(sitio, "SondaCL060.aspx", cliente =>
                cliente.GetAsync("SondaCL060.aspx?accion=" + accion), SondaCandidatoIntCesantias);
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            Assert.StartsWith("{\"Resultado\":0,\"Mensaje\":", await respuesta.Content.ReadAsStringAsync());
        }

        // runs one JSON action of CandidatoIntCesantiasController and executes its result as MVC does (the route itself asks
        // for the sign-in first)
        const string SondaCandidatoIntCesantias = @"<%@ Page Language=""C#"" %>
<script runat=""server"">
protected void Page_Load(object s, EventArgs e) {
  var c = new EvbeLio.CL.Web.Controllers.CandidatoIntCesantiasController();
  c.ControllerContext = new System.Web.Mvc.ControllerContext(new HttpContextWrapper(Context), new System.Web.Routing.RouteData(), c);
  System.Web.Mvc.JsonResult r;
  switch (Request[""accion""]) {
    case ""CargarObservaciones"": r = c.CargarObservaciones(1, 1); break;
    case ""CargarDocumentos"": r = c.CargarDocumentos(1, 1); break;
    case ""CargarNovedades"": r = c.CargarNovedades(1, 1); break;
    default: r = c.EliminarNovedad(1); break;
  }
  r.ExecuteResult(c.ControllerContext);
}
</script>";

        [Fact]
        // payroll process detail (IdControl=CL/ProcesoLiquidacionDetUC, "new detail" of ProcesoLiquidacionFltUC): its first
        // load binds the process list before it reads the selected process, and so reaches the read of the frequency list,
        // which fails here on the missing database server
        public async Task El_detalle_de_proceso_de_liquidacion_abre_antes_de_cargar_los_procesos()
        {
            var texto = await Web012.PeticionFltUCTests.ConSonda(sitio, "SondaProcesoLiquidacionDetCL.aspx", cliente =>
                cliente.GetStringAsync("SondaProcesoLiquidacionDetCL.aspx?IdControl=CL/ProcesoLiquidacionDetUC&Modo=I&CodNomina=1"));
            Assert.StartsWith("Mensaje: Snix_Connect", texto);
        }

        [Fact]
        // a postback of the vacations taken screen (IdControl=CL/VacacionesTomadas2UC) without the anti-forgery token field stops at its check
        public async Task Una_devolucion_de_vacaciones_tomadas_sin_el_token_se_detiene_en_la_validacion()
        {
            Assert.Contains("anti-forgery", await Web012.PeticionFltUCTests.DevolucionSinToken(sitio, "SondaTokenCL.aspx", "CL/VacacionesTomadas2UC"));
        }
    }
}
