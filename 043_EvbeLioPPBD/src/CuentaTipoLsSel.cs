/*
 * Builds a selection list from CuentaTipo_TPP, keyed by CodCuentaTipo and showing CuentaTipo, with
 * an optional all item.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class CuentaTipoLsSel : LsSel
    {
        public CuentaTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "CuentaTipo_TPP", "CodCuentaTipo", "CuentaTipo",false )
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
