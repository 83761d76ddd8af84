using EVROLIN.HG.BD;
using Xunit;

namespace EvbeLio.Tests.HGBD
{
    public class CertificadoTests
    {
        // Every Motor connection takes its connection string from here: user and password unless
        // integrated security is asked for (any flag other than null or exactly "N").
        [Theory]
        [InlineData(null, "Data Source=127.0.0.1;User id=u;password=p")]
        [InlineData("N", "Data Source=127.0.0.1;User id=u;password=p")]
        [InlineData("S", "Data Source=127.0.0.1;Integrated Security=SSPI;")]
        [InlineData("n", "Data Source=127.0.0.1;Integrated Security=SSPI;")]
        public void CadenaConexion_elige_credenciales_o_seguridad_integrada(string seguridadIntegrada, string esperada)
        {
            Certificado certificado = new Certificado("u", "p", "Data Source=127.0.0.1", EnumProveedorBD.SqlClient, EnumTipoBD.SqlServer,
                "humano", "localhost", seguridadIntegrada, "127.0.0.1", "127.0.0.1");

            Assert.Equal(esperada, certificado.CadenaConexion);
        }

        [Fact]
        public void Reconfigurar_vuelve_a_usuario_y_clave()
        {
            Certificado certificado = new Certificado("u", "p", "Data Source=127.0.0.1", EnumProveedorBD.SqlClient, EnumTipoBD.SqlServer,
                "humano", "localhost", "S", "127.0.0.1", "127.0.0.1");

            certificado.Reconfigurar("u2", "p2", "Data Source=127.0.0.1;Initial Catalog=entidad", EnumProveedorBD.SqlClient, EnumTipoBD.SqlServer);

            Assert.Equal("Data Source=127.0.0.1;Initial Catalog=entidad;User id=u2;password=p2", certificado.CadenaConexion);
        }
    }
}
