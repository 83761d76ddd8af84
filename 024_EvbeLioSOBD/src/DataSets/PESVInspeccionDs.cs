using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de PESVInspeccionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class PESVInspeccionDs : DataSet
    {
        public PESVInspeccionDs()
        {
            DataSetName = "PESVInspeccionDs";
            Tables.Add("PESVINSPECCION_TSS");
        }
    }
}
