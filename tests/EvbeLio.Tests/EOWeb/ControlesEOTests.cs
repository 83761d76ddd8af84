using System.Net;
using EvbeLio.Tests.HGWeb;
using Xunit;

namespace EvbeLio.Tests.EOWeb
{
    /// <summary>
    /// The EO screens (015) through the site, with the HG fixture's host and probe page (the screens need the host page
    /// and a signed-in session, which need the database).
    /// </summary>
    [Collection("SitioHG")]
    public class ControlesEOTests
    {
        readonly SitioHG sitio;
        public ControlesEOTests(SitioHG sitio) { this.sitio = sitio; }

        [Theory]
        // IdControl=EO/<name>: the markup compiles against its code-behind and gives it every control it declares
        [InlineData("~/EO/AtributoFltUC.ascx", "EvbeLio.EO.Web.AtributoFltUC")]
        [InlineData("~/EO/AtributoUC.ascx", "EvbeLio.EO.Web.AtributoUC")]
        [InlineData("~/EO/AsignarAtributoUC.ascx", "EvbeLio.EO.Web.AsignarAtributoUC")]
        [InlineData("~/EO/AsignarAtributoOcurrenciaUC.ascx", "EvbeLio.EO.Web.AsignarAtributoOcurrenciaUC")]
        [InlineData("~/EO/EnfasisFltUC.ascx", "EvbeLio.EO.Web.EnfasisFltUC")]
        [InlineData("~/EO/EnfasisUC.ascx", "EvbeLio.EO.Web.EnfasisUC")]
        [InlineData("~/EO/CargoEmpresaEnfasisFltUC.ascx", "EvbeLio.EO.Web.CargoEmpresaEnfasisFltUC")]
        [InlineData("~/EO/CargoEmpresaEnfasisUC.ascx", "EvbeLio.EO.Web.CargoEmpresaEnfasisUC")]
        [InlineData("~/EO/ManualCargoFltUC.ascx", "EvbeLio.EO.Web.ManualCargoFltUC")]
        [InlineData("~/EO/ManualCargoUC.ascx", "EvbeLio.EO.Web.ManualCargoUC")]
        [InlineData("~/EO/CargoDepOcurrenciaFltUC.ascx", "EvbeLio.EO.Web.CargoDepOcurrenciaFltUC")]
        [InlineData("~/EO/CargoDepOcurrenciaHistoriaFltUC.ascx", "EvbeLio.EO.Web.CargoDepOcurrenciaHistoriaFltUC")]
        [InlineData("~/EO/CargoDepOcurrenciaHisDetalleFltUC.ascx", "EvbeLio.EO.Web.CargoDepOcurrenciaHisDetalleFltUC")]
        [InlineData("~/EO/EstablecimientoEducativoFltUc.ascx", "EvbeLio.EO.Web.EstablecimientoEducativoFltUc")]
        [InlineData("~/EO/EstablecimientoEducativoUC.ascx", "EvbeLio.EO.Web.EstablecimientoEducativoUC")]
        // its private ucOpcionesFiltro is not markup: the code fills it by FindControl("opcionesFiltroUC") at Init
        [InlineData("~/EO/OcurrenciaHistoriaFltUC.ascx", "EvbeLio.EO.Web.OcurrenciaHistoriaFltUC", "ucOpcionesFiltro")]
        [InlineData("~/EO/OcurrenciaHistoriaDetalleFltUC.ascx", "EvbeLio.EO.Web.OcurrenciaHistoriaDetalleFltUC")]
        // org structures (menu EO/EstructuraFltUC, Flt->UC)
        [InlineData("~/EO/EstructuraFltUC.ascx", "EvbeLio.EO.Web.EstructuraFltUC")]
        [InlineData("~/EO/EstructuraUC.ascx", "EvbeLio.EO.Web.EstructuraUC")]
        // units of a structure (IdControl=EO/DependenciaUC, from the structure screens)
        [InlineData("~/EO/DependenciaUC.ascx", "EvbeLio.EO.Web.DependenciaUC")]
        // DUE registry sync (IdControl=EO/IntegracionDUEUC, the name DependenciaUC redirects to; class IntegracionDUEFltUC)
        [InlineData("~/EO/IntegracionDUEUC.ascx", "EvbeLio.EO.Web.IntegracionDUEFltUC")]
        // the structure as a tree with its units and their posts (IdControl=EO/Estructura2UC, EO/EstructurasUC, from DependenciaUC and the structure screens)
        [InlineData("~/EO/Estructura2UC.ascx", "EvbeLio.EO.Web.Estructura2UC")]
        [InlineData("~/EO/EstructurasUC.ascx", "EvbeLio.EO.Web.EstructurasUC")]
        // posts of the company (class CargoFltUC in EO_CargoFltUC.ascx.cs) and the three-step search of occurrences for their attributes
        [InlineData("~/EO/CargoFltUC.ascx", "EvbeLio.EO.Web.CargoFltUC")]
        [InlineData("~/EO/AtributoOcurrenciaFltUC.ascx", "EvbeLio.EO.Web.AtributoOcurrenciaFltUC")]
        // posts of a unit with their occurrences (IdControl=EO/CargoDependenciaUC, from the structure screens)
        [InlineData("~/EO/CargoDependenciaUC.ascx", "EvbeLio.EO.Web.CargoDependenciaUC")]
        public async Task El_marcado_de_cada_control_EO_compila_y_trae_los_controles_de_su_codigo(string uc, string clase, string faltan = "")
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?uc=" + Uri.EscapeDataString(uc));
            Assert.Equal(clase + ":" + faltan, texto);
        }

