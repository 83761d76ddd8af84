/*
 * Subclasses LsSel, passing it four fixed arguments, then stores the caller's AgregarItemTodo flag
 * on the instance.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class CalendarioLsSel : LsSel
    {
        public CalendarioLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "Calendario_TH", "CodCalendario", "Calendario", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
