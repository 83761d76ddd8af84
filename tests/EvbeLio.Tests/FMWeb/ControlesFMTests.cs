using System.Net;
using EvbeLio.Tests.HGWeb;
using Xunit;

namespace EvbeLio.Tests.FMWeb
{
    /// <summary>
    /// The FM MVC screens (025, on FMBaseController) through the site, with the HG fixture's host and probe page.
    /// </summary>
    [Collection("SitioHG")]
    public class ControlesFMTests
    {
        readonly SitioHG sitio;
        public ControlesFMTests(SitioHG sitio) { this.sitio = sitio; }

        [Theory]
        // the entry screen of each FM controller in the build (views under ~/FM/Views, MotorVistasPersonalizado)
        [InlineData("~/FM/Views/Embargo/Filtro.cshtml")]
        [InlineData("~/FM/Views/Novedad/Filtro.cshtml")]
        [InlineData("~/FM/Views/GestionarFallo/Consultar.cshtml")]
        [InlineData("~/FM/Views/ValidarCertificado/Filtro.cshtml")]
        [InlineData("~/FM/Views/ValidacionDocumental/Filtro.cshtml")]
        [InlineData("~/FM/Views/ValidacionGeneral/Validar.cshtml")]
        [InlineData("~/FM/Views/ValidacionInformacion/Filtro.cshtml")]
        [InlineData("~/FM/Views/Recrear/Recrear.cshtml")]
        public async Task Las_vistas_de_entrada_FM_compilan(string vista)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString(vista));
            Assert.Equal("WebViewPage`1", texto);
        }

        [Theory]
        // the screens and partials the FM controllers open from their entries: a garnishment, and FMBaseController's claim documents
        [InlineData("~/FM/Views/Embargo/Editar.cshtml")]
        [InlineData("~/PE/Views/Shared/_PrestacionDocumentos.cshtml")]
        public async Task Las_vistas_que_abren_las_pantallas_FM_compilan(string vista)
        {
            Assert.Equal("WebViewPage`1", await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString(vista)));
        }

        [Theory]
        [InlineData("FM/Embargo/Filtro")]
        [InlineData("FM/Novedad/Filtro")]
        [InlineData("FM/GestionarFallo/Consultar")]
        [InlineData("FM/ValidarCertificado/Filtro")]
        [InlineData("FM/ValidacionDocumental/Filtro")]
        [InlineData("FM/ValidacionGeneral/Validar")]
        [InlineData("FM/ValidacionInformacion/Filtro")]
        [InlineData("FM/Recrear/Recrear")]
        public async Task Las_rutas_FM_llegan_al_controlador(string ruta)
        {
            // FMBaseController is an HGBaseController: it asks for the sign-in before anything else
            var respuesta = await sitio.Cliente.GetAsync(ruta);
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            Assert.EndsWith("/Ingresar.aspx?ReturnUrl=%2f" + ruta.Replace("/", "%2f"), respuesta.Headers.Location!.ToString());
        }

        [Theory]
        // the JSON actions that delete or change a claim's documents, a beneficiary, its suspension or share, or a novelty's pension link,
        // and those that delete a garnishment or a periodic novelty, answer POST only: a GET finds no action (Global's Application_Error
        // clears the 404), a POST reaches the controller, which asks for the sign-in
        [InlineData("FM/GestionarFallo/EliminarDocumentoFalloSP?codPrestacionEconomica=1&codTipoDocumento=2")]
        [InlineData("FM/Novedad/EliminarNovedadVinculacionPension?codNovedad=1&numVinculacion=2")]
        [InlineData("FM/ValidacionDocumental/ActualizarSuspendido?codBeneficiarioSolicitud=1&suspendido=S")]
        [InlineData("FM/ValidacionDocumental/ActualizarPorcentaje?codBeneficiarioSolicitud=1&porcentaje=50")]
        [InlineData("FM/ValidacionDocumental/EliminarBeneficiario?codBeneficiarioSolicitud=1")]
        [InlineData("FM/Embargo/Eliminar?codEmbargo=1")]
        [InlineData("FM/Novedad/Eliminar?codNovPeriodica=1")]
        public async Task Las_acciones_FM_que_borran_o_cambian_piden_POST(string ruta)
        {
            Assert.NotEqual(HttpStatusCode.Found, (await sitio.Cliente.GetAsync(ruta)).StatusCode);
            Assert.Equal(HttpStatusCode.Found, (await sitio.Cliente.PostAsync(ruta, new StringContent(""))).StatusCode);
        }

        [Fact]
        // the employee search partial (FMBaseController.BuscarEmpleadoPE) opens the popup over the employees with a claim, the
        // list that its description lookup (ClasesGeneralesPrc.ValidarEmpleadoPE) checks, not over the applicants
        public async Task La_busqueda_de_empleado_FM_abre_la_lista_de_empleados()
        {
            var texto = await Web012.PeticionFltUCTests.ConSonda(sitio, "SondaBuscarEmpleadoFM.aspx", cliente =>
                cliente.GetStringAsync("SondaBuscarEmpleadoFM.aspx"), SondaBuscarEmpleado);
            Assert.Equal("True", texto);
        }

        // runs BuscarEmpleadoPE on an FM controller (the route itself asks for the sign-in first) and compares the popup's script
        const string SondaBuscarEmpleado = @"<%@ Page Language=""C#"" %>
<script runat=""server"">
protected void Page_Load(object s, EventArgs e) {
  Response.ContentType = ""text/plain"";
  var c = new EvbeLio.FM.Web.Controllers.EmbargoController();
  var rc = new System.Web.Routing.RequestContext(new HttpContextWrapper(Context), new System.Web.Routing.RouteData());
  c.ControllerContext = new System.Web.Mvc.ControllerContext(rc, c);
  c.Url = new System.Web.Mvc.UrlHelper(rc);
  c.BuscarEmpleadoPE();
  Response.Write((string)c.ViewData[""JsBuscar""] == EvbeLio.PE.Web.BuscarPEJs.BuscarEmpleadoPE(""CodEmpleado"", ""Empleado""));
}
</script>";
    }
}
