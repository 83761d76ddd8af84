using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// DataSet tipado de EvaluacionEstandaresDetalleBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class EvaluacionEstandaresDetalleDs : DataSet
    {
        public EvaluacionEstandaresDetalleDs()
        {
            DataSetName = "EvaluacionEstandaresDetalleDs";
            Tables.Add("DIAGNOSTICORESPUESTA_TSS");
        }
    }
}
