using System;
using System.Globalization;
using EvbeLio.PE.Proceso;
using Xunit;

namespace EvbeLio.Tests.PEProceso
{
    // 037 aid (AuxiliosPrc, AuxilioActoPrc, AuxilioRespuestaPrc) and pension (PrestacionPensionPrc) processes: the act and
    // answer screens' loads, and the rules the document upload and the beneficiary forms rest on.
    public class AuxiliosPensionesTests
    {
        private static string Fecha(DateTime fecha) =>
            fecha.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture);

        // The act and answer screens open the general schema first (their BD classes read PensionContexto); with no
        // server the program's own error handling reports it.
        [Fact]
        public void El_acto_del_auxilio_informa_la_falta_del_servidor()
        {
            var ex = Assert.ThrowsAny<Exception>(() => { using (var p = new AuxilioActoPrc(SinServidor.NuevoMotor())) p.CargarAuxilioActo(5m); });
            Assert.StartsWith("Error conectando al esquema general", Assert.IsType<ApplicationException>(ex).Message);
        }

        [Fact]
        public void La_respuesta_del_auxilio_informa_la_falta_del_servidor()
        {
            var ex = Assert.ThrowsAny<Exception>(() => { using (var p = new AuxilioRespuestaPrc(SinServidor.NuevoMotor())) p.SeleccionarParaEditar(5m); });
            Assert.StartsWith("Error conectando al esquema general", Assert.IsType<ApplicationException>(ex).Message);
        }

        // The uploaded file is stored under a name made of the request and the document type (aid) or fund (pension),
        // keeping only the text after the last dot as extension.
        [Theory]
        [InlineData("acta.final.pdf", "PRE-AUX120-TD7.pdf")]
        [InlineData("cedula", "PRE-AUX120-TD7.cedula")]
        public void El_documento_del_auxilio_se_guarda_con_el_nombre_de_la_prestacion(string nombre, string esperado)
        {
            using (var p = new AuxiliosPrc(SinServidor.NuevoMotor()))
                Assert.Equal(esperado, p.ObtenerNuevoNombreArchivo(nombre, 120m, 7m));
        }

        [Fact]
        public void El_soporte_de_la_cuota_parte_se_guarda_con_el_nombre_de_la_pension_y_el_fondo()
        {
            using (var p = new PrestacionPensionPrc(SinServidor.NuevoMotor()))
                Assert.Equal("PRE-PEN15-CP7.pdf", p.ObtenerNuevoNombreArchivo("acta.final.pdf", 15m, "7"));
        }

        // The beneficiary form's age: whole years, one less before the birthday; text that is no date gives "".
        [Fact]
        public void La_edad_del_beneficiario_cuenta_los_anios_cumplidos()
        {
            using (var p = new AuxiliosPrc(SinServidor.NuevoMotor()))
            {
                Assert.Equal("23", p.CalcularEdad(Fecha(new DateTime(2000, 5, 20)), Fecha(new DateTime(2024, 5, 19))));
                Assert.Equal("24", p.CalcularEdad(Fecha(new DateTime(2000, 5, 20)), Fecha(new DateTime(2024, 5, 20))));
                Assert.Equal("", p.CalcularEdad("no es fecha"));
            }
        }

        [Fact]
        public void La_edad_rechaza_un_nacimiento_posterior_a_la_fecha_de_comparacion()
        {
            using (var p = new AuxiliosPrc(SinServidor.NuevoMotor()))
            {
                var ex = Assert.Throws<ApplicationException>(() => p.CalcularEdad(Fecha(new DateTime(2020, 1, 2)), Fecha(new DateTime(2020, 1, 1))));
                Assert.Equal("La fecha de nacimiento no puede ser mayor", ex.Message);
            }
        }

        // A beneficiary with an adult document type must be 18: at 17 both the new and the updated beneficiary are refused
        // before the database is read.
        [Fact]
        public void El_beneficiario_de_17_anios_con_documento_de_adulto_se_rechaza()
        {
            var modelo = new EvbeLio.PE.Modelo.AuxilioBeneficiario_M { CodTipoDocumento = 1m, FechaNacimiento = DateTime.Today.AddYears(-18).AddDays(10) };
            using (var p = new AuxiliosPrc(SinServidor.NuevoMotor()))
            {
                Assert.Equal("La edad mínima para este Tipo de Documento es 18 años.", Assert.Throws<ApplicationException>(() => p.GuardarBeneficiario(modelo)).Message);
                Assert.Equal("La edad mínima para este Tipo de Documento es 18 años.", Assert.Throws<ApplicationException>(() => p.ActualizarBeneficiario(modelo)).Message);
            }
        }

        // The aid flow table: a settlement resolved in Liquidacion goes on to its validation, not to the answer.
        [Fact]
        public void La_liquidacion_resuelta_pasa_a_su_validacion()
        {
            var siguiente = EvbeLio.PE.Modelo.SiguientePasoAuxilioEnum.Filtro(FendaNo.Modelo.PE.ProcesoPasoAuxilioEnum.Liquidacion.Id,
                FendaNo.Modelo.PE.EstadoPrestacionAuxilioEnum.Liquidacion.Id, FendaNo.Modelo.PE.TO.EstadoPasoAuxilioEnum.Resuelto.Id);
            Assert.Equal((decimal)FendaNo.Modelo.PE.ProcesoPasoAuxilioEnum.ValidacionLiquidacion.Id, siguiente.CodProcesoPasoNuevo);
            Assert.Equal((decimal)FendaNo.Modelo.PE.EstadoPrestacionAuxilioEnum.ValidacionLiquidacion.Id, siguiente.CodEstadoPrestacionNuevo);
        }
    }
}
