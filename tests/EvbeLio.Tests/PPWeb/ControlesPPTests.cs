using System.Diagnostics;
using System.Net.Sockets;
using Xunit;

namespace EvbeLio.Tests.PPWeb
{
    /// <summary>
    /// The site as HGWeb's SitioHG serves it (stand-in host under Mono, a probe page written for the run), from a copy of
    /// build/EvbeLio.Web/bin/sitio and on a port of its own: a page written into the site folder restarts the application of
    /// the other hosts serving it (Web012, HGWeb) in the middle of their requests. The probe keeps SitioHG's ?uc= (LoadControl,
    /// then the control fields its code-behind declares that the markup leaves null).
    /// </summary>
    public sealed class SitioPP : IDisposable
    {
        public const int Puerto = 18055;
        readonly Process proceso;
        readonly string copia;
        public readonly HttpClient Cliente = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false })
        {
            BaseAddress = new Uri("http://127.0.0.1:" + Puerto + "/"),
            Timeout = TimeSpan.FromSeconds(180)
        };

        public SitioPP()
        {
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            string sitioOrigen = Path.Combine(raiz, "build/EvbeLio.Web/bin/sitio");
            copia = Path.Combine(Path.GetTempPath(), "sitio-pp055-" + Guid.NewGuid().ToString("N"));
            foreach (var archivo in Directory.GetFiles(sitioOrigen, "*", SearchOption.AllDirectories))
            {
                string destino = Path.Combine(copia, Path.GetRelativePath(sitioOrigen, archivo));
                Directory.CreateDirectory(Path.GetDirectoryName(destino)!);
                File.Copy(archivo, destino);
            }
            File.WriteAllText(Path.Combine(copia, "SondaPP055.aspx"), Sonda);
            var inicio = new ProcessStartInfo("mono") { WorkingDirectory = raiz, RedirectStandardOutput = true, RedirectStandardError = true };
            inicio.ArgumentList.Add("stubs/HostWeb/bin/Debug/net48/HostWeb.exe");
            inicio.ArgumentList.Add(copia);
            inicio.ArgumentList.Add(Puerto.ToString());
            proceso = Process.Start(inicio)!;
            proceso.BeginOutputReadLine();
            proceso.BeginErrorReadLine();
            var limite = DateTime.Now.AddSeconds(60);
            while (true)
            {
                try { using (new TcpClient("127.0.0.1", Puerto)) break; }
                catch (SocketException) when (DateTime.Now < limite && !proceso.HasExited) { Thread.Sleep(250); }
            }
        }

        public void Dispose()
        {
            if (!proceso.HasExited) proceso.Kill();
            proceso.WaitForExit();
            proceso.Dispose();
            Directory.Delete(copia, true);
        }

        const string Sonda = @"<%@ Page Language=""C#"" %>
