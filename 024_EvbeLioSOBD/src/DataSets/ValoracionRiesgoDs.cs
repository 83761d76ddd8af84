using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de ValoracionRiesgoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class ValoracionRiesgoDs : DataSet
    {
        public ValoracionRiesgoDs()
        {
            DataSetName = "ValoracionRiesgoDs";
            Tables.Add("ValoracionRiesgo_TSO");
            Tables.Add("ControlXValoracionRiesgo_TSO");
        }
    }
}
