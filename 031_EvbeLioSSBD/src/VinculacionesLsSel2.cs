/*
 * Configures an LsSel over Vinculacion_VIPP keyed by NumVinculacion, with Condicion always
 * limiting it to one CodEmpleado.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SS.BD
{
    public class VinculacionesLsSel2 : LsSel
    {
        public VinculacionesLsSel2(Motor MotorBD, bool AgregarItemTodo, long CodEmpleado) : base(MotorBD, "Vinculacion_VIPP", "NumVinculacion", "Vinculacion", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            // The long is appended without Motor.Sql.Cadena, so 42 gives "CodEmpleado =42".
            Condicion = "CodEmpleado =" + CodEmpleado.ToString();
        }
    }
}
