using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.GE.BD
{
    /// <summary>
    /// Consultas comunes de las pantallas GE: el nombre y el estado de un empleado por su codigo.
    /// </summary>
    public class UtilGEBD : BaseBD
    {
        private IDbConnection cnBD;

        // Constructor
        public UtilGEBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                cnBD.Dispose();
            cnBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Nombre del empleado en Empleado_VIPP, o "" si el codigo no existe.
        /// </summary>
        public string ValidaEmpleado(decimal CodEmpleado)
        {
            string strValidar;
            using (IDbCommand dcS = Motor.CrearCommand(cnBD))
            {
                dcS.CommandText = "Select Empleado from Empleado_VIPP where CodEmpleado=" + Motor.CrearParam(dcS, "CodEmpleado", CodEmpleado);
                strValidar = Motor.LeerEscalar(dcS, "").ToString();
            }
            return strValidar;
        }

        /// <summary>Estado del empleado (CodEstadoEmpleado de Empleado_TPP); 0 si no existe</summary>
        public decimal ObtenerEstadoEmpleado(decimal CodEmpleado)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select CodEstadoEmpleado from Empleado_TPP where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado);
                return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
            }
        }
    

        /// <summary>Nombre de la institución (Institucion_TPP), o "" si el codigo no existe</summary>
        public string ValidaInstitucion(decimal CodInstitucion)
        {
            using (IDbCommand dcS = Motor.CrearCommand(cnBD))
            {
                dcS.CommandText = "Select Institucion from Institucion_TPP where CodInstitucion=" + Motor.CrearParam(dcS, "CodInstitucion", CodInstitucion);
                return Motor.LeerEscalar(dcS, "").ToString();
            }
        }

        /// <summary>Fecha de nacimiento del empleado (Empleado_TPP)</summary>
        public object ObtenerFechaNacimiento(decimal CodEmpleado)
        {
            using (IDbCommand dcS = Motor.CrearCommand(cnBD))
            {
                dcS.CommandText = "Select FechaNacimiento from Empleado_TPP where CodEmpleado=" + Motor.CrearParam(dcS, "CodEmpleado", CodEmpleado);
                return Motor.LeerEscalar(dcS, DBNull.Value);
            }
        }

        /// <summary>Siguiente consecutivo de los estudios del empleado (1 si no tiene)</summary>
        public decimal CalculaConsecutivoAcademica(decimal CodEmpleado)
        {
            using (IDbCommand dcS = Motor.CrearCommand(cnBD))
            {
                dcS.CommandText = "Select Max(Consecutivo) from Academica_TPP where CodEmpleado=" + Motor.CrearParam(dcS, "CodEmpleado", CodEmpleado);
                object maximo = Motor.LeerEscalar(dcS, DBNull.Value);
                return (maximo == null || maximo == DBNull.Value ? 0 : Convert.ToDecimal(maximo)) + 1;
            }
        }
    }
}
