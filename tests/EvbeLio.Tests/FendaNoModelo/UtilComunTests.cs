using FendaNo.Comun;
using FendaNo.Comun.Enums;
using Xunit;

namespace EvbeLio.Tests.FendaNoModelo
{
    public class UtilComunTests
    {
        [Theory]
        [InlineData("  José   Muñoz ", "JOSE MUNOZ")]   // spaces collapse and accents go
        [InlineData("PEÑA\tGüiza", "PENA GUIZA")]
        [InlineData("   ", "   ")]                      // blank text comes back unchanged
        [InlineData(null, null)]
        public void FormatoTexto_normaliza_nombres(string entrada, string esperado)
        {
            Assert.Equal(esperado, Util.FormatoTexto(entrada));
        }

        [Theory]
        [InlineData("SELECT * FROM EMPLEADO", true)]
        [InlineData("select deleted from t", true)]       // a word that only starts like DELETE passes
        [InlineData("select 1; delete from t", false)]    // case does not matter
        [InlineData("EXEC SP_X", false)]
        [InlineData("UPDATE\nT SET A = 1", false)]  // a line break after the keyword counts too
        public void EsConsultaValida_rechaza_escrituras(string consulta, bool esperado)
        {
            Assert.Equal(esperado, Util.EsConsultaValida(consulta));
        }

        [Theory]
        [InlineData("2024-02-01", "2024-02-29", 30)]   // the last day of the month counts as 30
        [InlineData("2024-03-31", "2024-01-15", -76)]  // reversed dates give the negative count
        [InlineData("2024-01-31", "2024-01-31", 0)]
        public void DiferenciaDias_cuenta_meses_de_30_dias(string inicio, string fin, int esperado)
        {
            Assert.Equal(esperado, Util.DiferenciaDias(DateTime.Parse(inicio), DateTime.Parse(fin)));
        }

        [Fact]
        public void ReemplazarObjetoEnTexto_pone_las_propiedades_y_espacio_por_null()
        {
            var texto = Util.ReemplazarObjetoEnTexto("@(A)-@(B)", new { A = 7, B = (string)null });
            Assert.Equal("7- ", texto);
        }

        [Fact]
        public void Enumerador_busca_por_nombre_sin_mayusculas_y_falla_con_id_fuera_de_lista()
        {
            Assert.Same(TablaMaestraEnum.Banco_MFM, TablaMaestraEnum.FromString("codbanco"));
            Assert.Equal(3, MetodosHttpEnum.FromString("GET").Id);
            Assert.Throws<InvalidOperationException>(() => EstadoPAsoEnum.FromValue(5));
        }
    }
}
