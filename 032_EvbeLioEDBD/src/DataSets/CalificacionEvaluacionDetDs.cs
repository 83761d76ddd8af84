using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado CalificacionEvaluacionDetDs de CalificacionEvaluacionDetBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class CalificacionEvaluacionDetDs : DataSet
    {
        public CalificacionEvaluacionDetDs()
        {
            this.DataSetName = "CalificacionEvaluacionDetDs";
            this.Tables.Add("CalificacionEvaluacionDet_TED");
        }
    }
}
