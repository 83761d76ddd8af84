/*
 * Subclasses LsSel with fixed base arguments and keeps the caller's AgregarItemTodo flag.
 */
using EVROLIN.HG.BD;
using System.Web;

namespace EvbeLio.PP.BD
{
    public class NormaLsSel : LsSel
    {
        public NormaLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "Norma_TH", "CodNorma", "Norma", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
