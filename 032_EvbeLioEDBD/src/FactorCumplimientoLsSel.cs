using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Lista de factores de cumplimiento de FactorCumplimiento_TED (IndicadorValorAgregadoUC), valorada por CodFactorCumplimiento.
    /// </summary>
    public class FactorCumplimientoLsSel : LsSel
    {
        public FactorCumplimientoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD,
                   "FactorCumplimiento_TED",
                   "CodFactorCumplimiento",
                   "FactorCumplimiento",
                   false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
