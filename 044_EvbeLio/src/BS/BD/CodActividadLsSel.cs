/*
 * Configures the base LsSel with table Actividad_TBS and columns CodActividad and Actividad, then
 * stores the caller's AgregarItemTodo flag and Condicion.
 */
using System.Data.SqlClient;

namespace EvbeLio.BS.BD
{
    public class CodActividadLsSel : EVROLIN.HG.BD.LsSel
    {
        public CodActividadLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo, string Condicion) :
            base(MotorBD, "Actividad_TBS", "CodActividad", "Actividad", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            this.Condicion = Condicion;
        }
    }
}
