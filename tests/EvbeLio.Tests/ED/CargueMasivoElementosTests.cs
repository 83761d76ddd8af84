using System;
using System.IO;
using System.Runtime.CompilerServices;
using EvbeLio.ED.Proceso;
using Xunit;

namespace EvbeLio.Tests.ED
{
    public class CargueMasivoElementosTests
    {
        // Motor loads System.Data.OracleClient, which .NET 10 lacks, so the process is made without its
        // constructor: the checks below reject a line before any database call.
        private static EvaluacionEmpleadoElementoCargueMasivoPrc CrearSinMotor()
        {
            return (EvaluacionEmpleadoElementoCargueMasivoPrc)RuntimeHelpers.GetUninitializedObject(typeof(EvaluacionEmpleadoElementoCargueMasivoPrc));
        }

        // The bulk load of commitments and competencies (case I agrees them, U rates them) checks each
        // line's shape and codes first; a rejected line is counted and written to <file>Msg.txt.
        [Theory]
        [InlineData("", "I", "Linea 1: no contiene datos")]
        [InlineData("1;x;1;x;9;x;1;5", "I", "Linea 1: La linea del archivo no tiene los campos requeridos.")]
        [InlineData("1;x;1;x;9;x;1;5;a;b;c;d;e;f", "U", "Linea 1: La linea del archivo no tiene los campos requeridos.")]
        [InlineData("1;x;1;x;9;x;1;5;a;b;c;d", "X", "Linea 1: El Caso (I o U) no es válido, Consulte a su Proveedor")]
        [InlineData("E;x;1;x;9;x;1;5;a;b;c;d;e;f", "I", "Linea 1: El Codigo de la Evaluacion no es valido")]
        [InlineData("1;x;1;x;;x;1;5;a;b;c;d", "U", "Linea 1: El Codigo del Empleado no es valido")]
        [InlineData("1;x;S;x;9;x;1;5;a;b;c;d", "U", "Linea 1: La Secuencia de Evaluacion Empleado no es valida")]
        [InlineData("1;x;1;x;9;x;1;C;a;b;c;d;e;f", "I", "Linea 1: la Competencia no es valida")]
        public void EjecutarCargueMasivo_rechaza_la_linea_y_la_anota(string linea, string caso, string mensaje)
        {
            string directorio = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directorio);
            string archivo = Path.Combine(directorio, "carga.txt");
            File.WriteAllText(archivo, linea + "\n");

            string resultado = CrearSinMotor().EjecutarCargueMasivo(archivo, ";", caso);

            Assert.Equal("1&0&1&" + archivo + "Msg.txt", resultado);
            Assert.Equal(mensaje, File.ReadAllText(archivo + "Msg.txt").TrimEnd());
            Directory.Delete(directorio, true);
        }

        // The text fields of an agreed commitment: the first missing one is reported; the score is
        // required only when the commitment is rated (EsCalificable "S").
        [Theory]
        [InlineData("F", "", "criterio", "10", "S", "El campo Meta es requerido")]
        [InlineData("no", "meta", "criterio", "10", "S", "La Fecha establecida para la Meta no es valida")]
        [InlineData("F", "meta", "", "10", "S", "El campo de Criterios es requerido")]
        [InlineData("F", "meta", "criterio", "x", "S", "El puntaje no es valido")]
        [InlineData("F", "meta", "criterio", "x", "N", "")]
        [InlineData("F", "meta", "criterio", "10", "S", "")]
        public void DatosCompromisos_informa_el_primer_dato_que_falta(string fecha, string meta, string criterios, string puntaje, string esCalificable, string mensaje)
        {
            if (fecha == "F") fecha = new DateTime(2024, 1, 31).ToShortDateString();

            Assert.Equal(mensaje, CrearSinMotor().DatosCompromisos(fecha, meta, criterios, puntaje, esCalificable));
        }

        // The text fields of an agreed competency, checked in order element, date, criteria, evidence, score.
        [Theory]
        [InlineData("", "F", "c", "e", "10", "El campo de Contribución es requerido")]
        [InlineData("el", "no", "c", "e", "10", "La fecha Limite no es valida")]
        [InlineData("el", "F", "", "e", "10", "El campo de Criterios es requerido")]
        [InlineData("el", "F", "c", "", "10", "El campo de Evidencias es requerido")]
        [InlineData("el", "F", "c", "e", "", "El puntaje no es valido")]
        [InlineData("el", "F", "c", "e", "10", "")]
        public void DatosCompetencias_informa_el_primer_dato_que_falta(string elemento, string fecha, string criterios, string evidencias, string puntaje, string mensaje)
        {
            if (fecha == "F") fecha = new DateTime(2024, 1, 31).ToShortDateString();

            Assert.Equal(mensaje, CrearSinMotor().DatosCompetencias(elemento, fecha, criterios, evidencias, puntaje));
        }
    }
}
