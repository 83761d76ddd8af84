using Xunit;

namespace EvbeLio.Tests.EL
{
    /// <summary>
    /// The user controls of the employee portal (Default.aspx?IdControl=X), loaded through the probe page of SitioEL with a
    /// signed-in session: each one's markup gives every control its code declares, and the screen runs its own Init and
    /// Load up to its first database call, which fails here.
    /// </summary>
    [Collection("SitioEL")]
    public class ControlesELTests
    {
        readonly SitioEL sitio;
        public ControlesELTests(SitioEL sitio) { this.sitio = sitio; }

        [Theory]
        // report requests (with the PIN of paid reports, EvbeLio.FD) and sign-up for health and safety activities
        [InlineData("SolicitarReporteUC", "")] [InlineData("InscripcionActividadUC", "")]
        // the benefit request's progress, the benefit requests filter and the side menu of Default.aspx
        [InlineData("EvolucionPrestacionELUC", "")] [InlineData("PrestacionEconomicaELFltUC", "")] [InlineData("PanelIzquierdoUC", "")]
        // requests (module EvbeLio.TR): the request types menu, the employee's own requests, the head's validation list and a request's history
        [InlineData("TramiteUC", "")] [InlineData("TramiteFltUC", "")] [InlineData("TramiteValidaFltUC", "")]
        [InlineData("TramiteEvolucionUC", "&CodTramite=1&TipoTramite=2")]
        // travel allowances (module EvbeLio.VT): the employee's own requests, a new request, a change (addition) and legalisation
        [InlineData("SolicitudViaticoFltUC", "")] [InlineData("SolicitudViaticoUC", "&Modo=I")] [InlineData("ModificarViaticoUC", "&CodSolicitudViatico=1")]
        [InlineData("LegalizacionViaticoELUC", "&CodSolicitudViatico=1")]
        // the approver's list, the read-only view of a request (with SolicitudViaticoVerUC inside) and the immediate superior's approval
        [InlineData("ViaticoFltELUC", "")] [InlineData("VerViaticoELUC", "&CodSolicitudViatico=1")] [InlineData("AprobarViaticoELUC", "&CodSolicitudViatico=1")]
        public async Task Cada_pantalla_llega_a_su_primera_consulta(string control, string parametros)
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

        [Fact]
        // The date control of the Depuración screens (DepuracionControles/FechaUC), as their Aceptar reads it: TextReportado,
        // then Resultado. A date typed wrong leaves "Fecha Invalida" in Resultado; once the user corrects it, reading it again
        // gives the date and an empty Resultado, so the caller takes it as valid.
        public async Task La_fecha_corregida_no_conserva_el_mensaje_de_fecha_invalida()
        {
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            string pagina = Path.Combine(raiz, "build/EvbeLio.EL/bin/sitio/SondaFechaUC049.aspx");
            File.WriteAllText(pagina, @"<%@ Page Language=""C#"" %>
<script runat=""server"">
protected void Page_Load(object s, EventArgs e) {
  var fecha = (EvbeLio.EL.DepuracionControles.FechaUC)LoadControl(""~/DepuracionControles/FechaUC.ascx"");
  fecha.Configurar(false);
  var txt = (TextBox)fecha.FindControl(""txtReportadoR"");
  txt.Text = ""31/13/2024"";
  string primera = fecha.TextReportado + ""|"" + fecha.Resultado;
  txt.Text = new DateTime(2024, 3, 15).ToShortDateString();
  lblSonda.Text = primera + ""#"" + fecha.TextReportado + ""|"" + fecha.Resultado + ""#"";
}
</script>
<html><body><form id=""form1"" runat=""server""><asp:Label ID=""lblSonda"" runat=""server"" /></form></body></html>");
            try
            {
                using var cliente = new HttpClient(new HttpClientHandler { UseCookies = false }) { BaseAddress = sitio.Cliente.BaseAddress, Timeout = sitio.Cliente.Timeout };
                string texto = await cliente.GetStringAsync("SondaFechaUC049.aspx");
                Assert.Contains("|Fecha Invalida#20240315|#", texto);
            }
            finally { File.Delete(pagina); }
        }
    }
}
