using System;
using EvbeLio.FM.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.FMProceso
{
    /// <summary>
    /// 010: the general validation job (screen FM/ValidacionGeneral/Validar). No SQL Server listens on 127.0.0.1.
    /// </summary>
    public class ValidacionGeneralFMTests
    {
        [Fact]
        public void CargarValidacionGeneral_llega_a_la_BD()
        {
            using (var prc = new ValidacionGeneralPrc(NuevoMotor()))
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.CargarValidacionGeneral());
                // the permission check reads the security settings first: Motor reports the missing server in its message
                Assert.Contains("connection to SQL Server", ex.ToString());
            }
        }
    }
}
