using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de DatoDigitalXActividadBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class DatoDigitalXActividadDs : DataSet
    {
        public DatoDigitalXActividadDs()
        {
            DataSetName = "DatoDigitalXActividadDs";
            Tables.Add("Filtro");
        }
    }
}
