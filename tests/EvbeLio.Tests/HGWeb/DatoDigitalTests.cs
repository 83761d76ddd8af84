using EVROLIN.HG.Proceso;
using Xunit;

namespace EvbeLio.Tests.HGWeb
{
    // DatoDigitalController.Editar(codFuncionalidad, param1..param5) finds a record's documents by the reference that the
    // screens saving them write (ProgramacionHorasDetPrc.GuardarDocumentos: Func, then Param1..ParamN with values).
    public class DatoDigitalTests
    {
        [Theory]
        [InlineData(new[] { "10", "20", "30", null, null }, "{\"Func\":\"7\",\"Param1\":\"10\",\"Param2\":\"20\",\"Param3\":\"30\"}")]
        // an empty parameter keeps the numbers of the others
        [InlineData(new[] { "10", "", "30", null, null }, "{\"Func\":\"7\",\"Param1\":\"10\",\"Param3\":\"30\"}")]
        public void La_referencia_lleva_la_funcionalidad_y_los_parametros_con_valor(string[] parametros, string esperada)
        {
            Assert.Equal(esperada, DatoDigitalPrc.ArmarReferencia(7, parametros));
        }
    }
}
