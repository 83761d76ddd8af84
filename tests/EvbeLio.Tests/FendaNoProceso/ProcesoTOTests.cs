using System.Globalization;
using FendaNo.BD;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE.TO;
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
        [InlineData(7, EnumEstadoPaso_TO.Aprobar, 99, 19)]
        public void Flujo_OT_siguiente_paso(int paso, EnumEstadoPaso_TO estado, int pasoSiguiente, int estadoPrestacion)
        {
            var accion = new PrestacionOTPrc(new Motor()).SeleccionarProcesoAccion(1, paso, estado);
            Assert.Equal(pasoSiguiente, accion.CODPROCESOPASOSIGUIENTE);
            Assert.Equal(estadoPrestacion, accion.CODESTADOPRESTACION);
        }

        [Theory]
        [InlineData(1, EnumEstadoPaso_TO.Aprobar)]
        [InlineData(10, EnumEstadoPaso_TO.Rechazar)]
        public void Flujo_OT_escenario_no_contemplado_falla(int paso, EnumEstadoPaso_TO estado)
        {
            var ex = Assert.Throws<ApplicationException>(() => new PrestacionOTPrc(new Motor()).SeleccionarProcesoAccion(1, paso, estado));
            Assert.Contains("no esta contemplado en el flujo", ex.Message);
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
    }
}
