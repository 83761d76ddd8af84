using Xunit;

namespace EvbeLio.Tests.EOProceso
{
    public class AtributoPrcTests
    {
        [Fact]
        // the attribute filter (AtributoFltUC) rejects a code that is not a number before any query is built
        public void El_filtro_de_atributos_rechaza_un_codigo_no_numerico()
        {
            string codigo = "12a";
            var prc = new global::EOProceso.AtributoPrc(null);
            var error = Assert.Throws<ApplicationException>(() => prc.CargarFiltro(codigo, "LIDERAZGO"));
            Assert.Equal("Debe ingresar un número válido", error.Message);
        }
    }
}
