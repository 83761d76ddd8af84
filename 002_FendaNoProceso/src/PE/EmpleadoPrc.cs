/*
 * Thin asynchronous access to employee data: each call creates a new EmpleadoBD from the motor and
 * returns its result unchanged.
 */
using FendaNo.BD.PE;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    public class EmpleadoPrc:BasePrc
    {
        public EmpleadoPrc(BD.Motor motor) 
            : base(motor)
        {
           
        }

        /// <summary>
        /// A null code is passed through as is; what it selects is decided by EmpleadoBD.
        /// </summary>
        public async Task<Modelo.PE.Empleado_MPE> BuscarEmpleadoAsync(decimal? codEmpleado = null)
        {
            EmpleadoBD empleadoBD = new EmpleadoBD(Motor);
            return await empleadoBD.BuscarEmpleadoAsync(codEmpleado);
        }

        public async Task<List<Empleado_MPE>> ListadoEmpleadoAsync(string filtro = null)
        {
            EmpleadoBD empleadoBD = new EmpleadoBD(Motor);
            return await empleadoBD.ListadoEmpleadoAsync(filtro);
        }
    }
}
