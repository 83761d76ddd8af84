using System.Reflection;
using System.Runtime.CompilerServices;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using Xunit;

namespace EvbeLio.Tests.CLProceso
{
    // EvaluadorProPrc is the payroll formula evaluator behind the LQ (LiquidadorPrc) and CL jobs of EvbeLio.EP. Which process
    // runs the retroactive and reliquidation paths is decided by the process code; the constructor opens LiquidacionBD on the
    // Motor, so the rule is reached on an instance made without it.
    public class EvaluadorProPrcTests
    {
        private static bool Regla(string nombre, enumProcesoL proceso)
        {
            var prc = RuntimeHelpers.GetUninitializedObject(typeof(EvaluadorProPrc));
            return (bool)typeof(EvaluadorProPrc).GetMethod(nombre, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(prc, new object[] { proceso })!;
        }

        [Theory]
        [InlineData(enumProcesoL.RetroactivoNominaCesantias, true, false)]
        [InlineData(enumProcesoL.FondoCorte, true, false)]
        [InlineData(enumProcesoL.ReliquidacionNominaNormal, true, true)]
        [InlineData(enumProcesoL.ReliquidacionNominaLiquidacionDefinitiva, true, true)]
        [InlineData(enumProcesoL.Nomina, false, false)]
        [InlineData(enumProcesoL.RetroActivo, false, false)]  // the older retroactive code takes the normal path
        public void El_codigo_de_proceso_elige_el_camino_retroactivo_y_de_reliquidacion(enumProcesoL proceso, bool retroactivo, bool reliquidacion)
        {
            Assert.Equal(retroactivo, Regla("EsProcesoRetroactivos", proceso));
            Assert.Equal(reliquidacion, Regla("EsProcesoReliquidaciones", proceso));
        }
    }
}
