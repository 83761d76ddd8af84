/*
 * Sets up an LsSel over ProcesoLiquidacion_TCL (CodNomina, Nomina) restricted to codes starting
 * with PeriodoMes. Apostrophes are doubled, and a null PeriodoMes matches every code.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class ProcesoLiquidacionLsSel2 : LsSel  
    {
        public ProcesoLiquidacionLsSel2(Motor MotorBD, bool AgregarItemTodo, string PeriodoMes) 
        :base(MotorBD, "ProcesoLiquidacion_TCL", "CodNomina", "Nomina", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
            Condicion = "CodNomina Like'"+(PeriodoMes ?? "").Replace("'", "''")+"%'";
        }
    }
}
