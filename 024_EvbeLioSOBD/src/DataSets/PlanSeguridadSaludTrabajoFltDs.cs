using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de PlanSeguridadSaludTrabajoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PlanSeguridadSaludTrabajoFltDs : DataSet
    {
        public PlanSeguridadSaludTrabajoFltDs()
        {
            DataSetName = "PlanSeguridadSaludTrabajoFltDs";
            Tables.Add("PlanSegSalTrabajoXEmp_TSO");
            Tables.Add("PlanSegSalTrabajoXMet_TSO");
            Tables.Add("Filtro");
        }
    }
}
