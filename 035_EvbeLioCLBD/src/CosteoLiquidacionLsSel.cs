/*
 * Sets up the base list selector over CosteoLiquidacion_TCL using CodCosteoProceso and
 * NumVinculacion, with the caller choosing AgregarItemTodo.
 */
using EVROLIN.HG.BD;
namespace EvbeLio.CL.BD
{
    public class CosteoLiquidacionLsSel : LsSel
    {
        public CosteoLiquidacionLsSel(Motor MotorBD,bool AgregarItemTodo): base(MotorBD,"CosteoLiquidacion_TCL","CodCosteoProceso","NumVinculacion",false)
        {
            base.AgregarItemTodo=AgregarItemTodo;
        }
    }

}
