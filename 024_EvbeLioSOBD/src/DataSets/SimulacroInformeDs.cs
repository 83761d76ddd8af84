using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de SimulacroInformeBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class SimulacroInformeDs : DataSet
    {
        public SimulacroInformeDs()
        {
            DataSetName = "SimulacroInformeDs";
            Tables.Add("SIMULACROINFORME_TSS");
            Tables.Add("SIMULACROINFORMESOP_TSS");
        }
    }
}
