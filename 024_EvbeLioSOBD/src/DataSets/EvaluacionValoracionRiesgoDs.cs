using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de EvaluacionValoracionRiesgoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class EvaluacionValoracionRiesgoDs : DataSet
    {
        public EvaluacionValoracionRiesgoDs()
        {
            DataSetName = "EvaluacionValoracionRiesgoDs";
            Tables.Add("EvaluacionValoracionRiesgo_TSO");
        }
    }
}