<script runat=""server"">
protected void Page_Load(object s, EventArgs e) {
  Response.ContentType = ""text/plain"";
  var c = LoadControl(Request[""uc""]);
  string faltan = """";
  for (var t = c.GetType().BaseType; t != null && t.Namespace != ""System.Web.UI""; t = t.BaseType)
    foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
      if (typeof(Control).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null) faltan += f.Name + "" "";
  Response.Write(c.GetType().BaseType.FullName + "":"" + faltan.Trim());
}
</script>";
    }

    // in ControlesHGTests' collection, so that the two Mono hosts do not compile at the same time
    [Collection("Test collection for EvbeLio.Tests.HGWeb.ControlesHGTests")]
    public class ControlesPPTests : IClassFixture<SitioPP>
    {
        readonly SitioPP sitio;
        public ControlesPPTests(SitioPP sitio) { this.sitio = sitio; }

        [Theory]
        // employee file: family, work history, languages, remarks, profile, additional data, checks, points, digital documents (IdControl=PP/…)
        [InlineData("~/PP/FamiliarFltUC.ascx", "EvbeLio.PP.Web.FamiliarFltUC:")]
        [InlineData("~/PP/HistoriaLaboralFltUC.ascx", "EvbeLio.PP.Web.HistoriaLaboralFltUC:")]
        [InlineData("~/PP/IdiomaEmpleadoFltUC.ascx", "EvbeLio.PP.Web.IdiomaEmpleadoFltUC:")]
        [InlineData("~/PP/ObsEmpleadoFltUC.ascx", "EvbeLio.PP.Web.ObsEmpleadoFltUC:")]
        [InlineData("~/PP/PerfilUC.ascx", "EvbeLio.PP.Web.PerfilUC:")]
        [InlineData("~/PP/InfoAdicionalFltUC.ascx", "EvbeLio.PP.Web.InfoAdicionalFltUC:")]
        [InlineData("~/PP/InfoAdicionalUC.ascx", "EvbeLio.PP.Web.InfoAdicionalUC:")]
        [InlineData("~/PP/VerificacionEmpleadoFltUC.ascx", "EvbeLio.PP.Web.VerificacionEmpleadoFltUC:")]
        [InlineData("~/PP/PuntoEmpleadoFltUC.ascx", "EvbeLio.PP.Web.PuntoEmpleadoFltUC:")]
        [InlineData("~/PP/ArchivoUC.ascx", "EvbeLio.PP.Web.ArchivoUC:")]
        [InlineData("~/PP/DatoDigitalFltUC.ascx", "EvbeLio.PP.Web.DatoDigitalFltUC:")]
        [InlineData("~/PP/DatoDigitalUC.ascx", "EvbeLio.PP.Web.DatoDigitalUC:")]
        [InlineData("~/PP/DatoDigitalEmpleadoFltUC.ascx", "EvbeLio.PP.Web.DatoDigitalEmpleadoFltUC:")]
        // uniforms delivered; mass transfers and their vacancies
        [InlineData("~/PP/DotacionEntregaFltUC.ascx", "EvbeLio.PP.Web.DotacionEntregaFltUC:")]
        [InlineData("~/PP/VacanteTrasladoMasivoFltUC.ascx", "EvbeLio.PP.Web.VacanteTrasladoMasivoFltUC:")]
        [InlineData("~/PP/VacanteTrasladoMasivoUC.ascx", "EvbeLio.CL.Web.VacanteTrasladoMasivoUC:")]
        // these two take their filter grid by FindControl("FiltroEstandarUC1") when they start, not at load
        [InlineData("~/PP/PerfilFltUC.ascx", "EvbeLio.PP.Web.PerfilFltUC:_filtroEstandarUC")]
        [InlineData("~/PP/TrasladoMasivoFltUC.ascx", "EvbeLio.PP.Web.TrasladoMasivoFltUC:_filtroEstandarUC")]
        // field widgets of the staff-plant purge, loaded from ~/PP/DepuracionControles/
        [InlineData("~/PP/DepuracionControles/BotonUC.ascx", "EvbeLio.PP.DepuracionControles.BotonUC:")]
        [InlineData("~/PP/DepuracionControles/CheckUC.ascx", "EvbeLio.PP.DepuracionControles.CheckUC:")]
        [InlineData("~/PP/DepuracionControles/FechaUC.ascx", "EvbeLio.PP.DepuracionControles.FechaUC:")]
        [InlineData("~/PP/DepuracionControles/ListaUC.ascx", "EvbeLio.PP.DepuracionControles.ListaUC:")]
        [InlineData("~/PP/DepuracionControles/TextoUC.ascx", "EvbeLio.PP.DepuracionControles.TextoUC:")]
        public async Task El_marcado_de_cada_control_PP_compila_y_trae_los_controles_de_su_codigo(string uc, string esperado)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaPP055.aspx?uc=" + Uri.EscapeDataString(uc));
            Assert.Equal(esperado, texto);
        }

        [Theory]
        // TrasladosController through 012's PP area route (PP/{controller}/{action}), its views found by MotorVistasPersonalizado
        [InlineData("PP/Traslados/Index", "divTraslados\"")]
        [InlineData("PP/Traslados/Filtro", "divTrasladosFiltro")]
        public async Task Las_pantallas_MVC_de_PP_abren_su_vista(string url, string marca)
        {
            var texto = await sitio.Cliente.GetStringAsync(url);
            Assert.Contains(marca, texto);
        }
    }
}
