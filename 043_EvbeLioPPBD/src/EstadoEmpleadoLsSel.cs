using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Leer la tabla EstadoEmpleado
    /// </summary>
    public class EstadoEmpleadoLsSel : LsSel
    {
        /// <summary>
        /// Inicia la clase
        /// </summary>
        /// <param name="MotorBD">Motor de BD</param>
        /// <param name="AgregarItemTodo">Agrega el item TODO</param>
        public EstadoEmpleadoLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "EstadoEmpleado_TPP", "CodEstadoEmpleado", "EstadoEmpleado", false)
        {
            // The base constructor runs before this body, so while it runs this flag still holds
            // its default, not the caller's value.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
