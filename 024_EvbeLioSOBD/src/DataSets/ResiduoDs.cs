using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ResiduoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ResiduoDs : DataSet
    {
        public ResiduoDs()
        {
            DataSetName = "ResiduoDs";
            Tables.Add("Residuo_TSS");
        }
    }
}
