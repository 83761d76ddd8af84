/*
 * Binds LsSel to FuenteRiesgoClase_TSS over CodFuenteRiesgoClase and FuenteRiesgoClase, taking
 * AgregarItemTodo from the caller.
 */
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class FuenteRiesgoClaseLsSel : LsSel
    {
        public FuenteRiesgoClaseLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "FuenteRiesgoClase_TSS", "CodFuenteRiesgoClase", "FuenteRiesgoClase", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
