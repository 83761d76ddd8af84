using System.Data;
using System.Reflection;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using Xunit;

namespace EvbeLio.Tests.PEBD
{
    /// <summary>
    /// EvbeLio.PE.BD (039): MapearPE carries the information lists to and from the external (Ext) tables of the
    /// information validation (ValidacionInformacionBD). The BD classes' queries need the database, so of their jobs only
    /// the commands they build are checked, on a Motor for SQL Server at 127.0.0.1 (nothing listens there).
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

            var externa = propia.PrestacionInformacionExtMap();
            var vuelta = MapearPE.PrestacionInformacionMap(externa);

            Assert.Equal(new[] { 7m, 8m }, externa.Select(x => x.CODPRESTACIONECONOMICA));
            Assert.Equal(new object[] { 7m, 45m, "ANA", "100", 1m, 8m, 46m, "LUIS", "l@x.co" },
                new object[] { vuelta[0].CODPRESTACIONECONOMICA, vuelta[0].CODEMPLEADO, vuelta[0].NOMBRES, vuelta[0].NUMDOCUMENTO, vuelta[0].CODTIPODOCUMENTO,
                               vuelta[1].CODPRESTACIONECONOMICA, vuelta[1].CODEMPLEADO, vuelta[1].NOMBRES, vuelta[1].EMAIL });
        }

        [Fact]
        public void Valor_de_grupo_leido_dos_veces_lleva_solo_sus_tres_parametros()
        {
            using (var bd = new LiquidacionFactorDetalleBD(SinServidor.NuevoMotor()))
            {
                Assert.ThrowsAny<Exception>(() => bd.ValorGrupo("SMMLV", "VALOR", new DateTime(2024, 1, 31)));
                Assert.ThrowsAny<Exception>(() => bd.ValorGrupo("SMMLV", "VALOR", new DateTime(2024, 2, 29)));
                var dcSel = (IDbCommand)typeof(LiquidacionFactorDetalleBD)
                    .GetField("dcSel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bd);
                Assert.Equal(3, dcSel.Parameters.Count);
                Assert.Equal(new DateTime(2024, 2, 29), ((IDataParameter)dcSel.Parameters[2]).Value);
            }
        }
    }
}
