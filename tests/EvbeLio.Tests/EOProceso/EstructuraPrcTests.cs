using Xunit;

namespace EvbeLio.Tests.EOProceso
{
    public class EstructuraPrcTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("   ")]
        // the posts of a unit (AtributoOcurrenciaFltUC's second step) are asked for only with a unit code
        public void El_filtro_de_cargos_de_una_dependencia_rechaza_un_codigo_vacio(string codigo)
        {
            var prc = new global::EOProceso.EstructuraPrc(null);
            var error = Assert.Throws<ApplicationException>(() => prc.CargarFiltroCargo(codigo));
            Assert.Equal("Debe ingresar un dato válido", error.Message);
        }

        [Fact]
        // a tree level with no width gives no next unit code, before any query
        public void Un_nivel_sin_ancho_no_da_codigo_de_dependencia()
        {
            var prc = new global::EOProceso.EstructuraPrc(null);
            Assert.Equal("", prc.BuscarUltimaDependencia("01", 0));
        }

        [Theory]
        [InlineData("is_null", "NIVEL IS NULL")]
        [InlineData("is_not_null", "NIVEL IS NOT NULL")]
        // the unit search (EstructuraController's rules) asks for an empty number field: the rule carries no value
        public void Una_regla_de_busqueda_sobre_nulos_de_un_numero_no_lleva_valor(string operador, string sql)
        {
            var parametros = new List<System.Data.Common.DbParameter>();
            var regla = new global::EvbeLio.EO.Modelo.QueryRule { Field = "NIVEL", Type = "integer", Operator = operador };
            Assert.Equal(sql, global::EOProceso.QueryBuilderSqlGenerator.ProcesarRegla(regla, "+", parametros));
            Assert.Empty(parametros);
        }
    }

    public class ImportarDependenciaPrcTests
    {
        [Theory]
        [InlineData("15/03/2021", 2021, 3, 15)]
        [InlineData("15-03-2021 08:00", 2021, 3, 15)]
        // a part that is not a number makes the date invalid: the import takes 1 January 1900 and notes the field
        [InlineData("1x/03/2021", 1900, 1, 1)]
        public void La_importacion_de_dependencias_lee_las_fechas_dia_mes_anio(string dato, int anio, int mes, int dia)
        {
            var prc = new global::EvbeLio.EO.Proceso.ImportarDependenciaPrc(null);
            Assert.Equal(new DateTime(anio, mes, dia), prc.ConvertirFecha(dato, "FechaIni"));
        }
    }

    public class CargoDependenciaBDTests
    {
        [Fact]
        // a null column value means "leave it untouched" (the partial update of a post in a unit): the update goes
        // on to the database (none here) instead of failing while it writes the audit keys
        public void Actualizar_solo_valores_validos_con_nulos_llega_a_la_BD()
        {
            using (var bd = new global::EvbeLio.EO.BD.CargoDependenciaBD(SinServidor.NuevoMotor()))
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => bd.ActualizarSoloValoresValidos("01", "C1", 0, null, null, null, null, "OBS", null, null, null));
                Assert.Contains("SQL Server", ex.ToString());
            }
        }
    }
}
