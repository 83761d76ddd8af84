using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de IncidenteLaboralBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class IncidenteLaboralFltDs : DataSet
    {
        public IncidenteLaboralFltDs()
        {
            DataSetName = "IncidenteLaboralFltDs";
            Tables.Add("Filtro");
        }
    }
}
