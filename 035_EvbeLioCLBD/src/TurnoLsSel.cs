/*
 * Sets up an LsSel list over Turno_TPP with CodTurno and Turno, without calling CargarDatos.
 */
namespace EvbeLio.CL.BD
{
    using EVROLIN.HG.BD;

    public class TurnoLsSel : LsSel
    {
        public TurnoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "Turno_TPP", "CodTurno", "Turno", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
