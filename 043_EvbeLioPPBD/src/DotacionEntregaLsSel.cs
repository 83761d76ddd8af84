/*
 * Two list selectors on CodDotacionEntrega: one reads DotacionEntrega_TPP, the other reads
 * DotacionEntregaDet_TPP and is narrowed by NumVinculacion.
 */
using EVROLIN.HG.BD;


namespace EvbeLio.PP.BD
{
    public class DotacionEntregaLsSel : LsSel
    {
        public DotacionEntregaLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "DotacionEntrega_TPP", "CodDotacionEntrega", "CodDotacionEntrega", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
    public class DotacionEntregaDetLsSel : LsSel
    {
        public DotacionEntregaDetLsSel(Motor MotorBD, bool AgregarItemTodo, long NumVinculacion)
            : base(MotorBD, "DotacionEntregaDet_TPP", "CodDotacionEntrega", "CodDotacionEntrega", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            // A zero NumVinculacion selects every row whose NumVinculacion is not zero rather than
            // one binding; either way the condition text ends with a group by on
            // CodDotacionEntrega.
            if(NumVinculacion!=0)
                base.Condicion = "NumVinculacion =" + NumVinculacion.ToString() + " group by CodDotacionEntrega";
            else
                 base.Condicion = "NumVinculacion <>" + NumVinculacion.ToString() + " group by CodDotacionEntrega";
        }
    }
}
