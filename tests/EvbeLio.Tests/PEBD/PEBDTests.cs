/*
 * Tests the PE.BD data layer without a live database. A list of information records goes to the
 * external type and back. ADO.NET classes are called so the commands they build can be inspected,
 * even though each query fails. The permission check is reached before any query. A private
 * proration method is invoked by reflection.
 */
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using Xunit;

namespace EvbeLio.Tests.PEBD
{
    /// <summary>
    /// EvbeLio.PE.BD (039): MapearPE carries the information lists to and from the external (Ext) tables of the
    /// information validation (ValidacionInformacionBD). The BD classes' queries need the database: the ADO.NET classes
    /// (LiquidacionFactorDetalleBD, TiempoServicioBD) are made with the Motor of SinServidor (SQL Server at 127.0.0.1, where
    /// nothing listens) and only the commands they build are checked; the classes that build EF6 contexts in their
    /// constructors, which the net10 test host cannot load (Oracle EF6 provider), are reached for a computation that
    /// touches no context on an object made without its constructor.
    /// </summary>
    public class PEBDTests
    {
        [Fact]
        public void Informacion_de_la_prestacion_pasa_a_la_tabla_externa_y_vuelve_igual()
        {
            var propia = new List<PrestacionInformacion_MPE>
            {
                new PrestacionInformacion_MPE { CODPRESTACIONECONOMICA = 7, CODEMPLEADO = 45, NOMBRES = "ANA", NUMDOCUMENTO = "100", CODTIPODOCUMENTO = 1 },
                new PrestacionInformacion_MPE { CODPRESTACIONECONOMICA = 8, CODEMPLEADO = 46, NOMBRES = "LUIS", EMAIL = "l@x.co" }
            };

            // The round trip goes through both mapping directions, so a field dropped in either
            // one shows up as a mismatch below.
            var externa = propia.PrestacionInformacionExtMap();
            var vuelta = MapearPE.PrestacionInformacionMap(externa);

            // Expected codes are written as decimals because a boxed int 7 does not equal a boxed
            // 7m, so int literals would fail the comparison.
            Assert.Equal(new[] { 7m, 8m }, externa.Select(x => x.CODPRESTACIONECONOMICA));
            // Only the fields each record set are compared. The second record never sets
            // NUMDOCUMENTO or CODTIPODOCUMENTO, so those are not checked for it.
            Assert.Equal(new object[] { 7m, 45m, "ANA", "100", 1m, 8m, 46m, "LUIS", "l@x.co" },
                new object[] { vuelta[0].CODPRESTACIONECONOMICA, vuelta[0].CODEMPLEADO, vuelta[0].NOMBRES, vuelta[0].NUMDOCUMENTO, vuelta[0].CODTIPODOCUMENTO,
                               vuelta[1].CODPRESTACIONECONOMICA, vuelta[1].CODEMPLEADO, vuelta[1].NOMBRES, vuelta[1].EMAIL });
        }

