using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using EvbeLio.Tests.HGWeb;
using Xunit;

namespace EvbeLio.Tests.PEWeb
{
    [Collection("SitioHG")]
    public class PantallasPETests
    {
        readonly SitioHG sitio;
        public PantallasPETests(SitioHG sitio) { this.sitio = sitio; }

        [Theory]
        // economic-benefit claims (IdControl=PE/<class>): request filter and entry, benefit formulas, liquidation and its
        // factors, historical payrolls, loss of capacity, service time, and the widgets of EvbeLio.PE.Web.cs
        [InlineData("~/PE/SolicitarPrestacionFltUC.ascx", "EvbeLio.PE.Web.SolicitarPrestacionFltUC:")]
        [InlineData("~/PE/SolicitarPrestacionUC.ascx", "EvbeLio.PE.Web.SolicitarPrestacionUC:")]
        [InlineData("~/PE/FormulaPrestacionFltUC.ascx", "EvbeLio.PE.Web.FormulaPrestacionFltUC:")]
        [InlineData("~/PE/FormulaPrestacionUC.ascx", "EvbeLio.PE.Web.FormulaPrestacionUC:")]
        // (its ucOpcionesFiltro is a private field that nothing uses: no markup can fill it)
        [InlineData("~/PE/GestionarLiquidarPrestacionFltUC.ascx", "EvbeLio.PE.Web.GestionarLiquidarPrestacionFltUC:ucOpcionesFiltro")]
        [InlineData("~/PE/LiquidacionPrestacionUC.ascx", "EvbeLio.PE.Web.LiquidacionPrestacionUC:")]
        [InlineData("~/PE/LiquidacionFactorUC.ascx", "EvbeLio.PE.Web.LiquidacionFactorUC:")]
        [InlineData("~/PE/NominasHistoricasFltUC.ascx", "EvbeLio.PE.Web.NominasHistoricasFltUC:")]
        [InlineData("~/PE/PorcentajePerdidaUC.ascx", "EvbeLio.PE.Web.PorcentajePerdidaUC:")]
        [InlineData("~/PE/TiempoServicioUC.ascx", "EvbeLio.PE.Web.TiempoServicioUC:")]
        [InlineData("~/PE/EncabezadoPrestacionUC.ascx", "EvbeLio.PE.Web.EncabezadoPrestacionUC:")]
        [InlineData("~/PE/BeneficiarioPrestacionUC.ascx", "EvbeLio.PE.Web.BeneficiarioPrestacionUC:")]
        [InlineData("~/PE/DescuentosPrestacionUC.ascx", "EvbeLio.PE.Web.DescuentosPrestacionUC:")]
        [InlineData("~/PE/EvolucionPrestacionUC.ascx", "EvbeLio.PE.Web.EvolucionPrestacionUC:")]
        // the older severance response flow: manage the claim, the response filter and the response (RespuestaPrestacionPrc)
        [InlineData("~/PE/GestionarPrestacionUC.ascx", "EvbeLio.PE.Web.GestionarPrestacionUC:")]
        [InlineData("~/PE/RespuestaPrestacionFltUC.ascx", "EvbeLio.PE.Web.RespuestaPrestacionFltUC:")]
        [InlineData("~/PE/RespuestaPrestacionUC.ascx", "EvbeLio.PE.Web.RespuestaPrestacionUC:")]
        public async Task El_marcado_de_cada_control_PE_compila_y_trae_los_controles_de_su_codigo(string uc, string esperado)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?uc=" + Uri.EscapeDataString(uc));
            Assert.Equal(esperado, texto);
        }

