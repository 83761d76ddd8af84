using EVROLIN.HG.Comun;
using Xunit;

namespace EvbeLio.Tests.HG
{
    public class UtilHGTests
    {
        private readonly UtilHG Funcion = new UtilHG();

        [Theory]
        [InlineData("123", 6, '0', true, "000123")]
        [InlineData("123", 6, ' ', false, "123   ")]
        [InlineData("1234567", 4, '0', true, "1234")]  // longer text is cut to the width, as in Oracle
        [InlineData("1234567", 4, ' ', false, "1234")]
        [InlineData("", 3, '|', true, "|||")]          // empty text is filled, not left empty
        public void LPad_RPad_dejan_el_campo_del_ancho_pedido(string texto, int largo, char caracter, bool izquierda, string esperado)
        {
            Assert.Equal(esperado, izquierda ? Funcion.LPad(texto, largo, caracter) : Funcion.RPad(texto, largo, caracter));
        }

        [Theory]
        [InlineData("202403", 1, 4, "2024")]
        [InlineData("202403", 5, 2, "03")]
        [InlineData("12345", -3, 99, "345")]           // a negative start counts from the end
        [InlineData("12345", 0, 2, "12")]              // 0 counts as 1
        [InlineData("12345", 9, 2, "")]                // past the end
        [InlineData("12345", 4, 99, "45")]             // length past the end stops at the end
        public void Substr_sigue_las_posiciones_de_Oracle(string texto, int inicio, int largo, string esperado)
        {
            Assert.Equal(esperado, Funcion.Substr(texto, inicio, largo));
        }

        [Theory]
        [InlineData("12.73", 1, "0.05", "12.70")]   // truncating the fraction in steps keeps the integer part
        [InlineData("-12.37", 2, "1", "-12")]       // rounding up a negative goes to its ceiling
        [InlineData("5.5", 3, "1", "6")]            // the common method takes a half up
        public void Redondeo_sigue_su_metodo(string valor, int metodo, string paso, string esperado)
        {
            var c = System.Globalization.CultureInfo.InvariantCulture;
            Assert.Equal(decimal.Parse(esperado, c), Util.Redondeo(decimal.Parse(valor, c), metodo, decimal.Parse(paso, c)));
        }

        [Fact]
        public void Decode_compara_numeros_por_valor_y_usa_el_defecto()
        {
            // The bank-file office rule: a leading 4, 0 or 3 gives position 2, anything else 1.
            Assert.Equal(2, Funcion.Decode(4m, 4, 2, 0, 2, 3, 2, 1));
            Assert.Equal(1, Funcion.Decode(7m, 4, 2, 0, 2, 3, 2, 1));
            Assert.Equal("02", Funcion.Decode("A", "C", "01", "A", "02"));
            Assert.Null(Funcion.Decode("X", "C", "01"));
        }

        [Fact]
        public void Nvl_cambia_nulos_y_texto_vacio_por_el_defecto()
        {
            Assert.Equal("abcd", Funcion.Nvl("abcd", "bcda"));
            Assert.Equal("bcda", Funcion.Nvl("", "bcda"));
            Assert.Equal(25, Funcion.Nvl(System.DBNull.Value, 25));
            Assert.Equal(25, Funcion.Nvl(null, 25));
        }

        [Theory]
        [InlineData("12,5", "12.5")]
        [InlineData("12.5", "12.5")]
        [InlineData("1.234,56", "1234.56")]
        [InlineData("1,234.56", "1234.56")]
        [InlineData("1.234.567", "1234567")]          // one sign repeated only groups thousands
        [InlineData(" 45 ", "45")]
        public void ObtenerTexto2Decimal_acepta_punto_o_coma(string texto, string esperado)
        {
            Assert.Equal(decimal.Parse(esperado, System.Globalization.CultureInfo.InvariantCulture), UtilHG.ObtenerTexto2Decimal(texto));
        }

        [Fact]
        public void TextoXListaDecimal_salta_vacios_y_TextoXDecimal_da_null_si_no_es_numero()
        {
            Assert.Equal(new[] { 1m, 6m, 11m }, UtilHG.TextoXListaDecimal("1, 6,,11"));
            Assert.Equal(new[] { 3m, 4m }, UtilHG.TextoXListaDecimal("3;4", ';'));
            Assert.Equal(13m, UtilHG.TextoXDecimal("13"));
            Assert.Null(UtilHG.TextoXDecimal("x"));
        }

        [Fact]
        public void VerificarLength_lanza_el_mensaje_si_el_valor_es_mas_largo()
        {
            Assert.Equal("123", Funcion.VerificarLength("123", 3, "ERROR"));
            var ex = Assert.Throws<System.ApplicationException>(() => Funcion.VerificarLength("1234", 3, "ERROR en coddane:1234"));
            Assert.Equal("ERROR en coddane:1234", ex.Message);
        }
    }
}