        [Fact]
        public void Valor_de_grupo_leido_dos_veces_lleva_solo_sus_tres_parametros()
        {
            using (var bd = new LiquidacionFactorDetalleBD(SinServidor.NuevoMotor()))
            {
                // Both calls fail for lack of a server. What matters is the state the reused dcSel
                // command keeps afterwards.
                Assert.ThrowsAny<Exception>(() => bd.ValorGrupo("SMMLV", "VALOR", new DateTime(2024, 1, 31)));
                Assert.ThrowsAny<Exception>(() => bd.ValorGrupo("SMMLV", "VALOR", new DateTime(2024, 2, 29)));
                var dcSel = (IDbCommand)typeof(LiquidacionFactorDetalleBD)
                    .GetField("dcSel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bd);
                // Three parameters after two calls shows the second call did not add to the first
                // call's parameters, which would give six.
                Assert.Equal(3, dcSel.Parameters.Count);
                // The third parameter holds the date of the last call, 29 Feb 2024, not the first
                // call's 31 Jan.
                Assert.Equal(new DateTime(2024, 2, 29), ((IDataParameter)dcSel.Parameters[2]).Value);
            }
        }

        [Fact]
        public void Nomina_historica_lleva_cada_tipo_de_concepto_como_parametro()
        {
            using (var bd = new LiquidacionFactorBD(SinServidor.NuevoMotor()))
            {
                IDbCommand command = bd.CargarNominaHistorica(45m, DBNull.Value, "20241", "I,D");
                // The concept types must not be pasted into the SQL text.
                Assert.DoesNotContain("I,D", command.CommandText);
                // The employee code arrives as the string "45", and the period "20241" gets a
                // trailing %. "I,D" becomes two parameters, and the DBNull argument adds none of
                // its own.
                Assert.Equal(new object[] { "45", "20241%", "I", "D" }, command.Parameters.Cast<IDataParameter>().Select(p => p.Value));
            }
        }

        [Fact]
        public void Pasar_archivos_a_la_prestacion_nueva_pide_el_permiso_de_insertar()
        {
            using (var bd = new ArchivoSolicitudBD(SinServidor.NuevoMotor()))
            {
                // the permission check reads the security settings first; SeguridadBD reports the missing server in its own words
                var ex = Assert.Throws<ApplicationException>(() => bd.ActualizarArchivos(7m, "15"));
                Assert.StartsWith("Error en leerConfiguracionSeguridad", ex.Message);
            }
        }

        [Theory]
        [InlineData(2024, 1, 3000)]
        [InlineData(2023, 2, 3000)]
        public void Capital_de_un_mes_completo_es_el_valor_del_mes(int anio, int mes, int esperado)
        {
            // With no constructor run, every field is null or zero, so this only works while
            // CalcularValorProrrateado reads no instance state.
            var bd = (PrestacionOTBD)RuntimeHelpers.GetUninitializedObject(typeof(PrestacionOTBD));
            var prorrateo = typeof(PrestacionOTBD).GetMethod("CalcularValorProrrateado", BindingFlags.NonPublic | BindingFlags.Instance);

            // Feb 2023 has 28 days, so the last day is the 28th. A full month still yields the
            // whole 3000, as in the 31-day January.
            var fechaLiquidacion = new DateTime(anio, mes, DateTime.DaysInMonth(anio, mes));
            var valor = (decimal)prorrateo.Invoke(bd, new object[] { 3000m, fechaLiquidacion, new DateTime(2020, 1, 1) });

            Assert.Equal((decimal)esperado, valor);
        }

        [Fact]
        public void Capital_del_mes_de_inicio_cuenta_los_dias_desde_el_inicio()
        {
            var bd = (PrestacionOTBD)RuntimeHelpers.GetUninitializedObject(typeof(PrestacionOTBD));
            var prorrateo = typeof(PrestacionOTBD).GetMethod("CalcularValorProrrateado", BindingFlags.NonPublic | BindingFlags.Instance);

            // 1500 is half of 3000 for a start on the 16th of a 31-day month, so the rule is not
            // 16 of 31 days, which would give about 1548.
            var valor = (decimal)prorrateo.Invoke(bd, new object[] { 3000m, new DateTime(2024, 1, 31), new DateTime(2024, 1, 16) });

            Assert.Equal(1500m, valor);
        }

        [Fact]
        public void Guardar_el_tiempo_de_servicio_dos_veces_no_repite_parametros()
        {
            using (var bd = new TiempoServicioBD(SinServidor.NuevoMotor()))
            {
                // The empty selection list keeps the insert from adding linked rows.
                var vinculaciones = new List<FendaNo.Modelo.PE.TO.VinculacionSeleccionada_TO>();
                Assert.ThrowsAny<Exception>(() => bd.Insertar(1m, DBNull.Value, new DateTime(2000, 1, 1), new DateTime(2020, 1, 1), 7200m, 0m, 7200m, 1028m, DBNull.Value, "primera", vinculaciones));
                Assert.ThrowsAny<Exception>(() => bd.Insertar(1m, DBNull.Value, new DateTime(2000, 1, 1), new DateTime(2020, 1, 1), 7200m, 0m, 7200m, 1028m, DBNull.Value, "segunda", vinculaciones));
                var dcIns = (IDbCommand)typeof(TiempoServicioBD)
                    .GetField("dcIns", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bd);
                // Ten parameters after two inserts shows dcIns keeps one set of parameters instead
                // of gaining a second set on each call.
                Assert.Equal(10, dcIns.Parameters.Count);
            }
        }
    }
}
