using System.IO;
using System.Runtime.CompilerServices;
using EvbeLio.BS.BD;
using Xunit;

namespace EvbeLio.Tests.BSBD
{
    public class ArchivoMatriculaBDTests
    {
        // Motor loads System.Data.OracleClient, a .NET Framework assembly that .NET 10 lacks, so the
        // object is made without its constructor: a rejected line never reaches Motor or the connection.
        private static ArchivoMatriculaBD CrearSinMotor()
        {
            return (ArchivoMatriculaBD)RuntimeHelpers.GetUninitializedObject(typeof(ArchivoMatriculaBD));
        }

        // The upload job checks each line before any insert: a line that fails a check is counted as an
        // error and written to <file>Salida.txt, and no database call is made for it.
        [Theory]
        [InlineData("", "Linea 1: no contiene datos")]
        [InlineData("ABC;2020", "Linea 1: no contiene los campos completos")]
        [InlineData(";2020;123", "Linea 1: Campo Codigo no se encontro")]
        [InlineData("1234567890123456;2020;123", "Linea 1: Campo Codigo Tiene una mayor a 15 Bytes")]
        [InlineData("ABC;;123", "Linea 1: Campo  Año no se encontro")]
        [InlineData("ABC;20200;123", "Linea 1: Campo  Año Tiene una mayor a 4 Bytes")]
        [InlineData("ABC;20x0;123", "Linea 1: Campo  Año no tiene el formato correcto")]
        [InlineData("ABC;2020;", "Linea 1: Campo Matricula no se encontro")]
        [InlineData("ABC;2020;1234567", "Linea 1: Campo Matricula Tiene una mayor a 6 Bytes")]
        [InlineData("ABC;2020;12a", "Linea 1: Campo Matricula no tiene el formato correcto")]
        public void ProcesarArchivo_rechaza_la_linea_y_la_anota_en_el_log(string linea, string mensaje)
        {
            string directorio = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directorio);
            string archivo = Path.Combine(directorio, "datos.txt");
            File.WriteAllText(archivo, linea + "\n");

            string resultado = CrearSinMotor().ProcesarArchivo(1, archivo, ";");

            string log = Path.Combine(directorio, "datosSalida.txt");
            Assert.Equal("1&0&1&" + log, resultado);
            Assert.Contains(mensaje, File.ReadAllLines(log));
        }
    }
}
