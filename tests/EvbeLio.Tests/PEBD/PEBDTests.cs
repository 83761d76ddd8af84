using EvbeLio.PE.Modelo;
using Xunit;

namespace EvbeLio.Tests.PEBD
{
    /// <summary>
    /// EvbeLio.PE.BD (039): MapearPE carries the information lists to and from the external (Ext) tables of the
    /// information validation (ValidacionInformacionBD). The BD classes themselves build their EF6 contexts in their
    /// constructors, which the net10 test host cannot load (Oracle EF6 provider), so their jobs are not run here.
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
    }
}
