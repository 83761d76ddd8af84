/*
 * Selection list over ArbolFormato_TH using CodArbolFormato and ArbolFormato; the caller's
 * AgregarItemTodo flag is copied to the base.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class EstructuraArbolLsSel : LsSel
    {
        public EstructuraArbolLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "ArbolFormato_TH", "CodArbolFormato", "ArbolFormato", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
