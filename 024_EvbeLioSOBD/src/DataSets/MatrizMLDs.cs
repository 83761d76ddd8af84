using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de MatrizMLBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class MatrizMLDs : DataSet
    {
        public MatrizMLDs()
        {
            DataSetName = "MatrizMLDs";
            Tables.Add("MATRIZML_TSS");
        }
    }
}
