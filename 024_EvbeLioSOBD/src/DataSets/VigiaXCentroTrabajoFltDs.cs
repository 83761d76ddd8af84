using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de VigiaXCentroTrabajoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class VigiaXCentroTrabajoFltDs : DataSet
    {
        public VigiaXCentroTrabajoFltDs()
        {
            DataSetName = "VigiaXCentroTrabajoFltDs";
            Tables.Add("Filtro");
        }
    }
}
