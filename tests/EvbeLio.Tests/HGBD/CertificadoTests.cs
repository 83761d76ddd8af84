using System.Collections.Generic;
using System.Data;
using System.Globalization;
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

        // A filtered load with a maximum on SQL Server puts TOP after DISTINCT.
        [Fact]
        public void TopeFiltro_pone_Top_despues_de_DISTINCT()
        {
            Motor motor = SinServidor.NuevoMotor();
            IDbCommand dc = motor.CrearCommand(motor.CrearConnection());
            dc.CommandText = "SELECT DISTINCT CODEMPLEADO FROM EMPLEADO_TPP";

            motor.TopeFiltro(dc, 5);

            Assert.StartsWith("SELECT DISTINCT Top 5 ", dc.CommandText);
        }

        // A search text with an apostrophe gives a filter that the DataView accepts.
        [Fact]
        public void DividirParaDataView_acepta_apostrofes()
        {
            DataTable tabla = new DataTable();
            tabla.Columns.Add("Descripcion");
            tabla.Rows.Add("D'ANGELO PEREZ");
            tabla.Rows.Add("ANGELO RUIZ");

            DataView vista = new DataView(tabla) { RowFilter = SinServidor.NuevoMotor().Sql.DividirParaDataView("d'angelo") };

            Assert.Equal(1, vista.Count);
        }

        // On SQL Server a date pattern with no CONVERT style (en-US) goes to FORMAT as a quoted pattern.
        [Fact]
        public void ConvCharConFormato_sin_estilo_usa_el_patron_de_la_cultura()
        {
            CultureInfo cultura = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal("FORMAT(FECHA, 'M/d/yyyy')", SinServidor.NuevoMotor().Sql.ConvCharConFormato("FECHA"));
            }
            finally
            {
                CultureInfo.CurrentCulture = cultura;
            }
        }

        // The exported query takes each parameter's value as its type asks: text quoted, whole numbers as numbers.
        [Fact]
        public void ObtenerQueryParaExportar_escribe_texto_y_enteros()
        {
            List<object> parametros = new List<object>
            {
                new System.Data.SqlClient.SqlParameter("@NOMBRE", "ANA"),
                new System.Data.SqlClient.SqlParameter("@CODEMPLEADO", 25)
            };

            using (UtilHGBD util = new UtilHGBD(SinServidor.NuevoMotor()))
                Assert.Equal("SELECT * FROM EMPLEADO_TPP WHERE NOMBRE = 'ANA' AND CODEMPLEADO = 25",
                    util.ObtenerQueryParaExportar("SELECT * FROM EMPLEADO_TPP WHERE NOMBRE = @NOMBRE AND CODEMPLEADO = @CODEMPLEADO", parametros));
        }
    }
}
