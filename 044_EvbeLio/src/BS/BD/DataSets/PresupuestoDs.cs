using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de PresupuestoBD.cs, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PresupuestoDs : DataSet
    {
        public PresupuestoDs()
        {
            DataSetName = "PresupuestoDs";
            Tables.Add("PlanBienestarPreG_TBS");
        }
    }
}
