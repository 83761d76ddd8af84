/*
 * Runs one FendaNo.Web host, shared by every test in the class through an xUnit class fixture, and
 * sends HTTP requests to it as a signed-in user. AnfitrionFendaNoWeb starts the host on a free
 * port and forges the sign-in cookie with the host's own ticket format. It then hands out an
 * HttpClient that carries that cookie and does not follow redirects. ControladoresTests gets that
 * client through its constructor. Each theory groups routes by the outcome expected when no
 * database answers: an error message inside a 200 page, an empty post form, the 500 error page, a
 * form shown again with its input, or 405 for a GET.
 */
using System.Net;
using System.Security.Claims;
using FendaNo.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using Xunit;

namespace EvbeLio.Tests.FendaNoWeb
{
    /// <summary>
    /// One FendaNo.Web host for the rows below. The entry screens of FendaNo.Web, reached by a signed-in user (the sign-in cookie is issued with the app's own
    /// cookie format; a PermisoIgnorarLista claim with an empty row passes GalbedexAuthorization for every route).
    /// No database answers at 127.0.0.1: the screens that read it show the program's own message.
    /// </summary>
    public sealed class AnfitrionFendaNoWeb : IAsyncLifetime
    {
        /// <summary>
        /// Kept so that DisposeAsync can stop and dispose the same host once every test of the
        /// class has run.
        /// </summary>
        private IHost _host;
        /// <summary>
        /// Set once in InitializeAsync; every request in the tests goes through it, so the cookie
        /// and the no-redirect setting apply to all of them.
        /// </summary>
        public HttpClient Cliente { get; private set; }

