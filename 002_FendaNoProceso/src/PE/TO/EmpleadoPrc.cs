/*
 * Loads an employee record and that employee's entity, picking the database connection through
 * PrestacionPensionPrc. Both methods turn the employee's last entity code into a connection string
 * and pass it to EmpleadoBD_TO. A zero code returns an empty model without any lookup.
 */
using FendaNo.BD;
using FendaNo.BD.PP.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Proceso.PE.TO
{
    /// <summary>
    /// Proceso para Empleado
    /// </summary>
    public class EmpleadoPrc : BasePrc
    {
        private readonly EmpleadoBD_TO bdEmpleado;
        /// <summary>
        /// Inicializar
        /// </summary>
        /// <param name="motor"></param>
        public EmpleadoPrc(Motor motor) : base(motor)
        {
            bdEmpleado = new EmpleadoBD_TO(motor);
        }

        /// <summary>
        /// Selecciona por id y devuelve el registro
        /// </summary>
        /// <param name="CodEmpleado"></param>
        public Empleado_M SeleccionarModelo(decimal CodEmpleado, string cadenaConexion = "")
        {
            // Zero means no employee, so an empty Empleado_M is returned and no query runs.
            if (CodEmpleado == 0)
                return new Empleado_M();
            
            // An empty connection string means the caller chose no database, so one is derived
            // from the employee's last entity. A non-empty string is used as given.
            if (string.IsNullOrEmpty(cadenaConexion))
            {
                var prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                var lstCodUsuarioExterno = new List<decimal> { CodEmpleado };
                var codUltimaEntidad = prestacionPensionPrc.ObtenerUltimaEntidad(lstCodUsuarioExterno);
                cadenaConexion = prestacionPensionPrc.ObtenerCadenaConexion(Motor, codUltimaEntidad);
            }

            return bdEmpleado.SeleccionarModelo(CodEmpleado, cadenaConexion);
        }

        /// <summary>
        /// Obtener el modelo de entidad por código de empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        public Entidad_MH ObtenerEntidad(decimal codEmpleado)
        {
            if (codEmpleado == 0)
                return new Entidad_MH();

            var prestacionPensionPrc = new PrestacionPensionPrc(Motor);
            var lstCodUsuarioExterno = new List<decimal> { codEmpleado };
            var codUltimaEntidad = prestacionPensionPrc.ObtenerUltimaEntidad(lstCodUsuarioExterno);
            var cadenaConexion = prestacionPensionPrc.ObtenerCadenaConexion(Motor, codUltimaEntidad);

            var lst = bdEmpleado.SeleccionarEntidadLista(cadenaConexion);
            // Only the row whose code matches the entity that chose the connection is kept. If
            // none matches, the throw below ends the call rather than returning null.
            var entidad = lst.FirstOrDefault(x => x.CODENTIDAD == codUltimaEntidad);

            if (entidad == null)
                throw new System.ApplicationException("No se ha configurado la entidad actual. Consulte con su proveedor");

            return entidad;
        }
    }
}
