using EvbeLio.PE.Proceso;
using Xunit;

namespace EvbeLio.Tests.PEProceso
{
    // The pension-bond and contribution-transfer requests (BonoPensionalPrc, TrasladoAportePrc) store each attached
    // document under a name made of the request and the document type.
    public class BonoTrasladoPrcTests
    {
        [Fact]
        public void Los_documentos_adjuntos_se_renombran_con_la_prestacion_y_el_tipo()
        {
            using (var bono = new BonoPensionalPrc(SinServidor.NuevoMotor()))
                Assert.Equal("PRE-BONO12-TD3.pdf", bono.ObtenerNuevoNombreArchivo("acta.final.pdf", 12m, 3m));
            using (var traslado = new TrasladoAportePrc(SinServidor.NuevoMotor()))
                Assert.Equal("PRE-TRA8-TD1.PDF", traslado.ObtenerNuevoNombreArchivo("soporte.PDF", 8m, 1m));
        }
    }
}
