/*
 * Reads an employee's accumulated severance for the severance request: the sum of CONSOLIDADAS
 * over that employee's CESANTIADET_TCL rows for their highest CODNOMINA, returned as an already
 * completed task, with no asynchronous work.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.TL.Modelo;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Cesantías acumuladas del empleado para el trámite de cesantías: las consolidadas (CONSOLIDADAS de CESANTIADET_TCL,
    /// que llena 062 AplicarCesantias) de su última nómina de cesantías.
    /// </summary>
    public class CesantiasPrc : BasePrc
    {
        public CesantiasPrc(Motor motor) : base(motor)
        {
        }

        public Task<LiquidacionModelView> ObtenerInformacionCesantiasAcumuladas(decimal codEmpleado)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // The correlated subquery picks the largest CODNOMINA of the same employee, so
                // rows from earlier payrolls are left out of the sum.
                dcSel.CommandText = "SELECT SUM(CSD.CONSOLIDADAS) FROM CESANTIADET_TCL CSD WHERE CSD.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) +
                    " AND CSD.CODNOMINA = (SELECT MAX(CSD2.CODNOMINA) FROM CESANTIADET_TCL CSD2 WHERE CSD2.CODEMPLEADO = CSD.CODEMPLEADO)";
                // When no rows match, SUM yields NULL, which the next step turns into 0.
                object valor = Motor.LeerEscalar(dcSel);
                return Task.FromResult(new LiquidacionModelView()
                {
                    CodEmpleado = codEmpleado,
                    ValorCesantias = valor == null || valor == DBNull.Value ? 0 : Convert.ToDecimal(valor)
                });
            }
        }
    }
}
