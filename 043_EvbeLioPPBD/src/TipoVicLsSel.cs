/*
 * Passes LsSel table TipoVictima_TH with columns CodTipoVictima and Descripcion, forwarding the
 * caller's AgregarItemTodo flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class TipoVicLsSel : LsSel
    {
        public TipoVicLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "TipoVictima_TH", "CodTipoVictima", "Descripcion", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
