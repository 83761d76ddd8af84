using System.Net.Sockets;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.PPProceso
{
    /// <summary>
    /// Staff-plant processes of 017 that EvbeLio.EP and the PP screens run: the mass transfer (EP "ATM"/"TTM"),
    /// the mass salary increment import, the employee bank-account check and the cost-centre read. No SQL
    /// Server listens on 127.0.0.1, so each job runs up to its first database call and stops there.
    /// </summary>
    public class ProcesosPlantaTests
    {
        private static void LlegaALaBD(Action trabajo)
        {
            Exception ex = Assert.ThrowsAny<Exception>(trabajo);
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) return;
                if (e is System.Data.SqlClient.SqlException) return;
                if (e.Message.Contains("connection to SQL Server")) return;
            }
            Assert.Fail(ex.ToString());
        }

        [Fact]
        public void Traslado_masivo_se_inicia_contra_la_BD()
        {
            using (var prc = new TrasladoMasivoPrc(NuevoMotor()))
                LlegaALaBD(() => prc.Iniciar(5m));
        }

        [Fact]
        public void Incremento_salarial_masivo_importa_contra_la_BD()
        {
            using (var prc = new IncremenSalMasivoPrc(NuevoMotor()))
                LlegaALaBD(() => prc.Importar(7m, new DateTime(2026, 1, 1), 1500000m));
        }

        [Fact]
        public void Cuenta_del_empleado_se_valida_contra_la_BD()
        {
            using (var prc = new InformacionBancariaPrc(NuevoMotor()))
                LlegaALaBD(() => prc.AccionesPensionados(10412m, 7m, "001122"));
        }

        [Fact]
        public void Centro_de_costo_se_lee_de_la_BD()
        {
            using (var prc = new CentroCostoPrc(NuevoMotor()))
                LlegaALaBD(() => prc.SeleccionarCentroCosto("CC01"));
        }
    }
}
