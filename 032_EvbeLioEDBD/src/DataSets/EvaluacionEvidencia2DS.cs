using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionEvidencia2DS de EvaluacionEvidencia2BD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionEvidencia2DS : DataSet
    {
        public EvaluacionEvidencia2DS()
        {
            this.DataSetName = "EvaluacionEvidencia2DS";
            this.Tables.Add("EVALUACIONEVIDENCIA2_TED");
        }
    }
}
