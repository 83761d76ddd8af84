using EVROLIN.HG.BD;
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;


namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase con las operaciones para la tabla EmpleadoGobierna_TPP.
    /// </summary>
    public class EmpleadoGobiernaBD : BaseBD
    {
        //definiendo objetos para acceder a la base de datos.
        private IDbConnection cnBD;
        private IDbCommand dcSel;

        /// <summary>
        /// Constructor de la clase EmpleadoGobiernaBD.
        /// Realiza la inicializacion de los objetos para acceder a la base de datos.
        /// </summary>
        /// <param name="MotorBD"></param>
        public EmpleadoGobiernaBD(Motor MotorBD) : base(MotorBD)
        {
            // All commands built on this connection share it.
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
        }

        /// <summary>
        /// verifica si un empleado es Gobierna o reemplazo de otro
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codEmpleadoGobierna"></param>
        /// <returns></returns>
        public bool Gobierna(decimal codEmpleado, decimal codEmpleadoGobierna)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT 1 FROM EmpleadoGobierna_TPP eg " +
                                    "WHERE eg.codempleado = " + Motor.CrearParam(dcSel, "codEmpleado", codEmpleado) +
                                    " AND (eg.codempleadogobierna = " + Motor.CrearParam(dcSel, "codEmpleadoGobierna", codEmpleadoGobierna) + " AND eg.tipoproceso='V' OR EXISTS (  " +
                                    "SELECT 1 FROM EmpleadoReemplazo_TPP er " +
                                    " WHERE er.codempleado = eg.codempleadogobierna "+
                                    " AND er.codempleadoreemplazo = "+ Motor.NombreParam("codEmpleadoGobierna")+ " AND er.tipoproceso='V'))";
                // A matching row yields 1, which becomes true.
                return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(dcSel, 0)));
            }
        }
    }
}
