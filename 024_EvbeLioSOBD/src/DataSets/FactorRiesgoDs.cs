using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de FactorRiesgoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class FactorRiesgoDs : DataSet
    {
        public FactorRiesgoDs()
        {
            DataSetName = "FactorRiesgoDs";
            Tables.Add("FactorRiesgo_TSS");
        }
    }
}
