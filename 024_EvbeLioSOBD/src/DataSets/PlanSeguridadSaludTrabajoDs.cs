using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de PlanSeguridadSaludTrabajoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PlanSeguridadSaludTrabajoDs : DataSet
    {
        public PlanSeguridadSaludTrabajoDs()
        {
            DataSetName = "PlanSeguridadSaludTrabajoDs";
            Tables.Add("PlanSegSalTrabajo_TSO");
            Tables.Add("ACTIVIDADCRONOGRAMAEVENTO_TSO");
            Tables.Add("ACTIVIDADPLANSEGSAL_TSO");
        }
    }
}
