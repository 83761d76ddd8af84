using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Leer la tabla DatoDigital
    /// </summary>
    public class DatoDigitalLsSel : LsSel
    {
        /// <summary>
        /// inicia la clase
        /// </summary>
        /// <param name="MotorBD">Motor de BD</param>
        /// <param name="AgregarItemTodo">Agrega el item Todo</param>
        public DatoDigitalLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "DatoDigital_TPP", "CodDatoDigital", "DatoDigital", false)
        {
            // This is applied after the base constructor, so it can only affect work done once
            // construction completes.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
