using EvbeLio.ED.BD;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.ED
{
    // The commitment screen (EvaluacionEmpleadoCompromisoAdministrativo) lists a labour commitment's
    // attributes through Get_AtributosCompromiso and reads the result's Length. No SQL Server listens
    // on 127.0.0.1, so the lookup fails.
    public class EvaluacionDesempenoTests
    {
        [Fact]
        public void Get_AtributosCompromiso_da_texto_vacio_si_la_consulta_falla()
        {
            Assert.Equal("", new EvaluacionDesempeno(NuevoMotor()).Get_AtributosCompromiso(1));
        }
    }
}
