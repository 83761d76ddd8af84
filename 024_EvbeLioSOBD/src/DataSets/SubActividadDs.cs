using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de SubActividadBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class SubActividadDs : DataSet
    {
        public SubActividadDs()
        {
            DataSetName = "SubActividadDs";
            Tables.Add("SubActividad_TSS");
        }
    }
}
