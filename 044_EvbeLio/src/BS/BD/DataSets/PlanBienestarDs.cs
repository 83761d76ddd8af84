using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de PlanBienestarBD.cs, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PlanBienestarDs : DataSet
    {
        public PlanBienestarDs()
        {
            DataSetName = "PlanBienestarDs";
            Tables.Add("PLANBIENESTARG_TBS");
        }
    }
}