        [Theory]
        // menu entries EO/<controller>/Filtro: the entry view compiles where MotorVistasPersonalizado looks
        // (~/EO/Views/{controller}/{action}), and the route reaches the controller, which as an HGBaseController asks for the sign-in first
        [InlineData("ConsultaEstablecimiento")]
        [InlineData("ConsultaVacantes")]
        [InlineData("Metas")]
        [InlineData("OcurrenciaCaracteristica")]
        // org structures as a unit tree with their posts and occurrences (menu EO/Estructura/Filtro, Tab EOESMVC)
        [InlineData("Estructura")]
        // work teams: employee-to-boss links (menu EO/EquipoTrabajo/Filtro)
        [InlineData("EquipoTrabajo")]
        // occurrences moved between units (menu EO/TrasladoOcurrencia/Filtro) -> HG/ProcesoEstadoUC
        [InlineData("TrasladoOcurrencia")]
        public async Task Cada_pantalla_MVC_de_EO_tiene_su_vista_y_su_ruta(string controlador)
        {
            var vista = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString("~/EO/Views/" + controlador + "/Filtro.cshtml"));
            Assert.Equal("WebViewPage`1", vista);
            var respuesta = await sitio.Cliente.GetAsync("EO/" + controlador + "/Filtro");
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            Assert.EndsWith("/Ingresar.aspx?ReturnUrl=%2fEO%2f" + controlador + "%2fFiltro", respuesta.Headers.Location!.ToString());
        }

        [Theory]
        // the partial TrasladoOcurrencia/CargoOcurrencia gives: the posts and occurrences of a unit
        [InlineData("~/EO/Views/TrasladoOcurrencia/_CargoOcurrencia.cshtml")]
        // Estructura/OcurrenciaParcial: one occurrence of a post, posted to GuardarOcurrencia
        [InlineData("~/EO/Views/Estructura/_Ocurrencia.cshtml")]
        public async Task Las_vistas_parciales_de_EO_compilan(string vista)
        {
            Assert.Equal("WebViewPage`1", await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString(vista)));
        }

        [Fact]
        // a postback of the unit screen (IdControl=EO/DependenciaUC) without the anti-forgery token field stops at its check
        public async Task Una_devolucion_de_dependencias_sin_el_token_se_detiene_en_la_validacion()
        {
            Assert.Contains("anti-forgery", await Web012.PeticionFltUCTests.DevolucionSinToken(sitio, "SondaTokenEO.aspx", "EO/DependenciaUC"));
        }
    }
}
