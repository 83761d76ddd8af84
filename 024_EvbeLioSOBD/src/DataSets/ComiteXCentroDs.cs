using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ComiteXCentroBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ComiteXCentroDs : DataSet
    {
        public ComiteXCentroDs()
        {
            DataSetName = "ComiteXCentroDs";
            Tables.Add("Filtro");
        }
    }
}
