using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado CalificacionEvaluacionDs de CalificacionEvaluacionBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class CalificacionEvaluacionDs : DataSet
    {
        public CalificacionEvaluacionDs()
        {
            this.DataSetName = "CalificacionEvaluacionDs";
            this.Tables.Add("CalificacionEvaluacion_TED");
        }
    }
}
