using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de SimulacroEvaluacionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class SimulacroEvaluacionDs : DataSet
    {
        public SimulacroEvaluacionDs()
        {
            DataSetName = "SimulacroEvaluacionDs";
            Tables.Add("SIMULACROEVALUACION_TSS");
            Tables.Add("SIMULACROEVALUACIONACT_TSS");
            Tables.Add("SIMULACROEVALUACIONCAL_TSS");
        }
    }
}
