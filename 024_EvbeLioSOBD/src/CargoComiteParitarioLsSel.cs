/*
 * Binds LsSel to CargoComiteParitario_TSS over CodCargoComiteParitario and CargoComiteParitario,
 * taking AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class CargoComiteParitarioLsSel: LsSel
    {
        public CargoComiteParitarioLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "CargoComiteParitario_TSS", "CodCargoComiteParitario", "CargoComiteParitario", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
