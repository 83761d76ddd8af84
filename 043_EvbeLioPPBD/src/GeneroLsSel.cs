using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Leer la tabla Genero
    /// </summary>
    public class GeneroLsSel : LsSel
    {
        /// <summary>
        /// Inicia la clase
        /// </summary>
        /// <param name="MotorBD">Motor de BD</param>
        /// <param name="AgregarSeleccionar">Agrega el item Seleccionar</param>
        public GeneroLsSel(Motor MotorBD, bool AgregarSeleccionar) : base(MotorBD, "Genero_TPP", "CodGeneroEmpleado", "GeneroEmpleado", false)
        {
            // This reads the same table and columns as GeneroEmpleadoLsSel, and the Seleccionar
            // flag is set after base construction.
            this.AgregarSeleccionar = AgregarSeleccionar;
        }
    }
}
