using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ControlBienesBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ControlBienesDs : DataSet
    {
        public ControlBienesDs()
        {
            DataSetName = "ControlBienesDs";
            Tables.Add("ADQUISICIONBIENESPELIGRO_TSS");
            Tables.Add("ADQUISICIONBIENES_TSS");
        }
    }
}
