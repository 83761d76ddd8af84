using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de CentroTrabajoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class CentroTrabajoDs : DataSet
    {
        public CentroTrabajoDs()
        {
            DataSetName = "CentroTrabajoDs";
            Tables.Add("CentroTrabajo_TSS");
        }
    }
}
