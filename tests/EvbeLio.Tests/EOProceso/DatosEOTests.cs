using System.Data;
using System.Reflection;
using Xunit;

namespace EvbeLio.Tests.EOProceso
{
    public class DatosEOTests
    {
        [Fact]
        // the vacancy filter (OcurrenciaHistoriaPrc.CargarFiltro2) asked for one occurrence binds its code once:
        // SQL Server refuses a command that declares the same parameter twice
        public void El_filtro_de_vacantes_por_ocurrencia_declara_cada_parametro_una_vez()
        {
            var motor = SinServidor.NuevoMotor();
            motor.Certificado.Usuario = "humano";
            using (var bd = new global::EvbeLio.EO.BD.OcurrenciaHistoriaBD(motor))
            {
                object nada = DBNull.Value;
                var comando = bd.CargarFiltro2("", "", "1", new DateTime(2024, 1, 31), "1,2,5,4", 15m, nada, nada,
                    nada, nada, nada, nada, nada, nada, nada, nada, nada, nada, nada, nada, nada, nada);
                var nombres = comando.Parameters.Cast<IDataParameter>().Select(p => p.ParameterName.ToUpperInvariant()).ToList();
                Assert.Contains("@CODOCURRENCIA", nombres);
                Assert.Equal(nombres.Distinct().Count(), nombres.Count);
            }
        }

        [Fact]
        // editing an emphasis (EnfasisPrc.Actualizar) reads the row twice on the same instance
        public void Una_segunda_lectura_de_enfasis_no_repite_su_parametro()
        {
            var motor = SinServidor.NuevoMotor();
            motor.Certificado.Usuario = "humano";
            using (var bd = new global::EvbeLio.EO.BD.EnfasisBD(motor))
            {
                Assert.ThrowsAny<Exception>(() => bd.Seleccionar(3m));
                Assert.ThrowsAny<Exception>(() => bd.Seleccionar(3m));
                var dcSel = (IDbCommand)bd.GetType().GetField("dcSel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bd);
                Assert.Equal(1, dcSel.Parameters.Count);
            }
        }
    }
}
