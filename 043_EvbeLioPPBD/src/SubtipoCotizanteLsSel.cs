/*
 * Passes LsSel table SubtipoCotizante_TH with CodSubTipoCotizante for both columns, forwarding the
 * caller's AgregarItemTodo flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class SubtipoCotizanteLsSel : LsSel
    {
        public SubtipoCotizanteLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "SubtipoCotizante_TH", "CodSubTipoCotizante", "CodSubTipoCotizante", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
