/*
 * Sets up an LsSel over VinculacionEstado_VIPP (NumVinculacion, Vinculacion), restricted by
 * Condicion to one CodEmpleado, with the caller choosing AgregarItemTodo.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class VinculacionesEstadoLsSel : LsSel
    {
        public VinculacionesEstadoLsSel(Motor MotorBD, bool AgregarItemTodo, long CodEmpleado)
            : base(MotorBD, "VinculacionEstado_VIPP", "NumVinculacion", "Vinculacion", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            Condicion = "CodEmpleado =" + CodEmpleado.ToString();

        }
    }
}
