using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ObjetivoGOBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ObjetivoGODs : DataSet
    {
        public ObjetivoGODs()
        {
            DataSetName = "ObjetivoGODs";
            Tables.Add("OBJETIVOGO_TSS");
        }
    }
}
