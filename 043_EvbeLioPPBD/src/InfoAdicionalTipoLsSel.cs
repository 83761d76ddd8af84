/*
 * Passes LsSel table InfoAdicionalTipo_TPP with columns CodInfoAdicionalTipo and
 * InfoAdicionalTipo, forwarding the caller's AgregarItemTodo flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class InfoAdicionalTipoLsSel : LsSel
    {
        public InfoAdicionalTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "InfoAdicionalTipo_TPP", "CodInfoAdicionalTipo", "InfoAdicionalTipo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
