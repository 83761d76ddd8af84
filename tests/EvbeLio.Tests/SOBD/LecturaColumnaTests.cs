using System;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using EvbeLio.SO.BD;
using Xunit;

namespace EvbeLio.Tests.SOBD
{
    // The SO screens read one column chosen by name; the name goes into the SQL text, so each reader
    // refuses anything but an identifier before it builds the query. Motor loads System.Data.OracleClient,
    // which .NET 10 lacks, so the objects are made without their constructors: a refused name never
    // reaches Motor.
    public class LecturaColumnaTests
    {
        private static T SinMotor<T>()
        {
            return (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        }

        [Theory]
        [InlineData("CANTIDAD,X", "1")]
        [InlineData("1A", "1")]
        [InlineData(null, "1")]
        [InlineData("CANTIDAD", "uno")]   // a code that is not a number is refused too
        public void BotiquinInformacion_devuelve_cero_sin_consultar(string campo, string codElemento)
        {
            Assert.Equal("0", SinMotor<InspeccionSeguridadTecnicoBD>().BotiquinInformacion(codElemento, campo));
        }

        [Theory]
        [InlineData("AnalisisVulnerabilidad", "A, B")]
        [InlineData("AnalisisVulnerabilidad", "t1.AMENAZA; DELETE")]
        [InlineData("ResultadoInspeccion", "a;b")]
        [InlineData("ResultadoInspeccion", "[x]")]
        [InlineData("ResultadoInspeccion", "t1.fechalimite")]   // this reader takes no qualifier
        public void Lectura_de_columna_rechaza_lo_que_no_es_identificador(string lector, string campo)
        {
            Action leer = lector == "AnalisisVulnerabilidad"
                ? (Action)(() => SinMotor<AnalisisVulnerabilidadBD>().ObtenerInformacionDetalleAmenaza1(1, campo))
                : () => SinMotor<ResultadoInspeccionBD>().ObtenerCuantificacionRiesgoColumna(1, campo);

            Assert.Throws<ArgumentException>(leer);
        }

        [Fact]
        public void Reunion_DataSource_es_la_tabla_que_carga_Seleccionar()
        {
            using (var bd = new ReunionComiteBD(SinServidor.NuevoMotor()))
                Assert.Equal("COMITEPARITARIOREUNION_TSS", bd.DataSource.TableName);
        }
    }

    // Commands built on a Motor for SQL Server at 127.0.0.1 (nothing listens there).
    public class ComandosSOTests
    {
        [Fact]
        public void Filtro_de_comite_pasa_el_registro_sin_comillas()
        {
            using (var bd = new ComiteParitarioBD(SinServidor.NuevoMotor()))
            {
                IDbCommand dc = bd.CargarGrid("", "", "", "R-12", "", "");
                Assert.Equal("R-12", ((IDataParameter)dc.Parameters[0]).Value);
            }
        }

        [Fact]
        public void Guardar_y_actualizar_el_diagnostico_no_repite_parametros()
        {
            using (var bd = new EvaluacionEstandaresBD(SinServidor.NuevoMotor()))
            {
                Assert.ThrowsAny<Exception>(() => bd.InsertarDiagnostico(1m, DateTime.Today, "900", "U", DateTime.Today));
                Assert.ThrowsAny<Exception>(() => bd.ActualizarDiagnostico(1m, DateTime.Today, "900", "U"));
                var dcIns = (IDbCommand)typeof(EvaluacionEstandaresBD)
                    .GetField("dcIns", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bd);
                Assert.Equal(4, dcIns.Parameters.Count);
            }
        }

        [Fact]
        public void Filtro_de_valoracion_repetido_no_acumula_condiciones()
        {
            var motor = SinServidor.NuevoMotor();
            motor.Certificado.Usuario = "humano";
            using (var bd = new ValoracionRiesgoBD(motor))
            {
                bd.CargarFiltro(5m, "Z1");
                IDbCommand dc = bd.CargarFiltro(5m, "Z1");
                Assert.Equal(2, dc.Parameters.Count);
                Assert.StartsWith(" AND CODMATRIZPELIGRO = ", dc.CommandText);
                Assert.Equal(1, dc.CommandText.Split(new[] { " AND CODZONA =" }, StringSplitOptions.None).Length - 1);
            }
        }
    }
}
