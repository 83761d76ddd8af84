using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de IndicadorGOBD, ObjetivoGOBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class IndicadorGODs : DataSet
    {
        public IndicadorGODs()
        {
            DataSetName = "IndicadorGODs";
            Tables.Add("INDICADORGO_TSS");
        }
    }
}
