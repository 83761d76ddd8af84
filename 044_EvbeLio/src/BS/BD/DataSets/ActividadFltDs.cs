using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ActividadBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ActividadFltDs : DataSet
    {
        public ActividadFltDs()
        {
            DataSetName = "ActividadFltDs";
            Tables.Add("Filtro");
        }
    }
}
