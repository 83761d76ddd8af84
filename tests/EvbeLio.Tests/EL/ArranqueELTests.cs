using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace EvbeLio.Tests.EL
{
    /// <summary>
    /// Serves the assembled EvbeLio.EL site folder (build/EvbeLio.EL/bin/sitio) with the stand-in host under Mono,
    /// as the README's start command does, and stops it at the end.
    /// </summary>
    public sealed class SitioEL : IDisposable
    {
        public const int Puerto = 18049;
        readonly Process proceso;
        public readonly HttpClient Cliente = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false })
        {
            BaseAddress = new Uri("http://127.0.0.1:" + Puerto + "/"),
            Timeout = TimeSpan.FromSeconds(180)
        };

        public SitioEL()
        {
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            var inicio = new ProcessStartInfo("mono")
            {
                WorkingDirectory = raiz,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            sonda = Path.Combine(raiz, "build/EvbeLio.EL/bin/sitio/SondaEL049.aspx");
            File.WriteAllText(sonda, Sonda);
            inicio.ArgumentList.Add("stubs/HostWeb/bin/Debug/net48/HostWeb.exe");
            inicio.ArgumentList.Add("build/EvbeLio.EL/bin/sitio");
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

        readonly string sonda;

        // Probe page written beside the site's pages for the run. The EL user controls need Default.aspx and a signed-in session,
        // which need the database; the probe puts in the session the certificate that sign-in would leave (the site's own
        // settings, employee "Usuario"), adds the control ?uc= to its form as Default.aspx?IdControl= does, and lets the
        // control run its own Init and Load. It writes the control's type and the control fields its markup leaves null.
        // ?campos=1 only loads the control (no Init or Load) for that check. ?ingreso=1 only leaves that session and the
        // forms sign-in cookie, so the MVC screens run their actions. ?vista=path instead compiles a Razor view as MVC
        // would and writes its base page type.
        const string Sonda = @"<%@ Page Language=""C#"" %>
<script runat=""server"">
protected void Page_Load(object s, EventArgs e) {
  if (Request[""vista""] != null) { lblSonda.Text = System.Web.Compilation.BuildManager.GetCompiledType(Request[""vista""]).BaseType.Name; return; }
  var ajustes = System.Configuration.ConfigurationManager.AppSettings;
  Session[""Certificado""] = new EVROLIN.HG.BD.Certificado(ajustes[""UsuarioBD""], ajustes[""ClaveBD""], ajustes[""CadenaConexion""],
    (EVROLIN.HG.BD.EnumProveedorBD)int.Parse(ajustes[""ProveedorBD""]), (EVROLIN.HG.BD.EnumTipoBD)int.Parse(ajustes[""TipoBD""]), ""1"") { Usuario = ""1"" };
  Session[""Usuario""] = ""1"";
  if (Request[""ingreso""] != null) { System.Web.Security.FormsAuthentication.SetAuthCookie(""1"", false); return; }
  var c = LoadControl(Request[""uc""]);
  string faltan = """";
  for (var t = c.GetType().BaseType; t != null && t.Namespace != ""System.Web.UI""; t = t.BaseType)
    foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
      if (typeof(Control).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null) faltan += f.Name + "" "";
  lblSonda.Text = c.GetType().BaseType.FullName + "":"" + faltan.Trim();
  if (Request[""campos""] == null) form1.Controls.Add(c);
}
</script>
<html><body><form id=""form1"" runat=""server""><asp:Label ID=""lblSonda"" runat=""server"" /></form></body></html>";
    }

    /// <summary>One EL site for every test class that uses it (they share its port).</summary>
    [CollectionDefinition("SitioEL")]
    public class ColeccionSitioEL : ICollectionFixture<SitioEL> { }

    [Collection("SitioEL")]
    public class ArranqueELTests
    {
        readonly SitioEL sitio;
        public ArranqueELTests(SitioEL sitio) { this.sitio = sitio; }

        [Theory]
        // RouteConfig "Default" {controller}/{action}/{id}: HomeController.Index sends to the WebForms shell.
        [InlineData("Home/Index", HttpStatusCode.Found, "/Default.aspx")]
        // HomeController.About renders its view with the ViewBag message.
        [InlineData("Home/About", HttpStatusCode.OK, "Your application description page.")]
        // ErrorController.General renders the "Error" view.
        [InlineData("Error/General", HttpStatusCode.OK, "Error procesando la solicitud.")]
        // WebApiConfig's api/{controller}/{id} comes before the MVC routes: Web API answers, not MVC.
        [InlineData("api/NoExiste", HttpStatusCode.NotFound, "No HTTP resource was found")]
        // PeticionController (HGBaseController, [Authorize]) is routed; with no sign-in, forms authentication sends to Ingresar.aspx.
        [InlineData("Peticion/Index", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fPeticion%2fIndex")]
        // Area routes reach their controllers (HGBaseController, [Authorize]): Certificacion's CETIL request and the
        // ED/EvaluacionDesempenoEL evaluator's filter and improvement plan; with no sign-in they send to Ingresar.aspx.
        [InlineData("Certificacion/Cetil/Filtro", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fCertificacion%2fCetil%2fFiltro")]
        [InlineData("ED/EvaluacionDesempenoEL/EvaluacionAdmProvisional/FiltroEL", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fED%2fEvaluacionDesempenoEL%2fEvaluacionAdmProvisional%2fFiltroEL")]
        [InlineData("ED/EvaluacionDesempenoEL/ProvisionalPlanMejora/PlanMejora", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fED%2fEvaluacionDesempenoEL%2fProvisionalPlanMejora%2fPlanMejora")]
        // GALBEDEX: the change-request hub (ProcesoNovedad, over NovedadBaseController) and the parents-as-dependents screens.
        [InlineData("GALBEDEX/ProcesoNovedad/Filtro", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fGALBEDEX%2fProcesoNovedad%2fFiltro")]
        [InlineData("GALBEDEX/PadreCotizante/Filtro", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fGALBEDEX%2fPadreCotizante%2fFiltro")]
        [InlineData("GALBEDEX/CotizanteNovedad/Filtro", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fGALBEDEX%2fCotizanteNovedad%2fFiltro")]
        [InlineData("GALBEDEX/BeneficiarioNovedad/ReportarNovedad?codProcesoNovedad=1", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fGALBEDEX%2fBeneficiarioNovedad%2fReportarNovedad%3fcodProcesoNovedad%3d1")]
        [InlineData("ED/EvaluacionDesempenoEL/EvaluacionAdmTemporalesProvisionales/SeleccionarModoEL?modo=EVALUADO", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fED%2fEvaluacionDesempenoEL%2fEvaluacionAdmTemporalesProvisionales%2fSeleccionarModoEL%3fmodo%3dEVALUADO")]
        // DatoDigitalELController (digital documents as partials inside other screens), root route.
        [InlineData("DatoDigitalEL/Lista?codFuncionalidad=1&referencia=1", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fDatoDigitalEL%2fLista%3fcodFuncionalidad%3d1%26referencia%3d1")]
        // Work clothing receipt (Dotacion) and the Tramite area's work team (EquipoTrabajo).
        [InlineData("Dotacion/Entrega", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fDotacion%2fEntrega")]
        [InlineData("Tramite/EquipoTrabajo/Consultar", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fTramite%2fEquipoTrabajo%2fConsultar")]
        // The transfer request (Tramite area's TrasladoController, opened from TramiteFltUC), module EvbeLio.TR.
        [InlineData("Tramite/Traslado/Crear?TipoTramite=2&Origen=1", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fTramite%2fTraslado%2fCrear%3fTipoTramite%3d2%26Origen%3d1")]
        // Gestion area (working-hours scheduling): the manager's schedule, the employee's own schedule and the absence report,
        // at the addresses the schedule mails of 017's ProgramacionHorasPrc link to.
        [InlineData("Gestion/ProgramacionHoras/Filtro", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fGestion%2fProgramacionHoras%2fFiltro")]
        [InlineData("Gestion/ProgramacionHorasDet/MiProgramacionHoras", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fGestion%2fProgramacionHorasDet%2fMiProgramacionHoras")]
        [InlineData("Gestion/ReporteNovedad/Filtro", HttpStatusCode.Found, "/Ingresar.aspx?ReturnUrl=%2fGestion%2fReporteNovedad%2fFiltro")]
        // The WebForms shell Default.aspx (the name the code asks for; Mono's file names are case-sensitive), alone and with a
        // screen (?IdControl=): with no signed-in employee its OnInit signs out and sends to the sign-in page.
        [InlineData("Default.aspx", HttpStatusCode.Found, "/Ingresar.aspx")]
        [InlineData("Default.aspx?IdControl=TramiteFltUC", HttpStatusCode.Found, "/Ingresar.aspx")]
        // WebForms pages: the payslip (ComprobantePago) and the report download (ReporteVer) check the session in their
        // Init and, with no signed-in employee, sign out and send to Ingresar.aspx.
        [InlineData("ComprobantePago.aspx", HttpStatusCode.Found, "/Ingresar.aspx")]
        [InlineData("ReporteVer.aspx?CodPeticion=1", HttpStatusCode.Found, "/Ingresar.aspx")]
        // The payment-gateway status page (PasarelaPagoEstado) builds its own connection for the entity and stops at that
        // first database call (the central connection lookup), which fails here.
        [InlineData("PasarelaPagoEstado.aspx?Ent=1&id_pago=1", HttpStatusCode.InternalServerError, "SNI")]
        public async Task Las_rutas_del_arranque_llevan_a_su_controlador(string url, HttpStatusCode estado, string texto)
        {
            var respuesta = await sitio.Cliente.GetAsync(url);
            Assert.Equal(estado, respuesta.StatusCode);
            if (estado == HttpStatusCode.Found)
                Assert.EndsWith(texto, respuesta.Headers.Location!.ToString());
            else
                Assert.Contains(texto, await respuesta.Content.ReadAsStringAsync());
        }

        [Theory]
        // Views that the EL site takes from other parts, signed in through the probe: HGBaseController's shared partials (058)
        // OpcionesFIltro and Buscar from ~/Views/Shared, for a root controller and for areas without their own, and
        // Certificacion/ValidacionInformacion (BonoPensional's and TrasladoAporte's certificate consult), routed to 054's
        // ValidacionInformacionCerController with its ValidarDatos view. Each action catches the missing database and renders.
        [InlineData("Peticion/OpcionesFiltro")]
        [InlineData("GALBEDEX/PrestacionActo/OpcionesFiltro")]
        [InlineData("Auxilios/SolicitudAuxilio/BuscarEmpleado")]
        [InlineData("Certificacion/ValidacionInformacion/Consultar?codProcesoCertificacion=1")]
        public async Task Las_vistas_de_otras_partes_se_hallan_con_sesion(string url)
        {
            using var cliente = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = sitio.Cliente.BaseAddress, Timeout = sitio.Cliente.Timeout };
            await cliente.GetStringAsync("SondaEL049.aspx?ingreso=1");
            var respuesta = await cliente.GetAsync(url);
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
        }

        [Theory]
        // Actions that delete take only a POST with the form's token: a signed-in GET finds no action.
        // EvaluacionAdmProvisional's activity and deliverable of an evaluation.
        [InlineData("ED/EvaluacionDesempenoEL/EvaluacionAdmProvisional/EliminarActividad?codEvaluacion=1&codEmpleado=1&secuencia=1&codComponenteTipo=1&codActividad=1")]
        [InlineData("ED/EvaluacionDesempenoEL/EvaluacionAdmProvisional/EliminarEntregable?codEvaluacion=1&codEmpleado=1&secuencia=1&codAtributoGrupo=1&codAtributoTipo=1")]
        // The documents of a change request (NovedadBaseController, here through ProcesoNovedad), with its monthly-payment ones.
        [InlineData("GALBEDEX/ProcesoNovedad/EliminarDocumentoSP?codNovedad=1&codTipoDocumento=1")]
        [InlineData("GALBEDEX/ProcesoNovedad/EliminarDocumentoMP?codNovedad=1&codTipoDocumento=1&periodoPago=202401")]
        // A digital document (DatoDigitalELController, root route).
        [InlineData("DatoDigitalEL/Eliminar?codDatoDigital=1")]
        // GALBEDEX: the appeal file of a claim's act.
        [InlineData("GALBEDEX/PrestacionActo/EliminarDocumento?codPrestacionRecurso=1")]
        // GALBEDEX: a pension bond's document.
        [InlineData("GALBEDEX/BonoPensional/EliminarDocumento?codPrestacion=1&codTipoDocumento=1")]
        // GALBEDEX: a claim's inconsistency and its other document.
        [InlineData("GALBEDEX/ValidacionInformacion/EliminarInconsistencia?codInconsistencia=1")]
        [InlineData("GALBEDEX/ValidacionInformacion/EliminarOtroDocumento?codPrestacionOtroDocumento=1")]
        // An evaluation's evidence file, on the provisional and the managers' screens.
        [InlineData("ED/EvaluacionDesempenoEL/ProvisionalEvidencias/EliminarEvidenciaArchivo?codEvaluacion=1&codEmpleado=1&secuencia=1&codEvidencia=1&codArchivo=1")]
        [InlineData("ED/EvaluacionDesempenoEL/GerentesEvidenciaEL/EliminarEvidenciaArchivo?codEvaluacion=1&codEmpleado=1&secuencia=1&codEvidencia=1&codArchivo=1")]
        // A transfer request's file.
        [InlineData("Tramite/Traslado/EliminarArchivo?CodArchivo=1")]
        // A request's deletion and its withdrawal.
        [InlineData("Tramite/TramiteEL/EliminarTramiteAutorizacion?CodTramite=1&Accion=Eliminar")]
        [InlineData("Tramite/TramiteEL/Desistir?codTramite=1")]
        public async Task Eliminar_no_se_atiende_por_GET(string url)
        {
            using var cliente = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = sitio.Cliente.BaseAddress, Timeout = sitio.Cliente.Timeout };
            await cliente.GetStringAsync("SondaEL049.aspx?ingreso=1");
            var respuesta = await cliente.GetAsync(url);
            Assert.Equal(HttpStatusCode.NotFound, respuesta.StatusCode);
        }

        [Fact]
        // BaseController.OnException: an action of a root controller over it (TuLadoHumano/Index, the donation form) whose
        // first database call fails here ends, signed in through the probe, in the redirect to Default.aspx, not in an error page.
        public async Task La_excepcion_de_una_accion_lleva_a_Default()
        {
            using var cliente = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = sitio.Cliente.BaseAddress, Timeout = sitio.Cliente.Timeout };
            await cliente.GetStringAsync("SondaEL049.aspx?ingreso=1");
            var respuesta = await cliente.GetAsync("TuLadoHumano/Index");
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            Assert.EndsWith("/Default.aspx", respuesta.Headers.Location!.ToString());
        }

        [Fact]
        // The report download (ReporteVer.aspx) of a signed-in employee: its first database call (ExistePeticionUsuario)
        // fails here and the page's error handler answers; the visitor gets a plain error, not the exception's message and
        // stack trace.
        public async Task La_descarga_de_reporte_sin_base_responde_un_error_sin_la_pila()
        {
            using var cliente = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = sitio.Cliente.BaseAddress, Timeout = sitio.Cliente.Timeout };
            await cliente.GetStringAsync("SondaEL049.aspx?ingreso=1");
            var respuesta = await cliente.GetAsync("ReporteVer.aspx?CodPeticion=1");
            string texto = await respuesta.Content.ReadAsStringAsync();
            Assert.Contains("<b>Error. </b>", texto);
            Assert.DoesNotContain("Pila de seguimiento", texto);
        }

        [Fact]
        // Sign-in (Ingresar.aspx with its IngresarUC control): the page renders the form; posting it runs btnAceptar_Click
        // (Captcha "N") -> ProcesarIngreso -> CrearConexion, whose first database call (the central connection lookup)
        // fails here and is reported in the control's own red message label.
        public async Task El_ingreso_llega_al_mensaje_propio_de_la_base_ausente()
        {
            var pagina = await sitio.Cliente.GetAsync("Ingresar.aspx");
            Assert.Equal(HttpStatusCode.OK, pagina.StatusCode);
            string html = await pagina.Content.ReadAsStringAsync();
            Assert.Contains("IngresarUC1$btnAceptar", html);
            string Campo(string nombre) => System.Text.RegularExpressions.Regex.Match(html, "name=\"" + nombre + "\" id=\"" + nombre + "\" value=\"([^\"]*)\"").Groups[1].Value;

            var respuesta = await sitio.Cliente.PostAsync("Ingresar.aspx", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__VIEWSTATE"] = System.Net.WebUtility.HtmlDecode(Campo("__VIEWSTATE")),
                ["__EVENTVALIDATION"] = System.Net.WebUtility.HtmlDecode(Campo("__EVENTVALIDATION")),
                ["IngresarUC1$txtUsuario"] = "123",
                ["IngresarUC1$txtClave"] = "clave",
                ["IngresarUC1$btnAceptar"] = "Ingresar"
            }));

            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            var mensaje = System.Text.RegularExpressions.Regex.Match(await respuesta.Content.ReadAsStringAsync(), "<span id=\"IngresarUC1_lblMensaje\" style=\"color:Red;\">([^<]+)</span>");
            Assert.True(mensaje.Success);
            Assert.Contains("SNI", mensaje.Groups[1].Value);
        }
    }
}
