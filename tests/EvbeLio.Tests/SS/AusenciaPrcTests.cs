using System;
using EvbeLio.SS.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.SS
{
    // The absence jobs: AusenciaUC records an absence through AusenciaPrc; ImportarDatosFltUC's
    // "Ausencias" and "Anular Ausencias" rows start ImportarAusenciaPrc and ImportarAnularAusenciaPrc.
    // No SQL Server listens on 127.0.0.1.
    public class AusenciaPrcTests
    {
        [Fact]
        public void ValidarOpciones_lee_las_opciones_del_subtipo_en_la_BD()
        {
            using (var prc = new AusenciaPrc(NuevoMotor()))
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.ValidarOpciones(1, 1, 2, 2, "N", DBNull.Value, DBNull.Value, DBNull.Value,
                    DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, 0));
                Assert.Contains("SQL Server", ex.ToString());
            }
        }

        [Theory]
        [InlineData("Ausencias")]
        [InlineData("Anular Ausencias")]
        public void Inicializar_marca_la_peticion_en_proceso_en_la_BD(string importacion)
        {
            Action inicializar = importacion == "Ausencias"
                ? (Action)(() => new ImportarAusenciaPrc(NuevoMotor()).Inicializar(7, ";", 9, "I"))
                : () => new ImportarAnularAusenciaPrc(NuevoMotor()).Inicializar(7, ";", 9, "I");
            Exception ex = Assert.ThrowsAny<Exception>(inicializar);
            Assert.Contains("SQL Server", ex.ToString());
        }

        [Theory]
        [InlineData("05/03/2024", 2024, 3, 5)]
        [InlineData("05-03-2024 10:00", 2024, 3, 5)] // separators are not checked; text after the year is ignored
        [InlineData("5/3/2024", 1, 1, 1)]            // fixed positions: a short date gives DateTime.MinValue
        public void ConvertirFecha_lee_dia_mes_y_anio_en_posiciones_fijas(string dato, int anio, int mes, int dia)
        {
            Assert.Equal(new DateTime(anio, mes, dia), new ImportarAusenciaPrc(null).ConvertirFecha(dato, "Fecha Inicio"));
        }
    }
}
