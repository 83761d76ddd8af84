/*
 * Subclasses LsSel with fixed base arguments; the two constructors differ only in whether the
 * inherited Condicion is set.
 */
using EVROLIN.HG.BD;
using System.Web;

namespace EvbeLio.PP.BD
{
    public class VinculacionEstadoLsSel : LsSel
    {
        public VinculacionEstadoLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "VinculacionEstado_TPP", "CodVinculacionEstado", "VinculacionEstado", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;            
        }

        public VinculacionEstadoLsSel(Motor MotorBD, bool AgregarItemTodo, bool mostrarEstadoRevocado) :
            base(MotorBD, "VinculacionEstado_TPP", "CodVinculacionEstado", "VinculacionEstado", false)
        {
            // When mostrarEstadoRevocado is false, Condicion gets a predicate excluding
            // CodVinculacionEstado 5; when true, Condicion keeps whatever the base constructor
            // left.
            if (!mostrarEstadoRevocado)
                base.Condicion = "CodVinculacionEstado <> 5";

            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
