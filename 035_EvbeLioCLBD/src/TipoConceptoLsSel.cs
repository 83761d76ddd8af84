/*
 * Sets up an LsSel over TipoConcepto_TCL with CodTipoConcepto, TipoConcepto and false, then stores
 * the caller's AgregarItemTodo choice.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class TipoConceptoLsSel : LsSel
    {
        public TipoConceptoLsSel(Motor MotorBD, bool AgregarItemTodo) 
        :base(MotorBD, "TipoConcepto_TCL", "CodTipoConcepto", "TipoConcepto", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        } 
    }
}
