using System.Net.Sockets;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.PEProceso
{
    /// <summary>
    /// 037 late-payment sanction (SXM) and pensioner claim jobs: the allotment list of PE/PrestacionSXM and the claim filter of
    /// PE/PrestacionPensionados (054), and the automatic tacit-withdrawal process that EvbeLio.EP loads by class name. No SQL Server listens on 127.0.0.1: the allotment reads the permission
    /// first and stops at the server; the automatic process reads through PEPrestacionContexto first, whose models carry
    /// Oracle column types (NUMBER), so on the SQL Server settings it stops at the model.
    /// </summary>
    public class SancionMoraPrcTests
    {
        [Theory]
        [InlineData("RepartoSXM")]
        [InlineData("FiltroPensionados")]
        public void Trabajo_llega_a_la_BD(string trabajo)
        {
            using (var sxm = new SancionMoraPrc(NuevoMotor()))
            using (var pensionados = new PrestacionPensionadoPrc(NuevoMotor()))
            {
                Exception ex = Assert.ThrowsAny<Exception>(() =>
                {
                    if (trabajo == "RepartoSXM") sxm.CargarFiltroReparto(new PEFiltroReparto());
                    else pensionados.CargarFiltroNomina(new PrestacionPensionadoFiltroViewModel());
                });
                bool sinServidor = false;
                for (Exception e = ex; e != null; e = e.InnerException)
                    sinServidor |= (e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) || e is System.Data.SqlClient.SqlException
                        || e.Message.Contains("connection to SQL Server");
                Assert.True(sinServidor, ex.ToString());
            }
        }

        [Fact]
        public void Desistimiento_tacito_SXM_se_carga_por_nombre_y_se_detiene_en_el_modelo()
        {
            var tipo = typeof(PrestacionPrc).Assembly.GetType("EvbeLio.PE.Proceso.ValidarDesitimientoTacitoSXMPrc", true);
            var job = (IProcesoContinuo)Activator.CreateInstance(tipo, NuevoMotor());
            Exception ex = Assert.ThrowsAny<Exception>(() => job.Ejecutar());
            bool modelo = false;
            for (Exception e = ex; e != null; e = e.InnerException)
                modelo |= e.Message.Contains("The store type 'NUMBER' could not be found");
            Assert.True(modelo, ex.ToString());
        }
    }
}
