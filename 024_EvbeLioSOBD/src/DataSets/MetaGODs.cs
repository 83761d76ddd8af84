using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de MetaGOBD, ObjetivoGOBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class MetaGODs : DataSet
    {
        public MetaGODs()
        {
            DataSetName = "MetaGODs";
            Tables.Add("METAGO_TSS");
        }
    }
}
