using System;
using System.Data;
using System.IO;
using System.Reflection;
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

        // With the tab separator a space inside a field is no separator: "A B" stays the code, so the
        // check reaches the third field.
        [Fact]
        public void ProcesarArchivo_con_tabulador_no_corta_en_los_espacios()
        {
            string directorio = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directorio);
            string archivo = Path.Combine(directorio, "datos.txt");
            File.WriteAllText(archivo, "A B\t2020\t12a\n");

            CrearSinMotor().ProcesarArchivo(1, archivo, "\t");

            Assert.Contains("Linea 1: Campo Matricula no tiene el formato correcto",
                File.ReadAllLines(Path.Combine(directorio, "datosSalida.txt")));
        }
    }

    public class ArchivoInstitucionesBDTests
    {
        // A tab-separated line whose name and address hold spaces keeps its 14 columns: only the
        // last one (Zona, not a number) is refused.
        [Fact]
        public void ProcesarArchivo_con_tabulador_no_corta_en_los_espacios()
        {
            string directorio = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directorio);
            string archivo = Path.Combine(directorio, "datos.txt");
            File.WriteAllText(archivo, "C1\tColegio Central\tCalle 1\t555\tA\tP\tS\tC0\tA\tM\tN\tN\tN\tX\n");

            var bd = (ArchivoInstitucionesBD)RuntimeHelpers.GetUninitializedObject(typeof(ArchivoInstitucionesBD));
            bd.ProcesarArchivo(1, archivo, "\t");

            Assert.Contains("Linea 1: El campo 13  Zona No contiene un formato numerico ",
                File.ReadAllLines(Path.Combine(directorio, "datosSalida.txt")));
        }
    }

    // Commands built on a Motor for SQL Server at 127.0.0.1 (nothing listens there).
    public class ComandosBSTests
    {
        private static IDbCommand Comando(object bd, string campo)
        {
            return (IDbCommand)bd.GetType().GetField(campo, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bd);
        }

        [Fact]
        public void Valor_ejecutado_del_contrato_no_repite_parametros()
        {
            using (var bd = new ContratoBD(SinServidor.NuevoMotor()))
            {
                Assert.ThrowsAny<Exception>(() => bd.ObtenerValorEjecutado("7", 1m));
                Assert.ThrowsAny<Exception>(() => bd.ObtenerValorEjecutado("7", 1m));
                Assert.Equal(2, Comando(bd, "dcSelDatos").Parameters.Count);
            }
        }

        [Fact]
        public void Plan_de_bienestar_se_inserta_en_el_nivel_que_actualizan_y_borran()
        {
            // The session user is "humano", whom the permission check lets through without a query.
            var motor = SinServidor.NuevoMotor();
            motor.Certificado.Usuario = "humano";
            using (var bd = new PlanBienestarBD(motor))
            {
                Assert.ThrowsAny<Exception>(() => bd.Insertar(5m, "Plan", DateTime.Today, DateTime.Today, "A", "0"));
                var nivel = (IDataParameter)Comando(bd, "dcIns").Parameters["@CodNivel"];
                Assert.Equal(1, Convert.ToInt32(nivel.Value));
            }
        }
    }
}
