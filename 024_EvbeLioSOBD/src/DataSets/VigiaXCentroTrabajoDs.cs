using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de VigiaXCentroTrabajoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class VigiaXCentroTrabajoDs : DataSet
    {
        public VigiaXCentroTrabajoDs()
        {
            DataSetName = "VigiaXCentroTrabajoDs";
            Tables.Add("VigiaXCentroTrabajo_TSO");
        }
    }
}
