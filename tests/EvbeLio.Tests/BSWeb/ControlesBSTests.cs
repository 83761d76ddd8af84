using System.Diagnostics;
using System.Net.Sockets;
using Xunit;

namespace EvbeLio.Tests.BSWeb
{
    /// <summary>
    /// The site with the stand-in host under Mono, as HGWeb's SitioHG, on its own port and probe page (xunit runs the
    /// two classes side by side): the probe loads a module screen by LoadControl inside a real ASP.NET request
    /// (the host page needs a signed-in session, which needs the database) and names each control field left null.
    /// </summary>
    public sealed class SitioModulos : IDisposable
    {
        public const int Puerto = 18034;
        readonly Process proceso;
        readonly string sonda;
        public readonly HttpClient Cliente = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + Puerto + "/"), Timeout = TimeSpan.FromSeconds(180) };

        public SitioModulos()
        {
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            sonda = Path.Combine(raiz, "build/EvbeLio.Web/bin/sitio/SondaModulos.aspx");
            File.WriteAllText(sonda, Sonda);
            var inicio = new ProcessStartInfo("mono") { WorkingDirectory = raiz, RedirectStandardOutput = true, RedirectStandardError = true };
            inicio.ArgumentList.Add("stubs/HostWeb/bin/Debug/net48/HostWeb.exe");
            inicio.ArgumentList.Add("build/EvbeLio.Web/bin/sitio");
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
            proceso.Dispose();
            File.Delete(sonda);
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

    /// <summary>One host for the module screen tests (BS, ED): the classes of this collection share it and run one after another.</summary>
    [CollectionDefinition("SitioModulos")]
    public class ColeccionSitioModulos : ICollectionFixture<SitioModulos> { }

    [Collection("SitioModulos")]
    public class ControlesBSTests
    {
        readonly SitioModulos sitio;
        public ControlesBSTests(SitioModulos sitio) { this.sitio = sitio; }

        [Theory]
        // welfare activities, types, teams, enrolment, agreements (IdControl=BS/ActividadFltUC, Flt -> UC)
        [InlineData("ActividadFltUC")] [InlineData("ActividadUC")] [InlineData("ActividadTipoUC")] [InlineData("TipoActividadFltUC")]
        [InlineData("EquipoFltUC")] [InlineData("EquipoUC")] [InlineData("ParticipanteFltUC")] [InlineData("ParticipanteUC")]
        [InlineData("ConvenioFltUC")] [InlineData("ConvenioUC")]
        // programmes, sub-programmes, enrolment
        [InlineData("ProgramaFltUC")] [InlineData("ProgramaUC")] [InlineData("SubProgramaFltUC")] [InlineData("SubProgramaUC")]
        [InlineData("InscripcionSubProgramaFltUC")] [InlineData("InscripcionUC")]
        // training courses, pre-retirement, institution uploads
        [InlineData("CursoCapacitacionFltUC")] [InlineData("CursoCapacitacionUC")] [InlineData("InscripcionCursoCapacitacionFltUC")]
        [InlineData("PrepensionFltUC")] [InlineData("PrepensionUC")] [InlineData("PrepensionMasivoUC")]
        [InlineData("CargueArchivoInstitucion")] [InlineData("CargueArchivosFUC")]
        public async Task Cada_pantalla_BS_carga_con_los_controles_de_su_codigo(string control)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaModulos.aspx?uc=" + Uri.EscapeDataString("~/BS/" + control + ".ascx"));
            Assert.Equal("EvbeLio.BS.Web." + control + ":", texto);
        }
    }
}
