using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de SimulacroPlaneacionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class SimulacroPlaneacionDs : DataSet
    {
        public SimulacroPlaneacionDs()
        {
            DataSetName = "SimulacroPlaneacionDs";
            Tables.Add("SIMULACROPLANEACION_TSS");
            Tables.Add("SIMULACROPLANEACIONACT_TSS");
            Tables.Add("SIMULACROPLANEACIONROL_TSS");
        }
    }
}
