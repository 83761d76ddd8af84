using System;
using System.Data;
using System.Reflection;
using EvbeLio.CL.BD;
using Xunit;

namespace EvbeLio.Tests.CLProceso
{
    // BorrarLiquidacionBD deletes settlement results for BorrarLiquidacionPrc and EvaluadorProPrc. A projected delete points one of
    // its shared delete commands at LiquidacionProyectada_TCL for that call only; no SQL Server listens on 127.0.0.1, so the delete fails.
    public class BorrarLiquidacionBDTests
    {
        private static string Texto(BorrarLiquidacionBD bd, string campo) =>
            ((IDbCommand)typeof(BorrarLiquidacionBD).GetField(campo, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(bd)!).CommandText;

        [Fact]
        public void Un_borrado_proyectado_que_falla_devuelve_los_comandos_a_Liquidacion_TCL()
        {
            using (var bd = new BorrarLiquidacionBD(SinServidor.NuevoMotor()))
            {
                Assert.ThrowsAny<Exception>(() => bd.BorrarLiquidacionProyectada("N1", 1m));
                Assert.ThrowsAny<Exception>(() => bd.BorrarLiquidacionProyectada("N1", 1m, 2m));
                Assert.ThrowsAny<Exception>(() => bd.BorrarLiquidacionProyectadaEmpleado("N1", 3m, 2m));

                foreach (string campo in new[] { "dcDel", "dcDelProceso", "dcDelProcesoEmpleado" })
                    Assert.StartsWith("DELETE FROM Liquidacion_TCL ", Texto(bd, campo));
            }
        }
    }
}