        [Theory]
        // entry screens of the severance, pension, other-procedure, aid, bond, transfer, court-claim and formula jobs;
        // FM's other procedures and pension document check
        [InlineData("~/PE/Views/ProcesoPrestacion/FiltroEmpleado.cshtml")]
        [InlineData("~/PE/Views/ProcesoPrestacionPension/FiltroEmpleado.cshtml")]
        [InlineData("~/PE/Views/PrestacionPension/Filtro.cshtml")]
        [InlineData("~/PE/Views/PrestacionOtrosTramites/Filtro.cshtml")]
        [InlineData("~/PE/Views/SolicitudAuxilio/FiltroEmpleado.cshtml")]
        [InlineData("~/PE/Views/PrestacionAuxilio/Filtro.cshtml")]
        [InlineData("~/PE/Views/BonoPensional/Filtro.cshtml")]
        [InlineData("~/PE/Views/TrasladoAporte/Filtro.cshtml")]
        [InlineData("~/PE/Views/Tutela/Filtro.cshtml")]
        [InlineData("~/PE/Views/PrestacionFormula/Filtro.cshtml")]
        [InlineData("~/PE/Views/PrestacionSXM/Filtro.cshtml")]
        [InlineData("~/PE/Views/PrestacionPensionados/Filtro.cshtml")]
        [InlineData("~/FM/Views/PrestacionOT/Filtro.cshtml")]
        [InlineData("~/FM/Views/ValidacionPensionDocumental/Filtro.cshtml")]
        // the severance act, ruling settlement and labour-history screens of the older act flow (PrestacionActoPrc)
        [InlineData("~/PE/Views/PrestacionActo/Editar.cshtml")]
        [InlineData("~/PE/Views/LiquidarFallo/Editar.cshtml")]
        [InlineData("~/PE/Views/ValidacionInformacionEl/HistoriaLaboral.cshtml")]
        public async Task Las_vistas_de_entrada_PE_compilan_como_vistas_MVC(string vista)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString(vista));
            Assert.Equal("WebViewPage`1", texto);
        }

        [Fact]
        // a screen of the pension claim's own actions: the settlement that PrestacionPensionController.LiquidacionPension opens
        // and takes back with its calculate / assign / accept / reject / return buttons
        public async Task La_liquidacion_de_pension_compila_como_vista_MVC()
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString("~/PE/Views/PrestacionPension/LiquidacionPension.cshtml"));
            Assert.Equal("WebViewPage`1", texto);
        }

        [Theory]
        // the controllers on PEBaseController / PrestacionBaseController / PrestacionPensionBaseController / AuxiliosBaseController
        // are routed and send their screens to the sign-in page before anything else
        [InlineData("PE/ProcesoPrestacion/FiltroEmpleado")]
        [InlineData("PE/ProcesoPrestacionPension/FiltroEmpleado")]
        [InlineData("PE/PrestacionPension/Filtro")]
        [InlineData("PE/PrestacionOtrosTramites/Filtro")]
        [InlineData("PE/SolicitudAuxilio/FiltroEmpleado")]
        [InlineData("PE/PrestacionAuxilio/Filtro")]
        [InlineData("PE/BonoPensional/Filtro")]
        [InlineData("PE/TrasladoAporte/Filtro")]
        [InlineData("PE/Tutela/Filtro")]
        [InlineData("PE/PrestacionFormula/Filtro")]
        [InlineData("PE/PrestacionSXM/Filtro")]
        [InlineData("PE/PrestacionPensionados/Filtro")]
        [InlineData("FM/PrestacionOT/Filtro")]
        [InlineData("FM/ValidacionPensionDocumental/Filtro")]
        [InlineData("PE/PrestacionActo/Editar")]
        [InlineData("PE/LiquidarFallo/Editar")]
        [InlineData("PE/ValidacionInformacionEl/HistoriaLaboral")]
        public async Task Las_pantallas_MVC_de_PE_piden_el_ingreso(string url)
        {
            var respuesta = await sitio.Cliente.GetAsync(url);
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            Assert.EndsWith("/Ingresar.aspx?ReturnUrl=%2f" + url.Replace("/", "%2f"), respuesta.Headers.Location!.ToString());
        }

        [Theory]
        // the actions that delete a beneficiary, a court-claim, certification or act document (or an act's edict), a manual factor,
        // a private-fund period, an inconsistency or another document, suspend a beneficiary, mark one without right or set its share, hand claims to
        // a user, or cancel a certification, answer its history or queue its file, are taken by POST only:
        // a GET finds no action (the site's Application_Error logs that 404 and answers an empty page), while a POST reaches
        // the controller, which asks for the sign-in first
        [InlineData("PE/SolicitudAuxilio/EliminarBeneficiario?codBeneficiario=1")]
        [InlineData("PE/SolicitudPrestacionPension/EliminarBeneficiario?codPensionBeneficiario=1")]
        [InlineData("PE/PrestacionSXM/EliminarBeneficiario?codBeneficiario=1")]
        [InlineData("PE/SolicitudPrestacionCesantias/EliminarBeneficiario?codBeneficiarioSolicitud=1")]
        [InlineData("PE/Tutela/EliminarDocumentoST?codTramite=1&codTipoDocumento=1")]
        [InlineData("PE/Tutela/AsignarUsuarios?prestaciones=1&usuarioAsig=1")]
        [InlineData("PE/PrestacionAuxilio/ActualizarNoTieneDerecho?codAuxilioBeneficiario=1&noTieneDerecho=S")]
        [InlineData("PE/PrestacionSXM/ActualizarSuspendido?codPrestacionOTBeneficiario=1&suspendido=S")]
        [InlineData("PE/PrestacionSXM/AsignarUsuarios?prestaciones=1&usuarioAsig=1")]
        [InlineData("PE/PrestacionSXM/EliminarFactorManualRef?codPrestacion=1&codFactor=F1")]
        [InlineData("FM/PrestacionOT/ActualizarNoTieneDerecho?codBeneficiario=1&noTieneDerecho=S")]
        [InlineData("FM/PrestacionOT/ActualizarPorcentaje?codPrestacionOTBeneficiario=1&porcentaje=50")]
        [InlineData("FM/PrestacionOT/EliminarBeneficiario?codBeneficiario=1")]
        [InlineData("FM/PrestacionOT/EliminarFactorManualRef?codPrestacion=1&codFactor=F1")]
        [InlineData("FM/ValidacionPensionDocumental/ActualizarSuspendidoDocente?codPrestacion=1&suspendido=S")]
        [InlineData("FM/ValidacionPensionDocumental/ActualizarNoTieneDerecho?codPensionBeneficiario=1&noTieneDerecho=S")]
        [InlineData("FM/ValidacionPensionDocumental/EliminarHistoriaFondoPrivado?codPensionFondoPrivado=1")]
        [InlineData("PE/ProcesoCertificacion/EliminarDocumentoSP?codCertificacion=1&codTipoDocumento=1")]
        [InlineData("PE/ProcesoCertificacion/Cancelar?codCertificacion=1")]
        [InlineData("PE/ValidacionInformacionCer/GuardarRespuestaHistoriaLab?CodHistoriaLabConsolidada=1&CodEstadoHistoriaLab=1&CodMotivoHistoriaLab=1")]
        [InlineData("PE/ValidacionInformacionCer/Generar?codCertificacion=1")]
        [InlineData("PE/ValidacionInformacionPension/GuardarRespuestaHistoriaSal?CodHistoriaSalConsolidada=1&CodEstadoHistoriaSal=1&CodMotivoHistoriaSal=1")]
        [InlineData("PE/ValidacionInformacionPension/Generar?codCertificacion=1")]
        [InlineData("PE/ValidacionInformacionEl/EliminarInconsistencia?codInconsistencia=1")]
        [InlineData("PE/ValidacionInformacionEl/EliminarOtroDocumento?codPrestacionOtroDocumento=1")]
        [InlineData("PE/PrestacionActo/EliminarDocumento?codPrestacionActo=1")]
        [InlineData("PE/PensionActo/EliminarDocumentoEdicto?codPrestacion=1&codActo=1&prestacionCarpeta=Pension")]
        [InlineData("PE/PrestacionPension/EliminarFactorManual?codPrestacion=1&codFactor=F1")]
        [InlineData("PE/SolicitudPrestacionPension/EliminarHistoriaFondoPrivado?codPensionFondoPrivado=1")]
        [InlineData("PE/PrestacionOtrosTramites/EliminarHistoriaFondoPrivado?codPensionFondoPrivado=1")]
        [InlineData("PE/PrestacionOtrosTramites/EliminarBeneficiario?codBeneficiario=1")]
        public async Task Los_cambios_de_beneficiarios_documentos_y_reparto_se_hacen_solo_por_POST(string url)
        {
            var lectura = await sitio.Cliente.GetAsync(url);
            Assert.Equal(HttpStatusCode.OK, lectura.StatusCode);
            Assert.Equal("", await lectura.Content.ReadAsStringAsync());
            var envio = await sitio.Cliente.PostAsync(url, new StringContent(""));
            Assert.Equal(HttpStatusCode.Found, envio.StatusCode);
            Assert.Contains("/Ingresar.aspx?ReturnUrl=", envio.Headers.Location!.ToString());
        }

        [Fact]
        // the formula editor (IdControl=PE/FormulaPrestacionUC), through Web012's PeticionFltUCTests probe page under its own name:
        // the greater-than button writes '>' into the formula and the less-than button '<'
        public async Task Los_botones_mayor_y_menor_de_la_formula_escriben_su_operador()
        {
            string html = await Web012.PeticionFltUCTests.ConSonda(sitio, "SondaPE054.aspx",
                cliente => cliente.GetStringAsync("SondaPE054.aspx?IdControl=PE/FormulaPrestacionUC&Modo=I"));
            string AlPulsar(string boton)
            {
                foreach (Match etiqueta in Regex.Matches(html, "<input(?:\\s+[\\w$:-]+=\"[^\"]*\")*\\s*/?>"))
                    if (etiqueta.Value.Contains("id=\"uc_" + boton + "\""))
                        return WebUtility.HtmlDecode(Regex.Match(etiqueta.Value, "onclick=\"([^\"]*)\"").Groups[1].Value);
                return "";
            }
            Assert.Equal("insertbbcode(uc_txtFormulaFuente,'>');", AlPulsar("btnOperadorMayor"));
            Assert.Equal("insertbbcode(uc_txtFormulaFuente,'<');", AlPulsar("btnOperadorMenor"));
        }

        // Calls the controller's private ConvertirHistoriaSalarial (?controlador=type) with two records, ending 7 March 2020
        // and with no end date, and writes each FechaTexto in brackets, or the type of the exception it throws.
        const string SondaHistoria = @"<%@ Page Language=""C#"" %>
