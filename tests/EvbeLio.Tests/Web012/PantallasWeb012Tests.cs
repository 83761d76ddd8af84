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
    }
}
