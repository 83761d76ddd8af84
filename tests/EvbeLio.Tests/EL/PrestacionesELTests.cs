using System.Net;
using Xunit;

namespace EvbeLio.Tests.EL
{
    /// <summary>
    /// The benefit screens joined after the 037 cycle closed: Auxilios, Certificacion's severance certificates and the
    /// GALBEDEX benefit, bond, transfer, ruling, adjustment and act screens (HGBaseController, [Authorize]), and the
    /// external users' self-registration (UsuarioExternoController, [AllowAnonymous]).
    /// </summary>
    [Collection("SitioEL")]
    public class PrestacionesELTests
    {
        readonly SitioEL sitio;
        public PrestacionesELTests(SitioEL sitio) { this.sitio = sitio; }

        [Theory]
        // Each area route reaches its controller's entry action; with no sign-in forms authentication sends to Ingresar.aspx.
        [InlineData("Auxilios/SolicitudAuxilio/Filtro")]
        [InlineData("Auxilios/AuxilioActo/Consultar?codPrestacion=1")]
        [InlineData("Certificacion/ProcesoCertificacion/Filtro")]
        [InlineData("GALBEDEX/ProcesoPrestacion/Filtro")]
        [InlineData("GALBEDEX/BonoPensional/Filtro")]
        [InlineData("GALBEDEX/TrasladoAporte/Filtro")]
        [InlineData("GALBEDEX/GestionarAjuste/Editar?codProcesoPrestacion=1")]
        [InlineData("GALBEDEX/GestionarFallo/Editar?codProcesoPrestacion=1")]
        [InlineData("GALBEDEX/PensionActo/Consultar?codPrestacion=1")]
        [InlineData("GALBEDEX/PresOTActo/Consultar?codPrestacion=1")]
        // the severance act and labour-history screens of the older act flow (037 PrestacionActoPrc)
        [InlineData("GALBEDEX/PrestacionActo/ConsultarXPrestacion?codPrestacionEconomica=1")]
        [InlineData("GALBEDEX/ValidacionInformacion/HistoriaLaboral?codProcesoPrestacion=1")]
        // pensioners' screens over 054's PrestacionPensionBaseController: income/withholding and severance certificates,
        // periodic documents, the pension requests hub and pension claims from a court ruling
        [InlineData("GALBEDEX/CertificadoIngRet/Filtro")]
        [InlineData("GALBEDEX/CertificadoCesantiaseIntereses/Filtro")]
        [InlineData("GALBEDEX/PensionDocumentos/Filtro")]
        [InlineData("GALBEDEX/ProcesoPrestacionPension/Filtro")]
        [InlineData("GALBEDEX/PrestacionPensionFallo/Filtro")]
        // benefits requested by pensioners (PrestacionPensionado)
        [InlineData("GALBEDEX/PrestacionPensionado/Filtro")]
        // claims for the late-payment sanction on severance (PrestacionSXM)
        [InlineData("GALBEDEX/PrestacionSXM/Filtro")]
        // the Tramite area's JSON helpers of the severance and family-group requests (module EvbeLio.TL)
        [InlineData("Tramite/Cesantias/ObtenerInformacionCesantiasAcumuladas?codEmpleado=1")]
        [InlineData("Tramite/FondoEmpleado/ObtenerFondoPorEmpleadoYTipoFondo?codEmpleado=1&tipoFondo=9")]
        [InlineData("Tramite/InformacionBancaria/ObtenerInformacionBancariaPorEmpleado?codEmpleado=1")]
        // a manager reviews the subordinates' requests (GestionDePersonal, module EvbeLio.TL)
        [InlineData("Tramite/GestionDePersonal/Filtro")]
        // the employee's own requests: list, start (TramiteEL, module EvbeLio.TL)
        [InlineData("Tramite/TramiteEL/Filtro")]
        public async Task Las_pantallas_de_prestaciones_llevan_a_su_controlador(string url)
        {
            var respuesta = await sitio.Cliente.GetAsync(url);
            Assert.Equal(HttpStatusCode.Found, respuesta.StatusCode);
            Assert.EndsWith("/Ingresar.aspx?ReturnUrl=" + WebUtility.UrlEncode("/" + url).Replace("%2F", "%2f").Replace("%3F", "%3f").Replace("%3D", "%3d"),
                respuesta.Headers.Location!.ToString());
        }

        [Fact]
        // GALBEDEX DocumentoSPController (Web API, api/{controller}): Get -> 037's DocumentoSPPrc.CargarDocumentoSP, whose
        // first call to the document library (SharePoint, a server that can't be had) fails; Web API answers its 500.
        public async Task El_documento_de_la_biblioteca_llega_a_la_biblioteca_ausente()
        {
            var respuesta = await sitio.Cliente.GetAsync("api/DocumentoSP?codigo=1&ruta=Docente&archivoNombre=acto.pdf");
            Assert.Equal(HttpStatusCode.InternalServerError, respuesta.StatusCode);
            Assert.Contains("No SharePoint server is available", await respuesta.Content.ReadAsStringAsync());
        }

        [Fact]
        // PrestacionActoController.Aprobar, signed in through the probe: the act lookup's failure at the missing database
        // (not an ApplicationException) is answered with the action's own JSON, resultado 0 and the error text.
        public async Task La_aprobacion_del_acto_responde_su_propio_error_sin_base()
        {
            using var cliente = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = sitio.Cliente.BaseAddress, Timeout = sitio.Cliente.Timeout };
            await cliente.GetStringAsync("SondaEL049.aspx?ingreso=1");
            var respuesta = await cliente.GetAsync("GALBEDEX/PrestacionActo/Aprobar?codPrestacionActo=1&codPrestacionEconomica=1");
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            Assert.StartsWith("{\"resultado\":0,\"mensaje\":\"", await respuesta.Content.ReadAsStringAsync());
        }

        [Fact]
        // RegistrarUsuario -> CrearConexion, whose first database call (the entity's central connection lookup) fails
        // here: the action answers with its own JSON error (Resultado "0").
        public async Task El_registro_de_usuario_externo_responde_su_propio_error_sin_base()
        {
            var respuesta = await sitio.Cliente.PostAsync("UsuarioExterno/RegistrarUsuario", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["Entidad"] = "1",
                ["NumeroDocumento"] = "123"
            }));
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            Assert.Contains("\"Resultado\":\"0\"", await respuesta.Content.ReadAsStringAsync());
        }
    }
}
