/*
 * Subclasses LsSel with fixed base arguments and copies two caller flags onto inherited members.
 */
using EVROLIN.HG.BD;
using System.Web;

namespace EvbeLio.PP.BD
{
    public class VinculacionCategoriaLsSel : LsSel
    {
        public VinculacionCategoriaLsSel(Motor MotorBD, bool AgregarItemTodo, bool AgregarSeleccionar = false) :
            base(MotorBD, "VinculacionCategoria_TPP", "CodVinculacionCategoria", "VinculacionCategoria", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // Callers that omit the optional argument store false here.
            this.AgregarSeleccionar = AgregarSeleccionar;
        }
    }
}
