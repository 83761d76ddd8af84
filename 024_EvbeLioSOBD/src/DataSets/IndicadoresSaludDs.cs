using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de IndicadoresSaludBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class IndicadoresSaludDs : DataSet
    {
        public IndicadoresSaludDs()
        {
            DataSetName = "IndicadoresSaludDs";
            Tables.Add("INDICADORSALUDMETA_TSS");
            Tables.Add("INDICADORSALUDCARGO_TSS");
            Tables.Add("INDICADORSALUD_TSS");
        }
    }
}
