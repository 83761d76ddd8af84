/*
 * Reads report parameters from one PeticionReporte string through the static helpers of
 * HerramientasReportes. The helpers count the Param elements and fetch a value by zero-based
 * position. Type F comes back as a date and the other types as text.
 */
using System;
using EVROLIN.HG.Proceso;
using Xunit;

namespace EvbeLio.Tests.HGProceso
{
    // The report parameters that SQLDinamico (050) and the Rpt parts read from a request's PeticionReporte XML.
    public class ParametrosReporteTests
    {
        /// <summary>
        /// Three parameters of types F, N and C sit at positions 0, 1 and 2.
        /// </summary>
        private const string ParamXML =
            "<PeticionReporte><CodReporte>12</CodReporte><Formato>pdf</Formato><Params>" +
            "<Param><Cod>1</Cod><TipoDato>F</TipoDato><Valor>2024/03/31</Valor></Param>" +
            "<Param><Cod>2</Cod><TipoDato>N</TipoDato><Valor>1500</Valor></Param>" +
            "<Param><Cod>3</Cod><TipoDato>C</TipoDato><Valor>ABC</Valor></Param>" +
            "</Params></PeticionReporte>";

        [Fact]
        public void NumeroParametrosXML_cuenta_los_Param()
        {
            Assert.Equal(3, HerramientasReportes.NumeroParametrosXML(ParamXML));
        }

        [Theory]
        [InlineData(1, "1500")]  // numbers come back as text
        [InlineData(2, "ABC")]
        public void ResultadoParametro_devuelve_el_valor_como_texto(int indice, string esperado)
        {
            // Position 1 is the N parameter, yet 1500 is returned as the string "1500", not as a
            // number.
            Assert.Equal(esperado, HerramientasReportes.ResultadoParametro(ParamXML, indice));
        }

        [Fact]
        public void ResultadoParametro_lee_la_fecha_en_formato_yyyy_MM_dd()
        {
            Assert.Equal(new DateTime(2024, 3, 31), HerramientasReportes.ResultadoParametro(ParamXML, 0));
        }

        [Fact]
        public void ResultadoParametro_falla_pasado_el_ultimo_parametro()
        {
            // Position 3 is one past the last parameter; any exception type is accepted here.
            Assert.ThrowsAny<Exception>(() => HerramientasReportes.ResultadoParametro(ParamXML, 3));
        }
    }
}
