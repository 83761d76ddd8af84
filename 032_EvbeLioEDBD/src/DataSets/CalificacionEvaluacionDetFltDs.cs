using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado CalificacionEvaluacionDetFltDs de CalificacionEvaluacionDetBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class CalificacionEvaluacionDetFltDs : DataSet
    {
        public CalificacionEvaluacionDetFltDs()
        {
            this.DataSetName = "CalificacionEvaluacionDetFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
