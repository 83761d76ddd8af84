/*
 * Checks that CrearModelo, called on an instance built without a Motor, returns a single-row model
 * whose two keys are -1 and whose file is empty.
 */
using EVROLIN.HG.BD;
using EvbeLio.CL.Proceso;
using Xunit;

namespace EvbeLio.Tests.CLProceso
{
    // DatoDigitalXEmbargoPrc keeps the documents attached to a garnishment; its screen starts from CrearModelo.
    public class DatoDigitalXEmbargoPrcTests
    {
        [Fact]
        public void CrearModelo_da_una_fila_sin_llaves_ni_archivo()
        {
            // The cast picks the constructor overload that takes a Motor for the null argument.
            using (var prc = new DatoDigitalXEmbargoPrc((Motor)null))
            {
                var modelo = prc.CrearModelo();
                Assert.Equal(-1M, modelo.CODDATODIGITALXEMBARGO);
                Assert.Equal(-1M, modelo.NUMEMBARGO);
                Assert.Empty(modelo.ARCHIVO);
                Assert.Equal(1, modelo.Table.Rows.Count);
            }
        }
    }
}
