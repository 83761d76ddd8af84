using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Leer la tabla Genero
    /// </summary>
    public class GeneroEmpleadoLsSel : LsSel
    {
        /// <summary>
        /// Inicia la clase
        /// </summary>
        /// <param name="MotorBD">Motor de BD</param>
        /// <param name="AgregarSeleccionar">Agrega el item Seleccionar</param>
        public GeneroEmpleadoLsSel(Motor MotorBD, bool AgregarSeleccionar) : base(MotorBD, "Genero_TPP", "CodGeneroEmpleado", "GeneroEmpleado", false)
        {
            // Only the Seleccionar item is exposed here, and it takes effect only after the base
            // constructor has finished.
            this.AgregarSeleccionar = AgregarSeleccionar;
        }
    }
}
