using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de AreaTrabajoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class AreaTrabajoDs : DataSet
    {
        public AreaTrabajoDs()
        {
            DataSetName = "AreaTrabajoDs";
            Tables.Add("AreaTrabajo_TSS");
        }
    }
}
