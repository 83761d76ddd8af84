using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using System;

namespace EvbeLio.PP.Proceso
{
	public class ObsEmpleadoPrc : BasePrc
    {
        public ObsEmpleadoPrc(Motor motor) : base(motor)
        {

        }

        /// <summary>Elimina la observacion del empleado</summary>
        /// <param name="CodEmpleado">Codigo del empleado</param>
        /// <param name="Consecutivo">Consecutivo de la observacion</param>
        public void Eliminar(Decimal CodEmpleado, Decimal Consecutivo)
        {
            // A BD object is opened for each call and disposed on return. The note is identified
            // by the employee code together with its consecutive.
            using (ObsEmpleadoBD obsEmpl = new ObsEmpleadoBD(Motor))
            {
                obsEmpl.Borrar(CodEmpleado, Consecutivo);
            }
        }
    }
}
