using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de IndicadoresEstrategicoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class IndicadoresEstrategicoDs : DataSet
    {
        public IndicadoresEstrategicoDs()
        {
            DataSetName = "IndicadoresEstrategicoDs";
            Tables.Add("INDICADORESTRATEGICOMETA_TSS");
            Tables.Add("INDICADORESTRATEGICOCARGO_TSS");
            Tables.Add("INDICADORESTRATEGICO_TSS");
        }
    }
}
