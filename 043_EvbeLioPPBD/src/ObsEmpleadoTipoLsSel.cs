/*
 * Builds an LsSel from the fixed strings ObsEmpleadoTipo_TPP, CodObsEmpleadoTipo and
 * ObsEmpleadoTipo.
 */
namespace EvbeLio.PP.BD 
{
    using EVROLIN.HG.BD;

    public class ObsEmpleadoTipoLsSel : LsSel
    {
        public ObsEmpleadoTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "ObsEmpleadoTipo_TPP", "CodObsEmpleadoTipo", "ObsEmpleadoTipo", false)
        {
            // This runs after the base constructor, so the base constructor never sees the
            // caller's flag.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
