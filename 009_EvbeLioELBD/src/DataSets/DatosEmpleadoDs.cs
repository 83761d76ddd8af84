using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de ConsultaLiquidacionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class DatosEmpleadoDs : DataSet
    {
        public DatosEmpleadoDs()
        {
            DataSetName = "DatosEmpleadoDs";
            Tables.Add("DatosEmpleado");
        }
    }
}
