using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de BaseEnfermedadLaboralBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class BaseEnfermedadLaboralDs : DataSet
    {
        public BaseEnfermedadLaboralDs()
        {
            DataSetName = "BaseEnfermedadLaboralDs";
            Tables.Add("BASEENFERMEDADLABORAL_TSS");
            Tables.Add("BASEENFERMEDADLABORALDIAG_TSS");
        }
    }
}
