using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using Xunit;

namespace EvbeLio.Tests.HGProceso
{
    public class ProcesoHGTests
    {
        // BasePrc.SerializarObjetoUrl builds the query of every service call (PeticionPrc, ProcesoPrc, NotificacionPrc, NotasUsuarioPrc...).
        private class PrcConsulta : BasePrc
        {
            public PrcConsulta() : base((Motor)null) { }
            public string Serializar(object modelo) { return SerializarObjetoUrl(modelo); }
        }

        public static TheoryData<object, string> Modelos => new TheoryData<object, string>
        {
            { new { USUARIO = "jperez", CodNotificacion = 5m, Tipo = "R" }, "USUARIO=jperez&CodNotificacion=5&Tipo=R" },
            { new { USUARIO = "jperez", CODMENUWEB = (string)null, MENUFAVORITO = "Nomina" }, "USUARIO=jperez&MENUFAVORITO=Nomina" }, // a null value is left out
            { new { USUARIO = "jperez", CODMENUWEB = "7", MENUFAVORITO = (string)null }, "USUARIO=jperez&CODMENUWEB=7" },            // no '&' left at the end
            { new { TITULO = "Pagos & descuentos=2" }, "TITULO=Pagos%20%26%20descuentos%3D2" },                                // the value is escaped
            { new { USUARIO = (string)null, TITULO = (string)null }, "" },                                                         // nothing to send
        };

        [Theory]
        [MemberData(nameof(Modelos))]
        public void SerializarObjetoUrl_pone_las_propiedades_con_valor_en_la_consulta(object modelo, string esperado)
        {
            using (var prc = new PrcConsulta())
                Assert.Equal(esperado, prc.Serializar(modelo));
        }

        // MiniEvalPrc evaluates the formulas of EntradaDatosUC's fields and of the absence rules; DifFecha is one of its functions.
        [Fact]
        public void MiniEvalPrc_DifFecha_cuenta_los_dias_entre_fechas()
        {
            var eval = new MiniEvalPrc();
            eval.AgregarSimbolo("Ini", new DateTime(2024, 1, 1));
            eval.AgregarSimbolo("Fin", new DateTime(2024, 1, 31));
            string posfijo = "";
            Assert.Equal(0, eval.InfixToPostfix("DifFecha(\"d\",Ini,Fin)", ref posfijo));
            Assert.Equal(30m, eval.DoEvaluate(posfijo));
        }

        [Theory]
        [InlineData("L", 2)]   // Monday to the next Monday: both ends count
        [InlineData("M", 1)]   // "M" is Tuesday
        [InlineData("MI", 1)]  // "MI" is Wednesday
        [InlineData("D", 1)]
        public void ContadorDiaFecha_cuenta_el_dia_en_el_rango(string dia, int esperado)
        {
            Assert.Equal(esperado, UtilHGPrc.ContadorDiaFecha(new DateTime(2024, 1, 1), new DateTime(2024, 1, 8), dia));
        }

        [Theory]
        [InlineData(2024, 1, 9, "L")]  // start after the end
        [InlineData(2024, 1, 1, "X")]  // no such day code
        public void ContadorDiaFecha_rechaza_rango_o_dia_invalido(int anio, int mes, int dia, string codigoDia)
        {
            Assert.Throws<ApplicationException>(() => UtilHGPrc.ContadorDiaFecha(new DateTime(anio, mes, dia), new DateTime(2024, 1, 8), codigoDia));
        }

        [Fact]
        public void ObtenerCadenaMensajeException_une_la_cadena_de_excepciones()
        {
            var ex = new ApplicationException("Fallo.", new InvalidOperationException("Interno"));
            Assert.Equal("Fallo. Interno", UtilHGPrc.ObtenerCadenaMensajeException(ex));
            Assert.Equal("", UtilHGPrc.ObtenerCadenaMensajeException(null));
        }

        // The mail job (EvbeLio.EP's mail loop, EL's notices): Enviar reads its SMTP settings first, through the
        // configuration codes of EVROLIN.HG.Comun.Configuracion; no SQL Server listens on 127.0.0.1.
        [Fact]
        public void CorreoPrc_Enviar_lee_su_configuracion_en_la_BD()
        {
            using (var prc = new CorreoPrc(SinServidor.NuevoMotor()))
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.Enviar());
                Assert.Contains("SQL Server", ex.ToString());
            }
        }
    }
}
