using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de EmpleadoXZonaTrabajoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class EmpleadoXZonaTrabajoFltDs : DataSet
    {
        public EmpleadoXZonaTrabajoFltDs()
        {
            DataSetName = "EmpleadoXZonaTrabajoFltDs";
            Tables.Add("Filtro");
        }
    }
}
