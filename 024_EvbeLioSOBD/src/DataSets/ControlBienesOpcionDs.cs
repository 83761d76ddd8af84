using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ControlBienesOpcionBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ControlBienesOpcionDs : DataSet
    {
        public ControlBienesOpcionDs()
        {
            DataSetName = "ControlBienesOpcionDs";
            Tables.Add("ADQUISICIONBIENESOP_TSS");
        }
    }
}
