using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de SimulacroGuionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class SimulacroGuionDs : DataSet
    {
        public SimulacroGuionDs()
        {
            DataSetName = "SimulacroGuionDs";
            Tables.Add("SIMULACROGUION_TSS");
            Tables.Add("SIMULACROGUIONACT_TSS");
        }
    }
}
