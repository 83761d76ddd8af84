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
    }
}