        /// <summary>
        /// xUnit calls this before the first test that uses the fixture, and awaits it, so the host
        /// is listening before any request.
        /// </summary>
        public async Task InitializeAsync()
        {
            // the file watchers of the settings and of the views poll instead of taking inotify instances
            Environment.SetEnvironmentVariable("DOTNET_USE_POLLING_FILE_WATCHER", "true");
            // Walks up from the test binary's folder until it finds the folder that holds
            // build/EvbeLio.sln, which is then the base for the web project's path.
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            // The content root points at the web project, so its own settings file and views are
            // loaded. Port 0 lets the server pick any free port, so hosts in other test classes do
            // not collide on a fixed one.
            _host = Program.CreateHostBuilder(new[] { "--contentRoot", Path.Combine(raiz, "053_FendaNo", "src", "FendaNo", "Web"), "--urls", "http://127.0.0.1:0" }).Build();
            await _host.StartAsync();
            // The bound address, with the port actually chosen, is only known once StartAsync has
            // returned.
            var direccion = _host.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
            // Reads the cookie scheme's options as the app configured them. Protecting the ticket
            // with this TicketDataFormat lets the app's cookie handler unprotect it on each
            // request.
            var opciones = _host.Services.GetRequiredService<IOptionsMonitor<CookieAuthenticationOptions>>().Get(CookieAuthenticationDefaults.AuthenticationScheme);
            // The identity is given the cookie scheme as its authentication type. A ClaimsIdentity
            // without an authentication type reports IsAuthenticated as false and would be treated
            // as anonymous.
            var identidad = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "usuario"), new Claim("PermisoIgnorarLista", "[{}]") }, CookieAuthenticationDefaults.AuthenticationScheme);
            // Protect serializes and encrypts the ticket into the string the cookie handler
            // expects as the cookie value.
            string galleta = opciones.TicketDataFormat.Protect(new AuthenticationTicket(new ClaimsPrincipal(identidad), CookieAuthenticationDefaults.AuthenticationScheme));
            var cookies = new CookieContainer();
            // Uses the configured cookie name, or the framework's default name when the options
            // leave it null. The cookie is tied to the host's address so the container sends it
            // with every request there.
            cookies.Add(new Uri(direccion), new Cookie(opciones.Cookie.Name ?? ".AspNetCore.Cookies", galleta));
            // With AllowAutoRedirect off, a redirect comes back as its own status code instead of
            // the page it points to.
            Cliente = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false }) { BaseAddress = new Uri(direccion) };
        }

        public async Task DisposeAsync()
        {
            // The null-conditional covers a setup that ended before Cliente was assigned.
            Cliente?.Dispose();
            // StopAsync lets the server shut down gracefully before Dispose releases the host's
            // services.
            await _host.StopAsync();
            _host.Dispose();
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit create a single AnfitrionFendaNoWeb for all tests in this class
    /// and pass it to each test instance.
    /// </summary>
    public class ControladoresTests : IClassFixture<AnfitrionFendaNoWeb>
    {
        private readonly AnfitrionFendaNoWeb _anfitrion;

        public ControladoresTests(AnfitrionFendaNoWeb anfitrion) => _anfitrion = anfitrion;

        /// <summary>
        /// Sends a GET with the signed-in client and returns the status code together with the body
        /// text. HttpClient does not throw on error statuses, so the body of a 405 or 500 is read
        /// as well.
        /// </summary>
        private async Task<(int estado, string html)> Pedir(string ruta)
        {
            var respuesta = await _anfitrion.Cliente.GetAsync(ruta);
            return ((int)respuesta.StatusCode, await respuesta.Content.ReadAsStringAsync());
        }

        // Screens whose entry reads the database: the first read fails and the page shows the program's own message.
        [Theory]
        [InlineData("/")]
        [InlineData("/AH/GestorConsulta/Filtro")]
        [InlineData("/AH/Reporte/Filtro")]
        [InlineData("/FM/Alerta/DetalleAlerta?CodAlerta=1")]
        [InlineData("/FM/FactorEmbargo/Filtro")]
        [InlineData("/FM/IntCesantias/AplicarCronogramaIntCesantias")]
        [InlineData("/FM/Interoperacion/RegistraduriaEmpleado")]
        [InlineData("/FM/NovedadBeneficiario/Filtro")]
        [InlineData("/FM/NovedadCotizante/Filtro")]
        [InlineData("/FM/Respuesta/Filtro")]
        [InlineData("/FM/TablaMaestra/Filtro")]
        [InlineData("/PE/PrestacionFormula/Filtro")]
        [InlineData("/PE/Certificacion/Filtro")]
        [InlineData("/PE/ConsultaPrestacion/Filtro")]
        [InlineData("/FM/PadreCotizante/Filtro")]
        [InlineData("/FM/Afiliacion/Filtro")]
        [InlineData("/PE/Nombramientos/Filtro")]
        [InlineData("/PE/AuxilioActo/Consultar?codPrestacion=1")]
        [InlineData("/PE/GalbedexGestionarFallo/Consultar?codPrestacionEconomica=1")]
        [InlineData("/PE/GalbedexValidacionInformacion/HistoriaLaboral?codProcesoPrestacion=1&codPrestacion=1")]
        [InlineData("/PE/PensionActo/Consultar?codPrestacion=1")]
        [InlineData("/PE/PresOTActo/Consultar?codPrestacion=1")]
        [InlineData("/PE/PrestacionAuxilio/Filtro")]
        [InlineData("/PE/PrestacionCertificacion/Filtro")]
        [InlineData("/PE/PrestacionCesantias/Filtro")]
        [InlineData("/PE/PrestacionPension/Filtro")]
        [InlineData("/PE/RespuestaAuxilios/Filtro")]
        [InlineData("/PE/ValidacionInformacion/ValidarDatos?codProcesoCertificacion=1")]
        [InlineData("/PE/PrestacionOtrosTramites/Filtro")]
        [InlineData("/FM/Cronograma/Filtro")]
        [InlineData("/FM/CronogramaOT/Filtro")]
        [InlineData("/PE/AuxiliosPago/Filtro")]
        [InlineData("/PE/RespuestaOT/Filtro")]
        [InlineData("/FM/Reproceso/Filtro")]
        [InlineData("/Pensionado/Cronograma/Filtro")]
        [InlineData("/Pensionado/Consulta/Filtro")]
        [InlineData("/Pensionado/Consulta/Pension?codPrestacion=1&codEmpleado=1")]
        [InlineData("/Pensionado/Consulta/Auxilio?codPrestacion=1&codEmpleado=1")]
        public async Task Pantalla_que_lee_la_base_muestra_el_mensaje_del_programa(string ruta)
        {
            // A 200 with the error block means the action caught the failure and rendered its own
            // view with the message, instead of letting the exception reach the error handler.
            var (estado, html) = await Pedir(ruta);
            Assert.Equal(200, estado);
            Assert.Contains("<div class=\"mensaje error\"><strong>Error!</strong>", html);
            // The provider's text in the page shows that the caught failure was the database read
            // and not some other error.
            Assert.Contains("SQL Server", html);
        }

        // Screens that open on an empty form (their search posts back to the same action).
        [Theory]
        [InlineData("/AH/GestionDocumento/Index")]
        [InlineData("/AH/Log/Filtro")]
        [InlineData("/AH/Peticion/Filtro")]
        [InlineData("/AH/Proceso/Filtro")]
        [InlineData("/AH/Usuario/Filtro")]
        [InlineData("/FM/ConceptoEmbargo/Filtro")]
        [InlineData("/FM/Consulta/Filtro")]
        [InlineData("/FM/Embargo/Filtro")]
        [InlineData("/FM/FNA/Filtro")]
        [InlineData("/FM/Novedad/Filtro")]
        [InlineData("/FM/Reporte/NominaPrestaciones")]
        [InlineData("/FM/Terceros/Filtro")]
        [InlineData("/PE/Anticipo/Filtro")]
        [InlineData("/PE/PagoCesantia/Filtro")]
        [InlineData("/PE/PrestacionFactor/Filtro")]
        [InlineData("/PE/TasaBancaria/Filtro")]
        [InlineData("/PE/TasaDTF/Filtro")]
        [InlineData("/PE/TasaIPC/Filtro")]
        [InlineData("/FM/ReporteRUAF/AfiliacionPensiones")]
        [InlineData("/PE/CronogramaTraslado/Filtro")]
        [InlineData("/PE/Conciliacion/Filtro")]
        [InlineData("/PE/CronogramaFallo/Filtro")]
        [InlineData("/PE/Fallo/Filtro")]
        [InlineData("/PE/TramiteManual/CargarArchivoProcesoMasivo")]
        [InlineData("/PE/CronogramaBono/Filtro")]
        [InlineData("/FM/Pago/EjecutarPago")]
        public async Task Pantalla_sin_lectura_abre_su_formulario(string ruta)
        {
            var (estado, html) = await Pedir(ruta);
            Assert.Equal(200, estado);
            // The regex accepts any attributes before method="post", since the views write their
            // form tags differently.
            Assert.Matches("<form [^>]*method=\"post\"", html);
            // No error block means the action returned its view without reading the database.
            Assert.DoesNotContain("mensaje error", html);
        }

        // Entries with no catch around their first read: the failure goes to the program's error page.
        [Theory]
        [InlineData("/FM/CertificadoCesantiaseIntereses/Filtro")]
        [InlineData("/FM/CertificadoIngRet/Filtro")]
        [InlineData("/PE/Registraduria/ConsultaIndividual")]
        [InlineData("/PE/UsuarioExterno/RegistrarUsuario?codEntidad=1")]
        [InlineData("/PE/Expediente/Filtro")]
        [InlineData("/PE/Auxilios/Filtro")]
        [InlineData("/PE/Escalamiento/Filtro")]
        [InlineData("/PE/Tutela/Filtro")]
        [InlineData("/PE/GalbedexPrestacionActo/Consultar?codProcesoPrestacion=1")]
        [InlineData("/PE/GalbedexSolicitudPrestacionCesantias/SolicitudCesantias?codProcesoPrestacion=1")]
        [InlineData("/PE/GalbedexSolicitudPrestacionPension/SolicitudPensionIndex?codProcesoPension=1")]
        [InlineData("/PE/Traslado/Filtro")]
        [InlineData("/PE/Bono/Filtro")]
        [InlineData("/PE/Pension/Filtro")]
        [InlineData("/PE/PrestacionOT/Filtro")]
        [InlineData("/PE/PrestacionSXM/Filtro")]
        public async Task Pantalla_sin_captura_va_a_la_pagina_de_error(string ruta)
        {
            var (estado, html) = await Pedir(ruta);
            // A 500 together with the Error title shows the exception left the action uncaught and
            // was turned into the program's error page.
            Assert.Equal(500, estado);
            Assert.Contains("<title>Error</title>", html);
        }

        // A save that fails (here at the missing database) comes back to its own form with what was entered and the program's message.
        [Theory]
        [InlineData("/AH/Usuario/Crear", "Usuario - Crear", "USUARIO", "jperez")]
        [InlineData("/FM/NovedadBeneficiario/Afiliacion", "NovedadBeneficiario - Afiliacion", "NOMBRE1", "ANA")]
        public async Task Guardado_fallido_vuelve_a_su_formulario_con_lo_ingresado(string ruta, string titulo, string campo, string valor)
        {
            // Only the one field is posted, so every other property of the bound model keeps its
            // default value.
            var respuesta = await _anfitrion.Cliente.PostAsync(ruta, new FormUrlEncodedContent(new Dictionary<string, string> { [campo] = valor }));
            string html = await respuesta.Content.ReadAsStringAsync();
            Assert.Equal(200, (int)respuesta.StatusCode);
            // The title shows that the same create view came back, not another page or a redirect.
            Assert.Contains($"<title>{titulo}</title>", html);
            // The regex requires the posted value to be written back into the input of that name,
            // showing the view was rendered with the model as entered.
            Assert.Matches($"name=\"{campo}\"[^>]*value=\"{valor}\"", html);
            Assert.Contains("<div class=\"mensaje error\"><strong>Error!</strong>", html);
        }

        // Deletes and reversals answer a POST only: a plain link (GET) to them changes nothing.
        [Theory]
        [InlineData("/AH/Usuario/EliminarUsuario?usuario=jperez")]
        [InlineData("/AH/Usuario/EliminarRol?rol=FM.Embargo&usuario=jperez")]
        [InlineData("/AH/GestorConsulta/Eliminar?codGestorConsulta=1")]
        [InlineData("/FM/Cronograma/EliminarCronograma?codCronograma=1")]
        [InlineData("/FM/Cronograma/ReversarCronograma?codCronograma=1")]
        [InlineData("/FM/CronogramaOT/EliminarCronograma?codCronograma=1")]
        [InlineData("/FM/CronogramaOT/ReversarCronograma?codCronograma=1")]
        [InlineData("/FM/ConceptoEmbargo/Eliminar?codConcepto=EMB&codEntidad=1")]
        [InlineData("/FM/Embargo/EliminarEmbargo?codEmbargo=1")]
        [InlineData("/FM/FactorEmbargo/Eliminar?codFactor=1")]
        [InlineData("/FM/IntCesantias/EliminarNovedad?codAsignadoNovedad=1")]
        [InlineData("/FM/Novedad/EliminarNovedad?codNovPeriodica=1")]
        [InlineData("/FM/TablaMaestra/EliminarRegistro?columna=CODBANCO&valorColumna=1&tabla=BANCO_MFM")]
        [InlineData("/FM/TablaMaestra/EliminarRegistroTabla?nombreTabla=BANCO_MFM&valoresLlave=1")]
        [InlineData("/FM/Terceros/Eliminar?codTercero=1")]
        [InlineData("/FM/Terceros/EliminarDocumento?codTercero=1&codTipoDocumento=2")]
        [InlineData("/PE/GalbedexSolicitudPrestacionPension/EliminarHistoriaFondoPrivado?codPensionFondoPrivado=1")]
        [InlineData("/PE/PrestacionCesantias/EliminarDocumentoSP?codPrestacionEconomica=1&codTipoDocumento=1")]
        [InlineData("/PE/Conciliacion/EliminarDocumento?codConciliacion=1&codTipoDocumento=1")]
        [InlineData("/PE/Escalamiento/EliminarDocumento?codEscalamiento=1&codTipoDocumento=1")]
        [InlineData("/PE/Fallo/EliminarDocumento?codFallo=1&codTipoDocumento=1")]
        [InlineData("/PE/PagoCesantia/EliminarPagoCesantia?codPagoCesantia=1")]
        [InlineData("/PE/PrestacionAuxilio/EliminarDocumentoSP?codPrestacion=1&codTipoDocumento=1")]
        [InlineData("/PE/PrestacionOtrosTramites/EliminarDocumentoSPO?codPrestacion=1&codTipoDocumento=1")]
        [InlineData("/PE/PrestacionPension/EliminarDocumentoSP?codPrestacion=1&codTipoDocumento=1")]
        [InlineData("/PE/Tutela/EliminarDocumentoST?codTramite=1&codTipoDocumento=1")]
        public async Task Borrado_por_enlace_GET_no_se_atiende(string ruta)
        {
            var (estado, _) = await Pedir(ruta);
            // A 405 means routing matched the path, but the action accepts no GET, so its body
            // never runs and nothing is deleted or reversed.
            Assert.Equal(405, estado);
        }

        // The act's approval takes the page's POST (no anti-forgery token: the page sends none) and refuses a plain GET.
        [Fact]
        public async Task Aprobacion_del_acto_solo_por_POST()
        {
            const string ruta = "/PE/AuxilioActo/Aprobar?codPrestacion=1&codAuxilioActo=1";
            // GET is refused with 405 before the action runs.
            Assert.Equal(HttpStatusCode.MethodNotAllowed, (await _anfitrion.Cliente.GetAsync(ruta)).StatusCode);
            // The POST carries no body at all, so a 200 also shows that the action needs no form
            // field to be reached.
            Assert.Equal(HttpStatusCode.OK, (await _anfitrion.Cliente.PostAsync(ruta, null)).StatusCode);
        }

        // DevolverRespuesta stands twice by name; the request reaches the action, which answers with its own error (no database here).
        [Fact]
        public async Task RespuestaOT_DevolverRespuesta_llega_a_la_accion()
        {
            // The query uses lowercase parameter names; MVC model binding matches query keys
            // without regard to case.
            var (estado, json) = await Pedir("/PE/RespuestaOT/DevolverRespuesta?codprestacion=1&codentidad=1");
            Assert.Equal(200, estado);
            // A 200 with resultado 0 in the JSON shows routing resolved the GET to one of the two
            // same-named actions and that action answered with its own failure result.
            Assert.Contains("\"resultado\":0", json);
        }

        // The adjustment partial shows the flags stored for reason 39 (basic data).
        [Fact]
        public async Task Escalamiento_CargarModeloAjuste_muestra_el_modelo_guardado()
        {
            // The stored model is sent as escaped JSON in the query string, as the page passes it.
            var (estado, html) = await Pedir("/PE/Escalamiento/CargarModeloAjuste?codMotivo=39&ModeloAjuste=" + Uri.EscapeDataString("{\"NOMBRE1\":true}"));
            Assert.Equal(200, estado);
            // The NOMBRE1 checkbox must come out checked, so the true value has been read from the
            // JSON and applied to the matching input.
            Assert.Matches("<input [^>]*checked=\"checked\"[^>]*name=\"NOMBRE1\"", html);
        }

        // ValidacionGeneral checks its own role in code (no [Authorize] policy): without it the page says so.
        [Fact]
        public async Task ValidacionGeneral_sin_su_rol_muestra_el_aviso_del_programa()
        {
            var (estado, html) = await Pedir("/AH/ValidacionGeneral/Validar");
            Assert.Equal(200, estado);
            // The fixture's identity holds only two claims, a name and the list-bypass claim, none
            // of them a role. The action's own check therefore turns it away with a 200 page that
            // carries its notice.
            Assert.Contains("No tiene permisos para acceder a esta funcionalidad.", html);
        }
    }
}
