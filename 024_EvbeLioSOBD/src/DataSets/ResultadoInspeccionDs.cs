using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ResultadoInspeccionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ResultadoInspeccionDs : DataSet
    {
        public ResultadoInspeccionDs()
        {
            DataSetName = "ResultadoInspeccionDs";
            Tables.Add("ResultadoInspeccion_TSO");
        }
    }
}
