using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionInterpretacionDs de EvaluacionInterpretacionBD y EvaluacionInterpretacionDetBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionInterpretacionDs : DataSet
    {
        public EvaluacionInterpretacionDs()
        {
            this.DataSetName = "EvaluacionInterpretacionDs";
            this.Tables.Add("EvaluacionInterpretacion_TED");
            this.Tables.Add("EvaluacionInterpretacionDet_TED");
        }
    }
}
