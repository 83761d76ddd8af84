using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de SubActividadBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class SubActividadFltDs : DataSet
    {
        public SubActividadFltDs()
        {
            DataSetName = "SubActividadFltDs";
            Tables.Add("Filtro");
        }
    }
}
