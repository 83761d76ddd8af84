using System.Globalization;
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE.TO;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace EvbeLio.Tests.FendaNoProceso
{
    public class ProcesoTOTests
    {
        // The OT flow (PrestacionOTPrc.SeleccionarProcesoAccion): next step and claim status from the current step and
        // the step's outcome; a pair the flow does not list fails. No database call on these rows.
        [Theory]
        [InlineData(2, EnumEstadoPaso_TO.Aprobar, 3, 3)]
        [InlineData(3, EnumEstadoPaso_TO.Devolver, 5, 22)]
        [InlineData(8, EnumEstadoPaso_TO.Rechazar, 4, 14)]
        public void Flujo_OT_siguiente_paso(int paso, EnumEstadoPaso_TO estado, int pasoSiguiente, int estadoPrestacion)
        {
            var accion = new PrestacionOTPrc(new Motor()).SeleccionarProcesoAccion(1, paso, estado);
            Assert.Equal(pasoSiguiente, accion.CODPROCESOPASOSIGUIENTE);
            Assert.Equal(estadoPrestacion, accion.CODESTADOPRESTACION);
        }

        [Theory]
        [InlineData(10, EnumEstadoPaso_TO.Rechazar)]
        public void Flujo_OT_escenario_no_contemplado_falla(int paso, EnumEstadoPaso_TO estado)
        {
            var ex = Assert.Throws<ApplicationException>(() => new PrestacionOTPrc(new Motor()).SeleccionarProcesoAccion(1, paso, estado));
            Assert.Contains("no esta contemplado en el flujo", ex.Message);
        }

        // Step 1 and step 7 approvals route on the request's own status and payment type, so they read the request
        // before deciding; without a server on 127.0.0.1 they stop at that query.
        [Theory]
        [InlineData(1, EnumEstadoPaso_TO.Aprobar)]
        [InlineData(7, EnumEstadoPaso_TO.Aprobar)]
        public void Flujo_OT_lee_la_solicitud_antes_de_decidir(int paso, EnumEstadoPaso_TO estado)
        {
            const string cadena = "Server=127.0.0.1,1433;Database=HUMANOPE;User Id=humano;Password=humano;TrustServerCertificate=True;Connect Timeout=1";
            var settings = new Settings_M { ProveedorBD = 1 };
            var auditoria = new AuditoriaInfo_M { Usuario = "humano", CadenaConexion = "", Settings = settings };
            var motor = new Motor
            {
                PEContexto = new PEContexto(new DbContextOptionsBuilder<PEContexto>().UseSqlServer(cadena).Options, auditoria),
                Settings = settings
            };

            var ex = Assert.ThrowsAny<Exception>(() => new PrestacionOTPrc(motor).SeleccionarProcesoAccion(1, paso, estado));
            Assert.Contains("SQL Server", ex.ToString());
        }

        // A beneficiary's age (PrestacionEconomicaPrc.CalcularEdad): text that is no date gives no age; a birth date in the
        // future is refused before any setting is read.
        [Fact]
        public void Edad_de_fecha_invalida_o_futura()
        {
            var prc = new PrestacionEconomicaPrc(new Motor());
            Assert.Equal("", prc.CalcularEdad("no es fecha", out _));
            var futura = DateTime.Now.AddYears(1).ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
            var ex = Assert.Throws<ApplicationException>(() => prc.CalcularEdad(futura, out _));
            Assert.Contains("no puede ser mayor", ex.Message);
        }

        // The remote benefits service (ClienteHttpPrestaciones of PrestacionEconomicaPrc and PP CertificacionPrc) and the mail
        // sender (CorreoPrc) take their settings from Motor.SettingsTO: with no service on the port the call fails at the
        // connection, and a MetodoEnvio other than 1 or 2 sends nothing and reads no queue.
        [Fact]
        public void Ajustes_TO_desde_Motor()
        {
            var motor = new Motor { SettingsTO = new Settings_M_TO { UrlEndpointBasePrestacion = "http://127.0.0.1:9/", UriPrestacionLogin = "api/login", IntentosMaximos = "0", TiempoEsperaPolly = "0", MetodoEnvio = "0" } };
            Assert.Throws<HttpRequestException>(() => new PrestacionEconomicaPrc(motor).ClienteHttpPrestaciones<object, object>("api/x", new object(), new FendaNo.Modelo.PE.Conexion_MH()));
            Assert.Throws<HttpRequestException>(() => new FendaNo.Proceso.PP.TO.CertificacionPrc(motor).ClienteHttpPrestaciones<object, object>("api/x", new object(), new FendaNo.Modelo.PE.Conexion_MH()));
            new FendaNo.Proceso.HG.TO.CorreoPrc(motor).Enviar();
        }
    }
}
