using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Acciones para el proceso de Perfiles de los Empleados
    /// </summary>
    public class PerfilPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PerfilPrc(EVROLIN.HG.BD.Motor motor) : base(motor)
        {

        }

        /// <summary>
        /// Removes one attribute from the employee's profile.
        /// </summary>
        public void Eliminar(decimal CodEmpleado, decimal CodAtributo)
        {
            // A new PerfilBD per call; the using block releases it even if Borrar throws.
            using (PerfilBD bd = new PerfilBD(this.Motor))
            {
                bd.Borrar(CodEmpleado, CodAtributo);
            }
        }
    }
}
