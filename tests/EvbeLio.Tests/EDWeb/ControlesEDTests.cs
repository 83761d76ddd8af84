using EvbeLio.Tests.HGWeb;
using Xunit;

namespace EvbeLio.Tests.EDWeb
{
    [Collection("SitioHG")]
    public class ControlesEDTests
    {
        readonly SitioHG sitio;
        public ControlesEDTests(SitioHG sitio) { this.sitio = sitio; }

        [Theory]
        // employee evaluations: filter, entry, elements, attributes, commitments, evidence, resources, follow-up (menu ED/…FltUC)
        [InlineData("EvaluacionEmpleadoFltUC")] [InlineData("EvaluacionEmpleadoUC")] [InlineData("EvaluacionEmpleadoElementoUC")]
        [InlineData("EvaluacionEmpleadoElementoCargueMasivoUC")] [InlineData("EvaluacionEmpleadoAtributoUC")]
        [InlineData("EvaluacionEmpleadoCompromisoAdministrativoUC")] [InlineData("EvaluacionEmpleadoEvidenciaUC")] [InlineData("EvidenciaEvaluacionUC")]
        [InlineData("EvalEmpleadoRecursoUC")] [InlineData("EvalEmpleadoSeguimientoUC")]
        // grading, conversion, interpretation, objectives, administrative staff evaluations
        [InlineData("CalificacionEvaluacionFltUC")] [InlineData("CalificacionEvaluacionUC")] [InlineData("CalificacionEvaluacionDetFltUC")]
        [InlineData("CalificacionEvaluacion2UC")] [InlineData("ConvertirEvaluacionUC")] [InlineData("ConvertirEvaluacion2UC")]
        [InlineData("EvaluacionInterpretacionUC")] [InlineData("EvaluacionInterpretacionDet")]
        [InlineData("EvaluacionMetaFltUC")] [InlineData("EvaluacionMetaUC")] [InlineData("CalificacionEvaluacion2FltUC")] [InlineData("ContribucionExtraordinariaUC")] [InlineData("MedicionObjetivoFltUC")] [InlineData("MedicionObjetivoUC")] [InlineData("IndicadorFltUC")] [InlineData("IndicadorUC")] [InlineData("ObjetivoEvaluacionEmpleadoFltUC")] [InlineData("ObjetivoEvaluacionEmpleadoUC")]
        [InlineData("EvaluacionAdministrativos")] [InlineData("EvaluacionAdministrativosUC")]
        // evaluation periods and scales, evaluation models (ModeloEvaluacionUC is linked as ED/EvaluacionModeloUC), v2 and
        // administrative staff evaluations, value-added indicators, indicator grading, bulk evaluator change and yearly update
        [InlineData("EvaluacionFltUC")] [InlineData("EvaluacionUC")] [InlineData("EvaluacionAdministrativosFltUC")]
        [InlineData("EvaluacionModeloFltUC")] [InlineData("EvaluacionModeloUC", "ModeloEvaluacionUC")] [InlineData("EvaluacionModeloAtributoUC")]
        [InlineData("EvaluacionEmpleado2FltUC")] [InlineData("EvaluacionEmpleado2UC")]
        [InlineData("EvaluacionEmpleadoAdministrativoFltUC")] [InlineData("EvaluacionEmpleadoAdministrativoUC")] [InlineData("IndicadorValorAgregadoUC")]
        // the name EvaluacionEmpleadoAdministrativoFltUC opens
        [InlineData("EvaluacionEmpleadoAdministrativo", "EvaluacionEmpleadoAdministrativoUC")]
        [InlineData("CalificacionEvaluacionDetUC")] [InlineData("EvaluacionCambioMasivoEvaluadorUC")] [InlineData("EvaluacionEmpleadoActualizacionUC")]
        public async Task Cada_pantalla_ED_carga_con_los_controles_de_su_codigo(string control, string? clase = null)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?uc=" + Uri.EscapeDataString("~/ED/" + control + ".ascx"));
            Assert.Equal("EvbeLio.ED.Web." + (clase ?? control) + ":", texto);
        }

