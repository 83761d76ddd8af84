/*
 * Lists employees who have a link in VINCULACION_TPP with state 1, confirmed retirement 'S' and a
 * liquidation date between FechaIni and FechaFin, both ends included. Each row returns the code
 * and a display column made of the code as text, a space and the name, using Motor.Sql helpers for
 * provider syntax.
 */
using System;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class LiquidarSeleccionBD : BaseBD
    {
        private IDbConnection cnBD;

        public LiquidarSeleccionBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
        }

        public DataTable ObtenerEmpleados(DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbCommand dcSelVin = Motor.CrearCommand(cnBD))
            {
                // Because this is an INNER JOIN, an employee appears once for each matching link.
                dcSelVin.CommandText = @"SELECT 
                                    EV.CODEMPLEADO, 
                                    " + Motor.Sql.ConvChar("EV.CODEMPLEADO") + Motor.Sql.Concat() + "' '" + Motor.Sql.Concat() + @"EV.EMPLEADO EMPLEADO
                                    FROM 
                                    EMPLEADO_VIPP EV 
                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO=EV.CODEMPLEADO AND V.CODVINCULACIONESTADO = 1 AND RETIROCONFIRMADO = 'S' AND RETIROFECHALIQ IS NOT NULL AND V.RETIROFECHALIQ BETWEEN " + Motor.CrearParam(dcSelVin,"FECHAINI", FechaIni) + @" AND " + Motor.CrearParam(dcSelVin, "FECHAFIN", FechaFin);
                return Motor.CargarDatos(dcSelVin);
            }
        }
    }
}
