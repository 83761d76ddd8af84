using System;
using EvbeLio.PE.Proceso;
using Xunit;

namespace EvbeLio.Tests.PEProceso
{
    // 037 ClasesGeneralesPrc.TextADecimal/TextAString: the PE filter and save jobs (RespuestaPrestacionPrc.CargarFiltro,
    // GestionarPrestacionPrc, DescuentosPrestacionPrc) pass screen text through them as database parameter values.
    public class ClasesGeneralesPrcTests
    {
        [Theory]
        [InlineData("1500", 1500)]
        [InlineData("-7", -7)]
        public void TextADecimal_convierte_el_numero(string valor, int esperado)
        {
            Assert.Equal((decimal)esperado, ClasesGeneralesPrc.TextADecimal(valor));
        }

        [Theory]
        [InlineData("abc")]
        [InlineData("")]
        [InlineData(null)]
        public void TextADecimal_da_DBNull_si_no_es_numero(string valor)
        {
            Assert.Same(DBNull.Value, ClasesGeneralesPrc.TextADecimal(valor));
        }

        [Theory]
        [InlineData(null, null)]
        [InlineData("", null)]
        [InlineData("  ", "  ")]   // only null and empty become DBNull; spaces stay
        [InlineData("x", "x")]
        public void TextAString_da_DBNull_solo_si_es_nulo_o_vacio(string valor, string esperado)
        {
            Assert.Equal(esperado ?? (object)DBNull.Value, ClasesGeneralesPrc.TextAString(valor));
        }
    }
}