<script runat=""server"">
protected void Page_Load(object s, EventArgs e) {
  Response.ContentType = ""text/plain"";
  var tipo = System.Web.Compilation.BuildManager.GetType(Request[""controlador""], true);
  var metodo = tipo.GetMethod(""ConvertirHistoriaSalarial"", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
  var historia = (System.Collections.IList)Activator.CreateInstance(metodo.GetParameters()[0].ParameterType);
  foreach (var fin in new DateTime?[] { new DateTime(2020, 3, 7), null }) {
    var item = Activator.CreateInstance(historia.GetType().GetGenericArguments()[0]);
    item.GetType().GetProperty(""FechaFin"").SetValue(item, fin);
    historia.Add(item);
  }
  try {
    foreach (EvbeLio.PE.Modelo.HistoriaSalConsolidadaView_M fila in (System.Collections.IEnumerable)metodo.Invoke(Activator.CreateInstance(tipo), new object[] { historia }))
      Response.Write(""["" + fila.FechaTexto + ""]"");
  } catch (System.Reflection.TargetInvocationException ex) { Response.Write(ex.InnerException.GetType().Name); }
}
</script>";

        [Theory]
        // the salary history of the bond, pension and other-procedure screens: the day of each end date as two digits, and a
        // record with no end date still listed (with no day) instead of failing the whole history
        [InlineData("EvbeLio.PE.Web.Controllers.BonoPensionalController")]
        [InlineData("EvbeLio.PE.Web.Controllers.PrestacionPensionController")]
        [InlineData("EvbeLio.FM.Web.Controllers.PrestacionOTController")]
        public async Task La_historia_salarial_da_el_dia_del_fin_y_admite_un_fin_vacio(string controlador)
        {
            var texto = await Web012.PeticionFltUCTests.ConSonda(sitio, "SondaHistoria054.aspx",
                cliente => cliente.GetStringAsync("SondaHistoria054.aspx?controlador=" + controlador), SondaHistoria);
            Assert.Equal("[07][]", texto.Trim());
        }

        [Theory]
        // a postback of the beneficiaries, discounts or evolution screen of a benefit without the anti-forgery token field stops at its check
        [InlineData("PE/BeneficiarioPrestacionUC")] [InlineData("PE/DescuentosPrestacionUC")] [InlineData("PE/EvolucionPrestacionUC")]
        public async Task Una_devolucion_de_las_pantallas_de_la_prestacion_sin_el_token_se_detiene_en_la_validacion(string control)
        {
            Assert.Contains("anti-forgery", await Web012.PeticionFltUCTests.DevolucionSinToken(sitio, "SondaTokenPE.aspx", control));
        }
    }
}
