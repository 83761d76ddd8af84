using System.Net;
using System.Text.RegularExpressions;
using EvbeLio.Tests.HGWeb;
using Xunit;

namespace EvbeLio.Tests.Web012
{
    // The peticiones screen (IdControl=PeticionFltUC: the list of queued requests, each sent from its row to its integration,
    // SAP Business One among them) on SitioHG's host. Default.aspx needs a signed-in session and reads the database in its own
    // Load, so a probe page beside it does what it does for the control: puts in the session the certificate that sign-in
    // would leave (the site's settings), loads IdControl + ".ascx" into its panel in Init, and writes a page error's message
    // as Humano_Error does. Its "nomina" parameter (used by BSWeb's ControlesBSTests, inert without it) stands for the
    // payroll lookup that needs the database: the code and the name it would have filled in.
    [Collection("SitioHG")]
    public class PeticionFltUCTests
    {
        readonly SitioHG sitio;
        public PeticionFltUCTests(SitioHG sitio) { this.sitio = sitio; }

        internal const string Sonda = @"<%@ Page Language=""C#"" %>
<script runat=""server"">
protected void Page_Init(object s, EventArgs e) {
  var ajustes = System.Configuration.ConfigurationManager.AppSettings;
  Session[""Certificado""] = new EVROLIN.HG.BD.Certificado(ajustes[""UsuarioBD""], ajustes[""ClaveBD""], ajustes[""CadenaConexion""],
    (EVROLIN.HG.BD.EnumProveedorBD)int.Parse(ajustes[""ProveedorBD""]), (EVROLIN.HG.BD.EnumTipoBD)int.Parse(ajustes[""TipoBD""]), ""1"") { Usuario = ""1"" };
  var c = LoadControl(Request[""IdControl""] + "".ascx"");
  c.ID = ""uc"";
  pnlCargaUserControl.Controls.Add(c);
}
protected void Page_Load(object s, EventArgs e) {
  if (!IsPostBack && Request[""nomina""] != null) {
    ((TextBox)FindControl(""uc$txtCodNomina"")).Text = Request[""nomina""];
    ((TextBox)FindControl(""uc$txtNomina"")).Text = ""Nomina "" + Request[""nomina""];
  }
}
protected void Page_Error(object s, EventArgs e) {
  Response.Write(""Mensaje: "" + HttpUtility.HtmlEncode(Server.GetLastError().GetBaseException().Message));
  Server.ClearError();
}
</script>
<html><body><form id=""frmHumano"" runat=""server""><asp:Panel ID=""pnlCargaUserControl"" runat=""server"" /></form></body></html>";

        // writes a probe page (this one unless another is given) under the caller's own name beside the site's pages for one
        // test, run with its own cookies: the session that the probe fills is not the one the other screen tests use
        internal static async Task<T> ConSonda<T>(SitioHG sitio, string nombre, Func<HttpClient, Task<T>> prueba, string pagina = Sonda)
        {
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            string sonda = Path.Combine(raiz, "build/EvbeLio.Web/bin/sitio", nombre);
            File.WriteAllText(sonda, pagina);
            using var cliente = new HttpClient { BaseAddress = sitio.Cliente.BaseAddress, Timeout = sitio.Cliente.Timeout };
            try { return await prueba(cliente); }
            finally { File.Delete(sonda); }
        }

        // posts to the probe a postback of IdControl (a view state field and no anti-forgery token field) and gives what it wrote
        internal static Task<string> DevolucionSinToken(SitioHG sitio, string nombre, string idControl) =>
            ConSonda(sitio, nombre, async cliente => await (await cliente.PostAsync(nombre + "?IdControl=" + idControl,
                new FormUrlEncodedContent(new Dictionary<string, string> { ["__VIEWSTATE"] = "" }))).Content.ReadAsStringAsync());

        [Fact]
        // the screen renders its search form; Buscar (btnBuscar_Click -> PeticionBD.CargarFiltro) asks first whether the user
        // sees every request (SeguridadBD.EsSuperUsuario), whose read of security setting 4 fails here with its own message
        public async Task Buscar_peticiones_llega_al_mensaje_propio_de_la_base_ausente()
        {
            var texto = await ConSonda(sitio, "SondaPeticion012.aspx", async cliente =>
            {
                var pagina = await cliente.GetAsync("SondaPeticion012.aspx?IdControl=PeticionFltUC");
                string html = await pagina.Content.ReadAsStringAsync();
                Assert.Equal(HttpStatusCode.OK, pagina.StatusCode);
                Assert.Contains("name=\"uc$btnBuscar\"", html);
                string Campo(string nombre) => WebUtility.HtmlDecode(Regex.Match(html, "id=\"" + nombre + "\" value=\"([^\"]*)\"").Groups[1].Value);
                var respuesta = await cliente.PostAsync("SondaPeticion012.aspx?IdControl=PeticionFltUC", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["__VIEWSTATE"] = Campo("__VIEWSTATE"),
                    ["__EVENTVALIDATION"] = Campo("__EVENTVALIDATION"),
                    ["uc$btnBuscar"] = "Buscar"
                }));
                return await respuesta.Content.ReadAsStringAsync();
            });
            Assert.StartsWith("Mensaje: Error en leerConfiguracionSeguridad (var=4)", texto);
        }
    }
}
