using System.Collections.Generic;
using System.Net.Sockets;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;
using Conciliacion_MPE = FendaNo.Modelo.PE.Conciliacion_MPE;
using UsuarioAsignar_M = FendaNo.Modelo.PE.UsuarioAsignar_M;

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

        [Fact]
        public void Reparto_Legis_cuenta_el_caso_al_usuario_que_lo_recibe()
        {
            // The Legis file job (010 ProcesoSancionMoraArchivoLegisPrc) hands new conciliations and rulings to the
            // users with the fewest cases; the case must count for the user it went to, not for the one first in the list.
            using (var sxm = new SancionMoraPrc(NuevoMotor()))
            {
                var ana = new UsuarioAsignar_M { Usuario = "ana", Cantidad = 5 };
                var luis = new UsuarioAsignar_M { Usuario = "luis", Cantidad = 0 };
                var conciliaciones = new List<Conciliacion_MPE> { new Conciliacion_MPE() };
                sxm.AsignarUsuariosValidacionDocumentos(conciliaciones, new List<UsuarioAsignar_M> { ana, luis });
                Assert.Equal("luis", conciliaciones[0].USUARIO);
                Assert.Equal(1m, luis.Cantidad);
                Assert.Equal(5m, ana.Cantidad);

                ana = new UsuarioAsignar_M { Usuario = "ana", Cantidad = 5 };
                luis = new UsuarioAsignar_M { Usuario = "luis", Cantidad = 0 };
                var fallos = new List<Fallo_MPE> { new Fallo_MPE() };
                sxm.AsignarUsuariosValidacionDocumentos(fallos, new List<UsuarioAsignar_M> { ana, luis });
                Assert.Equal("luis", fallos[0].USUARIO);
                Assert.Equal(1m, luis.Cantidad);
                Assert.Equal(5m, ana.Cantidad);
            }
        }
    }
}
