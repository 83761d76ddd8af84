/*
 * Passes LsSel table TipoCotizante_TH with CodTipoCotizante for both columns, forwarding the
 * caller's AgregarItemTodo flag.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class TipoCotizanteLsSel : LsSel
    {
        public TipoCotizanteLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "TipoCotizante_TH", "CodTipoCotizante", "CodTipoCotizante", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
