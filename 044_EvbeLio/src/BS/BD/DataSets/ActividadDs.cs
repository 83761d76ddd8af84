using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de ActividadBD.cs, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ActividadDs : DataSet
    {
        public ActividadDs()
        {
            DataSetName = "ActividadDs";
            Tables.Add("Actividad_TBS");
        }
    }
}