        [Fact]
        // EvaluacionAdministrativos builds in its Init handler the Motor that every list, lookup and save of the screen uses
        public async Task EvaluacionAdministrativos_crea_su_motor_al_iniciarse()
        {
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln"))) raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            string sonda = Path.Combine(raiz, "build/EvbeLio.Web/bin/sitio/SondaED021.aspx");
            File.WriteAllText(sonda, @"<%@ Page Language=""C#"" %><script runat=""server"">
protected void Page_Init(object s, EventArgs e) {
  Session[""Certificado""] = new EVROLIN.HG.BD.Certificado(""u"", ""p"", ""Data Source=127.0.0.1"", EVROLIN.HG.BD.EnumProveedorBD.SqlClient, EVROLIN.HG.BD.EnumTipoBD.SqlServer, ""humano"", ""localhost"", null, ""127.0.0.1"", ""127.0.0.1"");
  var c = LoadControl(""~/ED/EvaluacionAdministrativos.ascx"");
  Controls.Add(c);
  Response.Write(c.GetType().BaseType.GetField(""Motor"", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(c) != null);
  Controls.Remove(c);
}</script>");
            try { Assert.Equal("True", await sitio.Cliente.GetStringAsync("SondaED021.aspx")); }
            finally { File.Delete(sonda); }
        }

        // presses accept on an ED screen in insert mode, its form filled by 'llenar' (code run on the control c), with no
        // database: answers the screen's message, or the status when the screen navigates away instead
        Task<string> Aceptar(string control, string llenar) =>
            Web012.PeticionFltUCTests.ConSonda(sitio, "SondaAceptarED021.aspx", async _ =>
            {
                var respuesta = await sitio.Cliente.GetAsync("SondaAceptarED021.aspx");
                return respuesta.StatusCode == System.Net.HttpStatusCode.OK ? await respuesta.Content.ReadAsStringAsync() : respuesta.StatusCode.ToString();
            }, @"<%@ Page Language=""C#"" %><script runat=""server"">
protected void Page_Init(object s, EventArgs e) {
  Session[""Certificado""] = new EVROLIN.HG.BD.Certificado(""u"", ""p"", ""Data Source=127.0.0.1;Connect Timeout=3"", EVROLIN.HG.BD.EnumProveedorBD.SqlClient, EVROLIN.HG.BD.EnumTipoBD.SqlServer, ""humano"", ""localhost"", null, ""127.0.0.1"", ""127.0.0.1"");
  var c = LoadControl(""~/ED/" + control + @".ascx"");
  Controls.Add(c);
  var F = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
  c.GetType().BaseType.GetField(""sModo"", F).SetValue(c, ""I"");
  " + llenar + @"
  c.GetType().BaseType.GetMethod(""btnAceptar_Click"", F).Invoke(c, new object[] { null, EventArgs.Empty });
  Response.Write(((Label)c.FindControl(""lblMensajes"")).Text);
  Controls.Remove(c);
}</script>");

        [Theory]
        // menu entries ED/<controller>/Filtro: the entry view compiles where MotorVistasPersonalizado looks (~/ED/Views/{controller}/,
        // ~/ED/Areas/EvaluacionDesempeno/Views/{controller}/), and 012's Default route reaches the controller, which as an
        // HGBaseController asks for the sign-in first
        [InlineData("~/ED/Views/", "GerentesEmpleado")]
        [InlineData("~/ED/Views/", "RamaJudicial")]
        [InlineData("~/ED/Areas/EvaluacionDesempeno/Views/", "EvaluacionAdmProvisional")]
        [InlineData("~/ED/Areas/EvaluacionDesempeno/Views/", "EvaluacionConcertacion")]
        public async Task Cada_pantalla_MVC_de_ED_tiene_su_vista_y_su_ruta(string carpeta, string controlador)
        {
            var vista = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString(carpeta + controlador + "/Filtro.cshtml"));
            Assert.Equal("WebViewPage`1", vista);
            var respuesta = await sitio.Cliente.GetAsync("ED/" + controlador + "/Filtro");
            Assert.Equal(System.Net.HttpStatusCode.Found, respuesta.StatusCode);
            Assert.EndsWith("/Ingresar.aspx?ReturnUrl=%2fED%2f" + controlador + "%2fFiltro", respuesta.Headers.Location!.ToString());
        }

        [Theory]
        // the screens the filters open: edit/create, cancel, bulk evaluator change, agreement view and its partial
        [InlineData("~/ED/Views/GerentesEmpleado/Editar.cshtml")] [InlineData("~/ED/Views/GerentesEmpleado/Anular.cshtml")]
        [InlineData("~/ED/Views/GerentesEmpleado/ActualizacionMasivaEvaluadores.cshtml")]
        [InlineData("~/ED/Views/RamaJudicial/Editar.cshtml")] [InlineData("~/ED/Views/RamaJudicial/Anular.cshtml")]
        [InlineData("~/ED/Areas/EvaluacionDesempeno/Views/EvaluacionAdmProvisional/Editar.cshtml")]
        [InlineData("~/ED/Areas/EvaluacionDesempeno/Views/EvaluacionConcertacion/VerConcertacion.cshtml")]
        [InlineData("~/ED/Areas/EvaluacionDesempeno/Views/EvaluacionConcertacion/_InfoGeneralEvaluado.cshtml")]
        public async Task Cada_vista_MVC_de_ED_compila(string vista)
        {
            Assert.Equal("WebViewPage`1", await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString(vista)));
        }

        [Fact]
        // an interpretation is saved under the code typed in its code box, with its text as description: a plain text reaches
        // the save (here the missing server) instead of failing as a number
        public async Task La_interpretacion_guarda_su_texto_como_descripcion()
        {
            string mensaje = await Aceptar("EvaluacionInterpretacionUC", @"((DropDownList)c.FindControl(""ddlCodEvaluacionTipo"")).Items.Add(new ListItem(""Anual"", ""1""));
  var codigo = c.FindControl(""txtCodEvaluacionInterpretacion"") as TextBox; if (codigo != null) codigo.Text = ""3"";
  ((TextBox)c.FindControl(""txtEvaluacionInterpretacion"")).Text = ""Sobresaliente"";");
            Assert.StartsWith("Error en leerConfiguracionSeguridad", mensaje);
        }

        [Fact]
        // accept on a filled objective measurement saves it before it navigates: with no server the save's own message
        // shows on the screen, instead of a redirect as if it had been saved
        public async Task La_medicion_de_objetivo_se_guarda_antes_de_regresar()
        {
            string mensaje = await Aceptar("MedicionObjetivoUC", @"((TextBox)c.FindControl(""txtCodEmpleado"")).Text = ""7"";
  ((TextBox)c.FindControl(""txtEmpleado"")).Text = ""Ana"";
  foreach (var l in new[] { ""ddlCodEvaluacion"", ""ddlCodCalificacion"", ""ddlCodObjetivo"" }) ((DropDownList)c.FindControl(l)).Items.Add(new ListItem(""Uno"", ""1""));
  ((TextBox)c.FindControl(""txtMedicionObjetivo"")).Text = ""80"";");
            Assert.StartsWith("Error en leerConfiguracionSeguridad", mensaje);
        }

        [Fact]
        // a postback of the administrative evaluation screen without the anti-forgery token field stops at its check
        public async Task Una_devolucion_de_la_evaluacion_administrativa_sin_el_token_se_detiene_en_la_validacion()
        {
            Assert.Contains("anti-forgery", await Web012.PeticionFltUCTests.DevolucionSinToken(sitio, "SondaTokenED.aspx", "ED/EvaluacionEmpleadoAdministrativoUC"));
        }
    }
}
