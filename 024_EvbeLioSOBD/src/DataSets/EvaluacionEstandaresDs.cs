using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de EvaluacionEstandaresBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class EvaluacionEstandaresDs : DataSet
    {
        public EvaluacionEstandaresDs()
        {
            DataSetName = "EvaluacionEstandaresDs";
            Tables.Add("DiagnosticoEvaluacion_tss");
        }
    }
}
