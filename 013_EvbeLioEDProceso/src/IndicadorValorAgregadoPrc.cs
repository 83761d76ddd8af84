/*
 * Thin process wrapper over IndicadorValorAgregadoBD, which it creates in the constructor and
 * disposes along with itself. Insertar and Actualizar pass their arguments through unchanged.
 */
using EvbeLio.ED.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.ED.Proceso
{
    public class IndicadorValorAgregadoPrc : BasePrc
    {
        IndicadorValorAgregadoBD bdIndicadorValorAgregado;

        public IndicadorValorAgregadoPrc(Motor MotorPrc) : base(MotorPrc)
        {
            bdIndicadorValorAgregado = new IndicadorValorAgregadoBD(MotorPrc);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdIndicadorValorAgregado.Dispose();
            }
            // Cleared even when not disposing, so any call after disposal fails on the null field.
            bdIndicadorValorAgregado = null;
            base.Dispose(disposing);
        }

        public void Insertar(decimal CodEvaluacion, decimal CodEmpleado, decimal CodIndicadorVlrA, decimal CodFactorCumplimiento)
        {
            bdIndicadorValorAgregado.Insertar(CodEvaluacion, CodEmpleado, CodIndicadorVlrA, CodFactorCumplimiento);
        }

        /// <summary>
        /// Takes the employee code before the evaluation code, the reverse of Insertar, and passes
        /// them on in that order.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal CodEvaluacion, decimal CodIndicador, decimal CodFactor)
        {
            bdIndicadorValorAgregado.Actualizar(CodEmpleado, CodEvaluacion, CodIndicador, CodFactor);
        }
    }
}
