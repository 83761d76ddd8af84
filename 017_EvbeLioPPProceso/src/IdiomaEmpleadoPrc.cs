/*
 * Deletes one employee language record, identified by employee, language and skill codes, by
 * passing those codes to IdiomaEmpleadoBD on the shared Motor.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Proceso
{
    public class IdiomaEmpleadoPrc : BasePrc
    
    {
        public IdiomaEmpleadoPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        #region "Eliminar"

        public void Eliminar(decimal CodEmpleado, decimal CodIdioma, decimal CodIdiomaDestreza) {
            // The data object is disposed whether the delete returns or throws.
            using (IdiomaEmpleadoBD oIdiomaEmpleadoBD = new IdiomaEmpleadoBD(Motor))
            {
                oIdiomaEmpleadoBD.Borrar(CodEmpleado, CodIdioma, CodIdiomaDestreza);
            }
        }
        #endregion

    }
}
