using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de JerarquiaMLBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class JerarquiaMLDs : DataSet
    {
        public JerarquiaMLDs()
        {
            DataSetName = "JerarquiaMLDs";
            Tables.Add("JerarquiaML_TSS");
        }
    }
}
