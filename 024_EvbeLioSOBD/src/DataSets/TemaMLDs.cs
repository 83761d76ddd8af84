using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de TemaMLBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class TemaMLDs : DataSet
    {
        public TemaMLDs()
        {
            DataSetName = "TemaMLDs";
            Tables.Add("TemaML_TSS");
        }
    }
}
