using System;
using System.Runtime.CompilerServices;
using EvbeLio.ED.Proceso;
using Xunit;

namespace EvbeLio.Tests.ED
{
    public class EvaluacionPrcTests
    {
        // Motor loads System.Data.OracleClient, which .NET 10 lacks, so the process is made without its constructor:
        // the form checks below reject the evaluation before its first database call (the one-per-year rule).
        private static EvaluacionPrc CrearSinMotor()
        {
            return (EvaluacionPrc)RuntimeHelpers.GetUninitializedObject(typeof(EvaluacionPrc));
        }

        private static string F(int mes, int dia) => new DateTime(2024, mes, dia).ToShortDateString();

        // A new managers' evaluation period (EvaluacionUC with the managers' type): the first missing or out-of-order
        // field is reported; every optional date must lie between the initial and final dates.
        [Theory]
        [InlineData("", "1", "1", "1", 1, 1, 12, 31, 12, 31, "", "", "Debe ingresar la Descripcion para la evaluación")]
        [InlineData("E", "1", "1", "", 1, 1, 12, 31, 12, 31, "", "", "Debe escoger un Tipo de Interpretacion")]
        [InlineData("E", "1", "1", "1", 12, 31, 1, 1, 12, 31, "", "", "La fecha inicial debe ser menor a la fecha final del proceso")]
        [InlineData("E", "1", "1", "1", 1, 1, 12, 31, 6, 30, "", "", "La fecha final debe ser menor a la fecha cierre del proceso")]
        [InlineData("E", "1", "1", "1", 2, 1, 6, 30, 12, 31, "1/15", "", "La fecha de concertación debe estar entre la fecha inicial y la fecha final del proceso")]
        [InlineData("E", "1", "1", "1", 2, 1, 6, 30, 12, 31, "", "7/15", "La segunda fecha de calificación debe estar entre la fecha inicial y la fecha final del proceso")]
        public void Insertar_rechaza_el_periodo_mal_formado(string evaluacion, string clase, string tipo, string interpretacion,
            int mesIni, int diaIni, int mesFin, int diaFin, int mesCierre, int diaCierre, string concertacion, string calificacion2, string mensaje)
        {
            string Opcional(string md) => md == "" ? "" : F(int.Parse(md.Split('/')[0]), int.Parse(md.Split('/')[1]));

            var ex = Assert.Throws<ApplicationException>(() => CrearSinMotor().Insertar(evaluacion, clase, tipo, interpretacion,
                F(mesIni, diaIni), F(mesFin, diaFin), F(mesCierre, diaCierre), "", "A", false,
                Opcional(concertacion), "", "", "", "", Opcional(calificacion2)));

            Assert.Equal(mensaje, ex.Message);
        }
    }
}
