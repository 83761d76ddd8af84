using System;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.FMProceso
{
    /// <summary>
    /// 010: the information validation job (screen FM/ValidacionInformacion/Filtro). No SQL Server listens on 127.0.0.1.
    /// </summary>
    public class ValidacionInformacionFMTests
    {
        [Fact]
        public void CargarFiltro_llega_a_la_BD()
        {
            using (var prc = new ValidacionInformacionPrc(NuevoMotor()))
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.CargarFiltro(new FiltroViewModel { CodEmpleado = 1 }));
                // the permission check reads the security settings first: Motor reports the missing server in its message
                Assert.Contains("connection to SQL Server", ex.ToString());
            }
        }
    }
}
