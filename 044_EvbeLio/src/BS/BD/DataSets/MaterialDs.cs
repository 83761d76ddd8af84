using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de MaterialBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class MaterialDs : DataSet
    {
        public MaterialDs()
        {
            DataSetName = "MaterialDs";
            Tables.Add("Material_TSO");
        }
    }
}
