/*
 * Deserializes a queued report request in two passes: first the outer ParamPeticion, then the
 * PeticionReporte held as text in its ParamXML. The inner request's parameters are then read back
 * by position, with their data types applied.
 */
using EVROLIN.HG.Comun;
using Xunit;

namespace EvbeLio.Tests.HG
{
    public class PeticionReporteTests
    {
        [Fact]
        public void ParamPeticion_lleva_la_PeticionReporte_y_sus_parametros_por_posicion()
        {
            // The form PeticionFltUC queues and EvbeLio.EP reads back: a ParamPeticion whose
            // ParamXML holds the PeticionReporte in a CDATA section.
            string xml = @"<?xml version=""1.0"" encoding=""utf-16""?>
<ParamPeticion><CodPeticion>77</CodPeticion><CterEspeciales>false</CterEspeciales><ArchivoBase>true</ArchivoBase>
<ParamXML><![CDATA[<?xml version='1.0' encoding='ISO-8859-1' ?>
<PeticionReporte><CodReporte>12</CodReporte><Formato>TXT</Formato>
<Params><Param><Cod>1</Cod><Valor>2024/03/31</Valor><TipoDato>F</TipoDato></Param><Param><Cod>2</Cod><Valor>0012</Valor><TipoDato>C</TipoDato></Param></Params>
</PeticionReporte>]]></ParamXML><Modulo>CL</Modulo><Tipo>Funciones</Tipo></ParamPeticion>";

            // The CDATA section makes ParamXML arrive as plain text, which is why a second
            // Deserializar call is needed.
            var param = (ParamPeticion)Xml.Deserializar(typeof(ParamPeticion), xml);
            Assert.Equal(77, param.CodPeticion);
            Assert.True(param.ArchivoBase);
            Assert.Equal("CL", param.Modulo);

            var peticion = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), param.ParamXML);
            // CodReporte is compared as the decimal 12m.
            Assert.Equal(12m, peticion.CodReporte);
            Assert.Equal("TXT", peticion.Formato);
            Assert.Equal(2, peticion.Params.Count);
            // Parameter 0 has TipoDato F, so its Valor 2024/03/31 comes back as a DateTime;
            // parameter 1, of type C, keeps its leading zeros as text.
            Assert.Equal(new System.DateTime(2024, 3, 31), peticion.ResultadoParametro(0));   // "F" is a date
            Assert.Equal("0012", peticion.ResultadoParametro(1));                            // others stay text
            // Positions are zero-based over Params, so index 2 with two parameters throws
            // ArgumentOutOfRangeException.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => peticion.ResultadoParametro(2));
        }
    }
}
