/*
 * Subclasses LsSel with four fixed base arguments; the only per-instance input is the
 * AgregarItemTodo flag the constructor copies.
 */
using EVROLIN.HG.BD;
using System.Web;

namespace EvbeLio.PP.BD
{
    public class MetodoVacacionesLsSel : LsSel
    {
        public MetodoVacacionesLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "VacacionesMetodo_TCL", "CodVacacionesMetodo", "VacacionesMetodo", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
