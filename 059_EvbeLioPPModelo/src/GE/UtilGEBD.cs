namespace EvbeLio.GE.BD
{
    using System;
    using System.Data;
    using EVROLIN.HG.BD;

    /// <summary>
    /// Utilidades de datos generales del empleado (módulo GE).
    /// </summary>
    public class UtilGEBD : BaseBD
    {
        public UtilGEBD(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>Estado del empleado (CodEstadoEmpleado de Empleado_TPP); 0 si no existe</summary>
        public decimal ObtenerEstadoEmpleado(decimal CodEmpleado)
        {
            IDbCommand dcSel = Motor.CrearCommand();
            dcSel.CommandText = "Select CodEstadoEmpleado from Empleado_TPP where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado);
            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }
    }
}
